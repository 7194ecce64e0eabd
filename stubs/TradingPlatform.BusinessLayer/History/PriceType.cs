// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>A value of a history item, read through its indexer.</summary>
    public enum PriceType
    {
        Open,
        High,
        Low,
        Close,
        Volume,
        Ticks,
        Bid,
        Ask,
        Last,
        Delta,
        Trades,
        Sum,
        TotalVolume,
        Cumulative,
        VolumeUsd,
        VolumeDown,
        QuoteAssetVolume
    }
}
