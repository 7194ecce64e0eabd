// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>Core.Instance.VolumeAnalysis: volume analysis of a range of a symbol's trades, or of each bar of a history.</summary>
    public class VolumeAnalysisManager
    {
        public IVolumeAnalysisCalculationTask CalculateProfile(VolumeAnalysisCalculationRequest request) => new VolumeAnalysisCalculationTask(request);

        public IVolumeAnalysisCalculationProgress CalculateProfile(HistoricalData historicalData, VolumeAnalysisCalculationParameters parameters) =>
            historicalData.CalculateVolumeProfile(parameters);

        /// <summary>One profile over the request's range, kept up to date with the live trades that fall in it.</summary>
        private sealed class VolumeAnalysisCalculationTask : IVolumeAnalysisCalculationTask, IVolumeAnalysisCalculationProgress
        {
            private readonly VolumeAnalysisCalculationRequest request;
            private HistoricalData trades;
            private readonly ManualResetEventSlim finished = new ManualResetEventSlim();
            private int counted;
            private double previousPrice = double.NaN;
            private bool? previousSide;

            internal VolumeAnalysisCalculationTask(VolumeAnalysisCalculationRequest request)
            {
                this.request = request;
                Task.Run(this.Run);
            }

            public VolumeAnalysisData Result { get; } = new VolumeAnalysisData();

            public IVolumeAnalysisCalculationProgress Progress => this;

            public VolumeAnalysisCalculationState State { get; private set; }

            public int ProgressBarIndex { get; private set; } = int.MaxValue;

            public bool IsAborted { get; private set; }

            public VolumeAnalysisCalculationParameters CalculationParameters => this.request;

            public event EventHandler<VolumeAnalysisTaskEventArgs> StateChanged;

            public event EventHandler<VolumeAnalysisTaskEventArgs> ProgressChanged;

            public void Wait(CancellationToken cancellationToken) => this.finished.Wait(cancellationToken);

            public void AbortLoading()
            {
                this.IsAborted = true;
                this.finished.Set();
                lock (this.finished)
                {
                    if (this.trades == null)
                        return;
                    this.trades.NewHistoryItem -= this.OnNewTrade;
                    this.trades.Dispose();
                }
            }

            public void Dispose() => this.AbortLoading();

            private void Run()
            {
                try
                {
                    this.Set(VolumeAnalysisCalculationState.Processing);
                    // The trades are read here, on the worker: reading them may wait for the feed, which the caller (the UI) must not.
                    var trades = new HistoricalData(new HistoryRequestParameters
                    {
                        Symbol = this.request.Symbol,
                        FromTime = this.request.From,
                        ToTime = this.request.To,
                        Aggregation = new HistoryAggregationTick(1),
                        HistoryType = HistoryType.Last
                    });
                    // Under this lock an abort meanwhile and this run agree on which of them disposes the trades.
                    lock (this.finished)
                    {
                        this.trades = trades;
                        if (this.IsAborted)
                        {
                            trades.Dispose();
                            return;
                        }
                        trades.NewHistoryItem += this.OnNewTrade;
                    }
                    this.CountNewTrades();
                    this.ProgressChanged?.Invoke(this, new VolumeAnalysisTaskEventArgs(this.State));
                    this.ProgressBarIndex = 0;
                    this.finished.Set();
                    if (!this.IsAborted)
                        this.Set(VolumeAnalysisCalculationState.Completed);
                }
                catch (Exception)
                {
                    this.finished.Set();
                    this.Set(VolumeAnalysisCalculationState.Error);
                }
            }

            private void OnNewTrade(object sender, HistoryEventArgs e)
            {
                if (this.State == VolumeAnalysisCalculationState.Completed && this.CountNewTrades())
                    this.Result.RaiseUpdated();
            }

            private bool CountNewTrades()
            {
                lock (this.trades.SyncRoot)
                {
                    int before = this.counted;
                    for (; this.counted < this.trades.Trades.Count && !this.IsAborted; this.counted++)
                        this.request.Add(this.Result, this.trades.Trades[this.counted], this.request.Symbol?.TickSize ?? 0, ref this.previousPrice, ref this.previousSide);
                    return this.counted > before;
                }
            }

            private void Set(VolumeAnalysisCalculationState state)
            {
                this.State = state;
                this.StateChanged?.Invoke(this, new VolumeAnalysisTaskEventArgs(state));
            }
        }
    }
}
