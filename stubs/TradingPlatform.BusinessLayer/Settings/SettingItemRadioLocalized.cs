// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Collections.Generic;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// A selector shown as radio buttons with localized texts.
    /// </summary>
    public class SettingItemRadioLocalized : SettingItemSelector
    {
        public SettingItemRadioLocalized(string name, SelectItem value, List<SelectItem> items, int sortIndex = 0)
            : base(name, value, items, sortIndex)
        {
        }

        public SettingItemRadioLocalized(string name, object value, IEnumerable<SelectItem> items, int sortIndex = 0)
            : base(name, value, items, sortIndex)
        {
        }

        public override SettingItemType Type => SettingItemType.RadioListLocalized;
    }
}
