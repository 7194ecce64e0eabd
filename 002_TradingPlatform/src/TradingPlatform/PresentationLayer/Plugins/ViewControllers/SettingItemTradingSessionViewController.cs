namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    using TradingPlatform.BusinessLayer;
    /// <summary>
    /// Edits a setting that takes a trading session, with a drop-down list of its items.
    /// </summary>
    internal class SettingItemTradingSessionViewController : SettingItemSelectorViewController
    {
        public SettingItemTradingSessionViewController(IHtmlBindable bindedObject, SettingItem settingItem, string parentId = null)
            : base(bindedObject, settingItem, parentId)
        {
        }
    }
}
