namespace TradingPlatform.PresentationLayer.Renderers.Scalper
{
    public interface IGeneralRendererGroup
    {
    }
}
