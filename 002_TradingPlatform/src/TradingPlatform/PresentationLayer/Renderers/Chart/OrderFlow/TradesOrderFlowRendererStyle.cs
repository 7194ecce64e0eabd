
/*
 * Trades order flow drawing styles: donut, bars, or circle.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow
{
    public enum TradesOrderFlowRendererStyle
    {
        Donut,

        Bars,

        Circle
    }
}
