// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>A volume analysis over a range: its progress and its one result.</summary>
    public interface IVolumeAnalysisCalculationTask : IDisposable
    {
        VolumeAnalysisData Result { get; }

        IVolumeAnalysisCalculationProgress Progress { get; }
    }
}
