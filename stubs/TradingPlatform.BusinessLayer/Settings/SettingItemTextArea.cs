// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// A text setting of several lines.
    /// </summary>
    public class SettingItemTextArea : SettingItemString
    {
        public SettingItemTextArea(string name, string value, int sortIndex = 0)
            : base(name, value, sortIndex)
        {
        }

        public override SettingItemType Type => SettingItemType.LargeString;
    }
}
