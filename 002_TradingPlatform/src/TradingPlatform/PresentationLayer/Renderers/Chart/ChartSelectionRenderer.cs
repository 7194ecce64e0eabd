namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using TradingPlatform.BusinessLayer.Chart;
    using TradingPlatform.BusinessLayer.Native;

    /// <summary>
    /// Rubber-band selection of the chart: while Active, a left press starts a rectangle that
    /// follows the mouse and is handed to SelectionCompleted on release. While it is being
    /// dragged (Active and pressed) the crosshair stays hidden.
    /// </summary>
    public class ChartSelectionRenderer : ChartBaseRenderer
    {
        protected Chart Chart { get; private set; }

        /// <summary>
        /// Whether a press on the chart starts a selection.
        /// </summary>
        public bool Active { get; set; }

        /// <summary>
        /// Whether the left button is down on a selection being dragged.
        /// </summary>
        public bool pressed;

        private Point startPoint;
        private Point currentPoint;

        /// <summary>
        /// The selected area in chart coordinates, when the button is released.
        /// </summary>
        public event Action<Rectangle> SelectionCompleted;

        public ChartSelectionRenderer(Chart chart)
        {
            this.Chart = chart;
        }

        /// <summary>
        /// The area between the press point and the mouse, whichever way it was dragged.
        /// </summary>
        public Rectangle SelectionRectangle => Rectangle.FromLTRB(
            Math.Min(this.startPoint.X, this.currentPoint.X),
            Math.Min(this.startPoint.Y, this.currentPoint.Y),
            Math.Max(this.startPoint.X, this.currentPoint.X),
            Math.Max(this.startPoint.Y, this.currentPoint.Y));

        public override bool ProcessMouseDown(ChartMouseNativeEventArgs e)
        {
            if (!this.Active || e.Button != NativeMouseButtons.Left)
                return false;

            this.pressed = true;
            this.startPoint = this.currentPoint = e.Location;
            return true;
        }

        public override bool ProcessMouseMove(ChartMouseNativeEventArgs e)
        {
            if (!this.Active || !this.pressed)
                return false;

            this.currentPoint = e.Location;
            return true;
        }

        public override bool ProcessMouseUp(ChartMouseNativeEventArgs e)
        {
            if (!this.pressed)
                return false;

            this.pressed = false;
            this.currentPoint = e.Location;
            if (this.Active)
                this.SelectionCompleted?.Invoke(this.SelectionRectangle);
            return true;
        }

        public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
            if (!this.Visible || !this.Active || !this.pressed)
                return;

            var rect = this.SelectionRectangle;
            if (rect.Width == 0 && rect.Height == 0)
                return;

            var color = ThemeManager.Instance.CurrentTheme.AccentColor;
            using (var fill = new SolidBrush(Color.FromArgb(40, color)))
                gr.FillRectangle(fill, rect);
            using (var pen = new Pen(color) { DashStyle = DashStyle.Dash })
                gr.DrawRectangle(pen, rect);
        }

        public override void Dispose()
        {
            this.SelectionCompleted = null;
            this.pressed = false;
            this.Chart = null;
        }
    }
}
