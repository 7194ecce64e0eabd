// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.BusinessLayer
{
    public class SettingItemLineOptions : SettingItem
    {
        public SettingItemLineOptions(string name, LineOptions value, int sortIndex = 0)
            : base(name, value, sortIndex)
        {
        }

        public override SettingItemType Type => SettingItemType.LineOptions;
    }
}
