
/*
 * Level2 coloring modes for trades order flow: one color, two colors, or heatmap.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow
{
    public enum TradesOrderFlowLevel2ColoringMode
    {
        Monochrome,

        Bichrome,

        Heatmap
    }
}
