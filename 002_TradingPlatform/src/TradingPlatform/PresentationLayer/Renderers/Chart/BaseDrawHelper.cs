namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using System.Drawing;
    using TradingPlatform.PresentationLayer.Plugins.Renderers;

    /// <summary>
    /// Rounded plates the chart's buttons are drawn on (the go-to-the-beginning button).
    /// </summary>
    public static class BaseDrawHelper
    {
        /// <summary>
        /// Fills a rectangle rounded with the radius, outlines it with the pen (none when null),
        /// adds a highlight when asked, and draws the text in the font and text colour by the
        /// format, shifted down by textOffsetY. squareLeft / squareRight keep that side's corners
        /// square, for plates joined to a neighbour.
        /// </summary>
        public static void FillRoundedRectangle(Graphics gr, Rectangle rectangle, int radius, string text, Brush fillBrush, Color textColor,
            Pen borderPen, bool drawHighlight, StringFormat format, Font font, bool squareLeft, bool squareRight, int textOffsetY)
        {
            if (gr == null || fillBrush == null)
                return;

            var edges = RectangleEdgeFilter.All;
            if (squareLeft)
                edges &= ~(RectangleEdgeFilter.TopLeft | RectangleEdgeFilter.BottomLeft);
            if (squareRight)
                edges &= ~(RectangleEdgeFilter.TopRight | RectangleEdgeFilter.BottomRight);

            gr.DrawRoundedRectangle(rectangle, radius, text, fillBrush, textColor, borderPen, drawHighlight, format, font ?? SystemFonts.DefaultFont,
                edges, Point.Empty, textOffsetY);
        }
    }
}
