namespace NetIndicator.Library.Controls
{
    using System.Drawing;
    using TradingPlatform.PresentationLayer.Plugins.Renderers;
    using TradingPlatform.PresentationLayer.Renderers;

    /// <summary>
    /// Shapes the chart paints its notices in (the keyboard-trading badge).
    /// </summary>
    public static class Shapes
    {
        /// <summary>
        /// A rectangle rounded at all four corners with the given radius, filled, optionally
        /// outlined and highlighted, with the text centred in it by the format (or drawn at its
        /// top left when format is null).
        /// </summary>
        public static void DrawRoundedRectangle(Graphics graphics, Rectangle rectangle, int radius, string text, Brush fillBrush, Color textColor,
            Pen borderPen, bool drawHighlight, StringFormat format, Font font)
        {
            graphics.DrawRoundedRectangle(rectangle, radius, text, fillBrush, textColor, borderPen, drawHighlight, format, font ?? SystemFonts.DefaultFont,
                RectangleEdgeFilter.All, Point.Empty);
        }
    }
}
