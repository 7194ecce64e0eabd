namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    using TradingPlatform.BusinessLayer;
    /// <summary>
    /// Edits the time of a session with a date/time picker.
    /// </summary>
    public class SettingItemSessionTimeViewController : SettingItemDateTimeViewController
    {
        public SettingItemSessionTimeViewController(IHtmlBindable bindedObject, SettingItem settingItem, string parentId = null)
            : base(bindedObject, settingItem, parentId)
        {
        }
    }
}
