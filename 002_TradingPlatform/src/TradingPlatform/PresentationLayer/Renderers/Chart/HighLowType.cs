/*
 * None at zero, then seven price kinds, from High and Low to the price limits.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public enum HighLowType
    {
        None,
        High,
        Low,
        PrevClose, 
        SettlementPrice,
        PrevSettlementPrice,
        TopPriceLimit,
        BottomPriceLimit
    }
}
