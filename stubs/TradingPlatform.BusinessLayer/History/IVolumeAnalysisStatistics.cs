// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>Extremes of volume analysis values over ranges of a history.</summary>
    public interface IVolumeAnalysisStatistics : IDisposable
    {
        double GetMaxValue(VolumeAnalysisField field, long timeTicks);

        double GetMinValue(VolumeAnalysisField field, long timeTicks);

        void Calculate(HistoricalData historicalData);

        void Update(IHistoryItem historyItem);
    }
}
