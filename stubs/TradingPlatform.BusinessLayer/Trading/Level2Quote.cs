// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>One change of the book: the size now resting at a price on one side (0 removes the level).</summary>
    public class Level2Quote : MessageQuote
    {
        internal Level2Quote(Symbol symbol, FeedRow row)
            : base(symbol, row.Time)
        {
            this.Side = row.Kind == FeedRowKind.Bid ? MDOrderSide.Bid : MDOrderSide.Offer;
            this.Price = row.Price;
            this.Size = row.Size;
        }

        internal MDOrderSide Side { get; }

        internal double Price { get; }

        internal double Size { get; }
    }
}
