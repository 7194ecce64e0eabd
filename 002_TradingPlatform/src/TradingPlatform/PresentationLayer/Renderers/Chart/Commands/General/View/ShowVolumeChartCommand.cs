namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General.View
{
    /// <summary>
    /// Command for show \ hide <see cref="ChartVolumeBarsRenderer"/> object.
    /// </summary>
    public class ShowVolumeChartCommand : IChartCommand, ICheckable, IUndoRedo
    {
        /// <summary>
        /// The volume renderer is read through the chart on every access.
        /// </summary>
        private Chart chart;

        /// <summary>
        /// Gets the current status of the command.
        /// </summary>
        /// <value>
        /// <see langword="true" />, if renderer visible; otherwise, <see langword="false" />.
        /// </value>
        public bool IsActive => chart?.volumeBarsRenderer?.Visible == true;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShowVolumeChartCommand" /> class.
        /// </summary>
        /// <param name="chart">The <see cref="Chart" />.</param>
        public ShowVolumeChartCommand(Chart chart)
        {
            this.chart = chart;
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="IChartCommand" /> is visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if visible; otherwise, <c>false</c>.
        /// </value>
        public bool Visible
        {
            get
            {
                // DomSurfaceChart never offers this command.
                if (chart is TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow.DomSurfaceChart)
                {
                    return false;
                }

                // Without an instrument the volume type cannot be known, so the command stays
                // hidden.
                if (chart?.Instrument != null)
                {
                    // Shown only for instruments that report some volume type other than None.
                    return chart?.Instrument.VolumeType != TradingPlatform.BusinessLayer.SymbolVolumeType.None;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="IChartCommand" /> is enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if enabled; otherwise, <c>false</c>.
        /// </value>
        public bool Enabled => chart != null;

        /// <summary>
        /// Gets the visual name.
        /// </summary>
        /// <value>
        /// The visual name.
        /// </value>
        public string VisualName => strings.Volume;

        /// <summary>
        /// Executes this instance.
        /// </summary>
        public void Execute()
        {
            // Throws when volumeBarsRenderer is null.
            chart.volumeBarsRenderer.Visible = !chart.volumeBarsRenderer.Visible;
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
            // After this, Visible, Enabled, CanUndo and CanRedo all return false.
            chart = null;
        }
    }
}
