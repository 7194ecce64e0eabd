/*
 * Line types for relation settings: normal, one tick last, or bid/ask.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public enum RelationSettingLineType
    {
        Normal,
        OneTickLast,
        BidAsk,
    }
}
