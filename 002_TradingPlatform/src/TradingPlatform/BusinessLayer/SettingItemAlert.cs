// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
// It names presentation-layer types, so it is compiled with the presentation layer (see the README's Stand-ins section).
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// One table alert among the settings; its value is the alert's data.
    /// </summary>
    public class SettingItemAlert : SettingItem
    {
        public SettingItemAlert(string name, AlertData value, int sortIndex = 0)
            : base(name, value, sortIndex)
        {
        }

        public override SettingItemType Type => SettingItemType.AlertData;
    }
}
