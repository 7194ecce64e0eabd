// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Linq;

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
            this.BidSize = symbol.BookSide(true).FirstOrDefault()?.Size ?? double.NaN;
            this.AskSize = symbol.BookSide(false).FirstOrDefault()?.Size ?? double.NaN;
        }

        public double Bid { get; }

        public double Ask { get; }

        /// <summary>The size resting at the best bid.</summary>
        public double BidSize { get; }

        /// <summary>The size resting at the best ask.</summary>
        public double AskSize { get; }
    }
}
