namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Trading
{
    public enum DrawingLayouts
    {
    }
}
