namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    using TradingPlatform.BusinessLayer;
    /// <summary>
    /// Edits a setting that takes a margin type, with a drop-down list of its items.
    /// </summary>
    internal class SettingItemMarginTypeViewController : SettingItemSelectorViewController
    {
        public SettingItemMarginTypeViewController(IHtmlBindable bindedObject, SettingItem settingItem, string parentId = null)
            : base(bindedObject, settingItem, parentId)
        {
        }
    }
}
