// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Collections.Generic;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// A list the user adds settings to and removes them from; its value is that list.
    /// </summary>
    public class SettingItemList : SettingItem
    {
        public SettingItemList(string name, IList<SettingItem> value, int sortIndex = 0)
            : base(name, value, sortIndex)
        {
        }

        public override SettingItemType Type => SettingItemType.Custom;
    }
}
