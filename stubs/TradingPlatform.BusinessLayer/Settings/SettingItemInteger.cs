// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    public class SettingItemInteger : SettingItemNumber<int>
    {
        public SettingItemInteger(string name, long value, int sortIndex = 0)
            : base(name, value, int.MinValue, int.MaxValue, 1, sortIndex)
        {
        }

        public override SettingItemType Type => SettingItemType.Integer;
    }
}
