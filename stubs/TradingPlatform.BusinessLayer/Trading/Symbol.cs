// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Collections.Generic;

namespace TradingPlatform.BusinessLayer
{
    public class Symbol
    {
        public double TickSize { get; set; }
        public string FormatPrice(double price) => price.ToString();
        internal IReadOnlyList<FeedRow> HistoryRows { get; set; } = new List<FeedRow>();
        internal IReadOnlyList<FeedRow> ReplayedRows { get; set; } = new List<FeedRow>();
        internal object FeedLock { get; } = new object();
        public event LastHandler NewLast;
        public event Action<Symbol, Quote> NewQuote;
        internal void RaiseLast(Last last) => this.NewLast?.Invoke(this, last);
        internal void RaiseQuote(Quote quote) => this.NewQuote?.Invoke(this, quote);
    }
}
