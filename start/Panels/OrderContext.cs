using System;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.LadderView;

namespace TradingPlatform.Start
{
    /// <summary>
    /// The orders that the chart and the ladder place: one lot of the panel's symbol on its account
    /// unless the caller hands another quantity, sent to the connection; the operations of their
    /// trading views on an order.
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

        /// <summary>
        /// Carries out an operation of the chart's or the ladder's trading views on an order
        /// through the connection: cancel it (its action button), move it to a price, remove its
        /// stop loss or take profit, close its position.
        /// </summary>
        public void ChartVisualTrading(IOrder parentOrder, ChartTradingOperation tradingOperation, ChartTradingOperationValues tradingOperationValues = null)
        {
            double price = tradingOperationValues?.price ?? double.NaN;
            var modify = parentOrder == null ? null : new ModifyOrderRequestParameters(parentOrder) { SendingSource = this.SendingSource };
            switch (parentOrder == null ? ChartTradingOperation.None : tradingOperation)
            {
                case ChartTradingOperation.ActionButton:
                case ChartTradingOperation.CancelOrder:
                    Core.Instance.CancelOrder(new CancelOrderRequestParameters { Order = parentOrder, SendingSource = this.SendingSource });
                    break;
                case ChartTradingOperation.MoveOrder:
                    // A stop order (and a stop limit's trigger) moves by its trigger price, any other by its price.
                    if (parentOrder.OrderType?.Behavior == OrderTypeBehavior.Stop || parentOrder.OrderType?.Behavior == OrderTypeBehavior.StopLimit)
                        modify.TriggerPrice = price;
                    else
                        modify.Price = price;
                    Core.Instance.ModifyOrder(modify);
                    break;
                case ChartTradingOperation.RemoveSL:
                case ChartTradingOperation.RemoveTP:
                    (tradingOperation == ChartTradingOperation.RemoveSL ? modify.StopLossItems : modify.TakeProfitItems).Clear();
                    Core.Instance.ModifyOrder(modify);
                    break;
                case ChartTradingOperation.ClosePosition:
                    Position position = Core.Instance.GetPositionById(parentOrder.PositionId, parentOrder.ConnectionId);
                    if (position != null)
                        Core.Instance.ClosePosition(new ClosePositionRequestParameters { Position = position, CloseQuantity = position.Quantity, SendingSource = this.SendingSource });
                    break;
            }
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
