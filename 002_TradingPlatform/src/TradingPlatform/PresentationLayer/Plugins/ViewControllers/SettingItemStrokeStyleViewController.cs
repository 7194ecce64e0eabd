namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    using TradingPlatform.BusinessLayer;
    /// <summary>
    /// Edits a setting that takes a line style, with a drop-down list of its items.
    /// </summary>
    internal class SettingItemStrokeStyleViewController : SettingItemSelectorViewController
    {
        public SettingItemStrokeStyleViewController(IHtmlBindable bindedObject, SettingItem settingItem, string parentId = null)
            : base(bindedObject, settingItem, parentId)
        {
        }
    }
}
