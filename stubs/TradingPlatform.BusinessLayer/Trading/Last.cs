// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>A trade of the feed (time and sales).</summary>
    public class Last : MessageQuote
    {
        internal Last(Symbol symbol, FeedRow row, TickDirection tickDirection)
            : base(symbol, row.Time)
        {
            this.Price = row.Price;
            this.Size = row.Size;
            this.AggressorFlag = row.Kind == FeedRowKind.Buy ? AggressorFlag.Buy : AggressorFlag.Sell;
            this.TickDirection = tickDirection;
        }

        public double Price { get; }

        public double Size { get; }

        public AggressorFlag AggressorFlag { get; }

        public TickDirection TickDirection { get; }
    }
}
