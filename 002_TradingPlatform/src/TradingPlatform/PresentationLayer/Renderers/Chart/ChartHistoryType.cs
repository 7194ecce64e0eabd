/*
 * Price source for chart history, each with display text. The values are explicit and out of
 * order: ByTrades is 3 and shows as Last, and Default is 99.
 */
using System.ComponentModel;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public enum ChartHistoryType
    {
        [Description("Default")]
        Default = 99,
        
        [Description("Bid")]
        ByBid = 0,

        [Description("Last")]
        ByTrades = 3,

        [Description("Ask")]
        ByAsk = 1,

        [Description("Bid/Ask average")]
        ByBidAskAverage = 2,

        [Description("Bid/Ask")]
        ByBidAsk = 4,

        [Description("Mark")]
        ByMark = 5,
    }
}
