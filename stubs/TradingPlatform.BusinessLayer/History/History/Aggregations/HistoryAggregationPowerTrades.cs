// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Collections.Generic;
using TradingPlatform.BusinessLayer.PowerTrades;

namespace TradingPlatform.BusinessLayer.History.Aggregations
{
    /// <summary>
    /// Power trades: the trades (of the allowed sizes) within TimeInterval seconds are gathered; once they
    /// reach TotalVolume and their price range, delta and volume against the preceding basis interval
    /// pass the filters, they make one zone item and gathering starts anew.
    /// </summary>
    public class HistoryAggregationPowerTrades : HistoryAggregation
    {
        private readonly HistoryAggregationPowerTradesParameters parameters;

        public HistoryAggregationPowerTrades(HistoryAggregationPowerTradesParameters parameters) => this.parameters = parameters;

        public override string Name => "Power trades";

        internal override HistoryBuilder CreateBuilder(HistoricalData data) => new ZoneBuilder(data, this.parameters);

        private sealed class Zone : HistoryItem, IPowerTradesHistoryItem
        {
            public DateTime LeftTime => this.TimeLeft;
            public DateTime RightTime => new DateTime(this.Right, DateTimeKind.Utc);
            public long Right;
            public override long TicksRight => this.Right;
            public double MinPrice { get; set; }
            public double MaxPrice { get; set; }
            public double Cumulative { get; set; }
            public double Delta { get; set; }
            public double DeltaPercent => this.Cumulative == 0 ? 0 : Math.Round(this.Delta / this.Cumulative * 100, 2);
            public double BasisRatioPercent { get; set; }
            public override double this[PriceType priceType] => priceType == PriceType.High ? this.MaxPrice : priceType == PriceType.Low ? this.MinPrice : priceType == PriceType.Volume ? this.Cumulative : priceType == PriceType.Delta ? this.Delta : (this.MinPrice + this.MaxPrice) / 2;
        }

        private sealed class ZoneBuilder : HistoryBuilder
        {
            private readonly HistoryAggregationPowerTradesParameters p;
            private readonly Queue<HistoryTrade> window = new Queue<HistoryTrade>();
            private readonly Queue<HistoryTrade> basis = new Queue<HistoryTrade>();
            private double basisVolume;

            internal ZoneBuilder(HistoricalData data, HistoryAggregationPowerTradesParameters parameters) : base(data) => this.p = parameters;

            internal override void Reset()
            {
                this.window.Clear();
                this.basis.Clear();
                this.basisVolume = 0;
            }

            internal override IHistoryItem Trade(int index, HistoryTrade trade, bool live)
            {
                long basisTicks = (long)(this.p.BasisVolumeInterval * TimeSpan.TicksPerSecond);
                while (this.basis.Count > 0 && this.basis.Peek().Time < trade.Time - basisTicks)
                    this.basisVolume -= this.basis.Dequeue().Size;
                double usual = this.p.BasisVolumeInterval > 0 && this.basisVolume > 0 ? this.basisVolume * this.p.TimeInterval / this.p.BasisVolumeInterval : double.NaN;
                this.basis.Enqueue(trade);
                this.basisVolume += trade.Size;

                if ((this.p.MinTradeVolume > 0 && trade.Size < this.p.MinTradeVolume) || (this.p.MaxTradeVolume > 0 && trade.Size > this.p.MaxTradeVolume))
                    return null;
                long windowTicks = (long)(this.p.TimeInterval * TimeSpan.TicksPerSecond);
                while (this.window.Count > 0 && this.window.Peek().Time < trade.Time - windowTicks)
                    this.window.Dequeue();
                this.window.Enqueue(trade);

                var zone = new Zone { TicksLeft = this.window.Peek().Time, Right = trade.Time, MinPrice = double.MaxValue, MaxPrice = double.MinValue };
                foreach (var t in this.window)
                {
                    zone.Cumulative += t.Size;
                    zone.Delta += t.Side == AggressorFlag.Buy ? t.Size : t.Side == AggressorFlag.Sell ? -t.Size : 0;
                    zone.MinPrice = Math.Min(zone.MinPrice, t.Price);
                    zone.MaxPrice = Math.Max(zone.MaxPrice, t.Price);
                }
                if (zone.Cumulative < this.p.TotalVolume)
                    return null;
                double tick = this.p.CustomTickSize ?? this.data.Symbol?.TickSize ?? 0;
                int height = tick > 0 ? (int)Math.Round((zone.MaxPrice - zone.MinPrice) / tick) + 1 : 1;
                zone.BasisRatioPercent = double.IsNaN(usual) ? double.NaN : Math.Round(zone.Cumulative / usual * 100, 2);
                if ((this.p.MinZoneHeight > 0 && height < this.p.MinZoneHeight) || (this.p.MaxZoneHeight > 0 && height > this.p.MaxZoneHeight)
                    || Math.Abs(zone.DeltaPercent) < this.p.DeltaFilter
                    || (this.p.BasisRatioFilter > 0 && !(zone.BasisRatioPercent >= this.p.BasisRatioFilter)))
                    return null;
                this.window.Clear();
                this.data.AddItem(zone, live);
                return zone;
            }
        }
    }
}
