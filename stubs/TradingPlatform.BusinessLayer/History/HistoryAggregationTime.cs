// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Collections.Generic;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>Bars of a fixed length of time, aligned to UTC boundaries of their period.</summary>
    public class HistoryAggregationTime : HistoryAggregation
    {
        private Period period;

        public HistoryAggregationTime(Period period) => this.period = period;

        public override Period Period => this.period;

        public override IList<SettingItem> Settings
        {
            get => new List<SettingItem> { new SettingItemPeriod(nameof(this.Period), this.period) };
            set
            {
                if (TryGetSetting(value, nameof(this.Period), out Period p))
                    this.period = p;
            }
        }

        /// <summary>A day of bars for intraday periods, a year of daily bars, ten years of longer ones.</summary>
        public override DateTimeRange DefaultRange => new DateTimeRange(
            this.period.BasePeriod < BasePeriod.Day ? Period.DAY1 : this.period.BasePeriod == BasePeriod.Day ? Period.YEAR1 : new Period(BasePeriod.Year, 10),
            DateTimeRangeType.Rolling);

        public override string Name => "Time";

        public override TimeScaleType TimeScaleType => this.Period.BasePeriod == BasePeriod.Tick ? TimeScaleType.NonLinear : TimeScaleType.TimeInterval;

        public override bool TryGetPeriod(out Period period)
        {
            period = this.period;
            return true;
        }

        public override string FormatTime(DateTime time)
        {
            switch (this.Period.BasePeriod)
            {
                case BasePeriod.Tick:
                case BasePeriod.Second: return time.ToString("dd.MM.yyyy HH:mm:ss");
                case BasePeriod.Minute:
                case BasePeriod.Hour: return time.ToString("dd.MM.yyyy HH:mm");
                case BasePeriod.Month: return time.ToString("MM.yyyy");
                case BasePeriod.Year: return time.ToString("yyyy");
                default: return time.ToString("dd.MM.yyyy");
            }
        }

        public override string ToString() => $"{this.Name} {this.Period}";

        internal override HistoryBuilder CreateBuilder(HistoricalData data) => this.Period.BasePeriod == BasePeriod.Tick
            ? new HistoryAggregationTick(this.Period.PeriodMultiplier).CreateBuilder(data)
            : new BarBuilder(data, this);

        internal override bool RightFollowsTrades => false;

        internal override bool StartsNewBar(HistoryItemBar bar, long time, double price, double size, double tickSize) => time >= bar.TicksRight;

        internal override void GetBounds(long time, out long left, out long right)
        {
            var t = new DateTime(time, DateTimeKind.Utc);
            int m = Math.Max(1, this.Period.PeriodMultiplier);
            switch (this.Period.BasePeriod)
            {
                case BasePeriod.Week:
                    var monday = t.Date.AddDays(-(((int)t.DayOfWeek + 6) % 7));
                    left = monday.Ticks;
                    right = monday.AddDays(7 * m).Ticks;
                    return;
                case BasePeriod.Month:
                    int months = (t.Year * 12 + t.Month - 1) / m * m;
                    var month = new DateTime(months / 12, months % 12 + 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    left = month.Ticks;
                    right = month.AddMonths(m).Ticks;
                    return;
                case BasePeriod.Year:
                    var year = new DateTime((t.Year - 1) / m * m + 1, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    left = year.Ticks;
                    right = year.AddYears(m).Ticks;
                    return;
                default:
                    long length = this.Period.Ticks;
                    left = time / length * length;
                    right = left + length;
                    return;
            }
        }

        internal override string FormatRemaining(HistoryItemBar bar, long now)
        {
            var left = TimeSpan.FromTicks(Math.Max(0, bar.TicksRight - now));
            return left.TotalDays >= 1 ? left.ToString(@"d\.hh\:mm\:ss") : left.ToString(@"hh\:mm\:ss");
        }
    }
}
