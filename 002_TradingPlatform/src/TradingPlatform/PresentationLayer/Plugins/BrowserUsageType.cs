/*
 * Names the two browser usage modes, with None as the zero default.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public enum BrowserUsageType
    {
        None,
        Default,
    }
}
