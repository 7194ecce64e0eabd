// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// The rules that allow or refuse operations. The stand-in server allows trading operations on its own
    /// account and symbol while connected; it grants no feature of a symbol that a licence would grant, and has
    /// no reduce-only rule.
    /// </summary>
    public class RulesManager
    {
        internal RulesManager()
        {
        }

        /// <summary>A rule for trading on account and symbol (and order type).</summary>
        public AllowedResult IsAllowed(string ruleName, Account account, Symbol symbol, OrderType orderType = null) => Trading(account, symbol, orderType);

        public AllowedResult IsAllowed(TradingOperation operation, Account account, Symbol symbol) =>
            operation == TradingOperation.ReduceOnlyRule ? new AllowedResult(TradingOperationStatus.NotAllowed, "No reduce-only rule") : Trading(account, symbol, null);

        /// <summary>A rule for a feature of a symbol (a licence matter).</summary>
        public AllowedResult IsAllowed(string ruleName, Symbol symbol) => new AllowedResult(TradingOperationStatus.NotAllowed, "No licence for " + ruleName);

        public AllowedResult IsAllowed(TradingOperation operation, Symbol symbol) => this.IsAllowed(operation, symbol?.GetDefaultAccount(), symbol);

        public bool IsAllowedBySymbol(Symbol symbol, string ruleName) => this.IsAllowed(ruleName, symbol).Status == TradingOperationStatus.Allowed;

        private static AllowedResult Trading(Account account, Symbol symbol, OrderType orderType)
        {
            if (account == null || symbol == null)
                return new AllowedResult(TradingOperationStatus.NotAllowed, "No account or symbol");
            if (account.Connection != symbol.Connection || (orderType != null && orderType.ConnectionId != symbol.ConnectionId))
                return new AllowedResult(TradingOperationStatus.NotAllowed, "Account and symbol of different connections");
            if (symbol.Connection.State != ConnectionState.Connected)
                return new AllowedResult(TradingOperationStatus.CanNotBeExecuted, "Not connected");
            return new AllowedResult(TradingOperationStatus.Allowed);
        }
    }
}
