namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    using TradingPlatform.BusinessLayer;
    /// <summary>
    /// Edits a setting that takes an indicator's source price, with a drop-down list of its items.
    /// </summary>
    internal class SettingItemIndicatorSourceViewController : SettingItemSelectorViewController
    {
        public SettingItemIndicatorSourceViewController(IHtmlBindable bindedObject, SettingItem settingItem, string parentId = null)
            : base(bindedObject, settingItem, parentId)
        {
        }
    }
}
