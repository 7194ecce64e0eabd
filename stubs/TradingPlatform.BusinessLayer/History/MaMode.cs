// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>Kind of moving average.</summary>
    public enum MaMode
    {
        /// <summary>Simple: the mean of the values.</summary>
        SMA
    }
}
