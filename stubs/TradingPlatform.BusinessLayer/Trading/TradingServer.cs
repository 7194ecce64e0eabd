// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
// The broker side of the stand-in connection: it takes, changes and cancels orders, fills them against
// the replayed trades (a market order at the next trade's price, a limit or stop order when a trade
// crosses it), keeps one net position per account and symbol, the account's balance and the stop losses
// and take profits of filled orders, and reports each change through Core's events.
using System;
using System.Collections.Generic;
using System.Linq;

namespace TradingPlatform.BusinessLayer
{
    internal sealed class TradingServer
    {
        private readonly Connection connection;
        private readonly object sync = new object();
        private readonly List<Order> orders = new List<Order>();
        private readonly List<Position> positions = new List<Position>();
        private readonly List<Trade> trades = new List<Trade>();
        private int lastOrderId;
        private int lastTradeId;
        private int lastPositionId;

        internal TradingServer(Connection connection)
        {
            this.connection = connection;
        }

        internal Order[] Orders
        {
            get { lock (this.sync) return this.orders.ToArray(); }
        }

        internal Position[] Positions
        {
            get { lock (this.sync) return this.positions.ToArray(); }
        }

        internal Trade[] Trades
        {
            get { lock (this.sync) return this.trades.ToArray(); }
        }

        internal TradingOperationResult PlaceOrder(PlaceOrderRequestParameters request)
        {
            string error = this.Check(request);
            if (error != null)
                return TradingOperationResult.CreateError(error);
            Order order;
            lock (this.sync)
            {
                order = new Order((++this.lastOrderId).ToString(), request, request.OrderType, this.connection.Now);
                this.orders.Add(order);
            }
            Core.Instance.RaiseOrderAdded(order);
            Core.Instance.RaiseOrderHistoryAdded(new OrderHistory(order, OrderStatus.Opened));
            return TradingOperationResult.CreateSuccess(order.Id);
        }

        internal TradingOperationResult ModifyOrder(ModifyOrderRequestParameters request)
        {
            Order order;
            lock (this.sync)
                order = this.orders.FirstOrDefault(o => o.Id == request.Order?.Id);
            if (order == null)
                return TradingOperationResult.CreateError("The order is no longer working");
            string error = this.Check(request);
            if (error != null)
                return TradingOperationResult.CreateError(error);
            lock (this.sync)
            {
                if (!this.orders.Contains(order))
                    return TradingOperationResult.CreateError("The order is no longer working");
                order.OrderType = request.OrderType;
                order.Price = request.Price;
                order.TriggerPrice = request.TriggerPrice;
                order.TrailOffset = request.TrailOffset;
                order.TotalQuantity = order.FilledQuantity + request.Quantity;
                order.TimeInForce = request.TimeInForce;
                order.StopLossItems = request.StopLossItems.ToArray();
                order.TakeProfitItems = request.TakeProfitItems.ToArray();
                order.LastUpdateTime = this.connection.Now;
            }
            // A changed order comes back as the same order, removed and added again.
            Core.Instance.RaiseOrderRemoved(order);
            Core.Instance.RaiseOrderAdded(order);
            return TradingOperationResult.CreateSuccess(order.Id);
        }

        internal TradingOperationResult CancelOrder(IOrder target)
        {
            // A market order is being filled (a broker fills it at once; here it waits for the next trade).
            if (target?.OrderType?.Behavior == OrderTypeBehavior.Market)
                return TradingOperationResult.CreateError("A market order is filled, not cancelled");
            Order order;
            lock (this.sync)
            {
                order = this.orders.FirstOrDefault(o => o.Id == target?.Id);
                if (order != null)
                    this.orders.Remove(order);
            }
            if (order == null)
                return TradingOperationResult.CreateError("The order is no longer working");
            Core.Instance.RaiseOrderRemoved(order);
            Core.Instance.RaiseOrderHistoryAdded(new OrderHistory(order, OrderStatus.Cancelled));
            return TradingOperationResult.CreateSuccess(order.Id);
        }

        internal void CancelAll(CancelAllOpenOrdersRequests request)
        {
            foreach (Order order in this.Orders.Where(o => o.Symbol.Id == request.SymbolId && (request.Account == null || o.Account.Id == request.Account)))
                this.CancelOrder(order);
        }

        internal TradingOperationResult ClosePosition(ClosePositionRequestParameters request)
        {
            Position position;
            lock (this.sync)
                position = this.positions.FirstOrDefault(p => p.Id == request.Position?.Id);
            if (position == null)
                return TradingOperationResult.CreateError("The position is already closed");
            double quantity = request.CloseQuantity > 0 ? Math.Min(request.CloseQuantity, position.Quantity) : position.Quantity;
            return this.PlaceOrder(new PlaceOrderRequestParameters
            {
                Account = position.Account,
                Symbol = position.Symbol,
                Side = position.Side == Side.Buy ? Side.Sell : Side.Buy,
                OrderTypeId = OrderType.Market,
                Quantity = quantity,
                TimeInForce = TimeInForce.Day,
                PositionId = position.Id,
                SendingSource = request.SendingSource
            });
        }

        /// <summary>Why the server refuses a request, or null.</summary>
        private string Check(OrderRequestParameters request)
        {
            if (this.connection.State != ConnectionState.Connected)
                return "Not connected";
            if (request.Symbol?.Connection != this.connection || request.Account?.Connection != this.connection)
                return "The symbol or account is not of this connection";
            if (request.OrderType == null)
                return "Unknown order type";
            ValidateResult result = request.OrderType.ValidateOrderRequestParameters(request);
            return result.State == ValidateState.Ok ? null : result.Reason;
        }

        /// <summary>
        /// Fills the working orders that a replayed trade reaches (replay thread): a limit resting in the book (a trade
        /// has passed its price without reaching it) and a triggered stop limit at their own price; a market order, a
        /// stop and a limit placed through the market at the trade's.
        /// </summary>
        internal void OnTrade(FeedRow trade)
        {
            var events = new List<Action>();
            lock (this.sync)
            {
                foreach (Order order in this.orders.ToArray())
                {
                    if (!this.orders.Contains(order))
                        continue;
                    OrderTypeBehavior behavior = order.OrderType.Behavior;
                    if (Reaches(order, trade.Price))
                        this.Fill(order, behavior == OrderTypeBehavior.StopLimit || order.RestingPrice == order.Price ? order.Price : trade.Price, trade.Time, events);
                    else if (behavior == OrderTypeBehavior.Limit)
                        order.RestingPrice = order.Price;
                }
            }
            foreach (Action raise in events)
                raise();
        }

        /// <summary>Whether a trade at price fills the order (a stop is triggered by it first).</summary>
        private static bool Reaches(Order order, double price)
        {
            bool buy = order.Side == Side.Buy;
            OrderTypeBehavior behavior = order.OrderType.Behavior;
            if ((behavior == OrderTypeBehavior.Stop || behavior == OrderTypeBehavior.StopLimit) && !order.Triggered)
                order.Triggered = buy ? price >= order.TriggerPrice : price <= order.TriggerPrice;
            switch (behavior)
            {
                case OrderTypeBehavior.Market:
                    return true;
                case OrderTypeBehavior.Stop:
                    return order.Triggered;
                case OrderTypeBehavior.Limit:
                case OrderTypeBehavior.StopLimit:
                    return (behavior == OrderTypeBehavior.Limit || order.Triggered) && (buy ? price <= order.Price : price >= order.Price);
                default:
                    return false;
            }
        }

        private void Fill(Order order, double price, DateTime time, List<Action> events)
        {
            double quantity = order.RemainingQuantity;
            order.FilledQuantity = order.TotalQuantity;
            order.LastUpdateTime = time;
            this.orders.Remove(order);
            var trade = new Trade((++this.lastTradeId).ToString(), order, quantity, price, time);
            this.trades.Add(trade);
            events.Add(() => Core.Instance.RaiseOrderRemoved(order));
            events.Add(() => Core.Instance.RaiseOrderHistoryAdded(new OrderHistory(order, OrderStatus.Filled)));
            events.Add(() => Core.Instance.RaiseTradeAdded(trade));

            Position position = this.positions.FirstOrDefault(p => p.Account == order.Account && p.Symbol == order.Symbol);
            Position opened = null;
            if (position == null)
            {
                opened = this.Open(order, quantity, price, time, events);
            }
            else if (position.Side == order.Side)
            {
                position.OpenPrice = (position.OpenPrice * position.Quantity + price * quantity) / (position.Quantity + quantity);
                position.Quantity += quantity;
                opened = position;
            }
            else
            {
                double closed = Math.Min(position.Quantity, quantity);
                double pnl = Core.CalculateGrossPnL(position.Symbol, position.Side, closed, position.OpenPrice, price);
                position.Quantity -= closed;
                events.Add(() => order.Account.AddRealizedPnL(pnl));
                if (position.Quantity <= 0)
                {
                    this.positions.Remove(position);
                    events.Add(() => Core.Instance.RaisePositionRemoved(position));
                    // The stop loss and take profit of a closed position go with it.
                    foreach (Order closing in this.orders.Where(o => o.PositionId == position.Id).ToArray())
                    {
                        this.orders.Remove(closing);
                        events.Add(() => Core.Instance.RaiseOrderRemoved(closing));
                        events.Add(() => Core.Instance.RaiseOrderHistoryAdded(new OrderHistory(closing, OrderStatus.Cancelled)));
                    }
                }
                if (quantity > closed)
                    opened = this.Open(order, quantity - closed, price, time, events);
            }
            if (opened != null)
                this.AttachStopLossAndTakeProfit(order, opened, quantity, price, events);
            events.Add(() => order.Account.RaiseUpdated());
        }

        private Position Open(Order order, double quantity, double price, DateTime time, List<Action> events)
        {
            var position = new Position("P" + ++this.lastPositionId, order.Symbol, order.Account, order.Side, quantity, price, time);
            this.positions.Add(position);
            events.Add(() => Core.Instance.RaisePositionAdded(position));
            return position;
        }

        /// <summary>Places the stop loss (a stop) and take profit (a limit) of a filled order as orders that close its position.</summary>
        private void AttachStopLossAndTakeProfit(Order parent, Position position, double filled, double fillPrice, List<Action> events)
        {
            foreach (SlTpHolder holder in parent.StopLossItems.Concat(parent.TakeProfitItems).Where(h => h.Active))
            {
                double price = holder.PriceFor(parent.Symbol, parent.Side, fillPrice);
                bool stopLoss = holder.Type == CloseOrderType.SL;
                var request = new PlaceOrderRequestParameters
                {
                    Account = parent.Account,
                    Symbol = parent.Symbol,
                    Side = parent.Side == Side.Buy ? Side.Sell : Side.Buy,
                    OrderTypeId = stopLoss ? OrderType.Stop : OrderType.Limit,
                    TriggerPrice = stopLoss ? price : double.NaN,
                    Price = stopLoss ? double.NaN : price,
                    Quantity = double.IsNaN(holder.Quantity) ? filled : Math.Min(holder.Quantity, filled),
                    TimeInForce = TimeInForce.GoodTillCancel,
                    PositionId = position.Id
                };
                var order = new Order((++this.lastOrderId).ToString(), request, request.OrderType, parent.LastUpdateTime);
                this.orders.Add(order);
                events.Add(() => Core.Instance.RaiseOrderAdded(order));
            }
        }
    }
}
