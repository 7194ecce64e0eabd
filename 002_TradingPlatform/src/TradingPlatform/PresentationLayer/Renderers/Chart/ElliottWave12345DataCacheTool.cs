namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class ElliottWave12345DataCacheTool
    {
    }
}
