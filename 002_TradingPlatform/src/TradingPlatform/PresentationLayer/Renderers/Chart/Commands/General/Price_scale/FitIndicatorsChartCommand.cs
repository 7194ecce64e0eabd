namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General.Price_scale
{
    using System;

    /// <summary>
    /// Command for show \ hide use indicators in auto scale.
    /// </summary>
    public class FitIndicatorsChartCommand : IChartCommand, ICheckable, IUndoRedo
    {
        /// <summary>
        /// The only field. The window and chart are reached through it on every access.
        /// </summary>
        private ChartPriceScaleRenderer priceScaleRenderer;

        /// <summary>
        /// Gets the current status of the command.
        /// </summary>
        /// <value>
        /// <see langword="true" />, if renderer visible; otherwise, <see langword="false" />.
        /// </value>
        public bool IsActive => priceScaleRenderer.Window?.IndicatorStorageRenderer?.UseInAutoScale == true;

        /// <summary>
        /// Initializes a new instance of the <see cref="FitIndicatorsChartCommand" /> class.
        /// </summary>
        /// <param name="renderer">The <see cref="ChartPriceScaleRenderer" />.</param>
        /// <exception cref="System.ArgumentNullException">
        /// renderer.
        /// </exception>
        public FitIndicatorsChartCommand(ChartPriceScaleRenderer renderer)
        {
            // Null is rejected up front, which lets the getters skip their own null checks.
            priceScaleRenderer = renderer ?? throw new ArgumentNullException(strings.DisplayWindow);
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="IChartCommand" /> is visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if visible; otherwise, <c>false</c>.
        /// </value>
        public bool Visible => priceScaleRenderer.WindowType != ChartPriceScaleRendererWindowType.Overlay && priceScaleRenderer.Chart is { } chart && chart is not TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow.DomSurfaceChart && chart is not TradingPlatform.PresentationLayer.Renderers.Chart.TPO.TPOChart;

        /// <summary>
        /// Gets a value indicating whether this <see cref="IChartCommand" /> is enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if enabled; otherwise, <c>false</c>.
        /// </value>
        public bool Enabled => priceScaleRenderer.Window.ScaleBehavior != ChartWindowScaleBehavior.Manual && priceScaleRenderer.Window.ScaleBehavior != ChartWindowScaleBehavior.KeepInView;

        /// <summary>
        /// Gets the visual name.
        /// </summary>
        /// <value>
        /// The visual name.
        /// </value>
        public string VisualName => strings.FitIndicators;

        /// <summary>
        /// Executes this instance.
        /// </summary>
        public void Execute()
        {
            // Changes the indicator settings of the renderer's own window, not the whole chart.
            priceScaleRenderer.Window.IndicatorStorageRenderer.UseInAutoScale = !priceScaleRenderer.Window.IndicatorStorageRenderer.UseInAutoScale;
        }

        /// <summary>
        /// Determines whether this instance can undo.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can undo; otherwise, <c>false</c>.
        /// </returns>
        public bool CanUndo()
        {
            // Tied to the renderer's IsAlive rather than the chart's disposal.
            return priceScaleRenderer != null && priceScaleRenderer.IsAlive;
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
            return priceScaleRenderer != null && priceScaleRenderer.IsAlive;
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
            // After this, IsActive, Visible and Enabled throw because they dereference the
            // renderer without a null check.
            priceScaleRenderer = null;
        }
    }
}
