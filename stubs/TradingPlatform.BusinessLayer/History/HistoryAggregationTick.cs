// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Collections.Generic;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>Bars of a fixed number of trades. One tick of a quote history gives one quote item.</summary>
    public class HistoryAggregationTick : HistoryAggregation
    {
        public HistoryAggregationTick(int ticksCount) => this.TicksCount = ticksCount;

        public int TicksCount { get; private set; }

        public override IList<SettingItem> Settings
        {
            get => new List<SettingItem> { new SettingItemInteger("TicksCount", this.TicksCount) };
            set
            {
                if (TryGetSetting(value, "TicksCount", out int v))
                    this.TicksCount = v;
            }
        }

        public override string Name => VolumeHistoryAggregation.WorkType;

        public override string ToString() => $"{this.Name} {this.TicksCount}";

        internal override HistoryBuilder CreateBuilder(HistoricalData data) => this.TicksCount == 1 && (data.HistoryType == HistoryType.Bid || data.HistoryType == HistoryType.Ask || data.HistoryType == HistoryType.BidAsk)
            ? new QuoteItemBuilder(data)
            : new BarBuilder(data, this);

        internal override bool StartsNewBar(HistoryItemBar bar, long time, double price, double size, double tickSize) => bar.Ticks >= this.TicksCount;

        internal override string FormatRemaining(HistoryItemBar bar, long now) => (this.TicksCount - bar.Ticks).ToString();
    }

    /// <summary>One item per change of the best bid or ask.</summary>
    internal class QuoteItemBuilder : HistoryBuilder
    {
        internal QuoteItemBuilder(HistoricalData data) : base(data)
        {
        }

        internal override IHistoryItem Trade(int index, HistoryTrade trade, bool live) => null;

        protected override void OnQuote(long time, double bidSize, double askSize, bool live)
        {
            if (double.IsNaN(this.BestBid) && double.IsNaN(this.BestAsk))
                return;
            this.data.AddItem(new HistoryItemTick { TicksLeft = time, Bid = this.BestBid, Ask = this.BestAsk, BidSize = bidSize, AskSize = askSize }, live);
        }
    }
}
