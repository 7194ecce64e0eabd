// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// A time zone the user may pick, and where it comes from.
    /// </summary>
    public class TimeZone
    {
        public TimeZone(TimeZoneType type, TimeZoneInfo timeZoneInfo)
        {
            this.Type = type;
            this.TimeZoneInfo = timeZoneInfo;
        }

        public TimeZoneType Type { get; }

        public TimeZoneInfo TimeZoneInfo { get; }

        /// <summary>
        /// The zone's offset from UTC, as "(UTC+01:00) ".
        /// </summary>
        public static string ShortName(TimeZone timeZone)
        {
            var offset = timeZone.TimeZoneInfo.BaseUtcOffset;
            string sign = offset < TimeSpan.Zero ? "-" : "+";
            return $"(UTC{sign}{offset.Duration():hh\\:mm}) ";
        }

        /// <summary>
        /// The places the zone is named after: its display name without a leading "(UTC...)".
        /// </summary>
        public static string Cities(TimeZone timeZone)
        {
            string name = timeZone.TimeZoneInfo.DisplayName ?? timeZone.TimeZoneInfo.Id;
            int end = name.StartsWith("(") ? name.IndexOf(')') : -1;
            return end >= 0 ? name.Substring(end + 1).Trim() : name;
        }

        public override string ToString() => ShortName(this) + Cities(this);
    }
}
