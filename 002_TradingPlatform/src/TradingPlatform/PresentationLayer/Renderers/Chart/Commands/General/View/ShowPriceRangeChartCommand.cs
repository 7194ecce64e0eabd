namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General.View
{
    using System.Linq;

    /// <summary>
    /// Command for show \ hide price limits on <see cref="ChartDayHighLowRenderer"/> object.
    /// </summary>
    public class ShowPriceRangeChartCommand : IChartCommand, ICheckable, IUndoRedo
    {
        /// <summary>
        /// Unlike the other commands here, the renderer is looked up once in the constructor and
        /// then cached.
        /// </summary>
        private Chart chart;
        private ChartDayHighLowRenderer dayHighLowRenderer;

        /// <summary>
        /// Gets the current status of the command.
        /// </summary>
        /// <value>
        /// <see langword="true" />, if renderer visible; otherwise, <see langword="false" />.
        /// </value>
        public bool IsActive => dayHighLowRenderer?.PriceLimitsVisible == true;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShowPriceRangeChartCommand" /> class.
        /// </summary>
        /// <param name="chart">The <see cref="Chart" />.</param>
        public ShowPriceRangeChartCommand(Chart chart)
        {
            this.chart = chart;
            // The chart must not be null here, because windowsContainer is dereferenced. Having no
            // matching renderer in the main window leaves the field null.
            dayHighLowRenderer = chart.windowsContainer.mainWindow.GetAllRenderers.OfType<ChartDayHighLowRenderer>().FirstOrDefault();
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
        public string VisualName => strings.PriceRange;

        /// <summary>
        /// Executes this instance.
        /// </summary>
        public void Execute()
        {
            // A flip, so Undo and Redo can call Execute again to return to the prior state.
            dayHighLowRenderer.PriceLimitsVisible = !dayHighLowRenderer.PriceLimitsVisible;
        }

        /// <summary>
        /// Determines whether this instance can undo.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can undo; otherwise, <c>false</c>.
        /// </returns>
        public bool CanUndo()
        {
            // Refused while the chart is being disposed.
            return chart != null && !chart.GoingToDispose;
        }

        /// <summary>
        /// Unexecute command.
        /// </summary>
        public void Undo()
        {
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
            chart = null;
            // Clearing the renderer makes Visible and Enabled return false.
            dayHighLowRenderer = null;
        }
    }
}
