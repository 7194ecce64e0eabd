namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class ChartCashItemSeries_CachedVolumeRangeInfo
    {
    }
}
