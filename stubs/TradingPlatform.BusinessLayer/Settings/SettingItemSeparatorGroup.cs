// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// A titled block of settings inside a section, in SortIndex order.
    /// </summary>
    public class SettingItemSeparatorGroup : SettingItemVisualGroup
    {
        public SettingItemSeparatorGroup(string text = null, int sortIndex = 0)
            : base(text, sortIndex)
        {
        }
    }
}
