// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>Whether a trading operation or rule is allowed, and why not.</summary>
    public class AllowedResult
    {
        internal AllowedResult(TradingOperationStatus status, string reason = null)
        {
            this.Status = status;
            this.Reason = reason;
        }

        public TradingOperationStatus Status { get; }

        public string Reason { get; }
    }
}
