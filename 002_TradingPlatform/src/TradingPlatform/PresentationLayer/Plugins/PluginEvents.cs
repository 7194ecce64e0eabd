/*
 * String names of plugin events: popup closing and changes of the selected symbol or account.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public static class PluginEvents
    {
        public const string POPUP_CLOSE = "PopupClose";
        public const string SELECTED_SYMBOL_CHANGED = "SelectedSymbolChanged";
        public const string SELECTED_ACCOUNT_CHANGED = "SelectedAccountChanged";
    }
}
