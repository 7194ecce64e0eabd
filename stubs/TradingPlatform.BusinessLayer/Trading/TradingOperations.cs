// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Linq;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>Whether the server allows an operation on an order, a position, or an account and symbol.</summary>
    public static class TradingOperations
    {
        public static AllowedResult IsAllowed(TradingOperation operation, TradingOperationParameters parameters)
        {
            AllowedResult trading = Trading(parameters);
            if (trading.Status != TradingOperationStatus.Allowed)
                return trading;
            switch (operation)
            {
                case TradingOperation.ModifyOrder:
                case TradingOperation.OrderModify:
                case TradingOperation.CancelOrder:
                case TradingOperation.OrderCancel:
                case TradingOperation.CANCEL_ORDER:
                    return Core.Instance.Orders.Any(o => o == parameters.Order) ? trading : new AllowedResult(TradingOperationStatus.NotAllowed, "The order is not working");
                case TradingOperation.ClosePosition:
                    return Core.Instance.Positions.Any(p => p == parameters.Position) ? trading : new AllowedResult(TradingOperationStatus.NotAllowed, "The position is closed");
                case TradingOperation.ReduceOnlyRule:
                    return new AllowedResult(TradingOperationStatus.NotAllowed, "No reduce-only rule");
                default:
                    return trading;
            }
        }

        /// <summary>A stop loss can be set on a working order that opens (not on a stop loss or take profit itself) and on a position.</summary>
        public static AllowedResult IsOrderSlAllowed(TradingOperationParameters parameters) => SlTp(parameters);

        public static AllowedResult IsOrderTpAllowed(TradingOperationParameters parameters) => SlTp(parameters);

        /// <summary>The server has no trailing stop.</summary>
        public static AllowedResult IsOrderSLTrailAllowed(TradingOperationParameters parameters) => new AllowedResult(TradingOperationStatus.NotAllowed, "No trailing stop");

        private static AllowedResult SlTp(TradingOperationParameters parameters)
        {
            AllowedResult trading = Trading(parameters);
            if (trading.Status == TradingOperationStatus.Allowed && parameters.Order != null && parameters.Order.PositionId != null)
                return new AllowedResult(TradingOperationStatus.NotAllowed, "The order closes a position");
            return trading;
        }

        private static AllowedResult Trading(TradingOperationParameters parameters)
        {
            Account account = parameters.Order?.Account ?? parameters.Position?.Account ?? parameters.Account;
            Symbol symbol = parameters.Order?.Symbol ?? parameters.Position?.Symbol ?? parameters.Symbol;
            return Core.Instance.RulesManager.IsAllowed(TradingOperation.PlaceOrder, account ?? symbol?.GetDefaultAccount(), symbol);
        }
    }
}
