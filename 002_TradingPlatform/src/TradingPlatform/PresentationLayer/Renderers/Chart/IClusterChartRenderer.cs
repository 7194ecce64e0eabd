/*
 * Settable cluster chart options: data source mode, background mode, and two volume analysis
 * fields, DataSource1 and DataSource2.
 */
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public interface IClusterChartRenderer
    {
        ClusterChartRendererDataSourceMode DataSourceMode { get; set; }
        ClusterChartRendererBackGround BackGround { get; set; }
        VolumeAnalysisField DataSource1 { get; set; }
        VolumeAnalysisField DataSource2 { get; set; }
    }
}
