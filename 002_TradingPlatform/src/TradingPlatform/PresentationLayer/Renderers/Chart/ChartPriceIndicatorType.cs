/*
 * Price indicator styles, with None last, so the zero default is ScaleMarker.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public enum ChartPriceIndicatorType
    {
        ScaleMarker,
        ScaleMarkerWithLine,
        None
    }
}
