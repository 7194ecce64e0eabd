// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer
{
    public class StrategyEventArgs : EventArgs
    {
        internal StrategyEventArgs(StrategyLoggerEvent loggerEvent) => this.LoggerEvent = loggerEvent;

        public StrategyLoggerEvent LoggerEvent { get; }
    }
}
