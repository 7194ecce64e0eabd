namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    using TradingPlatform.BusinessLayer;
    /// <summary>
    /// Edits a setting that takes one of a list of items, with a drop-down list.
    /// </summary>
    internal class SettingItemSelectorViewController : SettingItemComboViewController
    {
        public SettingItemSelectorViewController(IHtmlBindable bindedObject, SettingItem settingItem, string parentId = null)
            : base(bindedObject, settingItem, parentId)
        {
        }
    }
}
