// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// A button with an icon that runs its value.
    /// </summary>
    public class SettingItemIconedAction : SettingItem
    {
        public SettingItemIconedAction(string name, SettingItemActionDelegate value, int sortIndex = 0)
            : base(name, value, sortIndex)
        {
        }

        public override SettingItemType Type => SettingItemType.Custom;

        public SettingItemIconedActionType IconType { get; set; }
    }
}
