// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>How the cluster chart's imbalance view picks its point of control.</summary>
    public enum ImbalancePOCType
    {
        /// <summary>Each data source's own peak level.</summary>
        Default,

        /// <summary>The level where both data sources together peak.</summary>
        Sum
    }
}
