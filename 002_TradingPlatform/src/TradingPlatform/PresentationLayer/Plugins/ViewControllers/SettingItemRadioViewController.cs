namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    using TradingPlatform.BusinessLayer;
    /// <summary>
    /// Edits a setting that takes one of a few items, with radio buttons.
    /// </summary>
    public class SettingItemRadioViewController : SettingItemRadioLocalizedViewController
    {
        public SettingItemRadioViewController(IHtmlBindable bindedObject, SettingItem settingItem, string parentId = null)
            : base(bindedObject, settingItem, parentId)
        {
        }
    }
}
