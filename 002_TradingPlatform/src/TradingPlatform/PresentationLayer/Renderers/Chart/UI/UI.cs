namespace TradingPlatform.PresentationLayer.Renderers.Chart.UI
{
    using System.Drawing;
    using TradingPlatform.PresentationLayer.Plugins.Renderers;

    /// <summary>
    /// Drawing helpers of the chart's floating panels (the end-of-bar trading panel).
    /// </summary>
    public static class UI
    {
        /// <summary>
        /// The panel's or a field's background: a rectangle rounded at every corner with the
        /// radius, filled with the brush and outlined with the pen (none when null), with the
        /// text, when given, centred in it in the text colour.
        /// </summary>
        public static void DrawBackgroundBounding(Graphics gr, Rectangle rectangle, int radius, string text, Brush fillBrush, Color textColor, Pen borderPen)
        {
            if (gr == null || fillBrush == null)
                return;

            using var format = string.IsNullOrEmpty(text) ? null : new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            gr.DrawRoundedRectangle(rectangle, radius, text, fillBrush, textColor, borderPen, false, format, SystemFonts.DefaultFont,
                RectangleEdgeFilter.All, Point.Empty);
        }
    }
}
