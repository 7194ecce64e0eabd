using j;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General
{
    /// <summary>
    /// Command that asks the chart to show its objects manager. It has no undo and no checked
    /// state.
    /// </summary>
    public class ShowObjectsManagerChartCommand : IChartCommand
    {
        private Chart chart;

        /// <summary>
        /// Initializes an instance of the <see cref="ShowObjectsManagerChartCommand"/> class.
        /// </summary>
        /// <param name="chart">Instance of <see cref="Chart"/> class.</param>
        public ShowObjectsManagerChartCommand(Chart chart)
        {
            this.chart = chart;
        }

        /// <summary>
        /// Gets whether show objects manager command menu item is visible or not.
        /// </summary>
        public bool Visible => this.chart != null;

        /// <summary>
        /// Gets whether show objects manager command menu item is enabled or not.
        /// </summary>
        public bool Enabled => this.chart != null;

        /// <summary>
        /// Gets the title of the show objects manager command desired to be displayed.
        /// </summary>
        public string VisualName => ll.겛걼();

        /// <summary>
        /// Executes the show objects manager command. Displays objects manager for the chart.
        /// </summary>
        public void Execute()
        {
            // The manager is raised as a request on the chart. No null check here.
            this.chart.CallObjectManagerRequested();
        }

        /// <summary>
        /// Releases all resources used by an instance of the <see cref="ShowObjectsManagerChartCommand"/> class.
        /// </summary>
        public void Dispose()
        {
            // After this, Visible and Enabled report false.
            this.chart = null;
        }
    }
}
