// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer.Utils
{
    /// <summary>What a time-frame picker opens with and whom it tells the chosen aggregation and range.</summary>
    public class TimeFrameParameters
    {
        public HistoryAggregation Aggregation { get; set; }

        public DateTimeRange Range { get; set; }

        public Action<HistoryAggregation, DateTimeRange> OnSelectedValueCallback { get; set; }
    }
}
