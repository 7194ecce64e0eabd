
/*
 * Scalper auto-center targets: center, bid, or ask, with Center as the zero default.
 */
namespace TradingPlatform.PresentationLayer.Renderers.LadderView
{
    public enum ScalperAutoCenterType
    {
        Center,

        Bid,

        Ask
    }
}
