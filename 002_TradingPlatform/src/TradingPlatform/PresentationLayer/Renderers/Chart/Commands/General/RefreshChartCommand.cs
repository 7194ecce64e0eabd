using j;
using TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General
{
    /// <summary>
    /// Represents a command for refreshing a chart.
    /// </summary>
    public class RefreshChartCommand : IChartCommand
    {
        /// <summary>
        /// Represents the chart.
        /// </summary>
        private Chart chart;
        /// <summary>
        /// Chooses both the menu title and whether RefreshChart reloads bars.
        /// </summary>
        private readonly bool forceReload;

        /// <summary>
        /// Initializes an instance of the <see cref="RefreshChartCommand"/> class.
        /// </summary>
        /// <param name="chart">Instance of <see cref="Chart"/> class.</param>
        /// <param name="forceReload">Defines whether to refresh bars before the update</param>
        public RefreshChartCommand(Chart chart, bool forceReload)
        {
            // Visible is false for DOM surface charts, but Enabled does not check the chart type.
            this.chart = chart;
            this.forceReload = forceReload;
        }

        /// <summary>
        /// Gets whether refresh chart command menu item is visible or not.
        /// </summary>
        public bool Visible => this.chart != null && this.chart is not DomSurfaceChart;

        /// <summary>
        /// Gets whether refresh chart command menu item is enabled or not.
        /// </summary>
        public bool Enabled => this.chart != null;

        /// <summary>
        /// Gets the title of the refresh chart command desired to be displayed.
        /// </summary>
        public string VisualName => this.forceReload ? ll.건걨() : ll.건걄();

        /// <summary>
        /// Executes the refresh chart command.
        /// </summary>
        public void Execute()
        {
            // No null check here. This needs a chart that has not been disposed.
            this.chart.RefreshChart(this.forceReload);
        }

        /// <summary>
        /// Releases all resources used by an instance of the <see cref="RefreshChartCommand"/> class.
        /// </summary>
        public void Dispose()
        {
            // After this, Visible and Enabled report false.
            this.chart = null;
        }
    }
}
