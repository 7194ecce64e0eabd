namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    using TradingPlatform.BusinessLayer;
    /// <summary>
    /// Edits a setting made of price levels: one editor per inner setting.
    /// </summary>
    public class SettingItemPriceLevelsViewController : SettingItemGroupViewController
    {
        public SettingItemPriceLevelsViewController(IHtmlBindable bindedObject, SettingItem settingItem, string parentId = null)
            : base(bindedObject, settingItem, parentId)
        {
        }
    }
}
