namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public enum ChartEventTradingRendererRectangleZoneType
    {
    }
}
