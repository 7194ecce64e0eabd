// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>Which value of a bar something is taken from.</summary>
    public enum BasePriceType
    {
        Close,
        Open,
        High,
        Low,
        Time
    }
}
