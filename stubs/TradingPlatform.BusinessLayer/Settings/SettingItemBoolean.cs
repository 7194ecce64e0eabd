// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer
{
    public class SettingItemBoolean : SettingItem
    {
        public SettingItemBoolean(string name, bool value, int sortIndex = 0)
            : base(name, value, sortIndex)
        {
        }

        public override SettingItemType Type => SettingItemType.Boolean;

        /// <summary>
        /// The setting's value.
        /// </summary>
        public static implicit operator bool(SettingItemBoolean item) => item != null && (bool)item.Value;

        protected override object CoerceValue(object value) => value != null && Convert.ToBoolean(value);
    }
}
