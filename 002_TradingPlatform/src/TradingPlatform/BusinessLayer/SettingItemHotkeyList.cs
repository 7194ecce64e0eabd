// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
// It names presentation-layer types, so it is compiled with the presentation layer (see the README's Stand-ins section).
using System.Collections.Generic;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// The hotkeys of a plugin: its value is the list of hotkeys, and CustomHotkeysContainer holds
    /// the hotkeys the user made.
    /// </summary>
    public class SettingItemHotkeyList : SettingItem
    {
        /// <summary>
        /// An empty list, to be read from XML.
        /// </summary>
        public SettingItemHotkeyList()
            : base(null, new List<HotkeyInformation>())
        {
        }

        public SettingItemHotkeyList(string name, List<HotkeyInformation> value, CustomHotkeysContainer customHotkeysContainer)
            : base(name, value)
        {
            this.CustomHotkeysContainer = customHotkeysContainer;
        }

        public override SettingItemType Type => SettingItemType.Custom;

        public CustomHotkeysContainer CustomHotkeysContainer { get; set; }
    }
}
