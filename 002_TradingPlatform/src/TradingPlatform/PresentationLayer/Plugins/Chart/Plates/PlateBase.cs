using System;
using System.Drawing;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace TradingPlatform.PresentationLayer.Plugins.Chart.Plates
{
    /// <summary>
    /// A plate in the corner of a chart window naming one of its objects (an indicator, an
    /// overlay) with its values at the bar under the mouse. The plate group lays the plates out
    /// by their Width and sets clientRectangle; the plate draws its text there.
    /// </summary>
    public abstract class PlateBase
    {
        protected const int TextPadding = 6;

        /// <summary>
        /// Where the group placed the plate; empty when it did not fit.
        /// </summary>
        public Rectangle clientRectangle;

        private string lastText = string.Empty;

        public bool Hover { get; set; }

        public bool Selected { get; set; }

        public Font Font { get; set; } = SystemFonts.DefaultFont;

        public Color TextColor { get; set; } = Color.Empty;

        /// <summary>
        /// The width the plate needs for its last text.
        /// </summary>
        public virtual int Width => System.Windows.Forms.TextRenderer.MeasureText(this.lastText.Length == 0 ? this.GetTitle() : this.lastText, this.Font).Width + 2 * TextPadding;

        /// <summary>
        /// The object's name.
        /// </summary>
        protected abstract string GetTitle();

        /// <summary>
        /// The object's values at the bar index (empty when it has none).
        /// </summary>
        protected virtual string GetValues(ChartCashItemSeries series, int index) => string.Empty;

        public virtual void Draw(Graphics graphics, ChartWindow window, Pen pen, SolidBrush brush, ChartCashItemSeries series, int index, Rectangle rectangle, Point point)
        {
            string values = string.Empty;
            try
            {
                values = this.GetValues(series, index);
            }
            catch (Exception)
            {
            }
            this.lastText = string.IsNullOrEmpty(values) ? this.GetTitle() : this.GetTitle() + "  " + values;
            var bounds = rectangle.IsEmpty ? this.clientRectangle : rectangle;
            if (bounds.IsEmpty)
                return;
            // The group hands the plate's background as the pen and the colour of its text as the brush.
            if (pen != null)
                graphics.FillRectangle(pen.Brush, bounds);
            var color = brush?.Color ?? (this.TextColor.IsEmpty ? global::TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance?.CurrentTheme?.PrimaryTextColor ?? Color.White : this.TextColor);
            System.Windows.Forms.TextRenderer.DrawText(graphics, this.lastText, this.Font, bounds, color,
                System.Windows.Forms.TextFormatFlags.VerticalCenter | System.Windows.Forms.TextFormatFlags.Left | System.Windows.Forms.TextFormatFlags.EndEllipsis | System.Windows.Forms.TextFormatFlags.NoPadding | System.Windows.Forms.TextFormatFlags.LeftAndRightPadding);
        }
    }
}
