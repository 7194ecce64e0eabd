namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// A drawing toolbar button that is on or off; the toolbar highlights it while it is on.
    /// </summary>
    public interface IToggleButton
    {
        bool State { get; }
    }
}
