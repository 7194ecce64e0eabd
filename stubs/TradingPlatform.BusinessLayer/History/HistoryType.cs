// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>Which prices a history is built from.</summary>
    public enum HistoryType
    {
        Last,
        Bid,
        Ask,
        BidAsk,
        Mid,
        Midpoint = Mid,
        BidAskAverage,
        Medium,
        Mark,
        MarkMinusBid,
        Ticks,
        TickAggregation,
        PowerTrades,
        Auto
    }
}
