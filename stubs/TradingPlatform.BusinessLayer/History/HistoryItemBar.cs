// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>A bar built from the trades (or quotes) that fall in it.</summary>
    public class HistoryItemBar : HistoryItem
    {
        public double Open { get; set; }

        public double High { get; set; }

        public double Low { get; set; }

        public double Close { get; set; }

        /// <summary>Traded size.</summary>
        public double Volume { get; set; }

        /// <summary>Number of trades (or quotes).</summary>
        public long Ticks { get; set; }

        /// <summary>Size bought by aggressors (at the ask) and sold (at the bid).</summary>
        internal double BuyVolume;
        internal double SellVolume;

        /// <summary>Price times size summed over the trades.</summary>
        internal double QuoteVolume;

        /// <summary>The bar's trades: an index range of its history's trades.</summary>
        internal int FirstTrade;
        internal int TradeCount;

        /// <summary>Best bid and ask when the bar last changed (NaN before any quote).</summary>
        internal double Bid = double.NaN;
        internal double Ask = double.NaN;

        /// <summary>End of the bar (UTC ticks), set by the aggregation that built it.</summary>
        internal long Right;

        public override long TicksRight => this.Right;

        public override double this[PriceType priceType]
        {
            get
            {
                switch (priceType)
                {
                    case PriceType.Open: return this.Open;
                    case PriceType.High: return this.High;
                    case PriceType.Low: return this.Low;
                    case PriceType.Close:
                    case PriceType.Last: return this.Close;
                    case PriceType.Volume:
                    case PriceType.TotalVolume:
                    case PriceType.Sum: return this.Volume;
                    case PriceType.Ticks:
                    case PriceType.Trades: return this.Ticks;
                    case PriceType.Bid: return this.Bid;
                    case PriceType.Ask: return this.Ask;
                    case PriceType.Delta: return this.BuyVolume - this.SellVolume;
                    case PriceType.VolumeDown: return this.SellVolume;
                    case PriceType.VolumeUsd:
                    case PriceType.QuoteAssetVolume: return this.QuoteVolume;
                    case PriceType.Cumulative: return this.VolumeAnalysisData?.Total.CumulativeDelta ?? double.NaN;
                    default: return double.NaN;
                }
            }
        }

        /// <summary>Adds one trade (or quote price) of the given size.</summary>
        internal void Add(double price, double size, bool? buy)
        {
            if (this.Ticks == 0)
                this.Open = this.High = this.Low = price;
            else
            {
                if (price > this.High) this.High = price;
                if (price < this.Low) this.Low = price;
            }
            this.Close = price;
            this.Volume += size;
            this.QuoteVolume += price * size;
            this.Ticks++;
            if (buy == true) this.BuyVolume += size;
            else if (buy == false) this.SellVolume += size;
        }
    }
}
