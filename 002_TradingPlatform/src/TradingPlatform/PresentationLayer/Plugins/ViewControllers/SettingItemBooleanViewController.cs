namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    using TradingPlatform.BusinessLayer;
    /// <summary>
    /// Edits a yes/no setting with a check box labelled with the setting's text: the check box
    /// editor in the template of boolean settings.
    /// </summary>
    internal class SettingItemBooleanViewController : SettingItemCheckBoxViewController
    {
        private const string TEMPLATE_NAME = "Setting.BooleanViewController";

        public SettingItemBooleanViewController(IHtmlBindable bindedObject, SettingItem settingItem, string parentId = null)
            : base(bindedObject, settingItem, TEMPLATE_NAME, parentId)
        {
        }
    }
}
