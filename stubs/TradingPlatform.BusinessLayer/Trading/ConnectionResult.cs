// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>How the last connecting ended.</summary>
    public class ConnectionResult
    {
        internal ConnectionResult(ConnectionState state, string message)
        {
            this.State = state;
            this.Message = message;
        }

        public ConnectionState State { get; }

        internal string Message { get; }
    }
}
