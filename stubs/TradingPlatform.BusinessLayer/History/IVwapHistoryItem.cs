// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>The VWAP at the end of one bar: its value, the range (day, session) it belongs to and its deviations.</summary>
    public interface IVwapHistoryItem : IHistoryItem
    {
        double Value { get; }

        /// <summary>Counts the ranges the VWAP restarts in, from 0.</summary>
        int RangeIndex { get; }

        /// <summary>Volume-weighted standard deviation of the bar prices around the VWAP.</summary>
        double STDCoefficient { get; }

        /// <summary>Volume-weighted mean absolute deviation of the bar prices from the VWAP.</summary>
        double MPDCoefficient { get; }
    }
}
