/*
 * True only for a tick aggregation whose TicksCount is exactly 1. A 2-tick aggregation, any
 * non-tick aggregation or a null value gives false.
 */
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Extensions
{
    public static class HistoryAggregationExtensions
    {
        public static bool IsOneTick(this HistoryAggregation aggregation)
        {
            return aggregation is HistoryAggregationTick historyAggregationTick && historyAggregationTick.TicksCount == 1;
        }
    }
}
