// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Threading;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>What history to load: a symbol's bars or ticks of a kind, aggregation and time range.</summary>
    public class HistoryRequestParameters
    {
        public HistoryRequestParameters()
        {
        }

        public HistoryRequestParameters(HistoryRequestParameters source)
        {
            this.Symbol = source.Symbol;
            this.FromTime = source.FromTime;
            this.ToTime = source.ToTime;
            this.Period = source.Period;
            this.Aggregation = source.Aggregation;
            this.HistoryType = source.HistoryType;
            this.SessionsContainer = source.SessionsContainer;
            this.ExcludeOutOfSession = source.ExcludeOutOfSession;
            this.UsePrevCloseAsOpenPriceBar = source.UsePrevCloseAsOpenPriceBar;
            this.ForceReload = source.ForceReload;
            this.CancellationToken = source.CancellationToken;
            this.ProgressInfo = source.ProgressInfo;
        }

        public Symbol Symbol { get; set; }

        public DateTime FromTime { get; set; }

        /// <summary>The end of the range; default means up to now, and on with the live data.</summary>
        public DateTime ToTime { get; set; }

        public Period Period { get; set; }

        public HistoryAggregation Aggregation { get; set; }

        public HistoryType HistoryType { get; set; } = HistoryType.Last;

        public ISessionsContainer SessionsContainer { get; set; }

        public bool ExcludeOutOfSession { get; set; }

        public bool UsePrevCloseAsOpenPriceBar { get; set; }

        public bool ForceReload { get; set; }

        public CancellationToken CancellationToken { get; set; }

        /// <summary>How far the loading has come (set by the history loader).</summary>
        public HistoryRequestParametersProgressInfo ProgressInfo { get; set; }
    }
}
