// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// A period setting; the editor leaves out the base periods in ExcludedPeriods.
    /// </summary>
    public class SettingItemPeriod : SettingItem
    {
        public SettingItemPeriod(string name, Period value, int sortIndex = 0)
            : base(name, value, sortIndex)
        {
        }

        public override SettingItemType Type => SettingItemType.Custom;

        public BasePeriod[] ExcludedPeriods { get; set; }
    }
}
