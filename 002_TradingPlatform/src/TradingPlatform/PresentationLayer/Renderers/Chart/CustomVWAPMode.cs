/*
 * Custom VWAP modes, Anchored or CustomRange, with Anchored as the zero default.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public enum CustomVWAPMode
    {
        Anchored,
        CustomRange
    }
}
