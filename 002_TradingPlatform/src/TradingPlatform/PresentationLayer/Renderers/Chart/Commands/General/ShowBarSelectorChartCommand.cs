using j;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General
{
    /// <summary>
    /// Represents a command for selecting a bar.
    /// </summary>
    public class ShowBarSelectorChartCommand : IChartCommand, ICheckable
    {
        /// <summary>
        /// Represents the chart.
        /// </summary>
        private Chart chart;
        /// <summary>
        /// The command sets selection to this value rather than toggling it.
        /// </summary>
        private readonly bool value;
   
        /// <summary>
        /// Gets whether the bar is selected.
        /// </summary>
        public bool IsActive => this.chart?.barSelectorRenderer?.AllowBarSelection ?? false;

        /// <summary>
        /// Initializes an instance of the <see cref="ShowBarSelectorChartCommand"/> class.
        /// </summary>
        /// <param name="chart">Instance of <see cref="Chart"/> class.</param>
        /// <param name="value">Defines whether to select a bar</param>
        public ShowBarSelectorChartCommand(Chart chart, bool value)
        {
            this.chart = chart;
            this.value = value;
        }

        /// <summary>
        /// Gets whether show bar selector command menu item is visible or not.
        /// </summary>
        public bool Visible => this.chart != null;

        /// <summary>
        /// Gets whether show bar selector command menu item is enabled or not.
        /// </summary>
        public bool Enabled => this.chart != null;

        /// <summary>
        /// Gets the title of the show bar selector command desired to be displayed.
        /// </summary>
        public string VisualName => ll.겛겅();

        /// <summary>
        /// Executes the show bar selector command.
        /// </summary>
        public void Execute()
        {
            // No null check. This needs a chart and a bar selector renderer.
            this.chart.barSelectorRenderer.AllowBarSelection = this.value;
            // The property is read back after it is set, so the notification carries what the
            // renderer actually holds.
            this.chart.CallOnTimeAndSalesAllowBarSelectChanged(this.chart.barSelectorRenderer.AllowBarSelection);
        }

        /// <summary>
        /// Releases all resources used by an instance of the <see cref="ShowBarSelectorChartCommand"/> class.
        /// </summary>
        public void Dispose()
        {
            // After this, Visible, Enabled and IsActive report false.
            this.chart = null;
        }
    }
}
