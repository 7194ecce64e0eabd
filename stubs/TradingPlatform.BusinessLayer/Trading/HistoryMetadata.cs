// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>What history a connection gives.</summary>
    public class HistoryMetadata
    {
        internal HistoryMetadata()
        {
        }

        /// <summary>The feed gives trades and the book: histories of trades, of bids, asks, both, and their middle.</summary>
        public HistoryType[] AllowedHistoryTypes { get; } = { HistoryType.Last, HistoryType.Bid, HistoryType.Ask, HistoryType.BidAsk, HistoryType.Mid };

        /// <summary>The feed gives trades, so bars open at their first trade.</summary>
        public bool UsePrevCloseAsOpenPriceBar => false;
    }
}
