/*
 * Handler for named plugin events; it receives the plugin and any extra arguments.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public delegate void PluginEventHandler(IPlugin plugin, params object[] args);
}
