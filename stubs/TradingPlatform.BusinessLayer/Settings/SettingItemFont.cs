// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Drawing;

namespace TradingPlatform.BusinessLayer
{
    public class SettingItemFont : SettingItem
    {
        public SettingItemFont(string name, Font value, int sortIndex = 0)
            : base(name, value, sortIndex)
        {
        }

        public override SettingItemType Type => SettingItemType.Font;

        /// <summary>The font (the setting's value).</summary>
        public new Font Value
        {
            get => base.Value as Font;
            set => base.Value = value;
        }

        /// <summary>
        /// The editor offers the general (platform) font as a choice.
        /// </summary>
        public bool UseGeneral { get; set; }
    }
}
