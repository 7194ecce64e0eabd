/*
 * Selection states: none, hovered, or selected, in that order.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public enum SelectionState
    {
        None,
        Hovered,
        Selected
    }
}
