/*
 * Draws a horizontal reference line across the chart at BasePrice, using the color, dash style and
 * width from ColorStyleWidth. It adds no range to scaling. It draws nothing when hidden, when
 * BasePrice is negative, or when the price maps outside the window.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using System.Drawing;

    using TradingPlatform.BusinessLayer;
    using TradingPlatform.BusinessLayer.Utils;

    public class DiagramZeroYRenderer : ChartBaseRenderer
    {
        private double basePrice;
        private ColorStyleWidth colorStyleWidth;
        private Pen pen;

        public double BasePrice { get { return this.basePrice; } set { this.basePrice = value; } }

        public ColorStyleWidth ColorStyleWidth
        {
            get { return colorStyleWidth; }
            // Each assignment disposes the previous pen, builds a new one and passes it with the
            // line style to Utils.ProcessPen. The constructor uses this setter, so a pen always
            // exists once construction ends.
            set
            {
                colorStyleWidth = value;
                pen?.Dispose();
                pen = new Pen(colorStyleWidth.Color, colorStyleWidth.Width);
                Utils.ProcessPen(pen, colorStyleWidth.Style);
            }
        }

        public DiagramZeroYRenderer()
        {
            this.ColorStyleWidth = new ColorStyleWidth(Color.FromArgb(83, 92, 101), LineStyle.Dot, 1);
        }

        /// <summary>
        /// Both bounds are BasePrice and the result is false, the same result the line renderers
        /// give for an empty series.
        /// </summary>
        public override bool FindMinMax(out double min, out double max, ChartWindow window)
        {
            min = max = this.BasePrice;
            return false;
        }

        public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
            if (!this.Visible || this.basePrice < 0)
            {
                return;
            }

            Rectangle winRect = window.ClientRectangle;
            int basePointY = (int)window.PointsConverter.GetScreenY(this.basePrice);

            // The bounds are inclusive: a line exactly on the top or bottom edge is still drawn.
            if (winRect.Y <= basePointY && basePointY <= winRect.Bottom)
            {
                gr.DrawLine(pen, winRect.X, basePointY, winRect.Right, basePointY);
            }
        }
    }
}
