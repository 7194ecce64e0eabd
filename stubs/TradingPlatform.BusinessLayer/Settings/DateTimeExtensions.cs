// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// Time zone conversions through Core.Instance.TimeUtils, called on the time itself.
    /// </summary>
    public static class DateTimeExtensions
    {
        public static DateTime ConvertFromUTCToSelectedTimeZone(this DateTime utc) => Core.Instance.TimeUtils.ConvertFromUTCToSelectedTimeZone(utc);

        public static DateTime ConvertFromSelectedTimeZoneToUTC(this DateTime time) => Core.Instance.TimeUtils.ConvertFromSelectedTimeZoneToUTC(time);

        public static DateTime ToSelectedTimeZone(this DateTime utc) => Core.Instance.TimeUtils.ConvertFromUTCToSelectedTimeZone(utc);

        public static DateTime FromSelectedTimeZoneToUtc(this DateTime time) => Core.Instance.TimeUtils.ConvertFromSelectedTimeZoneToUTC(time);

        /// <summary>
        /// The time with its seconds (and anything smaller) dropped: 10:05:40 gives 10:05:00.
        /// </summary>
        public static DateTime TrimSeconds(this DateTime time) => new DateTime(time.Ticks - time.Ticks % TimeSpan.TicksPerMinute, time.Kind);
    }
}
