using j;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General
{
    /// <summary>
    /// Represents a command for exporting a chart.
    /// </summary>
    public class ExportChartCommand : IChartCommand
    {
        /// <summary>
        /// Represents the chart.
        /// </summary>
        private Chart chart;

        /// <summary>
        /// Initializes an instance of the <see cref="ExportChartCommand"/> class.
        /// </summary>
        /// <param name="chart">Instance of <see cref="Chart"/> class.</param>
        public ExportChartCommand(Chart chart)
        {
            this.chart = chart;
        }

        /// <summary>
        /// Gets whether chart export command menu item is visible or not.
        /// </summary>
        public bool Visible
        {
            get
            {
                // Visible and Enabled both depend only on whether the chart reference is still
                // held.
                if (this.chart == null)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Gets whether chart export command menu item is enabled or not.
        /// </summary>
        public bool Enabled => this.chart != null;

        /// <summary>
        /// Gets the title of the chart export command desired to be displayed.
        /// </summary>
        public string VisualName
        {
            get { return ll.건겐(); }
        }

        /// <summary>
        /// Executes the chart export command.
        /// </summary>
        public void Execute()
        {
            // The export is raised as a request on the chart and is not performed here. After
            // Dispose the null-conditional makes this call do nothing.
            this.chart?.CallExportScreenRequested();
        }

        /// <summary>
        /// Releases all resources used by an instance of the <see cref="ExportChartCommand"/> class.
        /// </summary>
        public void Dispose()
        {
            // After this, Visible and Enabled report false and Execute becomes a no-op.
            this.chart = null;
        }
    }
}
