/*
 * Shows or hides the time statistics by reading and writing the TimeStatisticsVisible flag of the
 * chart's volume analysis renderers set, with the visibility passed on to the base command.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Shows or hides the chart's time statistics (the bar statistics table).
    /// </summary>
    public class SetTimeStatisticsVisibilityChartCommand : VisibilityChartCommandBase
    {
        public SetTimeStatisticsVisibilityChartCommand(Chart chart, bool? visibility = null)
            : base(chart, visibility)
        {
        }

        public override string VisualName => "Time statistics";

        protected override bool GetVisible() => this.Chart.VolumeAnalysisRenderersSet.TimeStatisticsVisible;

        /// <summary>
        /// Writes the same flag that GetVisible reads, so both must keep pointing at one property.
        /// </summary>
        protected override void SetVisible(bool visible) => this.Chart.VolumeAnalysisRenderersSet.TimeStatisticsVisible = visible;
    }
}
