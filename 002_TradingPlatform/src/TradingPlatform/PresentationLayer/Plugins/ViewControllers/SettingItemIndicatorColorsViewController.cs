namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    using TradingPlatform.BusinessLayer;
    /// <summary>
    /// Edits a setting made of an indicator's colours: one editor per inner setting.
    /// </summary>
    public class SettingItemIndicatorColorsViewController : SettingItemGroupViewController
    {
        public SettingItemIndicatorColorsViewController(IHtmlBindable bindedObject, SettingItem settingItem, string parentId = null)
            : base(bindedObject, settingItem, parentId)
        {
        }
    }
}
