// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    public class SettingItemInteger : SettingItem
    {
        public SettingItemInteger(string name, int value, int sortIndex = 0) : base(name, value) { this.SortIndex = sortIndex; }
        public int Minimum { get; set; } public int Maximum { get; set; }
    }
}
