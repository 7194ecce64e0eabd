namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General.View
{
    using System.Linq;

    /// <summary>
    /// Command for show \ hide <see cref="ChartTimeToNextBarRenderer"/> object.
    /// </summary>
    public class ShowTimeToNextBarChartCommand : IChartCommand, ICheckable, IUndoRedo
    {
        /// <summary>
        /// Null when the command is built from the renderer constructor, which also makes CanUndo
        /// and CanRedo false.
        /// </summary>
        private Chart chart;
        /// <summary>
        /// Typed as the base renderer, so either constructor can store it.
        /// </summary>
        private ChartBaseRenderer renderer;

        /// <summary>
        /// Gets the current status of the command.
        /// </summary>
        /// <value>
        /// <see langword="true" />, if renderer visible; otherwise, <see langword="false" />.
        /// </value>
        public bool IsActive => renderer?.Visible == true;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShowTimeToNextBarChartCommand" /> class.
        /// </summary>
        /// <param name="chart">The <see cref="Chart" />.</param>
        public ShowTimeToNextBarChartCommand(Chart chart)
        {
            this.chart = chart;
            // First throws if the main window has no ChartTimeToNextBarRenderer, and a null chart
            // throws as well. The other commands use FirstOrDefault instead.
            renderer = chart.windowsContainer.mainWindow.GetAllRenderers.First(a => a is ChartTimeToNextBarRenderer);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ShowTimeToNextBarChartCommand" /> class.
        /// </summary>
        /// <param name="renderer">The <see cref="ChartTimeToNextBarRenderer" />.</param>
        public ShowTimeToNextBarChartCommand(ChartBaseRenderer renderer)
        {
            // Leaves chart null, so this instance can run Execute but never allows undo or redo.
            this.renderer = renderer;
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="IChartCommand" /> is visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if visible; otherwise, <c>false</c>.
        /// </value>
        public bool Visible => renderer != null && (chart is not TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow.DomSurfaceChart);

        /// <summary>
        /// Gets a value indicating whether this <see cref="IChartCommand" /> is enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if enabled; otherwise, <c>false</c>.
        /// </value>
        public bool Enabled => renderer != null;

        /// <summary>
        /// Gets the visual name.
        /// </summary>
        /// <value>
        /// The visual name.
        /// </value>
        public string VisualName => strings.DisplayTimeToNextBar;

        /// <summary>
        /// Executes this instance.
        /// </summary>
        public void Execute()
        {
            // A flip, so running it twice restores the state.
            renderer.Visible = !renderer.Visible;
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
            renderer = null;
        }
    }
}
