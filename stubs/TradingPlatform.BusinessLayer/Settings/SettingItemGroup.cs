// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Collections.Generic;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// A setting whose value is the list of settings under it.
    /// </summary>
    public class SettingItemGroup : SettingItem
    {
        public SettingItemGroup(string name, IList<SettingItem> value, int sortIndex = 0)
            : base(name, value, sortIndex)
        {
        }

        public override SettingItemType Type => SettingItemType.Group;

        /// <summary>
        /// The group is shown even when it holds no settings.
        /// </summary>
        public bool AllowCreateEmptyGroup { get; set; }
    }
}
