// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>Where the VWAP's standard deviation is taken from: the current session (0) or the previous ones (1).</summary>
    public enum VwapStdCalculationType
    {
        SessionBased,
        PreviousSessions
    }
}
