namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    using TradingPlatform.BusinessLayer;
    /// <summary>
    /// Edits an alert setting: one editor per setting of the alert.
    /// </summary>
    public class SettingItemAlertViewController : SettingItemGroupViewController
    {
        /// <summary>
        /// The argument that shows and hides setting editors pass to the page.
        /// </summary>
        public const string item = "item";

        public SettingItemAlertViewController(IHtmlBindable bindedObject, SettingItem settingItem, string parentId = null)
            : base(bindedObject, settingItem, parentId)
        {
        }
    }
}
