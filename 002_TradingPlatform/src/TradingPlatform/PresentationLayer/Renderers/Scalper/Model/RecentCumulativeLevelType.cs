/*
 * Flag set of recent cumulative levels; for example, Ask | Bid is 6.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Model
{
    using System;

    [Flags]
    public enum RecentCumulativeLevelType
    {
        Last = 1,
        Ask = 2,
        Bid = 4
    }
}
