using System.Collections.Generic;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.Start
{
    /// <summary>
    /// The ladder panel's settings for the settings screen: the panel's and the ladder's.
    /// </summary>
    internal sealed partial class LadderPanel
    {
        /// <summary>
        /// The ladder's settings stand in the group "Settings", as a table panel keeps its table's.
        /// </summary>
        public override IList<SettingItem> Settings
        {
            get
            {
                IList<SettingItem> settings = base.Settings;
                if (this.dom != null)
                    settings.Add(new SettingItemGroup("Settings", this.dom.Settings, 0));
                return settings;
            }
            set
            {
                base.Settings = value;
                if (this.dom != null && new SettingsHolder(value).TryGetValue("Settings", out SettingItem item))
                    this.dom.Settings = item.Value as IList<SettingItem>;
            }
        }
    }
}
