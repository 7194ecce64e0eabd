// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer
{
    public static class TimeUtils
    {
        /// <summary>
        /// The time now, in UTC: the platform's clock (the connection's, see TimeUtilsManager).
        /// </summary>
        public static DateTime DateTimeUtcNow => Core.Instance.TimeUtils.DateTimeUtcNow;
    }
}
