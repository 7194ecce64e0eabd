// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Collections.Generic;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>Bars that close once their high-low range reaches a number of ticks.</summary>
    public class HistoryAggregationRangeBars : HistoryAggregation
    {
        private int rangeInTicks;

        public HistoryAggregationRangeBars(int rangeInTicks) => this.rangeInTicks = rangeInTicks;

        public override IList<SettingItem> Settings
        {
            get => new List<SettingItem> { new SettingItemInteger("Range", this.rangeInTicks) };
            set
            {
                if (TryGetSetting(value, "Range", out int v))
                    this.rangeInTicks = v;
            }
        }

        public override string Name => "Range bars";

        public override string ToString() => $"{this.Name} {this.rangeInTicks}";

        internal override HistoryBuilder CreateBuilder(HistoricalData data) => new BarBuilder(data, this);

        internal override bool StartsNewBar(HistoryItemBar bar, long time, double price, double size, double tickSize)
        {
            double high = price > bar.High ? price : bar.High;
            double low = price < bar.Low ? price : bar.Low;
            return high - low > this.rangeInTicks * tickSize + tickSize / 2;
        }
    }
}
