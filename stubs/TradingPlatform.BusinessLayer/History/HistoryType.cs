// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// Which prices a history is built from. The first six are numbered as the presentation
    /// layer's ChartHistoryType (ByBid 0, ByAsk 1, ByBidAskAverage 2, ByTrades 3, ByBidAsk 4,
    /// ByMark 5), whose values are cast to and from these.
    /// </summary>
    public enum HistoryType
    {
        Bid = 0,
        Ask = 1,
        Medium = 2,
        Mid = Medium,
        Midpoint = Medium,
        BidAskAverage = Medium,
        Last = 3,
        BidAsk = 4,
        Mark = 5,
        MarkMinusBid,
        Ticks,
        TickAggregation,
        PowerTrades,
        Auto
    }
}
