/*
 * Kinds of draw pointers, from BidAsk to LowPriority, five in all.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public enum DrawPointerTypeEnum
    {
        BidAsk,
        Indicator,
        Overlay,
        VisualTrading,
        LowPriority
    }
}
