// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer.Utils
{
    /// <summary>
    /// A span of time (UTC). Given by its ends it stays fixed; given by a period it follows the
    /// platform's clock (the connection's server time), recomputed by Update: Rolling and Today reach back one period from now, Current and
    /// Fixed are the calendar period (day, week from Monday, month...) that holds now, Previous the
    /// one before it. A shift moves the span back by that much.
    /// </summary>
    [Serializable]
    public class DateTimeRange
    {
        private Period? shift;

        /// <summary>An empty range.</summary>
        public DateTimeRange()
        {
            this.RangeType = DateTimeRangeType.Fixed;
        }

        public DateTimeRange(DateTime from, DateTime to)
        {
            this.SetRange(from, to);
        }

        public DateTimeRange(Period period, DateTimeRangeType rangeType = DateTimeRangeType.Today)
        {
            this.SetRange(period, rangeType);
        }

        public DateTimeRange(Period period, Period shift, DateTimeRangeType rangeType)
        {
            this.shift = shift;
            this.SetRange(period, rangeType);
        }

        public DateTimeRange(DateTimeRange other)
        {
            this.Period = other.Period;
            this.RangeType = other.RangeType;
            this.shift = other.shift;
            this.From = other.From;
            this.To = other.To;
            this.ByPeriod = other.ByPeriod;
        }

        public DateTime From { get; private set; }

        public DateTime To { get; private set; }

        public Period Period { get; private set; }

        public DateTimeRangeType RangeType { get; private set; }

        private bool ByPeriod { get; set; }

        /// <summary>
        /// Fixes the range to the span from..to (the earlier end first).
        /// </summary>
        public void SetRange(DateTime from, DateTime to)
        {
            this.From = from <= to ? from : to;
            this.To = from <= to ? to : from;
            this.RangeType = DateTimeRangeType.Fixed;
            this.ByPeriod = false;
        }

        /// <summary>
        /// Makes the range follow the clock by period, as rangeType says.
        /// </summary>
        public void SetRange(Period period, DateTimeRangeType rangeType)
        {
            this.Period = period;
            this.RangeType = rangeType;
            this.ByPeriod = true;
            this.Update();
        }

        /// <summary>
        /// Recomputes a range that follows the clock; a range given by its ends stays.
        /// </summary>
        public void Update()
        {
            if (!this.ByPeriod)
                return;
            DateTime now = Core.Instance.TimeUtils.DateTimeUtcNow;
            DateTime from, to;
            switch (this.RangeType)
            {
                case DateTimeRangeType.Current:
                case DateTimeRangeType.Fixed:
                case DateTimeRangeType.SessionCustom:
                    from = StartOf(now, this.Period);
                    to = Add(from, this.Period, 1);
                    break;
                case DateTimeRangeType.Previous:
                    to = StartOf(now, this.Period);
                    from = Add(to, this.Period, -1);
                    break;
                default:
                    to = now;
                    from = Add(now, this.Period, -1);
                    break;
            }
            if (this.shift.HasValue)
            {
                from = Add(from, this.shift.Value, -1);
                to = Add(to, this.shift.Value, -1);
            }
            this.From = from;
            this.To = to;
        }

        public override bool Equals(object obj) =>
            obj is DateTimeRange other && other.ByPeriod == this.ByPeriod && other.RangeType == this.RangeType &&
            (this.ByPeriod ? other.Period == this.Period && Nullable.Equals(other.shift, this.shift) : other.From == this.From && other.To == this.To);

        /// <summary>Ranges are alike when they are equal, so a range menu finds the item of the range it holds.</summary>
        public static bool operator ==(DateTimeRange left, DateTimeRange right) => left?.Equals(right) ?? right is null;

        public static bool operator !=(DateTimeRange left, DateTimeRange right) => !(left == right);

        public override int GetHashCode() => this.ByPeriod ? this.Period.GetHashCode() ^ (int)this.RangeType : this.From.GetHashCode() ^ this.To.GetHashCode();

        public override string ToString() => $"{this.From:u} - {this.To:u}";

        private static DateTime Add(DateTime time, Period period, int times)
        {
            int count = period.PeriodMultiplier * times;
            switch (period.BasePeriod)
            {
                case BasePeriod.Month:
                    return time.AddMonths(count);
                case BasePeriod.Year:
                    return time.AddYears(count);
                default:
                    return time.AddTicks(Period.TicksInBasePeriod(period.BasePeriod) * count);
            }
        }

        /// <summary>
        /// The start of the calendar period of that length that holds time.
        /// </summary>
        private static DateTime StartOf(DateTime time, Period period)
        {
            int multiplier = Math.Max(1, period.PeriodMultiplier);
            switch (period.BasePeriod)
            {
                case BasePeriod.Year:
                    return new DateTime(time.Year - (time.Year - 1) % multiplier, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                case BasePeriod.Month:
                    int months = (time.Month - 1) % multiplier;
                    return new DateTime(time.Year, time.Month, 1, 0, 0, 0, DateTimeKind.Utc).AddMonths(-months);
                case BasePeriod.Week:
                    int sinceMonday = ((int)time.DayOfWeek + 6) % 7;
                    return time.Date.AddDays(-sinceMonday - 7 * (multiplier - 1));
                case BasePeriod.Day:
                    return time.Date.AddDays(-(multiplier - 1));
                default:
                    long length = Period.TicksInBasePeriod(period.BasePeriod) * multiplier;
                    long sinceMidnight = time.TimeOfDay.Ticks;
                    return new DateTime(time.Date.Ticks + sinceMidnight - sinceMidnight % Math.Max(1, length), DateTimeKind.Utc);
            }
        }
    }
}
