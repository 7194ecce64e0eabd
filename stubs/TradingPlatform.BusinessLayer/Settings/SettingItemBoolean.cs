// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    public class SettingItemBoolean : SettingItem
    {
        public SettingItemBoolean(string name, bool value, int sortIndex = 0) : base(name, value) { this.SortIndex = sortIndex; }
        
    }
}
