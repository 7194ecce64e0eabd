// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>One line of a strategy's log.</summary>
    public class StrategyLoggerEvent
    {
        internal StrategyLoggerEvent(DateTime time, string text)
        {
            this.Time = time;
            this.Event = text;
        }

        internal DateTime Time { get; }

        public string Event { get; }
    }
}
