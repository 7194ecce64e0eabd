// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Linq;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>The platform's clock and time zones.</summary>
    public class TimeUtilsManager
    {
        internal TimeUtilsManager()
        {
        }

        /// <summary>Now, in UTC: the server clock of a connected connection (the replay's time, running on after the replay ends), else the machine's clock.</summary>
        public DateTime DateTimeUtcNow
        {
            get
            {
                Connection replaying = Core.Instance.Connections.All.FirstOrDefault(c => c.State == ConnectionState.Connected);
                return replaying != null ? replaying.Now : DateTime.UtcNow;
            }
        }

        /// <summary>The time zone that times are shown in: the machine's.</summary>
        public TimeZone SelectedTimeZone { get; } = new TimeZone(TimeZoneType.System, TimeZoneInfo.Local);

        public DateTime ConvertFromUTCToTimeZone(DateTime utc, TimeZone timeZone) =>
            TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), (timeZone ?? this.SelectedTimeZone).TimeZoneInfo);

        public DateTime ConvertFromUTCToSelectedTimeZone(DateTime utc) => this.ConvertFromUTCToTimeZone(utc, this.SelectedTimeZone);

        public DateTime ConvertFromSelectedTimeZoneToUTC(DateTime time) =>
            TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(time, DateTimeKind.Unspecified), this.SelectedTimeZone.TimeZoneInfo);
    }
}
