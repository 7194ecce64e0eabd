// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// A button among the settings; its value is what the button runs.
    /// </summary>
    public class SettingItemAction : SettingItem
    {
        public SettingItemAction(string name, SettingItemActionDelegate value, int sortIndex = 0)
            : base(name, value, sortIndex)
        {
        }

        public override SettingItemType Type => SettingItemType.Custom;

        /// <summary>
        /// The text beside the button.
        /// </summary>
        public string LabelText { get; set; }
    }
}
