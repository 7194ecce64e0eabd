// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>What OrderFifoComparer and OrderLifoComparer order by.</summary>
    public enum OrderComparerType
    {
        /// <summary>By the time of the last change.</summary>
        Time,

        /// <summary>By the remaining quantity, larger first (ties by time).</summary>
        MaxVolume
    }
}
