// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>The name that tick aggregations go by (the one the chart compares with Localization.AggregationTick).</summary>
    public static class VolumeHistoryAggregation
    {
        public const string WorkType = Localization.AggregationTick;
    }
}
