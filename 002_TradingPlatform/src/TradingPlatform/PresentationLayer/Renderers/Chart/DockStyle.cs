/*
 * Docking positions for renderers, with None at zero and Fill last.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public enum DockStyle
    {
        None,
        Top,
        Bottom,
        Left,
        Right,
        Fill,
    }
}
