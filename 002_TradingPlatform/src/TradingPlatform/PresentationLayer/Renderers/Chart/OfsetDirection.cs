/*
 * Offset directions: None at zero, then the four sides.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public enum OfsetDirection
    {
        None,
        Left,
        Right,
        Top,
        Botom
    }
}
