// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Threading;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// The volume analysis of one history: computes each bar's volumes by price level from the trades in
    /// it, from the newest bar back, reporting progress; then keeps the newest bar up to date with the
    /// live trades.
    /// </summary>
    internal sealed class VolumeAnalysisCalculationProgress : IVolumeAnalysisCalculationProgress
    {
        private const int BarsPerStep = 200;

        private readonly ManualResetEventSlim finished = new ManualResetEventSlim();
        private double previousPrice = double.NaN;
        private bool? previousSide;

        internal VolumeAnalysisCalculationProgress(VolumeAnalysisCalculationParameters parameters) => this.CalculationParameters = parameters;

        public VolumeAnalysisCalculationState State { get; private set; }

        public int ProgressBarIndex { get; private set; } = int.MaxValue;

        public bool IsAborted { get; private set; }

        public VolumeAnalysisCalculationParameters CalculationParameters { get; }

        public event EventHandler<VolumeAnalysisTaskEventArgs> StateChanged;

        public event EventHandler<VolumeAnalysisTaskEventArgs> ProgressChanged;

        public void Wait(CancellationToken cancellationToken) => this.finished.Wait(cancellationToken);

        public void AbortLoading()
        {
            if (this.finished.IsSet)
                return;
            this.IsAborted = true;
            this.finished.Set();
        }

        public void Dispose() => this.AbortLoading();

        internal void Run(HistoricalData data)
        {
            try
            {
                this.SetState(VolumeAnalysisCalculationState.Processing);
                int index = data.BaseCount - 1;
                this.ProgressBarIndex = index + 1;
                while (index >= 0 && !this.IsAborted)
                {
                    lock (data.SyncRoot)
                    {
                        for (int step = 0; step < BarsPerStep && index >= 0; step++, index--)
                            this.Calculate(data, index);
                        this.ProgressBarIndex = index + 1;
                    }
                    this.ProgressChanged?.Invoke(this, new VolumeAnalysisTaskEventArgs(this.State));
                }
                if (this.IsAborted)
                    return;
                lock (data.SyncRoot)
                {
                    // The newest bar may have had trades added while the older ones were computed.
                    if (data.BaseCount > 0)
                        this.Calculate(data, data.BaseCount - 1);
                    this.ProgressBarIndex = 0;
                    VolumeAnalysisItem previous = null;
                    for (int i = 0; i < data.BaseCount; i++)
                    {
                        var total = data.ItemAt(i).VolumeAnalysisData?.Total;
                        if (total == null)
                            continue;
                        total.CumulativeDelta = this.CumulativeBase(data, i, previous) + total.Delta;
                        previous = total;
                    }
                    if (data.Trades.Count > 0)
                        this.previousPrice = data.Trades[data.Trades.Count - 1].Price;
                    this.State = VolumeAnalysisCalculationState.Completed;
                }
                this.finished.Set();
                this.StateChanged?.Invoke(this, new VolumeAnalysisTaskEventArgs(this.State));
            }
            catch (Exception)
            {
                this.finished.Set();
                this.SetState(VolumeAnalysisCalculationState.Error);
            }
        }

        /// <summary>Adds a live trade to the bar it went into; false until the calculation has completed.</summary>
        internal bool Update(HistoricalData data, IHistoryItem item, HistoryTrade trade)
        {
            if (this.State != VolumeAnalysisCalculationState.Completed || !(item is HistoryItemBar bar))
                return false;
            lock (data.SyncRoot)
            {
                if (bar.VolumeAnalysisData == null)
                {
                    bar.VolumeAnalysisData = new VolumeAnalysisData();
                    int count = data.BaseCount;
                    var previous = count > 1 ? data.ItemAt(count - 2).VolumeAnalysisData?.Total : null;
                    bar.VolumeAnalysisData.Total.CumulativeDelta = this.CumulativeBase(data, count - 1, previous);
                }
                var total = bar.VolumeAnalysisData.Total;
                double before = total.CumulativeDelta - total.Delta;
                this.CalculationParameters.Add(bar.VolumeAnalysisData, trade, data.Symbol?.TickSize ?? 0, ref this.previousPrice, ref this.previousSide);
                total.CumulativeDelta = before + total.Delta;
            }
            return true;
        }

        private void Calculate(HistoricalData data, int index)
        {
            if (!(data.ItemAt(index) is HistoryItemBar bar))
                return;
            var result = new VolumeAnalysisData();
            double price = bar.FirstTrade > 0 ? data.Trades[bar.FirstTrade - 1].Price : double.NaN;
            bool? side = null;
            for (int t = bar.FirstTrade; t < bar.FirstTrade + bar.TradeCount; t++)
                this.CalculationParameters.Add(result, data.Trades[t], data.Symbol?.TickSize ?? 0, ref price, ref side);
            bar.VolumeAnalysisData = result;
        }

        /// <summary>The cumulative delta a bar starts from: the one before it, unless a reset falls between.</summary>
        private double CumulativeBase(HistoricalData data, int index, VolumeAnalysisItem previous)
        {
            if (previous == null || this.CalculationParameters.CumulativeDeltaReset == CumulativeDeltaReset.NewBar)
                return 0;
            long offset = this.CalculationParameters.SessionsContainer?.GetSessionOffset(this.CalculationParameters.TimeZone, false, false) ?? 0;
            long day = (data.ItemAt(index).TicksLeft - offset) / TimeSpan.TicksPerDay;
            long previousDay = (data.ItemAt(index - 1).TicksLeft - offset) / TimeSpan.TicksPerDay;
            return day == previousDay ? previous.CumulativeDelta : 0;
        }

        private void SetState(VolumeAnalysisCalculationState state)
        {
            this.State = state;
            this.StateChanged?.Invoke(this, new VolumeAnalysisTaskEventArgs(state));
        }
    }
}
