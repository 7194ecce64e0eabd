namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class LineDataCacheTool
    {
    }
}
