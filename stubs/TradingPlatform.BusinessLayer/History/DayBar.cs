// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>The symbol's day so far: its last trade.</summary>
    public class DayBar : MessageQuote
    {
        internal DayBar(Symbol symbol, DateTime time, double last, double lastSize) : base(symbol, time)
        {
            this.Last = last;
            this.LastSize = lastSize;
        }

        public double Last { get; }

        public double LastSize { get; }
    }
}
