// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Threading;

namespace TradingPlatform.BusinessLayer
{
    public class HistoryRequestParameters
    {
        public Symbol Symbol { get; set; }
        public HistoryAggregation Aggregation { get; set; }
        public Period Period { get; set; }
        public HistoryType HistoryType { get; set; }
        public DateTime FromTime { get; set; }
        public DateTime ToTime { get; set; }
        public ISessionsContainer SessionsContainer { get; set; }
        public CancellationToken CancellationToken { get; set; }
    }
}
