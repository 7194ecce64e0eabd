// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Drawing;

namespace TradingPlatform.BusinessLayer
{
    public class SettingItemColor : SettingItem
    {
        private bool @checked = true;

        public SettingItemColor(string name, Color value, int sortIndex = 0)
            : base(name, value, sortIndex)
        {
        }

        public override SettingItemType Type => SettingItemType.Color;

        /// <summary>The colour (the setting's value).</summary>
        public new Color Value
        {
            get => base.Value is Color color ? color : Color.Empty;
            set => base.Value = value;
        }

        /// <summary>
        /// The text beside the colour picker.
        /// </summary>
        public string ColorText { get; set; }

        /// <summary>
        /// The colour may be switched off (then it is transparent).
        /// </summary>
        public bool AllowDisableColor { get; set; }

        /// <summary>
        /// A check box before the colour switches the setting on and off (Checked).
        /// </summary>
        public bool WithCheckBox { get; set; }

        public bool Checked
        {
            get => this.@checked;
            set => this.SetValue(ref this.@checked, value);
        }
    }
}
