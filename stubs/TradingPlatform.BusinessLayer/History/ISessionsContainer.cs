// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>A set of daily sessions: which times of a day are in session.</summary>
    public interface ISessionsContainer
    {
        ISession[] ActiveSessions { get; }

        bool ContainsDate(DateTime dateTime);

        bool ContainsDate(long ticks);

        ISession GetSessionForDate(DateTime dateTime);

        /// <summary>Where the (first) session's day begins, in ticks after midnight (UTC, or in the time zone).</summary>
        long GetSessionOffset(TimeZone timeZone, bool ignoreActualOffset, bool adoptOffsetOnChartTimeZone);
    }
}
