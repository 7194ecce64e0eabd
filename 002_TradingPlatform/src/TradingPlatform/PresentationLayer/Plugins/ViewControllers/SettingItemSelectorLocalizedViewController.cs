namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    using TradingPlatform.BusinessLayer;
    /// <summary>
    /// Edits a setting that takes a list of items whose texts are localized, with a drop-down list of its items.
    /// </summary>
    internal class SettingItemSelectorLocalizedViewController : SettingItemSelectorViewController
    {
        public SettingItemSelectorLocalizedViewController(IHtmlBindable bindedObject, SettingItem settingItem, string parentId = null)
            : base(bindedObject, settingItem, parentId)
        {
        }
    }
}
