namespace TradingPlatform.PresentationLayer.Renderers.Scalper
{
    /// <summary>
    /// Marks a renderer of the ladder whose settings belong to the general rendering group rather
    /// than to a group of their own.
    /// </summary>
    public interface IGeneralRendererGroup
    {
    }
}
