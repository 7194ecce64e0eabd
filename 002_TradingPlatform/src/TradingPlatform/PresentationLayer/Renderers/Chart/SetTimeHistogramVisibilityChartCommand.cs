/*
 * A chart command that reads and writes the single TimeHistogramVisible flag on the chart's
 * VolumeAnalysisRenderersSet as VisibilityChartCommandBase's get and set. It takes no index, and
 * the optional visibility goes straight to the base constructor.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Shows or hides the chart's time histogram.
    /// </summary>
    public class SetTimeHistogramVisibilityChartCommand : VisibilityChartCommandBase
    {
        public SetTimeHistogramVisibilityChartCommand(Chart chart, bool? visibility = null)
            : base(chart, visibility)
        {
        }

        public override string VisualName => "Time histogram";

        protected override bool GetVisible() => this.Chart.VolumeAnalysisRenderersSet.TimeHistogramVisible;

        protected override void SetVisible(bool visible) => this.Chart.VolumeAnalysisRenderersSet.TimeHistogramVisible = visible;
    }
}
