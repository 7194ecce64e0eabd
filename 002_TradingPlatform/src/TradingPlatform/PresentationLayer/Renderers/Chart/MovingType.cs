/*
 * Movement constraints: all directions, only X, or only Y.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public enum MovingType
    {
        All,
        OnlyX, 
        OnlyY
    }
}
