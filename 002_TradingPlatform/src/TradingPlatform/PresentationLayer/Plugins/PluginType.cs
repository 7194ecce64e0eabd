/*
 * Plugin kinds: a panel, or anything else.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public enum PluginType
    {
        Panel,
        Other,
    }
}
