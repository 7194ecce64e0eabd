using System.Drawing;
using TradingPlatform.PresentationLayer.Plugins.Renderers;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Text blocks of the chart's price labels: a rectangle rounded at the chosen corners, filled,
    /// with the text in it (the plugins' rounded rectangle drawing).
    /// </summary>
    public static class GraphicsHelper
    {
        public static void DrawAndFillTextBlock(Graphics gr, Rectangle rectangle, int radius, string text, Brush fill, Color textColor,
            Pen borderPen, bool drawHighlight, StringFormat format, Font font, RectangleEdgeFilter roundedEdges,
            Point textLocation = default, int textOffsetY = 2)
        {
            if (gr == null || fill == null)
                return;
            gr.DrawRoundedRectangle(rectangle, radius, text, fill, textColor, borderPen, drawHighlight, format, font ?? SystemFonts.DefaultFont,
                roundedEdges, textLocation, textOffsetY);
        }
    }
}
