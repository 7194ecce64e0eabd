// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>Requests to cancel all working orders of a symbol (and account) in one step.</summary>
    public abstract class CancelAllOpenOrdersRequests
    {
        public string SymbolId { get; set; }

        internal virtual string Account => null;

        public class CancelAllOpenOrdersOnSymbolRequest : CancelAllOpenOrdersRequests
        {
        }

        public class CancelAllOpenOrdersOnSymbolAndAccountRequest : CancelAllOpenOrdersRequests
        {
            public string AccountId { get; set; }

            internal override string Account => this.AccountId;
        }
    }
}
