/*
 * Side of the price scale, where Right is the zero default, plus four price scale window kinds.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public enum ChartPriceScaleRendererAlignment
    {
        Right,
        Left
    }

    public enum ChartPriceScaleRendererWindowType
    {
        Main,
        Overlay,
        Indicator,
        IndicatorOverlay
    }
}
