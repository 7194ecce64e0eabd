// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>A trading session of each day, from OpenTime to CloseTime (UTC times of day).</summary>
    public interface ISession
    {
        TimeSpan OpenTime { get; }

        TimeSpan CloseTime { get; }

        bool ContainsTime(TimeSpan timeOfDay);
    }
}
