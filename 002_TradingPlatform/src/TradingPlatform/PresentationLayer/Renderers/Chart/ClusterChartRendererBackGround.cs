/*
 * Cluster chart background modes: none, coloring by volume, trades or delta, histogram, or custom.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{

    public enum ClusterChartRendererBackGround
    {
        None,
        ColoringByVolume,
        ColoringByTrades,
        ColoringByDelta,
        Histogram,
        Custom
    }
}
