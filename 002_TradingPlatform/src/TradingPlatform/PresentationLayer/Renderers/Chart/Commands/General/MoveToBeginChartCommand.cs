using j;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General
{
    /// <summary>
    /// Represents a command for moving a chart view to the begin.
    /// </summary>
    public class MoveToBeginChartCommand : IChartCommand
    {
        /// <summary>
        /// Represents the chart.
        /// </summary>
        private Chart chart;

        /// <summary>
        /// Initializes an instance of the <see cref="MoveToBeginChartCommand"/> class.
        /// </summary>
        /// <param name="chart">Instance of <see cref="Chart"/> class.</param>
        public MoveToBeginChartCommand(Chart chart)
        {
            // The item is hidden when the chart reports it is already at the beginning. It is also
            // hidden when the chart is null, because a null compared with false is not equal.
            this.chart = chart;
        }

        /// <summary>
        /// Gets whether move to begin chart command menu item is visible or not.
        /// </summary>
        public bool Visible => this.chart?.IsAtTheBegin == false;

        /// <summary>
        /// Gets whether move to begin chart command menu item is enabled or not.
        /// </summary>
        public bool Enabled => true;

        /// <summary>
        /// Gets the title of the move to begin chart command desired to be displayed.
        /// </summary>
        public string VisualName
        {
            get { return ll.건겙(); }
        }

        /// <summary>
        /// Executes the move to begin chart command.
        /// </summary>
        public void Execute()
        {
            // Enabled is always true and there is no null check here, so this needs a chart that
            // has not been disposed.
            this.chart.ToBegin();
        }

        /// <summary>
        /// Releases all resources used by an instance of the <see cref="MoveToBeginChartCommand"/> class.
        /// </summary>
        public void Dispose()
        {
            // After this, Visible reports false. Execute would dereference null.
            this.chart = null;
        }
    }
}
