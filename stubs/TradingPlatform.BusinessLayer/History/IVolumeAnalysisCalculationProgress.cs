// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Threading;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>A volume analysis being computed: its state and progress.</summary>
    public interface IVolumeAnalysisCalculationProgress : IDisposable
    {
        VolumeAnalysisCalculationState State { get; }

        /// <summary>The oldest bar (index from the beginning) computed so far: the calculation runs from the newest back.</summary>
        int ProgressBarIndex { get; }

        bool IsAborted { get; }

        VolumeAnalysisCalculationParameters CalculationParameters { get; }

        event EventHandler<VolumeAnalysisTaskEventArgs> StateChanged;

        event EventHandler<VolumeAnalysisTaskEventArgs> ProgressChanged;

        /// <summary>Waits until the calculation has finished or was aborted.</summary>
        void Wait(CancellationToken cancellationToken);

        void AbortLoading();
    }
}
