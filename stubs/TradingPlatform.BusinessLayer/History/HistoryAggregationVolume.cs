// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>Bars that close once their traded volume reaches a size.</summary>
    public class HistoryAggregationVolume : HistoryAggregation
    {
        private readonly double volume;

        public HistoryAggregationVolume(double volume) => this.volume = volume;

        public override string Name => "Volume";

        public override string ToString() => $"{this.Name} {this.volume}";

        internal override HistoryBuilder CreateBuilder(HistoricalData data) => new BarBuilder(data, this);

        internal override bool StartsNewBar(HistoryItemBar bar, long time, double price, double size, double tickSize) => bar.Volume >= this.volume;

        internal override string FormatRemaining(HistoryItemBar bar, long now) => (this.volume - bar.Volume).ToString();
    }
}
