namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General.View
{
    using TradingPlatform.PresentationLayer.Renderers.Chart.InfoWindow;

    /// <summary>
    /// Command for show \ hide <see cref="InfoWindowRenderer"/> object.
    /// </summary>
    public class ShowInfoWindowChartCommand : IChartCommand, ICheckable
    {
        private Chart chart;
        private InfoWindowRenderer infoWindowRenderer;

        /// <summary>
        /// Gets the current status of the command.
        /// </summary>
        /// <value>
        /// <see langword="true" />, if renderer visible; otherwise, <see langword="false" />.
        /// </value>
        public bool IsActive => infoWindowRenderer != null && infoWindowRenderer.DisplayVariants == DisplayVariants.SeparateWindow;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShowInfoWindowChartCommand" /> class.
        /// </summary>
        /// <param name="chart">The <see cref="Chart" />.</param>
        public ShowInfoWindowChartCommand(Chart chart)
        {
            this.chart = chart;
            // The renderer is captured once when the command is built. A null chart leaves it
            // null, which makes the command disabled.
            infoWindowRenderer = chart?.InfoWindowRenderer;
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="IChartCommand" /> is visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if visible; otherwise, <c>false</c>.
        /// </value>
        public bool Visible => infoWindowRenderer != null && chart is not TradingPlatform.PresentationLayer.Renderers.Chart.TPO.TPOChart && (chart is not TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow.DomSurfaceChart);

        /// <summary>
        /// Gets a value indicating whether this <see cref="IChartCommand" /> is enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if enabled; otherwise, <c>false</c>.
        /// </value>
        public bool Enabled => infoWindowRenderer != null;

        /// <summary>
        /// Gets the visual name.
        /// </summary>
        /// <value>
        /// The visual name.
        /// </value>
        public string VisualName => strings.ShowInfoWindow;

        /// <summary>
        /// Executes this instance.
        /// </summary>
        public void Execute()
        {
            // Switches between exactly two modes. Any value other than SeparateWindow becomes
            // SeparateWindow, so a toggle from a third value would not undo back to it.
            infoWindowRenderer.DisplayVariants = infoWindowRenderer.DisplayVariants == DisplayVariants.SeparateWindow
                ? DisplayVariants.AttachedToCursor
                : DisplayVariants.SeparateWindow;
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
            // Clears both references, so CanUndo and CanRedo return false afterwards.
            infoWindowRenderer = null;
        }
    }
}
