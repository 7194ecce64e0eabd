namespace TradingPlatform.PresentationLayer.Renderers.LadderView
{
    using TradingPlatform.BusinessLayer;

    /// <summary>
    /// Gives order parameters and places or changes orders for visual trading.
    /// </summary>
    public interface IGetOrderParameters
    {
        /// <summary>
        /// Current parameters for placing an order of the given type; without one, of the type
        /// the order entry has selected.
        /// </summary>
        PlaceOrderRequestParameters CurrentPlaceOrderParameters(OrderType orderType = null);
        /// <summary>
        /// Carries out a trading operation on parentOrder; tradingOperationValues is optional and
        /// can be null.
        /// </summary>
        void ChartVisualTrading(IOrder parentOrder, ChartTradingOperation tradingOperation, ChartTradingOperationValues tradingOperationValues = null);
        /// <summary>
        /// Source label attached to the orders that are sent.
        /// </summary>
        string SendingSource { get; }
        /// <summary>
        /// Tries to place the order; onSuccessCallback runs only after success.
        /// </summary>
        bool TryPlaceOrder(OrderRequestParameters requestParameters, System.Action onSuccessCallback = null);
    }
}
