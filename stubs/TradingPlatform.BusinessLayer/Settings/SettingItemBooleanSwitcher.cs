// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// A boolean setting shown as a switch.
    /// </summary>
    public class SettingItemBooleanSwitcher : SettingItemBoolean
    {
        public SettingItemBooleanSwitcher(string name, bool value, int sortIndex = 0)
            : base(name, value, sortIndex)
        {
        }
    }
}
