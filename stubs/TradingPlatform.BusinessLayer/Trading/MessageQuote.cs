// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>A message of a symbol's feed: a quote, a trade, a mark, a book change.</summary>
    public class MessageQuote
    {
        internal MessageQuote(Symbol symbol, DateTime time)
        {
            this.Time = time;
        }

        public DateTime Time { get; }
    }
}
