// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>How book levels are joined: not at all, or by price step.</summary>
    public enum AggregateMethod
    {
        None,
        ByPrice,
        ByPriceLVL
    }
}
