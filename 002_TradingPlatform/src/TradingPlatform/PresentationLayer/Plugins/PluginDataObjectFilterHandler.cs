/*
 * Filter predicate that takes any data object and returns a bool.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public delegate bool PluginDataObjectFilterHandler(object dataObject);
}
