// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>The mark price of a symbol: the middle of its bid and ask.</summary>
    public class Mark : MessageQuote
    {
        internal Mark(Symbol symbol, DateTime time, double price)
            : base(symbol, time)
        {
            this.Price = price;
        }

        public double Price { get; }
    }
}
