namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using System.Drawing;
    using TradingPlatform.BusinessLayer.Chart;
    using TradingPlatform.PresentationLayer.Plugins;

    /// <summary>
    /// The X axis of a series chart, which is also its scroller: it draws the chart's number scale
    /// in the strip where the container lays out its scroller, and dragging or wheeling over it
    /// scrolls the chart as the scroller does.
    /// </summary>
    public class SeriesChartXScaleRenderer : ChartScrollerRenderer
    {
        public SeriesChartXScaleRenderer(IScrollableChart chart, IModifierKeys modifierKeys, ChartNumberHorizontalScaleRenderer scale)
            : base(chart, modifierKeys)
        {
            this.Scale = scale;
            this.Rectangle.Height = HEIGHT;
        }

        /// <summary>
        /// The number scale drawn in the strip (the chart's TimeRendererFactory makes it).
        /// </summary>
        public ChartNumberHorizontalScaleRenderer Scale { get; }

        /// <summary>
        /// Size of the strip; the container's layout sets its place.
        /// </summary>
        public Size Size
        {
            get => this.Rectangle.Size;
            set
            {
                this.Rectangle.Width = value.Width;
                this.Rectangle.Height = value.Height;
            }
        }

        public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
            if (!this.Visible || this.Scale == null)
                return;

            // The scale reads the main window's bars and the chart's series.
            window ??= windowsContainer?.mainWindow;
            if (window == null)
                return;

            this.Scale.Series = this.Series;
            this.Scale.Rectangle = this.Rectangle;
            this.Scale.Draw(gr, window, windowsContainer, advParams);
        }

        public override void ThemeChanged(bool applyToTable)
        {
            base.ThemeChanged(applyToTable);
            this.Scale?.ThemeChanged(applyToTable);
        }
    }
}
