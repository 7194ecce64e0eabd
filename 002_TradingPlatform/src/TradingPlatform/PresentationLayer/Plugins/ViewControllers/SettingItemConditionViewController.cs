namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    using TradingPlatform.BusinessLayer;
    /// <summary>
    /// Edits a setting made of an alert condition: one editor per inner setting.
    /// </summary>
    public class SettingItemConditionViewController : SettingItemGroupViewController
    {
        public SettingItemConditionViewController(IHtmlBindable bindedObject, SettingItem settingItem, string parentId = null)
            : base(bindedObject, settingItem, parentId)
        {
        }
    }
}
