namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    using TradingPlatform.BusinessLayer;
    /// <summary>
    /// Edits a setting that takes a history period, with a drop-down list of its items.
    /// </summary>
    internal class SettingItemHistoryIntervalViewController : SettingItemSelectorViewController
    {
        public SettingItemHistoryIntervalViewController(IHtmlBindable bindedObject, SettingItem settingItem, string parentId = null)
            : base(bindedObject, settingItem, parentId)
        {
        }
    }
}
