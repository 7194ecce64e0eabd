// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// A double setting with a link beside it that runs LinkAction.
    /// </summary>
    public class SettingItemDoubleWithLink : SettingItemDouble
    {
        public SettingItemDoubleWithLink(string name, double value, int sortIndex = 0)
            : base(name, value, sortIndex)
        {
        }

        public Action<SettingItem> LinkAction { get; set; }
    }
}
