// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// A date range setting; its value is a DateTimeRange.
    /// </summary>
    public class SettingItemRangeSelector : SettingItem
    {
        public SettingItemRangeSelector(string name, DateTimeRange value, int sortIndex = 0)
            : base(name, value, sortIndex)
        {
        }

        public override SettingItemType Type => SettingItemType.HistoryPeriod;
    }
}
