/*
 * Drawing selection modes: all axes, X only, or Y only.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public enum DrawingSelectionMode
    {
        All,
        X,
        Y
    }
}
