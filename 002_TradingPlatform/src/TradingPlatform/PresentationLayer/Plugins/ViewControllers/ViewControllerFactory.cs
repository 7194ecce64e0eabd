/*
 * Builds a view controller for a setting item on an HTML-bindable object, with an optional parent
 * id.
 */
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    public delegate SettingItemViewController ViewControllerFactory(IHtmlBindable bindedObject, SettingItem settingItem, string parentId = null);
}
