/*
 * Marker kinds for a plugin: none or color.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public enum PluginMarker
    {
        None,
        Color,
    }
}
