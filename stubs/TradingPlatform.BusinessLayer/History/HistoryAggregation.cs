// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Collections.Generic;
using System.Linq;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// How a history groups trades (or quotes) into items. Each aggregation makes the builder that
    /// turns the rows of a symbol into its items.
    /// </summary>
    public abstract class HistoryAggregation : ICloneable
    {
        public abstract string Name { get; }

        public virtual TimeScaleType TimeScaleType => TimeScaleType.NonLinear;

        /// <summary>The length of an item: the time aggregation's period; one tick for the others.</summary>
        public virtual Period Period => Period.TICK1;

        /// <summary>The range a chart shows by default with this aggregation.</summary>
        public virtual DateTimeRange DefaultRange => new DateTimeRange(Period.DAY1, DateTimeRangeType.Rolling);

        /// <summary>The aggregation's parameters as setting items; setting them changes the parameters.</summary>
        public virtual IList<SettingItem> Settings
        {
            get => new List<SettingItem>();
            set
            {
            }
        }

        public virtual bool TryGetPeriod(out Period period)
        {
            period = default;
            return false;
        }

        public virtual string FormatTime(DateTime time) => time.ToString("dd.MM.yyyy HH:mm:ss");

        public override string ToString() => this.Name;

        /// <summary>A copy whose settings can be changed apart from this one.</summary>
        public object Clone() => this.MemberwiseClone();

        public override bool Equals(object obj) => obj is HistoryAggregation other && other.GetType() == this.GetType() && other.ToString() == this.ToString();

        public override int GetHashCode() => this.ToString().GetHashCode();

        /// <summary>The value of the setting item of this name in a list, if there is one of type T.</summary>
        protected static bool TryGetSetting<T>(IList<SettingItem> settings, string name, out T value)
        {
            var item = settings?.FirstOrDefault(s => s.Name == name);
            if (item?.Value is T t)
            {
                value = t;
                return true;
            }
            value = default;
            return false;
        }

        internal abstract HistoryBuilder CreateBuilder(HistoricalData data);

        /// <summary>What the newest bar still needs before the next one starts.</summary>
        internal virtual string FormatRemaining(HistoryItemBar bar, long now) => string.Empty;

        /// <summary>Whether a trade (or quote price) at this time, price and size begins a new bar after the given one.</summary>
        internal virtual bool StartsNewBar(HistoryItemBar bar, long time, double price, double size, double tickSize) => true;

        /// <summary>Left and right edge of a bar that begins with a trade at this time.</summary>
        internal virtual void GetBounds(long time, out long left, out long right)
        {
            left = time;
            right = time;
        }

        /// <summary>Whether the right edge follows the newest trade (count-based bars) or stays at the bar's end.</summary>
        internal virtual bool RightFollowsTrades => true;
    }

    /// <summary>Turns trades and quotes into the items of one history.</summary>
    internal abstract class HistoryBuilder
    {
        protected readonly HistoricalData data;
        // Each side best first (bids from the highest price), so that the best level and the levels a row crosses come first.
        private readonly SortedDictionary<double, double> bids = new SortedDictionary<double, double>(Comparer<double>.Create((a, b) => b.CompareTo(a)));
        private readonly SortedDictionary<double, double> asks = new SortedDictionary<double, double>();

        internal double BestBid = double.NaN;
        internal double BestAsk = double.NaN;

        protected HistoryBuilder(HistoricalData data) => this.data = data;

        /// <summary>A book row of the history: keeps the best bid and ask up to date.</summary>
        internal void Book(FeedRow row)
        {
            var side = row.Kind == FeedRowKind.Bid ? this.bids : this.asks;
            var other = row.Kind == FeedRowKind.Bid ? this.asks : this.bids;
            if (row.Size > 0)
                side[row.Price] = row.Size;
            else
                side.Remove(row.Price);
            // As the live book: size resting at a price leaves no level of the other side at or beyond it.
            if (row.Size > 0)
                foreach (double price in other.Keys.TakeWhile(p => row.Kind == FeedRowKind.Bid ? p <= row.Price : p >= row.Price).ToList())
                    other.Remove(price);
            double bid = double.NaN, ask = double.NaN, bidSize = 0, askSize = 0;
            foreach (var kv in this.bids)
            {
                bid = kv.Key;
                bidSize = kv.Value;
                break;
            }
            foreach (var kv in this.asks)
            {
                ask = kv.Key;
                askSize = kv.Value;
                break;
            }
            if (bid != this.BestBid || ask != this.BestAsk)
                this.Quote(row.Time.Ticks, bid, ask, bidSize, askSize, false);
        }

        internal void Quote(long time, double bid, double ask, double bidSize, double askSize, bool live)
        {
            this.BestBid = bid;
            this.BestAsk = ask;
            if (this.data.LastTime < time)
                this.data.LastTime = time;
            this.OnQuote(time, bidSize, askSize, live);
        }

        protected virtual void OnQuote(long time, double bidSize, double askSize, bool live)
        {
        }

        /// <summary>Adds the trade at the given index of the history's trades; gives the item it went into.</summary>
        internal abstract IHistoryItem Trade(int index, HistoryTrade trade, bool live);

        internal virtual void Reset()
        {
        }

        /// <summary>Whether this history type is built from quotes rather than trades.</summary>
        protected bool FromQuotes
        {
            get
            {
                switch (this.data.HistoryType)
                {
                    case HistoryType.Bid:
                    case HistoryType.Ask:
                    case HistoryType.Medium:
                    case HistoryType.BidAsk:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>The price a quote gives an item of this history type.</summary>
        protected double QuotePrice() => this.data.HistoryType == HistoryType.Bid ? this.BestBid
            : this.data.HistoryType == HistoryType.Ask ? this.BestAsk
            : (this.BestBid + this.BestAsk) / 2;
    }

    /// <summary>Builds bars by an aggregation's rule (time, ticks, volume, range).</summary>
    internal class BarBuilder : HistoryBuilder
    {
        private readonly HistoryAggregation aggregation;
        private HistoryItemBar current;

        internal BarBuilder(HistoricalData data, HistoryAggregation aggregation) : base(data) => this.aggregation = aggregation;

        internal override void Reset() => this.current = null;

        internal override IHistoryItem Trade(int index, HistoryTrade trade, bool live)
        {
            if (this.FromQuotes)
                return null;
            var bar = this.Add(trade.Time, trade.Price, trade.Size, trade.Side == AggressorFlag.Buy ? true : trade.Side == AggressorFlag.Sell ? false : null, live);
            if (bar.TradeCount == 0)
                bar.FirstTrade = index;
            bar.TradeCount = index - bar.FirstTrade + 1;
            return bar;
        }

        protected override void OnQuote(long time, double bidSize, double askSize, bool live)
        {
            if (!this.FromQuotes)
            {
                if (this.current != null)
                {
                    this.current.Bid = this.BestBid;
                    this.current.Ask = this.BestAsk;
                }
                return;
            }
            double price = this.QuotePrice();
            if (!double.IsNaN(price))
                this.Add(time, price, 0, null, live);
        }

        private HistoryItemBar Add(long time, double price, double size, bool? buy, bool live)
        {
            double tickSize = this.data.Symbol?.TickSize ?? 0;
            var bar = this.current;
            bool isNew = bar == null || this.aggregation.StartsNewBar(bar, time, price, size, tickSize);
            if (isNew)
            {
                this.aggregation.GetBounds(time, out long left, out long right);
                var previous = this.current;
                bar = new HistoryItemBar { TicksLeft = left, Right = right };
                this.current = bar;
                bar.Add(price, size, buy);
                if (previous != null && this.data.UsePrevCloseAsOpen)
                {
                    bar.Open = previous.Close;
                    bar.High = Math.Max(bar.High, bar.Open);
                    bar.Low = Math.Min(bar.Low, bar.Open);
                }
            }
            else
                bar.Add(price, size, buy);
            bar.Bid = this.BestBid;
            bar.Ask = this.BestAsk;
            if (this.aggregation.RightFollowsTrades)
                bar.Right = time;
            if (isNew)
                this.data.AddItem(bar, live);
            else
                this.data.UpdateLastItem(bar, live);
            return bar;
        }
    }
}
