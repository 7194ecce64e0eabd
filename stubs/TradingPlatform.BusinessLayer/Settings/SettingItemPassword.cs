// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// A password setting: its value is a PasswordHolder.
    /// </summary>
    public class SettingItemPassword : SettingItem
    {
        public SettingItemPassword(string name, PasswordHolder value, int sortIndex = 0)
            : base(name, value, sortIndex)
        {
        }

        public override SettingItemType Type => SettingItemType.Custom;
    }
}
