// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>How a VWAP restarts: every day, over all sessions, or cumulated over the whole history.</summary>
    public enum VwapDataType
    {
        Days,
        AllSessions,
        Cumulated
    }
}
