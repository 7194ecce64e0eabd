/*
 * Recent last trade size: only the last trade, or cumulative.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Model
{

    public enum RecentLastTradeSizeType
    {
        OnlyLast,

        Cumulative
    }
}
