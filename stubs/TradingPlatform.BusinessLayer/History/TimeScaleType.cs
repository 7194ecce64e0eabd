// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>How the time scale of an aggregation runs.</summary>
    public enum TimeScaleType
    {
        TimeInterval,
        NonLinear,
        Renko
    }
}
