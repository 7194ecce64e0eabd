// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// A titled block that settings are shown in, in SortIndex order.
    /// </summary>
    public class SettingItemSeparatorGroup
    {
        public SettingItemSeparatorGroup(string text = null, int sortIndex = 0)
        {
            this.Text = text;
            this.SortIndex = sortIndex;
        }

        public string Text { get; }

        public int SortIndex { get; }
    }
}
