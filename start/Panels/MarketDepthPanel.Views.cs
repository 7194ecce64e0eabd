using System.Collections.Generic;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.Start
{
    /// <summary>
    /// The market depth panel's settings for the settings screen: the panel's and the depth's.
    /// </summary>
    internal sealed partial class MarketDepthPanel
    {
        /// <summary>
        /// The depth's settings stand in the group "Settings", as the ladder panel keeps its ladder's.
        /// </summary>
        public override IList<SettingItem> Settings
        {
            get
            {
                IList<SettingItem> settings = base.Settings;
                if (this.depth != null)
                    settings.Add(new SettingItemGroup("Settings", this.depth.Settings, 0));
                return settings;
            }
            set
            {
                base.Settings = value;
                if (this.depth != null && new SettingsHolder(value).TryGetValue("Settings", out SettingItem item))
                    this.depth.Settings = item.Value as IList<SettingItem>;
            }
        }
    }
}
