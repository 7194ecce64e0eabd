// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    public class SettingItemDouble : SettingItem
    {
        public SettingItemDouble(string name, double value, int sortIndex = 0) : base(name, value) { this.SortIndex = sortIndex; }
        public double Minimum { get; set; } public double Maximum { get; set; } public double Increment { get; set; } public int DecimalPlaces { get; set; }
    }
}
