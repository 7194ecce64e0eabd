/*
 * Billet corners for a vertical line tool: top or bottom, left or right.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public enum VerticalLineToolBilletLocation
    {
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }
}
