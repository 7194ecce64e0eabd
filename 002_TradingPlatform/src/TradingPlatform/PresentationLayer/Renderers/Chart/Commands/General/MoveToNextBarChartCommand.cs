using j;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General
{
    /// <summary>
    /// Represents a command for moving to next bar
    /// </summary>
    public class MoveToNextBarChartCommand : IChartCommand, IUndoRedo
    {
        /// <summary>
        /// Represents the chart.
        /// </summary>
        private Chart chart;

        /// <summary>
        /// Initializes an instance of the <see cref="MoveToNextBarChartCommand"/> class.
        /// </summary>
        /// <param name="chart">Instance of <see cref="Chart"/> class.</param>
        public MoveToNextBarChartCommand(Chart chart)
        {
            this.chart = chart;
        }

        /// <summary>
        /// Gets whether move to next bar command menu item is visible or not.
        /// </summary>
        public bool Visible => this.chart != null;

        /// <summary>
        /// Gets whether move to next bar command menu item is enabled or not.
        /// </summary>
        public bool Enabled => this.chart != null;

        /// <summary>
        /// Gets the title of the move to next bar command desired to be displayed.
        /// </summary>
        public string VisualName => ll.건거();

        /// <summary>
        /// Executes the move to next bar command.
        /// </summary>
        public void Execute()
        {           
            // Steps forward by one. Undo steps by minus one, so the pair only cancels out if
            // CheckAndSeti1 kept the value unchanged both times.
            this.Control(1);
        }

        /// <summary>
        /// Adds the signed offset to MainWindow.i1 and hands the sum to the chart's checking
        /// setter, without assigning it directly. For example, i1 = 10 with value -1 requests 9.
        /// </summary>
        private void Control(double value)
        {
            chart.CheckAndSeti1(chart.MainWindow.i1 + value);
        }

        /// <summary>
        /// Determines whether there are currently any changes to undo
        /// </summary>
        /// <returns>True when the Undo action can be performed</returns>
        public bool CanUndo()
        {
            // False when the chart is null or is being disposed.
            return chart?.GoingToDispose == false;
        }

        /// <summary>
        /// Undo the last action
        /// </summary>
        public void Undo()
        {
            // Relative step with no stored state. An Undo without a prior Execute still moves back
            // one bar.
            this.Control(-1);
        }

        /// <summary>
        /// Determines whether there are currently any changes to redo
        /// </summary>
        /// <returns>True when the Redo action can be performed</returns>
        public bool CanRedo()
        {
            return chart?.GoingToDispose == false;
        }

        /// <summary>
        /// Redo the last action
        /// </summary>
        public void Redo()
        {
            this.Execute();
        }

        /// <summary>
        /// Releases all resources used by an instance of the <see cref="MoveToNextBarChartCommand"/> class.
        /// </summary>
        public void Dispose()
        {
            // After this, Visible, Enabled, CanUndo and CanRedo report false.
            this.chart = null;
        }
    }
}
