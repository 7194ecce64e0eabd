/*
 * Static helpers run the trading panel's order and position commands: cancelling orders, closing,
 * reversing and flattening positions, moving stops to break-even, and reporting which of these
 * commands apply to a symbol and account. Each public overload logs a message built from the
 * constants below. It then either sends one bulk request to the symbol's connection or passes a
 * predicate to a private worker. The worker scans Core.Instance orders or positions on a pool
 * thread and sends one request per match. Every call returns before its requests go out, reports
 * no result to the caller, and passes sendingSource through to every request.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers;

#endregion Using

namespace TradingPlatform.PresentationLayer.Plugins
{
    public static class TradingOperationsProcessor
    {
        #region Constants

        /// <summary>
        /// Log message fragments. The public methods join them with symbol and account names, side,
        /// time in force or order type behavior. Several fragments have the same text.
        /// </summary>
        private const string CancelAllTradingOperationStarting = "Cancelling orders...";

        private const string CancelAllSymbolTradingOperationStarting = "Cancelling orders on ";

        private const string CancelAllTradingOperationByOrderType = "Cancelling orders by order type ";

        private const string CancelAllOnAccountTradingOperationStarting = "Cancelling orders on ";

        private const string CancelAllOnAccountTradingOperationOf = " of ";

        private const string CancelAllOnSideTradingOperationStarting =
            "Cancelling ALL orders by side ";

        private const string CancelAllOnSideTradingOperationOf = " of ";

        private const string CancelAllOnTifTradingOperationStarting =
            "Cancelling ALL orders by TIF ";

        private const string CancelAllOnSymbolTradingOperationByTifOf =
            " the symbol ";

        private const string CancelAllOnSymbolTradingOperationByOrderType = " and Symbol ";

        private const string CloseAllPositionsTradingOperationStarting = "Closing positions...";

        private const string CloseAllPositionsTradingOperationStartingOnSymbol = "Closing positions on ";

        private const string CloseAllPositionsTradingOperationStartingOnAccount = "Closing positions on ";

        private const string CloseAllPositionsBySideTradingOperationStarting =
            "Closing ALL positions by side ";

        private const string CloseAllNegativePositionsTradingOperation =
            "Closing ALL NEGATIVE positions";

        private const string StartCloseAllNegativePositionsFromSymbol = "Closing ALL NEGATIVE positions for ";

        private const string CloseAllPositivePositionsTradingOperation =
            "Closing ALL POSITIVE positions";

        private const string StartCloseAllPositivePositionsFromSymbol = "Closing ALL POSITIVE positions for ";

        #endregion Constants

        #region Cancel orders

        /// <summary>
        /// Builds a distinct list of symbols from all orders, local ones included, and runs the
        /// per-symbol overload for each one. That way every symbol gets its own rules check and its
        /// own choice of cancel path. For example, orders on A, A and B give two calls, one for A
        /// and one for B. The ToArray takes a snapshot before the loop starts.
        /// </summary>
        public static void CancelAllOrders(string sendingSource = null)
        {
            Core.Instance.Loggers.Log(CancelAllTradingOperationStarting);

            Task.Factory.StartNew(() =>
            {
                foreach (var s in Core.Instance.GetOrdersAndLocalOrders().Select(s => s.Symbol).Distinct().ToArray())
                    CancelAllOrders(s, sendingSource);
            });
        }

        public static void CancelAllOrders(Symbol symbol, string sendingSource = null)
        {
            Core.Instance.Loggers.Log(CancelAllSymbolTradingOperationStarting + symbol?.Name);

            // When the rules manager allows CancelOrder for the symbol, a single cancel-all custom
            // request goes to the symbol's connection. Otherwise every matching order is cancelled
            // one by one.
            if (Core.Instance.RulesManager.IsAllowed(TradingOperation.CancelOrder, symbol).Status == TradingOperationStatus.Allowed)
            {
                Task.Factory.StartNew(() =>
                {
                    symbol.Connection.SendCustomRequest(new CancelAllOpenOrdersRequests.CancelAllOpenOrdersOnSymbolRequest { SymbolId = symbol.Id });
                });
            }
            else
            {
                // The fallback matches orders with IsCorrectSymbolForTradingObject rather than
                // reference equality, and it scans local orders too.
                CancelAllOrders(o => symbol.IsCorrectSymbolForTradingObject(o), sendingSource);
            }
        }

        public static void CancelAllOrders(Account account, string sendingSource = null)
        {
            Core.Instance.Loggers.Log(CancelAllOnAccountTradingOperationStarting + account?.Name);

            // This overload never uses the bulk request. It always cancels order by order with the
            // account predicate.
            CancelAllOrders(o => o.Account == account, sendingSource);
        }

        public static void CancelAllOrders(Symbol symbol, Account account, string sendingSource = null)
        {
            Core.Instance.Loggers.Log(CancelAllSymbolTradingOperationStarting + symbol?.Name
                + CancelAllOnAccountTradingOperationOf + account?.Name);

            // The bulk path also needs at least one order in Core.Instance.Orders with this exact
            // symbol and account. Local orders are not counted here, so when only local orders
            // exist the per-order fallback handles them.
            if (Core.Instance.RulesManager.IsAllowed(TradingOperation.CancelOrder, account, symbol).Status == TradingOperationStatus.Allowed && Core.Instance.Orders.Any(o => o.Symbol == symbol && o.Account == account))
            {
                Task.Factory.StartNew(() =>
                {
                    symbol.Connection.SendCustomRequest(new CancelAllOpenOrdersRequests.CancelAllOpenOrdersOnSymbolAndAccountRequest
                    {
                        SymbolId = symbol.Id,
                        AccountId = account.Id
                    });
                });
            }
            else
            {
                CancelAllOrders(o => symbol.IsCorrectSymbolForTradingObject(o) && o.Account == account, sendingSource);
            }
        }

        /// <summary>
        /// The side, time-in-force and order-type overloads never send the bulk request. Each one
        /// only narrows the predicate it gives to the private per-order cancel.
        /// </summary>
        public static void CancelAllOrdersBySide(Symbol symbol, Side side, string sendingSource = null)
        {
            Core.Instance.Loggers.Log(CancelAllSymbolTradingOperationStarting + symbol?.Name
                + CancelAllOnSideTradingOperationOf + side);

            CancelAllOrders(o => symbol.IsCorrectSymbolForTradingObject(o) && o.Side == side, sendingSource);
        }

        public static void CancelAllOrdersBySide(Symbol symbol, Account account, Side side, string sendingSource = null)
        {
            Core.Instance.Loggers.Log(CancelAllSymbolTradingOperationStarting + symbol?.Name
                + CancelAllOnAccountTradingOperationOf + account?.Name
                + CancelAllOnSideTradingOperationOf + side);

            CancelAllOrders(o => symbol.IsCorrectSymbolForTradingObject(o) && o.Account == account && o.Side == side, sendingSource);
        }

        public static void CancelAllOrdersBySide(Side side, string sendingSource = null)
        {
            Core.Instance.Loggers.Log(CancelAllOnSideTradingOperationStarting + side);

            CancelAllOrders(o => o.Side == side, sendingSource);
        }

        public static void CancelAllOrdersByTIF(Symbol symbol, TimeInForce tif, string sendingSource = null)
        {
            Core.Instance.Loggers.Log(CancelAllSymbolTradingOperationStarting + symbol?.Name
                + CancelAllOnSymbolTradingOperationByTifOf + tif);

            CancelAllOrders(o => symbol.IsCorrectSymbolForTradingObject(o) && o.TimeInForce == tif, sendingSource);
        }

        public static void CancelAllOrdersByTIF(Symbol symbol, Account account, TimeInForce tif, string sendingSource = null)
        {
            Core.Instance.Loggers.Log(CancelAllSymbolTradingOperationStarting + symbol?.Name
                + CancelAllOnAccountTradingOperationOf + account?.Name
                + CancelAllOnSymbolTradingOperationByTifOf + tif);

            CancelAllOrders(o => symbol.IsCorrectSymbolForTradingObject(o) && o.Account == account && o.TimeInForce == tif, sendingSource);
        }

        public static void CancelAllOrdersByTIF(TimeInForce tif, string sendingSource = null)
        {
            Core.Instance.Loggers.Log(CancelAllOnTifTradingOperationStarting + tif);

            CancelAllOrders(o => o.TimeInForce == tif, sendingSource);
        }

		public static void CancelAllOrdersByOrderType(Symbol symbol, OrderTypeBehavior behaviour, string sendingSource = null)
		{
			Core.Instance.Loggers.Log(CancelAllSymbolTradingOperationStarting + symbol?.Name + CancelAllOnSymbolTradingOperationByOrderType + behaviour);
			// The comparison is on OrderType.Behavior, so every order type with that behavior
			// matches, whatever its id.
			CancelAllOrders(o => symbol.IsCorrectSymbolForTradingObject(o) && o.OrderType.Behavior == behaviour, sendingSource);
		}

		public static void CancelAllOrdersByOrderType(Symbol symbol, Account account, OrderTypeBehavior behaviour, string sendingSource = null)
		{
			Core.Instance.Loggers.Log(CancelAllSymbolTradingOperationStarting + symbol?.Name + CancelAllOnAccountTradingOperationOf + account?.Name + CancelAllOnSymbolTradingOperationByOrderType + behaviour);
			CancelAllOrders(o => symbol.IsCorrectSymbolForTradingObject(o) && o.Account == account && o.OrderType.Behavior == behaviour, sendingSource);
		}

		public static void CancelAllOrdersByOrderType(OrderTypeBehavior behaviour, string sendingSource = null)
		{
			Core.Instance.Loggers.Log(CancelAllTradingOperationByOrderType + behaviour);
			CancelAllOrders(o => o.OrderType.Behavior == behaviour, sendingSource);
		}
		#endregion Cancel orders

		#region Close Positions

		/// <summary>
		/// The position overloads close the full quantity of each matching position. They do not
		/// check any rules before doing so.
		/// </summary>
		public static void CloseAllPositions(Symbol symbol, string sendingSource = null)
        {
            Core.Instance.Loggers.Log(CloseAllPositionsTradingOperationStartingOnSymbol + symbol?.Name);

            ClosePositions(p => symbol.IsCorrectSymbolForTradingObject(p), sendingSource);
        }

        public static void CloseAllPositions(Account account, string sendingSource = null)
        {
            Core.Instance.Loggers.Log(CloseAllPositionsTradingOperationStartingOnAccount + account?.Name);

            ClosePositions(p => p.Account == account, sendingSource);
        }

        public static void CloseAllPositions(Symbol symbol, Account account, string sendingSource = null)
        {
            Core.Instance.Loggers.Log(CloseAllPositionsTradingOperationStartingOnSymbol + symbol?.Name
                + CancelAllOnAccountTradingOperationOf + account?.Name);

            ClosePositions(p => symbol.IsCorrectSymbolForTradingObject(p) && p.Account == account, sendingSource);
        }

        public static void CloseAllPositions(string sendingSource = null)
        {
            Core.Instance.Loggers.Log(CloseAllPositionsTradingOperationStarting);

            // The predicate accepts everything, so every position in Core.Instance.Positions gets
            // a close request.
            ClosePositions(_ => true, sendingSource);
        }
        
        /// <summary>
        /// The reversal runs only under one-position netting. The private ReversePosition checks
        /// this for the symbol and for each position.
        /// </summary>
        public static void ReversePosition(Symbol s, string sendingSource = null)
        {
            Core.Instance.Loggers.Log("Reversing a position for " + s?.Name);

            ReversePosition(s, _ => true, sendingSource);
        }
        public static void ReversePosition(Symbol s, Account account, string sendingSource = null)
        {
            Core.Instance.Loggers.Log("Reversing a position for " + s?.Name + CancelAllOnAccountTradingOperationOf + account?.Name);

            ReversePosition(s, p => p.Account == account, sendingSource);
        }

        public static void CloseAllPositionsBySide(Symbol symbol, Side side, string sendingSource = null)
        {
            Core.Instance.Loggers.Log(CloseAllPositionsTradingOperationStartingOnSymbol + symbol?.Name
                + CancelAllOnSideTradingOperationOf + side);

            ClosePositions(p => symbol.IsCorrectSymbolForTradingObject(p) && p.Side == side, sendingSource);
        }

        public static void CloseAllPositionsBySide(Side side, string sendingSource = null)
        {
            Core.Instance.Loggers.Log(CloseAllPositionsBySideTradingOperationStarting + side);

            ClosePositions(p => p.Side == side, sendingSource);
        }

        public static void CloseAllNegativePositions(Symbol symbol, string sendingSource = null)
        {
            Core.Instance.Loggers.Log(StartCloseAllNegativePositionsFromSymbol + symbol?.Name);

            // A position counts as negative by net PnL, or by gross PnL when net PnL is null. A
            // zero PnL is not closed.
            ClosePositionsByPnL(p => symbol.IsCorrectSymbolForTradingObject(p), sendingSource);
        }

        public static void CloseAllNegativePositions(string sendingSource = null)
        {
            Core.Instance.Loggers.Log(CloseAllNegativePositionsTradingOperation);

            ClosePositionsByPnL(p => true, sendingSource);
        }

        public static void CloseAllPositivePositions(Symbol symbol, string sendingSource = null)
        {
            Core.Instance.Loggers.Log(StartCloseAllPositivePositionsFromSymbol + symbol?.Name);

            ClosePositivePositions(p => symbol.IsCorrectSymbolForTradingObject(p), sendingSource);
        }

        public static void CloseAllPositivePositions(string sendingSource = null)
        {
            Core.Instance.Loggers.Log(CloseAllPositivePositionsTradingOperation);

            ClosePositivePositions(p => true, sendingSource);
        }

        public static void Flatten(Symbol symbol, string sendingSource = null)
        {
            Core.Instance.Loggers.Log("Flatten positions on " + symbol?.Name);

            // Both calls only queue background work. Close requests can therefore go out before
            // the cancellations finish.
            CancelAllOrders(symbol, sendingSource);
            CloseAllPositions(symbol, sendingSource);
        }

        public static void Flatten(Symbol symbol, Account account, string sendingSource = null)
        {
            Core.Instance.Loggers.Log("Flatten positions on " + symbol?.Name + CancelAllOnAccountTradingOperationOf + account?.Name);

            CancelAllOrders(symbol, account, sendingSource);
            CloseAllPositions(symbol, account, sendingSource);
        }
		
        public static void Flatten(string sendingSource = null)
        {
            Core.Instance.Loggers.Log("Flatten positions");

            CancelAllOrders(sendingSource);
            CloseAllPositions(sendingSource);
        }

        #endregion Close Positions

        #region Break even

        /// <summary>
        /// A null position does nothing. Under one-position netting, on either the symbol or the
        /// account, the stop is handled per symbol and account. Otherwise the code looks for a stop
        /// attached to this exact position.
        /// </summary>
        public static void BreakEven(Position pos, string sendingSource = null, int offset = 0)
        {
            if (pos == null)
                return;

            Core.Instance.Loggers.Log("Breakeven positions " + pos.Id);

            if (pos.Symbol.NettingType == NettingType.OnePosition || pos.Account.NettingType == NettingType.OnePosition)
            {
                BreakEvenOnePostion(pos.Symbol, pos.Account, null, sendingSource, offset);
            }
            else
            {
                Task.Factory.StartNew(() =>
                {
                    var openPrice = pos.OpenPrice;
                    // The target price is the open price snapped to a tick on the position's
                    // break-even side, shifted by offset ticks. See GetValidBreakevenOpenPrice.
                    var breakEvenPrice = GetValidBreakevenOpenPrice(pos, offset);
                    var curPrice = pos.CurrentPrice;

                    var stopOrders = Core.Instance.Orders.Where(s => s.PositionId == pos.Id);

                    // Only the first StopMarket or Trailing order whose PositionId equals the
                    // position id is changed. Limit orders attached to the position are left
                    // alone.
                    var order = stopOrders.FirstOrDefault(s => s.OrderType.Behavior == OrderTypeBehavior.StopMarket || s.OrderType.Behavior == OrderTypeBehavior.Trailing);

                    // When no stop or trailing order is attached, nothing is modified and no new
                    // stop is placed.
                    if (order == null) return;

                    var param = new ModifyOrderRequestParameters(order);

                    if (order.OrderType.Behavior == OrderTypeBehavior.Trailing)
                    {
                        // For a trailing order the price is not sent as is. Symbol.CalculateTicks
                        // is given the current price and the break-even price, and its result
                        // becomes the trail offset.
                        breakEvenPrice = pos.Symbol.CalculateTicks(curPrice, breakEvenPrice);
                        param.TrailOffset = breakEvenPrice;
                    }
                    else
                    {
                        param.TriggerPrice = breakEvenPrice;
                    }

                    param.SendingSource = sendingSource;

                    Core.Instance.ModifyOrder(param);
                });
            }
        }

        /// <summary>
        /// Places or moves a single StopMarket stop at break-even for the one position a symbol and
        /// account share. A null symbol or account, a netting mode other than OnePosition on both,
        /// a connection with no StopMarket type, or no matching position each return without doing
        /// anything.
        /// </summary>
        public static void BreakEvenOnePostion(
            Symbol symbol,
            Account account,
            IList<SettingItem> additionalParameters = null,
            string sendingSource = null,
            int offset = 0)
        {
            if (symbol == null || account == null)
                return;

            if (symbol.NettingType != NettingType.OnePosition && account.NettingType != NettingType.OnePosition)
                return;

            Core.Instance.Loggers.Log("Breakeven positions on " + symbol.Name + CancelAllOnAccountTradingOperationOf + account.Name);
            //find Stop Market order
            var orderType = symbol.Connection.BusinessObjects.OrderTypes.FirstOrDefault(s => s.Behavior == OrderTypeBehavior.StopMarket);

            if (orderType == null)
                return;

            //find position
            var pos = Core.Instance.Positions.FirstOrDefault(p => p.ConnectionId == symbol.ConnectionId && symbol.IsCorrectSymbolForTradingObject(p) && p.Account.Id == account.Id);

            if (pos == null)
                return;

            Task.Factory.StartNew(() =>
            {
                try
                {
                    // This array is a snapshot taken before any new order is placed. A stop placed
                    // below is therefore never in it and never cancelled by the loop at the end.
                    var ordersForBreakEven = Core.Instance.Orders.Where(o => o.ConnectionId == symbol.ConnectionId
                        && symbol.IsCorrectSymbolForTradingObject(o)
                        && o.Account.Id == account.Id).ToArray();

                    //check orders for break even
                    var breakEvenOrder = ordersForBreakEven.FirstOrDefault(o => o.OrderType.Behavior == OrderTypeBehavior.StopMarket
                        && o.Side != pos.Side);

                    if (breakEvenOrder != null)
                    {
                        //modify
                        var hasOrdersWithoutGroup = ordersForBreakEven.Any(o => string.IsNullOrEmpty(o.GroupId));

                        // The existing opposite-side stop is moved only when every order has a
                        // non-empty GroupId and all orders share one group. For example, groups g1
                        // and g1 mean modify, while g1 and g2, or any order with no group, mean a
                        // new stop is placed.
                        if (hasOrdersWithoutGroup == false &&
                            ordersForBreakEven.GroupBy(o => o.GroupId).Count() == 1)
                        {
                            Core.Instance.ModifyOrder(new ModifyOrderRequestParameters(breakEvenOrder)
                            {
                                TriggerPrice = GetValidBreakevenOpenPrice(pos, offset),
                                SendingSource = sendingSource
                            });

                            return;
                        }
                    }

                    //place new
                    var taskCompletionSource = new TaskCompletionSource<OrderHistory>();
                    // The handler does not compare the history entry with the order placed below.
                    // Any order's entry with one of these statuses ends the wait.
                    var cancellationTokenSource = new CancellationTokenSource();
                    Action<OrderHistory> onOrderCompleted = order =>
                    {
                        // Only Opened, Filled and Rejected complete the wait. Other history
                        // entries are ignored.
                        if (order.Status == OrderStatus.Opened || order.Status == OrderStatus.Filled || order.Status == OrderStatus.Rejected)
                        {
                            taskCompletionSource.TrySetResult(order);
                        }
                    };

                    // The handler subscribes before PlaceOrder so that a history entry raised at
                    // once is not missed. The finally block unsubscribes it on every exit path.
                    Core.Instance.OrdersHistoryAdded += onOrderCompleted;
                    // The five seconds start before placement, so the time PlaceOrder takes counts
                    // against the wait.
                    cancellationTokenSource.CancelAfter(TimeSpan.FromSeconds(5));

                    try
                    {
                        // The new stop is on the opposite side for the full position quantity. For
                        // example, a long position of 3 gets a sell StopMarket of 3 at the
                        // break-even trigger.
                        var request = new PlaceOrderRequestParameters()
                        {
                            Account = pos.Account,
                            Symbol = pos.Symbol,
                            OrderTypeId = orderType.Id,
                            Side = pos.Side == Side.Buy ? Side.Sell : Side.Buy,
                            TriggerPrice = GetValidBreakevenOpenPrice(pos, offset),
                            Quantity = pos.Quantity,
                            SendingSource = sendingSource
                        };

                        // Additional parameters replace the request's list only when the caller
                        // supplies them.
                        if (additionalParameters != null)
                            request.AdditionalParameters = additionalParameters;

                        var res = Core.Instance.PlaceOrder(request);

                        if (res.Status == TradingOperationResultStatus.Failure)
                        {
							return;
                        }

                        var ct = cancellationTokenSource.Token;
                        // If the token has already timed out, Register runs the callback
                        // immediately. On a cancelled task, .Result throws AggregateException, so
                        // a timeout ends in the catch block below and not at the
                        // IsCancellationRequested check.
                        ct.Register(() => taskCompletionSource.TrySetCanceled());
                        // This blocks the pool thread until the new stop opens, fills, is
                        // rejected, or times out.
                        var history = taskCompletionSource.Task.Result;

                        if (ct.IsCancellationRequested)
                            return;

                        if (history.Status == OrderStatus.Rejected)
                        {
                            return;
                        }

                        // The old orders are cancelled only after the new stop reports Opened or
                        // Filled. A reject or a failed placement leaves the existing orders untouched.
                        foreach (var order in ordersForBreakEven)
                        {
                            // Every order in the snapshot is cancelled, including the old
                            // opposite-side stop and any profit orders on the same symbol and
                            // account.
                            Core.Instance.CancelOrder(new CancelOrderRequestParameters()
                            {
                                Order = order,
                                SendingSource = sendingSource
                            });
                        }
                    }
                    finally
                    {
                        Core.Instance.OrdersHistoryAdded -= onOrderCompleted;
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions, the timeout included, are logged and not rethrown, because the
                    // caller has already returned.
                    Core.Instance.Loggers.Log(ex);
                }
            });
        }
        #endregion Break even

        #region Utils

        /// <summary>
        /// Cancel all orders, apply additional filter if posibble.
        /// </summary>
        /// <param name="func">Additional filter.</param>
        /// <param name="sendingSource">Cancel all bounded with sending source button.</param>
		private static void CancelAllOrders(Func<IOrder, bool> func = null, string sendingSource = null)
		{
			// The order list is read when the task runs, not when the method is called. With a
			// null func every order and local order gets a cancel request.
			Task.Run(() =>
			{
				foreach (var o in Core.Instance.GetOrdersAndLocalOrders())
				{
					if (func != null && !func.Invoke(o))
						continue;

                    Core.Instance.CancelOrder(new CancelOrderRequestParameters()
                    {
                        Order = o,
                        SendingSource = sendingSource
                    });
                }
			});
		}

        /// <summary>
        /// Net PnL is checked first. Gross PnL is used only when net PnL is null. For example, net
        /// -5 with gross +3 is not closed, and net null with gross +3 is closed. A zero PnL is
        /// never closed.
        /// </summary>
        private static void ClosePositivePositions(Func<Position, bool> func = null, string sendingSource = null)
        {
            Task.Run(() =>
            {
                foreach (var p in Core.Instance.Positions)
                {
                    if (func != null && !func.Invoke(p))
                        continue;

                    if (p.NetPnL != null)
                    {
                        if (p.NetPnL.Value > 0d)
                        {
                            Core.Instance.ClosePosition(new ClosePositionRequestParameters()
                            {
                                Position = p,
                                CloseQuantity = p.Quantity,
                                SendingSource = sendingSource
                            });
                        }
                    }
                    else if (p.GrossPnL != null && p.GrossPnL.Value > 0d)
                    {
                        Core.Instance.ClosePosition(new ClosePositionRequestParameters()
                        {
                            Position = p,
                            CloseQuantity = p.Quantity,
                            SendingSource = sendingSource
                        });
                    }
                }
            });
        }

        /// <summary>
        /// This mirrors ClosePositivePositions with the sign reversed. Only a net PnL below zero,
        /// or a gross PnL below zero when net PnL is null, leads to a full close.
        /// </summary>
        private static void ClosePositionsByPnL(Func<Position, bool> func = null, string sendingSource = null)
        {
            Task.Run(() =>
            {
                foreach (var p in Core.Instance.Positions)
                {
                    if (func != null && !func.Invoke(p))
                        continue;

                    if (p.NetPnL != null)
                    {
                        if (p.NetPnL.Value < 0d)
                        {
                            Core.Instance.ClosePosition(new ClosePositionRequestParameters()
                            {
                                Position = p,
                                CloseQuantity = p.Quantity,
                                SendingSource = sendingSource
                            });
                        }
                    }
                    else if (p.GrossPnL != null && p.GrossPnL.Value < 0d)
                    {
                        Core.Instance.ClosePosition(new ClosePositionRequestParameters()
                        {
                            Position = p,
                            CloseQuantity = p.Quantity,
                            SendingSource = sendingSource
                        });
                    }
                }
            });
        }

        /// <summary>
        /// No PnL or netting check is made. Every position that passes the predicate is closed for
        /// its whole quantity.
        /// </summary>
        private static void ClosePositions(Func<Position, bool> func = null, string sendingSource = null)
        {
            Task.Run(() =>
            {
                foreach (var p in Core.Instance.Positions)
                {
                    if (func != null && !func.Invoke(p))
                        continue;

                    Core.Instance.ClosePosition(new ClosePositionRequestParameters()
                    {
                        Position = p,
                        CloseQuantity = p.Quantity,
                        SendingSource = sendingSource
                    });
                }
            });
        }

        private static void ReversePosition(Symbol s, Func<Position, bool> func = null, string sendingSource = null)
        {
            // The symbol-level gate also lets Undefined through. Each position is then checked
            // again, and that check needs OnePosition on the position's symbol or account.
            if (s.NettingType != NettingType.OnePosition && s.NettingType != NettingType.Undefined)
                return;

            Task.Run(() =>
            {
                try
                {
                    foreach (var p in Core.Instance.Positions)
                    {
                        if (!s.IsCorrectSymbolForTradingObject(p))
                            continue;

                        if (func != null && !func.Invoke(p))
                            continue;

                        if (p.Symbol.NettingType != NettingType.OnePosition && p.Account.NettingType != NettingType.OnePosition)
                            continue;

                        // The order type is looked up per position on that position's connection.
                        // It must have Market behavior and the Order usage flag. Positions whose
                        // connection has no such type are skipped without a message.
                        var closeMarketOrderType = Core.Instance.Connections[p.ConnectionId]?.BusinessObjects?.OrderTypes?.FirstOrDefault(x => x.Behavior == OrderTypeBehavior.Market && (x.Usage & OrderTypeUsage.Order) == OrderTypeUsage.Order);

                        if (closeMarketOrderType is null)
                            continue;

                        // Twice the quantity on the opposite side turns the position around under
                        // one-position netting. For example, long 3 leads to a market sell of 6,
                        // which leaves short 3.
                        var orderParameters = new PlaceOrderRequestParameters
                        {
                            Account = p.Account,
                            Symbol = p.Symbol,
                            OrderTypeId = closeMarketOrderType.Id,
                            Side = p.Side == Side.Buy ? Side.Sell : Side.Buy,
                            Quantity = p.Quantity * 2.0,
                            TimeInForce = TimeInForce.Default,
                            SendingSource = sendingSource
                        };

                        Core.Instance.PlaceOrder(orderParameters);
                    }
                }
                catch (Exception ex)
                {
                    Core.Instance.Loggers.Log(ex);
                }
            });
        }

        #region Management buttons visibility

        /// <summary>
        /// Returns allowed trading operations for symbol on current moment.
        /// </summary>
        /// <param name="symbol">Symbol.</param>
        /// <returns>Allowed trading operations.</returns>
        public static AllowedTradingOperationsResult GetAllowedOperationsFor(Symbol symbol = null, Account account = null)
        {
            // A null symbol or null account means that dimension is not filtered.
            bool Match(ITradingObject tradingObject)
            {
                var isAccount = true;
                var isSymbol = symbol == null || symbol.IsCorrectSymbolForTradingObject(tradingObject);

                isAccount = account == null || tradingObject.Account == account;

                return isSymbol && isAccount;
            }

            // Trading permission comes from a PlaceOrder check and is filled in even when no
            // symbol is given.
            var result = new AllowedTradingOperationsResult
            {
                IsTradingAllowed = TradingOperations.IsAllowed(TradingOperation.PlaceOrder, new TradingOperationParameters { Symbol = symbol, Account = account }).Status == TradingOperationStatus.Allowed
            };

            // With no symbol, only IsTradingAllowed is set. Every other flag keeps its default
            // value.
            if (symbol is null)
                return result;

            result.HaveOpenPositions = Core.Instance.Positions.Any(Match);
            var nettingType = symbol.NettingType;

            // The symbol's netting type wins. The account's type counts only when the symbol's is
            // Undefined, whereas BreakEven and ReversePosition accept OnePosition on either.
            if (nettingType == NettingType.Undefined && account is not null)
                nettingType = account.NettingType;


            result.AllowReversePosition = nettingType == NettingType.OnePosition;
            var orderTypes = symbol.Connection?.BusinessObjects?.OrderTypes;
            // The break-even flag needs one-position netting and a StopMarket type on the symbol's
            // connection, the same needs BreakEvenOnePostion checks.
            result.AllowBreakEven = nettingType == NettingType.OnePosition && orderTypes is not null && orderTypes.Any(s => s.Behavior == OrderTypeBehavior.StopMarket);

            var orders = Core.Instance.GetOrdersAndLocalOrders().Where(Match).ToArray();
            result.HaveOpenOrders = orders.Length != 0;
            // The flags only ever switch on. For example, a single buy Limit Day order sets
            // EnableCancelBuy, EnableCancelLimits and EnableCancelDays.
            foreach (var o in orders)
            {
                if (!result.EnableCancelBuy && o.Side == Side.Buy)
                    result.EnableCancelBuy = true;

                if (!result.EnableCancelSell && o.Side == Side.Sell)
                    result.EnableCancelSell = true;

                if (!result.EnableCancelStops && o.OrderType.Behavior == OrderTypeBehavior.StopMarket)
                    result.EnableCancelStops = true;

                if (!result.EnableCancelLimits && o.OrderType.Behavior == OrderTypeBehavior.Limit)
                    result.EnableCancelLimits = true;

                if (!result.EnableCancelDays && o.TimeInForce == TimeInForce.Day)
                    result.EnableCancelDays = true;

                if (!result.EnableCancelGTCs && o.TimeInForce == TimeInForce.GoodTillCancel)
                    result.EnableCancelGTCs = true;
            }

            return result;
        }
        #endregion

        /// <summary>
        /// Returns NaN for a null position. The open price is rounded to tick size, and the values
        /// are compared as decimals so that small double differences still count as a change.
        /// </summary>
        public static double GetValidBreakevenOpenPrice(Position p, int offset)
        {
            if (p == null)
                return double.NaN;

            var openPrice = p.OpenPrice;
            var breakevenPrice = (decimal)p.Symbol.RoundPriceToTickSize(p.OpenPrice);

            // When rounding moved the price, it is pushed to the side that protects the position.
            // If the rounded price is below the open price, a buy takes CalculatePrice(rounded,
            // 1d) and a sell keeps the rounded price. If it is above, a buy keeps it and a sell
            // takes CalculatePrice(rounded, -1d). For example, with a tick of 0.25 and a buy
            // opened at 100.10 that rounds to 100.00, the buy takes CalculatePrice(100.00, 1d).
            if ((decimal)p.OpenPrice != breakevenPrice)
            {
                openPrice = (double)(breakevenPrice < (decimal)p.OpenPrice
                    ? (p.Side == Side.Buy ? (decimal)p.Symbol.CalculatePrice((double)breakevenPrice, 1d) : breakevenPrice)
                    : (p.Side == Side.Buy ? breakevenPrice : (decimal)p.Symbol.CalculatePrice((double)breakevenPrice, -1d)));
            }

            // A positive offset moves the price in the position's favour by that many ticks: up
            // for a buy, down for a sell.
            if (offset != 0)
            {
                openPrice =  p.Symbol.CalculatePrice(openPrice, (p.Side == Side.Buy ? offset : -offset));
            }

            return openPrice;
        }
        #endregion
    }
}
