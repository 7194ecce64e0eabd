// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Collections.Generic;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// A row of check boxes: its value is the list of boolean settings shown in it.
    /// </summary>
    public class SettingItemBooleanLocalized : SettingItem
    {
        public SettingItemBooleanLocalized(string name, IList<SettingItem> value, int sortIndex = 0)
            : base(name, value, sortIndex)
        {
        }

        public override SettingItemType Type => SettingItemType.BooleanLocalized;
    }
}
