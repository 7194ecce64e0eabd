namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General.Price_scale
{
    /// <summary>
    /// Command for show \ hide use VWAP in auto scale.
    /// </summary>
    public class FitVwapChartCommand : IChartCommand, ICheckable, IUndoRedo
    {
        /// <summary>
        /// The VWAP flag is read through the chart's volume analysis set each time.
        /// </summary>
        private Chart chart;

        /// <summary>
        /// Gets the current status of the command.
        /// </summary>
        /// <value>
        /// <see langword="true" />, if renderer visible; otherwise, <see langword="false" />.
        /// </value>
        public bool IsActive => chart?.VolumeAnalysisRenderersSet?.VwapUseInAutoScale == true;

        /// <summary>
        /// Initializes a new instance of the <see cref="FitVwapChartCommand" /> class.
        /// </summary>
        /// <param name="chart">The <see cref="Chart" />.</param>
        public FitVwapChartCommand(Chart chart)
        {
            this.chart = chart;
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="IChartCommand" /> is visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if visible; otherwise, <c>false</c>.
        /// </value>
        public bool Visible => chart != null && chart is not TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow.DomSurfaceChart && chart is not TradingPlatform.PresentationLayer.Renderers.Chart.TPO.TPOChart;

        /// <summary>
        /// Gets a value indicating whether this <see cref="IChartCommand" /> is enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if enabled; otherwise, <c>false</c>.
        /// </value>
        public bool Enabled => chart?.MainWindow?.ScaleBehavior == ChartWindowScaleBehavior.Auto;

        /// <summary>
        /// Gets the visual name.
        /// </summary>
        /// <value>
        /// The visual name.
        /// </value>
        public string VisualName => strings.FitVWAP;

        /// <summary>
        /// Executes this instance.
        /// </summary>
        public void Execute()
        {
            // Throws when VolumeAnalysisRenderersSet is null.
            chart.VolumeAnalysisRenderersSet.VwapUseInAutoScale = !chart.VolumeAnalysisRenderersSet.VwapUseInAutoScale;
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
            // After this, CanUndo and CanRedo return false.
            chart = null;
        }
    }
}
