// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Collections.Generic;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// A selector whose item texts are localized when shown.
    /// </summary>
    public class SettingItemSelectorLocalized : SettingItemSelector
    {
        public SettingItemSelectorLocalized(string name, SelectItem value, List<SelectItem> items = null, int sortIndex = 0)
            : base(name, value, items, sortIndex)
        {
        }

        public SettingItemSelectorLocalized(string name, object value, IEnumerable<SelectItem> items = null, int sortIndex = 0)
            : base(name, value, items, sortIndex)
        {
        }

        public override SettingItemType Type => SettingItemType.SelectorLocalized;
    }
}
