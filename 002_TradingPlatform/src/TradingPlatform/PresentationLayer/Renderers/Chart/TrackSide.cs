/*
 * Track side: none, left, or right, with None at zero.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public enum TrackSide
    {
        None, Left, Right
    }
}
