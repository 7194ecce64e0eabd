// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Collections.Generic;

namespace TradingPlatform.BusinessLayer.History.Aggregations
{
    /// <summary>
    /// The volume-weighted average price, one item per bar of the parameters' aggregation: the bar
    /// prices (by PriceType) weighed by the bar volumes since the range began. A range is a Period of
    /// days, a session day, or the whole history (DataType).
    /// </summary>
    public class HistoryAggregationVwap : HistoryAggregation
    {
        private readonly HistoryAggregationVwapParameters parameters;

        public HistoryAggregationVwap(HistoryAggregationVwapParameters parameters) => this.parameters = parameters;

        public override string Name => "VWAP";

        internal override HistoryBuilder CreateBuilder(HistoricalData data) => new VwapBuilder(data, this.parameters);

        private sealed class VwapItem : HistoryItem, IVwapHistoryItem
        {
            public double Value { get; set; }
            public int RangeIndex { get; set; }
            public double STDCoefficient { get; set; }
            public double MPDCoefficient { get; set; }
            public override double this[PriceType priceType] => this.Value;
        }

        private sealed class VwapBuilder : HistoryBuilder
        {
            private readonly HistoryAggregationVwapParameters parameters;
            private readonly HistoryAggregation bars;
            private readonly List<(double Price, double Volume)> closedBars = new List<(double, double)>();
            private HistoryItemBar bar;
            private VwapItem item;
            private long rangeKey = long.MinValue;
            private int rangeIndex = -1;
            private double previousRangeStd = double.NaN;
            private double previousRangeMpd = double.NaN;

            internal VwapBuilder(HistoricalData data, HistoryAggregationVwapParameters parameters) : base(data)
            {
                this.parameters = parameters;
                this.bars = parameters.Aggregation ?? new HistoryAggregationTime(Period.MIN1);
            }

            internal override void Reset()
            {
                this.closedBars.Clear();
                this.bar = null;
                this.item = null;
                this.rangeKey = long.MinValue;
                this.rangeIndex = -1;
            }

            internal override IHistoryItem Trade(int index, HistoryTrade trade, bool live)
            {
                double tickSize = this.data.Symbol?.TickSize ?? 0;
                bool isNew = this.bar == null || this.bars.StartsNewBar(this.bar, trade.Time, trade.Price, trade.Size, tickSize);
                if (isNew)
                {
                    if (this.bar != null)
                        this.closedBars.Add((this.BarPrice(this.bar), this.bar.Volume));
                    this.bars.GetBounds(trade.Time, out long left, out long right);
                    this.bar = new HistoryItemBar { TicksLeft = left, Right = right };
                    long key = this.RangeKey(left);
                    if (key != this.rangeKey)
                    {
                        if (this.item != null)
                        {
                            this.previousRangeStd = this.item.STDCoefficient;
                            this.previousRangeMpd = this.item.MPDCoefficient;
                        }
                        this.rangeKey = key;
                        this.rangeIndex++;
                        this.closedBars.Clear();
                    }
                    this.item = new VwapItem { TicksLeft = left, RangeIndex = this.rangeIndex };
                }
                this.bar.Add(trade.Price, trade.Size, null);
                this.Compute();
                if (isNew)
                    this.data.AddItem(this.item, live);
                else
                    this.data.UpdateLastItem(this.item, live);
                return this.item;
            }

            /// <summary>The VWAP and its deviations over the range's closed bars and the open one.</summary>
            private void Compute()
            {
                double price = this.BarPrice(this.bar), volume = this.bar.Volume;
                double sumV = volume, sumPV = price * volume;
                foreach (var (p, v) in this.closedBars)
                {
                    sumV += v;
                    sumPV += p * v;
                }
                double vwap = sumV > 0 ? sumPV / sumV : price;
                double sq = volume * (price - vwap) * (price - vwap), abs = volume * Math.Abs(price - vwap);
                foreach (var (p, v) in this.closedBars)
                {
                    sq += v * (p - vwap) * (p - vwap);
                    abs += v * Math.Abs(p - vwap);
                }
                this.item.Value = vwap;
                bool previous = this.parameters.StdCalculationType == VwapStdCalculationType.PreviousSessions;
                this.item.STDCoefficient = previous ? this.previousRangeStd : sumV > 0 ? Math.Sqrt(sq / sumV) : 0;
                this.item.MPDCoefficient = previous ? this.previousRangeMpd : sumV > 0 ? abs / sumV : 0;
            }

            private double BarPrice(HistoryItemBar b)
            {
                switch (this.parameters.PriceType)
                {
                    case VwapPriceType.Open: return b.Open;
                    case VwapPriceType.High: return b.High;
                    case VwapPriceType.Low: return b.Low;
                    case VwapPriceType.Median: return (b.High + b.Low) / 2;
                    case VwapPriceType.Typical: return (b.High + b.Low + b.Close) / 3;
                    case VwapPriceType.Weighted: return (b.High + b.Low + 2 * b.Close) / 4;
                    default: return b.Close;
                }
            }

            /// <summary>Which range a bar starting at this time is in.</summary>
            private long RangeKey(long time)
            {
                switch (this.parameters.DataType)
                {
                    case VwapDataType.Cumulated:
                        return 0;
                    case VwapDataType.AllSessions:
                        long offset = this.data.SessionsContainer?.GetSessionOffset(this.parameters.TimeZone, false, false) ?? 0;
                        return (time - offset) / TimeSpan.TicksPerDay;
                    default:
                        long zone = this.parameters.TimeZone?.TimeZoneInfo?.GetUtcOffset(new DateTime(time, DateTimeKind.Utc)).Ticks ?? 0;
                        var period = this.parameters.Period.Ticks > 0 ? this.parameters.Period : Period.DAY1;
                        new HistoryAggregationTime(period).GetBounds(time + zone, out long left, out _);
                        return left;
                }
            }
        }
    }
}
