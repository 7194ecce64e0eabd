// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Collections.Generic;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>Bars that close once their traded volume reaches a size.</summary>
    public class HistoryAggregationVolume : HistoryAggregation
    {
        private double volume;

        public HistoryAggregationVolume(double volume) => this.volume = volume;

        public override IList<SettingItem> Settings
        {
            get => new List<SettingItem> { new SettingItemDouble("Volume", this.volume) };
            set
            {
                if (TryGetSetting(value, "Volume", out double v))
                    this.volume = v;
            }
        }

        public override string Name => "Volume";

        public override string ToString() => $"{this.Name} {this.volume}";

        internal override HistoryBuilder CreateBuilder(HistoricalData data) => new BarBuilder(data, this);

        internal override bool StartsNewBar(HistoryItemBar bar, long time, double price, double size, double tickSize) => bar.Volume >= this.volume;

        internal override string FormatRemaining(HistoryItemBar bar, long now) => (this.volume - bar.Volume).ToString();
    }
}
