/*
 * Control button positions: Bottom, which is the zero default, or Top.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public enum TPAStrategyDataCacheToolControlButtonsPosition
    {
        Bottom,
        Top
    }
}
