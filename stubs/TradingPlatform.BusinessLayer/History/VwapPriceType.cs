// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>The bar price a VWAP weighs by volume; the settings list the values 0 to 6.</summary>
    public enum VwapPriceType
    {
        Close,
        Open,
        High,
        Low,
        Median,
        Typical,
        Weighted
    }
}
