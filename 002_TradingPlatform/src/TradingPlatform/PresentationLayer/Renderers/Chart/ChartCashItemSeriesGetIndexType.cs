/*
 * Index lookup modes: an exact match, or an exact or nearest non-empty match.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public enum ChartCashItemSeriesGetIndexType
    {
        Exactly,
        ExactlyOrNearestNonEmpty
    }
}
