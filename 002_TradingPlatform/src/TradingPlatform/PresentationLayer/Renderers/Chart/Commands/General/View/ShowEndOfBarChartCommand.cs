namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General.View
{
    /// <summary>
    /// Command for show \ hide <see cref="ChartEndofBarRenderer"/> object.
    /// </summary>
    public class ShowEndOfBarChartCommand : IChartCommand, ICheckable, IUndoRedo
    {
        /// <summary>
        /// The renderer is read through the chart on every access, so a renderer the chart swaps in
        /// later is still the one toggled.
        /// </summary>
        private Chart chart;

        /// <summary>
        /// Gets the current status of the command.
        /// </summary>
        /// <value>
        /// <see langword="true" />, if renderer visible; otherwise, <see langword="false" />.
        /// </value>
        public bool IsActive => chart?.EndofBarRenderer?.Visible == true;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShowEndOfBarChartCommand" /> class.
        /// </summary>
        /// <param name="chart">The <see cref="Chart" />.</param>
        public ShowEndOfBarChartCommand(Chart chart)
        {
            // Null is accepted here; the getters below treat a null chart as inactive and
            // disabled.
            this.chart = chart;
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="IChartCommand" /> is visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if visible; otherwise, <c>false</c>.
        /// </value>
        public bool Visible => chart?.EndofBarRenderer != null && (chart is not TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow.DomSurfaceChart);

        /// <summary>
        /// Gets a value indicating whether this <see cref="IChartCommand" /> is enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if enabled; otherwise, <c>false</c>.
        /// </value>
        public bool Enabled => chart?.EndofBarRenderer != null;

        /// <summary>
        /// Gets the visual name.
        /// </summary>
        /// <value>
        /// The visual name.
        /// </value>
        public string VisualName => strings.DisplayCountDown;

        /// <summary>
        /// Executes this instance.
        /// </summary>
        public void Execute()
        {
            // Throws when the chart or its EndofBarRenderer is null, so callers should check
            // Enabled first.
            chart.EndofBarRenderer.Visible = !chart.EndofBarRenderer.Visible;
        }

        /// <summary>
        /// Determines whether this instance can undo.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can undo; otherwise, <c>false</c>.
        /// </returns>
        public bool CanUndo()
        {
            return chart != null && !chart.GoingToDispose;
        }

        /// <summary>
        /// Unexecute Command.
        /// </summary>
        public void Undo()
        {
            // The toggle undoes itself: running Execute twice leaves the state as it began.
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
        /// Re-execute Command.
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
            // After this, CanUndo and CanRedo return false.
            chart = null;
        }
    }
}
