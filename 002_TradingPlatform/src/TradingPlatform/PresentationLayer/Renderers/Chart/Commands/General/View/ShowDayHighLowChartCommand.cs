namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General.View
{
    using System.Linq;

    /// <summary>
    /// Command for show \ hide <see cref="ChartDayHighLowRenderer"/> object.
    /// </summary>
    public class ShowDayHighLowChartCommand : IChartCommand, ICheckable, IUndoRedo
    {
        /// <summary>
        /// Held for the command's lifetime; only the chart constructor sets it, and Dispose clears
        /// it.
        /// </summary>
        private Chart chart;
        private ChartDayHighLowRenderer dayHighLowRenderer;

        /// <summary>
        /// Gets the current status of the command.
        /// </summary>
        /// <value>
        /// <see langword="true" />, if renderer visible; otherwise, <see langword="false" />.
        /// </value>
        public bool IsActive => dayHighLowRenderer != null && dayHighLowRenderer.Visible;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShowDayHighLowChartCommand" /> class.
        /// </summary>
        /// <param name="chart">The <see cref="Chart" />.</param>
        public ShowDayHighLowChartCommand(Chart chart)
        {
            this.chart = chart;
            // Searches only the main window's renderers. FirstOrDefault gives null when none is a
            // ChartDayHighLowRenderer, and the checks below treat null as visible false and
            // enabled false.
            dayHighLowRenderer = chart.windowsContainer.mainWindow.GetAllRenderers.OfType<ChartDayHighLowRenderer>().FirstOrDefault();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ShowDayHighLowChartCommand" /> class.
        /// </summary>
        /// <param name="renderer">The <see cref="ChartDayHighLowRenderer" />.</param>
        public ShowDayHighLowChartCommand(ChartDayHighLowRenderer renderer)
        {
            // This constructor leaves chart null, so CanUndo and CanRedo return false for
            // instances built here.
            dayHighLowRenderer = renderer;
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="IChartCommand" /> is visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if visible; otherwise, <c>false</c>.
        /// </value>
        public bool Visible => dayHighLowRenderer != null && (chart is not TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow.DomSurfaceChart);

        /// <summary>
        /// Gets a value indicating whether this <see cref="IChartCommand" /> is enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if enabled; otherwise, <c>false</c>.
        /// </value>
        public bool Enabled => dayHighLowRenderer != null ? dayHighLowRenderer.Enabled : false;

        /// <summary>
        /// Gets the visual name.
        /// </summary>
        /// <value>
        /// The visual name.
        /// </value>
        public string VisualName => strings.DisplayDayHighLow;

        /// <summary>
        /// Executes this instance.
        /// </summary>
        public void Execute()
        {
            // A plain flip, so Undo and Redo can call Execute again to return to the prior state.
            dayHighLowRenderer.Visible = !dayHighLowRenderer.Visible;
        }

        /// <summary>
        /// Determines whether this instance can undo.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can undo; otherwise, <c>false</c>.
        /// </returns>
        public bool CanUndo()
        {
            // Undo is refused once the chart is gone or is about to be disposed.
            return chart != null && !chart.GoingToDispose;
        }

        /// <summary>
        /// Unexecute command.
        /// </summary>
        public void Undo()
        {
            // Running the toggle a second time restores the state from before Execute.
            Execute();
        }

        /// <summary>
        /// Determines whether this instance can redo.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can redo; otherwise, <c>false</c>.
        /// </returns>
        public bool CanRedo()
        {
            return chart != null && !chart.GoingToDispose;
        }

        /// <summary>
        /// Re-execute command.
        /// </summary>
        public void Redo()
        {
            Execute();
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public void Dispose()
        {
            // Dropping the references after Dispose makes CanUndo and CanRedo return false.
            chart = null;
            dayHighLowRenderer = null;
        }
    }
}
