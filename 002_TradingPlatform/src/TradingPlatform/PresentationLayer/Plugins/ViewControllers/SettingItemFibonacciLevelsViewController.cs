namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    using TradingPlatform.BusinessLayer;
    /// <summary>
    /// Edits a setting made of Fibonacci levels: one editor per inner setting.
    /// </summary>
    public class SettingItemFibonacciLevelsViewController : SettingItemGroupViewController
    {
        public SettingItemFibonacciLevelsViewController(IHtmlBindable bindedObject, SettingItem settingItem, string parentId = null)
            : base(bindedObject, settingItem, parentId)
        {
        }
    }
}
