/*
 * Ways a price scale moves: zoom, pan, or a custom mode.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public enum ChartPriceScaleRendererScaleMovingType
    {
        Zoom,
        Pan,
        Custom
    }
}
