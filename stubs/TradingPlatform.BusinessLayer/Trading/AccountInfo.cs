// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>What finds an account again (its connection and id).</summary>
    public class AccountInfo
    {
        internal AccountInfo(string connectionId, string accountId)
        {
            this.ConnectionId = connectionId;
            this.AccountId = accountId;
        }

        internal string ConnectionId { get; }

        internal string AccountId { get; }
    }
}
