// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// Two colours edited together (as up and down, or buy and sell).
    /// </summary>
    public class SettingItemPairColor : SettingItem
    {
        private bool @checked = true;

        public SettingItemPairColor(string name, PairColor value, int sortIndex = 0)
            : base(name, value, sortIndex)
        {
        }

        public override SettingItemType Type => SettingItemType.PairColor;

        public bool AllowDisableColor1 { get; set; }

        public bool AllowDisableColor2 { get; set; }

        public bool WithCheckBox { get; set; }

        public bool Checked
        {
            get => this.@checked;
            set => this.SetValue(ref this.@checked, value);
        }
    }
}
