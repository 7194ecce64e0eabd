// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Linq;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>Core.Instance.HistoryAggregations: one aggregation of each kind a chart can use, with its first parameters.</summary>
    public class HistoryAggregationsManager
    {
        public HistoryAggregation[] All { get; } =
        {
            new HistoryAggregationTime(Period.MIN1),
            new HistoryAggregationTick(1),
            new HistoryAggregationVolume(100),
            new HistoryAggregationRangeBars(10),
            new HistoryAggregationPointsAndFigures(1, 3)
        };

        /// <summary>A copy of the aggregation of this name (null if none), to give its own settings.</summary>
        public HistoryAggregation this[string name] => this.All.FirstOrDefault(a => a.Name == name)?.Clone() as HistoryAggregation;
    }
}
