namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    using TradingPlatform.BusinessLayer;
    /// <summary>
    /// Edits a setting that takes a panel position, with a drop-down list of its items.
    /// </summary>
    internal class SettingItemPanelPositionViewController : SettingItemSelectorViewController
    {
        public SettingItemPanelPositionViewController(IHtmlBindable bindedObject, SettingItem settingItem, string parentId = null)
            : base(bindedObject, settingItem, parentId)
        {
        }
    }
}
