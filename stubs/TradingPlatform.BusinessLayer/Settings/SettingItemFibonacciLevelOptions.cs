// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// The levels of a Fibonacci tool; a new level gets DefaultFont.
    /// </summary>
    public class SettingItemFibonacciLevelOptions : SettingItem
    {
        public SettingItemFibonacciLevelOptions(string name, List<FibonacciLevelOptions> value, int sortIndex = 0)
            : base(name, value, sortIndex)
        {
        }

        public override SettingItemType Type => SettingItemType.FibonacciLevelsLocalized;

        public Font DefaultFont { get; set; }
    }
}
