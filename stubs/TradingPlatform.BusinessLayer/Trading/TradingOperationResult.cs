// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>The server's answer to a trading request.</summary>
    public class TradingOperationResult
    {
        private TradingOperationResult(TradingOperationResultStatus status, string orderId, string message)
        {
            this.Status = status;
            this.OrderId = orderId;
            this.Message = message;
        }

        public TradingOperationResultStatus Status { get; }

        internal string OrderId { get; }

        internal string Message { get; }

        internal static TradingOperationResult CreateSuccess(string orderId) => new TradingOperationResult(TradingOperationResultStatus.Success, orderId, null);

        internal static TradingOperationResult CreateError(string message) => new TradingOperationResult(TradingOperationResultStatus.Failure, null, message);
    }
}
