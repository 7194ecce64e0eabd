// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// On which time frames a drawing shows; its value is a TimeFrameConfig.
    /// </summary>
    public class SettingItemTimeFrameConfig : SettingItem
    {
        public SettingItemTimeFrameConfig(string name, TimeFrameConfig value, int sortIndex = 0)
            : base(name, value, sortIndex)
        {
        }

        public override SettingItemType Type => SettingItemType.DrawingTimeFrameVisibility;
    }
}
