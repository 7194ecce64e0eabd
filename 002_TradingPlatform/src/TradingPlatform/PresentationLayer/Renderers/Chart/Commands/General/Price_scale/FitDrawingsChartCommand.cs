namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General.Price_scale
{
    using System;
    using System.Linq;

    /// <summary>
    /// Command for show \ hide use drawings in auto scale.
    /// </summary>
    public class FitDrawingsChartCommand : IChartCommand, ICheckable, IUndoRedo
    {
        /// <summary>
        /// Kept so that Enabled can read the window's scale behavior.
        /// </summary>
        private ChartWindow window;
        /// <summary>
        /// Resolved once from the window; it may be null when the window has none.
        /// </summary>
        private ChartToolRenderer chartToolRenderer;

        /// <summary>
        /// Gets the current status of the command.
        /// </summary>
        /// <value>
        /// <see langword="true" />, if renderer visible; otherwise, <see langword="false" />.
        /// </value>
        public bool IsActive => chartToolRenderer?.UseInAutoScale == true;

        /// <summary>
        /// Initializes a new instance of the <see cref="FitDrawingsChartCommand" /> class.
        /// </summary>
        /// <param name="window">The <see cref="ChartWindow" />.</param>
        /// <exception cref="System.ArgumentNullException">
        /// window.
        /// </exception>
        public FitDrawingsChartCommand(ChartWindow window)
        {
            // A null window fails at construction time instead of later inside a getter.
            this.window = window ?? throw new ArgumentNullException(strings.DisplayWindow);
            // Looked up once. A renderer added to the window later is not seen by this command. The
            // main window's trading tools renderer, a ChartToolRenderer too, stands before the drawings'.
            chartToolRenderer = window.Renderers.OfType<ChartToolRenderer>().FirstOrDefault(r => r is not ChartTradingToolsRenderer);
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="IChartCommand" /> is visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if visible; otherwise, <c>false</c>.
        /// </value>
        public bool Visible => chartToolRenderer?.Chart is { } chart && chart is not TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow.DomSurfaceChart && chart is not TradingPlatform.PresentationLayer.Renderers.Chart.TPO.TPOChart;

        /// <summary>
        /// Gets a value indicating whether this <see cref="IChartCommand" /> is enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if enabled; otherwise, <c>false</c>.
        /// </value>
        public bool Enabled => window.ScaleBehavior != ChartWindowScaleBehavior.Manual && window.ScaleBehavior != ChartWindowScaleBehavior.KeepInView;

        /// <summary>
        /// Gets the visual name.
        /// </summary>
        /// <value>
        /// The visual name.
        /// </value>
        public string VisualName => strings.FitDrawings;

        /// <summary>
        /// Executes this instance.
        /// </summary>
        public void Execute()
        {
            // A flip, so Undo and Redo can call Execute again.
            chartToolRenderer.UseInAutoScale = !chartToolRenderer.UseInAutoScale;
        }

        /// <summary>
        /// Determines whether this instance can undo.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can undo; otherwise, <c>false</c>.
        /// </returns>
        public bool CanUndo()
        {
            // Tied to the renderer's lifetime rather than the chart's.
            return chartToolRenderer != null && chartToolRenderer.IsAlive;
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
            return chartToolRenderer != null && chartToolRenderer.IsAlive;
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
            window = null;
            // Dispose clears the window too, so Enabled throws if it is read afterwards.
            chartToolRenderer = null;
        }
    }
}
