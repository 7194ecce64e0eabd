namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public enum CustomColoringMode
    {
    }
}
