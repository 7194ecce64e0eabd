using System;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.LadderView;

namespace TradingPlatform.Start
{
    /// <summary>
    /// The orders that the chart and the ladder place: one lot of the panel's symbol on its account,
    /// sent to the connection; an order's action button cancels it.
    /// </summary>
    internal sealed class OrderContext : IGetOrderParameters
    {
        private readonly Func<Symbol> symbol;
        private readonly Func<Account> account;

        public OrderContext(string sendingSource, Func<Symbol> symbol, Func<Account> account)
        {
            this.SendingSource = sendingSource;
            this.symbol = symbol;
            this.account = account;
        }

        public string SendingSource { get; }

        public PlaceOrderRequestParameters CurrentPlaceOrderParameters(OrderType orderType) => new PlaceOrderRequestParameters
        {
            Symbol = this.symbol(),
            Account = this.account(),
            OrderTypeId = orderType?.Id,
            Quantity = 1,
            SendingSource = this.SendingSource,
        };

        public void ChartVisualTrading(IOrder parentOrder, ChartTradingOperation tradingOperation, ChartTradingOperationValues tradingOperationValues = null)
        {
            if (tradingOperation == ChartTradingOperation.ActionButton || tradingOperation == ChartTradingOperation.CancelOrder)
                Core.Instance.CancelOrder(new CancelOrderRequestParameters { Order = parentOrder, SendingSource = this.SendingSource });
            tradingOperationValues?.Callback?.Invoke();
        }

        public bool TryPlaceOrder(OrderRequestParameters requestParameters, Action onSuccessCallback = null)
        {
            if (!(requestParameters is PlaceOrderRequestParameters placeOrder))
                return false;
            bool placed = Core.Instance.PlaceOrder(placeOrder).Status == TradingOperationResultStatus.Success;
            if (placed)
                onSuccessCallback?.Invoke();
            return placed;
        }
    }
}
