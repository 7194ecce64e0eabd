using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.Hotkeys;
using TradingPlatform.PresentationLayer.Plugins.Hotkeys.Custom;
using TradingPlatform.PresentationLayer.Plugins.Hotkeys.Custom.Collection;

namespace TradingPlatform.Start
{
    /// <summary>
    /// A panel's hotkeys: its list of hotkeys and the container of the custom hotkeys that the user
    /// makes on the settings screen, as its PluginInfo names them, and the keys pressed in it.
    /// </summary>
    internal static class PanelHotkeys
    {
        /// <summary>
        /// The panel class's properties of a hotkey list and of a custom hotkeys container, if it has them.
        /// </summary>
        public static PluginInfo WithHotkeys(this PluginInfo info)
        {
            PropertyInfo[] properties = info.PluginType.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy);
            info.HotkeysProperty = properties.FirstOrDefault(p => p.PropertyType == typeof(List<Hotkey>));
            info.CustomHotkeyContainerProperty = properties.FirstOrDefault(p => p.PropertyType == typeof(CustomHotkeysContainer));
            return info;
        }

        /// <summary>
        /// A key pressed in a panel: its hotkeys (Plugin.ProcessHotkey), then its custom hotkeys, else
        /// the panel's own keys. A key typed into a text box of the panel's page is the box's.
        /// </summary>
        public static void OnKeyDown(Plugin plugin, NativeKeyEventArgs args)
        {
            if (!Plugin.IsAnyInputFocused(plugin, args) && (plugin.ProcessHotkey(args, plugin) || RunCustomHotkey(plugin, args)))
                args.Handled = true;
            else
                plugin.OnKeyDown(args);
        }

        /// <summary>
        /// The panel's active, complete custom hotkey of this key, carried out the way its kind says.
        /// </summary>
        private static bool RunCustomHotkey(Plugin plugin, NativeKeyEventArgs args)
        {
            var container = plugin.PluginInfo?.CustomHotkeyContainerProperty?.GetValue(null) as CustomHotkeysContainer;
            CustomHotkeyInformation hotkey = container?.CustomHotkeys.Select(h => h.CustomHotkeyInfo)
                .FirstOrDefault(h => h.IsActive && !h.HasErrors && h.Matches(args.Key, args.Modifiers));
            switch (hotkey)
            {
                case ChangeSymbolCustomHotkeyInformation changeSymbol:
                    plugin.CurrentSymbol = changeSymbol.Symbol;
                    return true;
                case AddIndicatorCustomHotkeyInformation addIndicator when plugin is IIndicatorSupportedPlugin indicators:
                    indicators.AddIndicator(addIndicator.ScriptInfo, null);
                    return true;
                case PlaceOrderCustomHotkeyInformation placeOrder:
                    Core.Instance.PlaceOrder(new PlaceOrderRequestParameters(placeOrder.PlaceOrderRequest) { SendingSource = plugin.Name });
                    return true;
                default:
                    return false;
            }
        }
    }
}
