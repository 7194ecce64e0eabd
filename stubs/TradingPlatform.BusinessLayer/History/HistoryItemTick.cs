// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>One quote: best bid and ask with their sizes at a moment.</summary>
    public class HistoryItemTick : HistoryItem
    {
        public double Bid { get; set; }

        public double Ask { get; set; }

        public double BidSize { get; set; }

        public double AskSize { get; set; }

        public override double this[PriceType priceType]
        {
            get
            {
                switch (priceType)
                {
                    case PriceType.Bid: return this.Bid;
                    case PriceType.Ask: return this.Ask;
                    case PriceType.Volume: return this.BidSize + this.AskSize;
                    case PriceType.Ticks:
                    case PriceType.Trades: return 1;
                    default: return (this.Bid + this.Ask) / 2;
                }
            }
        }
    }
}
