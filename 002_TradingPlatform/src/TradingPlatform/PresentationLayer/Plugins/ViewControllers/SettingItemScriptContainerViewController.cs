namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    using TradingPlatform.BusinessLayer;
    /// <summary>
    /// Edits a setting made of a script's settings: one editor per inner setting.
    /// </summary>
    public class SettingItemScriptContainerViewController : SettingItemGroupViewController
    {
        public SettingItemScriptContainerViewController(IHtmlBindable bindedObject, SettingItem settingItem, string parentId = null)
            : base(bindedObject, settingItem, parentId)
        {
        }
    }
}
