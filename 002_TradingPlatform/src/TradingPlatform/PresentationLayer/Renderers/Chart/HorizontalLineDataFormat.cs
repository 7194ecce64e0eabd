namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public enum HorizontalLineDataFormat
    {
    }
}
