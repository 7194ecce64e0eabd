/*
 * Trade billet display: a marker alone, or a marker with a label.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{

    public enum ChartTradingToolsTradeBilletDisplayType
    {
        Marker,
        MarkerAndLabel,
    }
}
