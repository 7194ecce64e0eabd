/*
 * Data source modes for cluster charts: single, double, or imbalance view.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{

    public enum ClusterChartRendererDataSourceMode
    {
        Single,
        Double,
        ImbalanceView
    }
}
