/*
 * Delegate that reports a cash item's length change from oldLength to newLength.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public delegate void ExpandEventDelegate(CashItem cashItem, int oldLength, int newLength);
}
