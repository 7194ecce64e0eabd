// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// A line of text among the settings; its value, if any, is shown after the text.
    /// </summary>
    public class SettingItemLabel : SettingItem
    {
        public SettingItemLabel(string name, object value, int sortIndex = 0)
            : base(name, value, sortIndex)
        {
        }

        public override SettingItemType Type => SettingItemType.Label;
    }
}
