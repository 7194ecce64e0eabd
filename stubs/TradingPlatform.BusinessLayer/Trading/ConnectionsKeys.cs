// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>Keys that name connections.</summary>
    public static class ConnectionsKeys
    {
        public const string PrimaryConnectionKey = "PrimaryConnectionKey";
    }
}
