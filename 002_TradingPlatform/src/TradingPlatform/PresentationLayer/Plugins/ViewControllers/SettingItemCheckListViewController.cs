namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    using TradingPlatform.BusinessLayer;
    /// <summary>
    /// Edits a setting made of a list of switches: one editor per inner setting.
    /// </summary>
    public class SettingItemCheckListViewController : SettingItemGroupViewController
    {
        public SettingItemCheckListViewController(IHtmlBindable bindedObject, SettingItem settingItem, string parentId = null)
            : base(bindedObject, settingItem, parentId)
        {
        }
    }
}
