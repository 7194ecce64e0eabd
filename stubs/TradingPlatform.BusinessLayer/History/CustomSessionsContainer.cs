// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Linq;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>A named set of daily sessions.</summary>
    public class CustomSessionsContainer : ISessionsContainer
    {
        internal CustomSessionsContainer(string id, string name, params Session[] sessions)
        {
            this.Id = id;
            this.Name = name;
            this.ActiveSessions = sessions;
        }

        public string Id { get; }

        public string Name { get; }

        public ISession[] ActiveSessions { get; }

        public bool ContainsDate(DateTime dateTime) => this.ActiveSessions.Any(s => s.ContainsTime(dateTime.TimeOfDay));

        public bool ContainsDate(long ticks) => this.ContainsDate(new DateTime(ticks, DateTimeKind.Utc));

        public ISession GetSessionForDate(DateTime dateTime) => this.ActiveSessions.FirstOrDefault(s => s.ContainsTime(dateTime.TimeOfDay));

        public long GetSessionOffset(TimeZone timeZone, bool ignoreActualOffset, bool adoptOffsetOnChartTimeZone)
        {
            long offset = this.ActiveSessions.Length > 0 ? this.ActiveSessions[0].OpenTime.Ticks : 0;
            if (adoptOffsetOnChartTimeZone && timeZone?.TimeZoneInfo != null)
                offset += (ignoreActualOffset ? timeZone.TimeZoneInfo.BaseUtcOffset : timeZone.TimeZoneInfo.GetUtcOffset(DateTime.UtcNow)).Ticks;
            long day = TimeSpan.TicksPerDay;
            return (offset % day + day) % day;
        }

        /// <summary>One daily session; a close at or before the open runs over midnight.</summary>
        internal sealed class Session : ISession
        {
            internal Session(TimeSpan openTime, TimeSpan closeTime)
            {
                this.OpenTime = openTime;
                this.CloseTime = closeTime;
            }

            public TimeSpan OpenTime { get; }

            public TimeSpan CloseTime { get; }

            public bool ContainsTime(TimeSpan timeOfDay) => this.OpenTime < this.CloseTime
                ? timeOfDay >= this.OpenTime && timeOfDay < this.CloseTime
                : timeOfDay >= this.OpenTime || timeOfDay < this.CloseTime;
        }
    }
}
