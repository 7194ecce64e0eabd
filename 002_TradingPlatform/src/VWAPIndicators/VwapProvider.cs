/*
 * Loads a symbol's history on a background task and tracks the latest VWAP items in it. Start
 * cancels any earlier load through Stop. It then requests history with a token linked to both its
 * own source and the caller's token, and walks every item, recording for each range index the last
 * data index. On success it subscribes to new and updated items, publishes HistoricalData and
 * raises Loaded. Stop and Dispose unsubscribe, dispose the history and clear the tracked state.
 */
namespace VWAPIndicators;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using TradingPlatform.BusinessLayer;

internal class VwapProvider : IDisposable
{
    public event Action<IVwapHistoryItem> NewVwapItem;
    public event Action<IVwapHistoryItem> UpdateVwapItem;

    public event Action Loaded;

    public bool IsLoadedSuccessfully { get; private set; } = false;
    public bool IsLoading { get; private set; } = false;
    public HistoricalData HistoricalData { get; private set; }
    /// <summary>
    /// Key is a VWAP item's RangeIndex, and the value is the index from the beginning of the last
    /// item seen with that range. It is written on the loading task and in the history event
    /// handlers.
    /// </summary>
    public IDictionary<int, int> LastRangeItemIndexes { get; private set; }
    public IVwapHistoryItem LastVwapItem { get; private set; }

    private CancellationTokenSource cancellationTokenSource;

    public VwapProvider()
    {
        this.LastRangeItemIndexes = new ConcurrentDictionary<int, int>();
    }

    public void Start(HistoryRequestParameters historyRequestParameters)
    {
        // Stop has to run first. It cancels the previous run and creates the source read on the
        // next line, which would be null on a first Start.
        this.Stop();

        var cancellationToken = this.cancellationTokenSource.Token;
        // Passing the token here means a load cancelled before the task starts never runs at all.
        Task.Factory.StartNew(() =>
        {
            try
            {
                this.IsLoadedSuccessfully = false;
                this.IsLoading = true;
                // Either a later Stop or the caller's own token cancels this load.
                using var linkSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, historyRequestParameters.CancellationToken);
                // The request gets a copy of the parameters carrying the linked token, so the
                // history download itself can be cancelled.
                var historyParameters = new HistoryRequestParameters(historyRequestParameters) { CancellationToken = linkSource.Token };
                var historicalData = historyRequestParameters.Symbol.GetHistory(historyParameters);

                for (int i = 0; i < historicalData.Count; ++i)
                {
                    if (linkSource.IsCancellationRequested) break;

                    // Indexes count from the beginning. For example, items with range indexes 0,
                    // 0, 1, 1, 1 leave the map as {0: 1, 1: 4}.
                    this.AddLastVwapItem(historicalData[i, SeekOriginHistory.Begin], i);
                }

                // A cancelled load disposes the history it owns, which was never subscribed to or
                // published.
                if (linkSource.IsCancellationRequested)
                {
                    historicalData.Dispose();
                    return;
                }

                // Handlers are attached only after the initial pass. HistoricalData is set last,
                // and the new-item handler ignores events until it is set.
                historicalData.NewHistoryItem += HistoricalData_NewHistoryItem;
                historicalData.HistoryItemUpdated += HistoricalData_HistoryItemUpdated;
                this.HistoricalData = historicalData;

                this.IsLoadedSuccessfully = true;

                this.Loaded?.Invoke();
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so IsLoadedSuccessfully stays false and
                // Loaded is not raised.
                Core.Instance.Loggers.Log(ex, "Vwap indicator has error");
            }
            finally
            {
                this.IsLoading = false;
            }
        }, cancellationToken);
    }

    public void Stop()
    {
        this.cancellationTokenSource?.Cancel();
        this.cancellationTokenSource = new();

        // Handlers are detached before disposal so that no events reach this provider afterwards.
        if (this.HistoricalData is not null)
        {
            this.HistoricalData.NewHistoryItem -= HistoricalData_NewHistoryItem;
            this.HistoricalData.HistoryItemUpdated -= HistoricalData_HistoryItemUpdated;
            this.HistoricalData.Dispose();
            this.HistoricalData = null;
        }
        this.LastRangeItemIndexes.Clear();
        this.LastVwapItem = null;
        this.IsLoadedSuccessfully = false;
    }

    private void HistoricalData_NewHistoryItem(object sender, HistoryEventArgs e)
    {
        if (this.HistoricalData is null) return;

        // The new item is taken to be the last one, so its index is Count - 1.
        this.AddLastVwapItem(e.HistoryItem, this.HistoricalData.Count - 1);

        this.NewVwapItem?.Invoke(this.LastVwapItem);
    }

    private void HistoricalData_HistoryItemUpdated(object sender, HistoryEventArgs e)
    {
        // An update replaces LastVwapItem but leaves LastRangeItemIndexes unchanged.
        if (e.HistoryItem is not IVwapHistoryItem vwap) return;

        this.LastVwapItem = vwap;
        this.UpdateVwapItem?.Invoke(vwap);
    }

    private void AddLastVwapItem(IHistoryItem data, int dataIndex)
    {
        if (data is not IVwapHistoryItem vwap) return;

        // Later indexes overwrite earlier ones for the same range, so each key ends up holding the
        // highest index added so far.
        this.LastRangeItemIndexes[vwap.RangeIndex] = dataIndex;
        this.LastVwapItem = vwap; 
    }

    public void Dispose()
    {
        this.Stop();
    }
}
