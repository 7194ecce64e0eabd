// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer
{
    public class StrategyInfo : ScriptInfo
    {
        internal StrategyInfo(Type type, string name) : base(type, name)
        {
        }
    }
}
