// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>How a trade is told to be a buy or a sell.</summary>
    public enum DeltaCalculationType
    {
        AggressorFlag,
        TickDirection,
        BidAsk,
        BySideOfMarket
    }
}
