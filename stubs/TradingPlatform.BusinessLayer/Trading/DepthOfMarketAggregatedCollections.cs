// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    public class DepthOfMarketAggregatedCollections
    {
        internal DepthOfMarketAggregatedCollections(Level2Item[] bids, Level2Item[] asks)
        {
            this.Bids = bids;
            this.Asks = asks;
        }

        /// <summary>Bid levels, best (highest) first.</summary>
        public Level2Item[] Bids { get; }

        /// <summary>Ask levels, best (lowest) first.</summary>
        public Level2Item[] Asks { get; }
    }
}
