using j;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General
{
    /// <summary>
    /// Represents a chart command for opening symbol lookup.
    /// </summary>
    public class OpenSymbolLookupChartCommand : IChartCommand
    {
        /// <summary>
        /// Represents the chart.
        /// </summary>
        private Chart chart;

        /// <summary>
        /// Initializes an instance of the <see cref="OpenSymbolLookupChartCommand"/> class.
        /// </summary>
        /// <param name="chart">Instance of <see cref="Chart"/> class.</param>
        public OpenSymbolLookupChartCommand(Chart chart)
        {
            // The lookup item is always visible. Enabled alone reflects whether a chart is held.
            this.chart = chart;
        }

        /// <summary>
        /// Gets whether open symbol lookup command menu item is visible or not.
        /// </summary>
        public bool Visible => true;

        /// <summary>
        /// Gets whether open symbol lookup command menu item is enabled or not.
        /// </summary>
        public bool Enabled => this.chart != null;

        /// <summary>
        /// Gets the title of the open symbol lookup command desired to be displayed.
        /// </summary>
        public string VisualName
        {
            get { return ll.건겣(); }
        }

        /// <summary>
        /// Executes the symbol lookup command.
        /// </summary>
        public void Execute()
        {
            // Symbol lookup is requested through the chart and not opened here. The
            // null-conditional makes this a no-op after Dispose.
            this.chart?.CallSymbolChangingRequested();
        }

        /// <summary>
        /// Releases all resources used by an instance of the <see cref="OpenSymbolLookupChartCommand"/> class.
        /// </summary>
        public void Dispose()
        {
            // After this, Enabled reports false while Visible stays true.
            this.chart = null;
        }
    }
}
