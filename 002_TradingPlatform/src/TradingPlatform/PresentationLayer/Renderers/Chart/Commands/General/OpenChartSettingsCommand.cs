using j;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General
{
    /// <summary>
    /// Represents a command for opening chart settings.
    /// </summary>
    public class OpenChartSettingsCommand : IChartCommand
    {
        /// <summary>
        /// Represents the chart.
        /// </summary>
        private Chart chart;

        /// <summary>
        /// Initializes an instance of the <see cref="OpenChartSettingsCommand"/> class.
        /// </summary>
        /// <param name="chart">Instance of <see cref="Chart"/> class.</param>
        public OpenChartSettingsCommand(Chart chart)
        {
            // The settings item is always visible. Enabled alone reflects whether a chart is held.
            this.chart = chart;
        }

        /// <summary>
        /// Gets whether open chart settings command menu item is visible or not.
        /// </summary>
        public bool Visible => true;

        /// <summary>
        /// Gets whether open chart settings command menu item is enabled or not.
        /// </summary>
        public bool Enabled => this.chart != null;

        /// <summary>
        /// Gets the title of the open chart settings command desired to be displayed.
        /// </summary>
        public string VisualName
        {
            get { return ll.겱걘(); }
        }

        /// <summary>
        /// Executes the chart settings command.
        /// </summary>
        public void Execute()
        {
            // The chart raises the settings request, passing the string from ll as its argument.
            // After Dispose this call does nothing.
            this.chart?.CallSettingsRequested(ll.건걞());
        }

        /// <summary>
        /// Releases all resources used by an instance of the <see cref="OpenChartSettingsCommand"/> class.
        /// </summary>
        public void Dispose()
        {
            // After this, Enabled reports false while Visible stays true.
            this.chart = null;
        }
    }
}
