// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Collections.Generic;
using TradingPlatform.BusinessLayer.Utils.Sounds;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// The sounds of the platform by name, and whether sounds play at all.
    /// </summary>
    public class SettingItemSound : SettingItem
    {
        public SettingItemSound(string name, Dictionary<string, SoundItem> value, int sortIndex = 0)
            : base(name, value, sortIndex)
        {
        }

        public override SettingItemType Type => SettingItemType.Custom;

        public bool EnableSounds { get; set; }
    }
}
