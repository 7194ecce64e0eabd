// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Collections.Generic;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>Points and figures: columns of rising (X) or falling (O) boxes of BoxSize ticks; a move of
    /// ReversalCount boxes against the column starts the next one.</summary>
    public class HistoryAggregationPointsAndFigures : HistoryAggregation
    {
        public HistoryAggregationPointsAndFigures(int boxSize, int reversalCount)
        {
            this.BoxSize = boxSize;
            this.ReversalCount = reversalCount;
        }

        public int BoxSize { get; private set; }

        private int ReversalCount { get; set; }

        public override IList<SettingItem> Settings
        {
            get => new List<SettingItem> { new SettingItemInteger(nameof(this.BoxSize), this.BoxSize), new SettingItemInteger(nameof(this.ReversalCount), this.ReversalCount) };
            set
            {
                if (TryGetSetting(value, nameof(this.BoxSize), out int box))
                    this.BoxSize = box;
                if (TryGetSetting(value, nameof(this.ReversalCount), out int reversal))
                    this.ReversalCount = reversal;
            }
        }

        public override string Name => "Points & Figures";

        public override string ToString() => $"{this.Name} {this.BoxSize}x{this.ReversalCount}";

        internal override HistoryBuilder CreateBuilder(HistoricalData data) => new ColumnBuilder(data, this);

        private class ColumnBuilder : HistoryBuilder
        {
            private readonly HistoryAggregationPointsAndFigures aggregation;
            private HistoryItemBar column;
            private int direction;

            internal ColumnBuilder(HistoricalData data, HistoryAggregationPointsAndFigures aggregation) : base(data) => this.aggregation = aggregation;

            internal override void Reset() => this.column = null;

            internal override IHistoryItem Trade(int index, HistoryTrade trade, bool live)
            {
                double tick = this.data.Symbol?.TickSize ?? 0;
                double box = Math.Max(1, this.aggregation.BoxSize) * (tick > 0 ? tick : 1);
                double p = trade.Price;
                bool isNew = false;
                if (this.column == null)
                {
                    double level = Math.Floor(p / box) * box;
                    this.column = this.NewColumn(trade.Time, level, level, false, index);
                    isNew = true;
                }
                else if (this.direction >= 0 && p >= this.column.High + box)
                {
                    this.direction = 1;
                    this.column.High += Math.Floor((p - this.column.High) / box) * box;
                    this.column.Close = this.column.High;
                }
                else if (this.direction <= 0 && p <= this.column.Low - box)
                {
                    this.direction = -1;
                    this.column.Low -= Math.Floor((this.column.Low - p) / box) * box;
                    this.column.Close = this.column.Low;
                }
                else if (this.direction == 1 && p <= this.column.High - this.aggregation.ReversalCount * box)
                {
                    double top = this.column.High - box;
                    this.column = this.NewColumn(trade.Time, top, top - Math.Floor((top - p) / box) * box, true, index);
                    this.direction = -1;
                    isNew = true;
                }
                else if (this.direction == -1 && p >= this.column.Low + this.aggregation.ReversalCount * box)
                {
                    double bottom = this.column.Low + box;
                    this.column = this.NewColumn(trade.Time, bottom, bottom + Math.Floor((p - bottom) / box) * box, true, index);
                    this.direction = 1;
                    isNew = true;
                }
                var bar = this.column;
                bar.Volume += trade.Size;
                bar.QuoteVolume += trade.Price * trade.Size;
                bar.Ticks++;
                if (trade.Side == AggressorFlag.Buy) bar.BuyVolume += trade.Size;
                else if (trade.Side == AggressorFlag.Sell) bar.SellVolume += trade.Size;
                bar.Right = trade.Time;
                bar.TradeCount = index - bar.FirstTrade + 1;
                bar.SetData(HistoryItemBarEx.str_direction, this.direction < 0 ? HistoryItemBarEx.str_down : HistoryItemBarEx.str_up);
                if (isNew)
                    this.data.AddItem(bar, live);
                else
                    this.data.UpdateLastItem(bar, live);
                return bar;
            }

            private HistoryItemBar NewColumn(long time, double open, double close, bool reversal, int index)
            {
                var bar = new HistoryItemBar
                {
                    TicksLeft = time,
                    Open = open,
                    Close = close,
                    High = Math.Max(open, close),
                    Low = Math.Min(open, close),
                    FirstTrade = index
                };
                bar.SetData(HistoryItemBarEx.str_isreversalbox, reversal);
                return bar;
            }
        }
    }
}
