using TradingPlatform.BusinessLayer;

namespace BRARIVIA.Rendering.Context
{
    /// <summary>
    /// What a click on a price places: the order type currently chosen.
    /// </summary>
    internal class PlaceOrderModel
    {
        public OrderType OrderType { get; set; }
    }
}
