// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// A whole number picked on a slider.
    /// </summary>
    public class SettingItemSlider : SettingItem
    {
        public SettingItemSlider(string name, ulong value, int sortIndex = 0)
            : base(name, value, sortIndex)
        {
        }

        public override SettingItemType Type => SettingItemType.Custom;
    }
}
