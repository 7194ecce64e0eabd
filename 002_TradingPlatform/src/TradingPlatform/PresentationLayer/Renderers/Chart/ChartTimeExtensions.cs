using System;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Rounding of times down to the bar that holds them, for the chart's history ranges.
    /// </summary>
    public static class ChartTimeExtensions
    {
        /// <summary>
        /// The time rounded down to a whole multiple of step (counted from 1 January of year 1,
        /// so whole hours and minutes stay whole); 10:47 with 15 minutes gives 10:45.
        /// </summary>
        public static DateTime FloorTo(this DateTime time, TimeSpan step)
        {
            if (step.Ticks <= 0)
                return time;
            return new DateTime(time.Ticks - time.Ticks % step.Ticks, time.Kind);
        }

        /// <summary>
        /// The start of the bar of the period that holds the time: days, weeks (from Monday),
        /// months and years start on their calendar boundaries, shorter periods on whole multiples.
        /// </summary>
        public static DateTime FloorTo(this DateTime time, Period period)
        {
            int multiplier = Math.Max(1, period.PeriodMultiplier);
            switch (period.BasePeriod)
            {
                case BasePeriod.Year:
                    return new DateTime(time.Year - (time.Year - 1) % multiplier, 1, 1, 0, 0, 0, time.Kind);
                case BasePeriod.Month:
                    int months = (time.Year * 12 + time.Month - 1) % multiplier;
                    return new DateTime(time.Year, time.Month, 1, 0, 0, 0, time.Kind).AddMonths(-months);
                case BasePeriod.Week:
                    int sinceMonday = ((int)time.DayOfWeek + 6) % 7;
                    return new DateTime(time.Year, time.Month, time.Day, 0, 0, 0, time.Kind).AddDays(-sinceMonday);
                case BasePeriod.Day:
                    return new DateTime(time.Year, time.Month, time.Day, 0, 0, 0, time.Kind);
                default:
                    return time.FloorTo(period.Duration);
            }
        }
    }
}
