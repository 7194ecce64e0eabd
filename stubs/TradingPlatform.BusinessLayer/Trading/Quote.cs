// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>Level 1: the best bid and ask of the book at a time.</summary>
    public class Quote : MessageQuote
    {
        internal Quote(Symbol symbol, DateTime time)
            : base(symbol, time)
        {
            this.Bid = symbol.Bid;
            this.Ask = symbol.Ask;
        }

        public double Bid { get; }

        public double Ask { get; }
    }
}
