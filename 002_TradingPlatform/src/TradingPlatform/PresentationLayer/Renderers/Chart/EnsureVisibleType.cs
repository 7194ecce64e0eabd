/*
 * Ensure-visible placements: middle, left border, or left border with an offset.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public enum EnsureVisibleType
    {
        Middle,
        LeftBorder,
        LeftBorderWithOfsset
    }
}
