/*
 * Filters the platform's live orders, local orders, positions and trades down to those matching
 * the chart's Instrument and Account, and forwards the matches into an IChartTradingObjectsCache.
 * Event handlers on Core.Instance are attached by Resubscribe and detached by Resubscribe or
 * Dispose. Historical trades load on a background task, and starting a new load cancels the
 * previous one through the shared CancellationTokenSource. Only a load that was not cancelled
 * stores its trades and notifies the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class ChartTradingToolsDataProvider : IDisposable
    {
        private readonly IChartTradingObjectsCache _cache;
        private CancellationTokenSource _historicalLoadingCancellation;
        /// <summary>
        /// Holds the trades of the last historical load that completed; it stays null until one
        /// does.
        /// </summary>
        private Trade[] LoadedTrades { get; set; }

        internal bool IsHistoricalTradesLoading
        {
            get;
            private set;
        }
        /// <summary>
        /// Filters again on every read, so a change to Instrument or Account changes the result
        /// without a reload; it yields an empty list before any load has finished.
        /// </summary>
        internal List<Trade> LoadedUserTrades => LoadedTrades?.Where(FilterRules).ToList() ?? new List<Trade>();
        public Symbol Instrument { get; set; }
        public Account Account { get; set; }
        public bool IsReady => Instrument != null || Account != null;

        public ChartTradingToolsDataProvider(IChartTradingObjectsCache cache)
        {
            _cache = cache;
            _historicalLoadingCancellation = new CancellationTokenSource();
        }

        public void Dispose()
        {
            Unsubscribe();
            Instrument = null;
            Account = null;
        }

        /// <summary>
        /// Detaching before attaching keeps each handler registered at most once, even when this is
        /// called repeatedly.
        /// </summary>
        public void Resubscribe()
        {
            Unsubscribe();
            Subscribe();
        }

        public List<Position> GetPositions()
        {
            return Core.Instance.Positions
                .Where(FilterRules)
                .ToList();
        }

        public List<IOrder> GetOrders()
        {
            return Core.Instance.GetOrdersAndLocalOrders()
                .Where(FilterRules)
                .ToList();
        }

        public void LoadHistoricalUserTradesAsync(DateTime from, DateTime to, IProgress<float> progress)
        {
            // Cancelling before the range check means that even a call with an empty range stops
            // an older load still in progress.
            _historicalLoadingCancellation?.Cancel();
            _historicalLoadingCancellation = new CancellationTokenSource();
            var historicalLoadingCancellation = _historicalLoadingCancellation.Token;
            // For example, when from equals to, no task starts and LoadedTrades keeps the result
            // of any earlier load.
            if (from >= to)
            {
                return;
            }

            // Passing the token to StartNew means a load superseded before the task begins never
            // runs its body.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    IsHistoricalTradesLoading = true;
                    // Instrument is read when the task runs, not when the call was made; if the
                    // instrument is not in the Fine state, nothing loads, though finally still
                    // clears the flag.
                    if (Instrument?.State == BusinessObjectState.Fine)
                    {
                        var tradesHistoryRequestParameters = new TradesHistoryRequestParameters
                        {
                            From = from,
                            To = to,
                            CancellationToken = historicalLoadingCancellation,
                            SymbolId = Instrument.Id,
                            Progress = progress
                        };

                        var trades = Core.Instance.GetTrades(
                            tradesHistoryRequestParameters,
                            Instrument.ConnectionId);

                        // Checked after GetTrades returns, so a load superseded meanwhile cannot
                        // overwrite the results of the newer one.
                        if (!historicalLoadingCancellation.IsCancellationRequested)
                        {
                            LoadedTrades = trades.ToArray();
                            _cache.OnHistoricalTradesLoadingFinished(LoadedTrades);
                        }
                    }
                }
                catch (Exception e)
                {
                    // Errors are logged rather than rethrown, since nothing awaits this task.
                    Core.Instance.Loggers.Log(e);
                }
                finally
                {
                    IsHistoricalTradesLoading = false;
                }
            }, historicalLoadingCancellation);
        }

        /// <summary>
        /// Each add and remove handler forwards the object to the matching cache call only when it
        /// passes FilterRules.
        /// </summary>
        private void OnOrderAdded(Order order)
        {
            if (!FilterRules(order))
            {
                return;
            }

            _cache.AddOrder(order);
        }

        private void OnPositionAdded(Position position)
        {
            if (!FilterRules(position))
            {
                return;
            }

            _cache.AddPosition(position);
        }

        private void OnTradeAdded(Trade trade)
        {
            if (!FilterRules(trade))
            {
                return;
            }

            _cache.AddNewTrade(trade);
        }

        private void OnOrderRemoved(Order order)
        {
            if (!FilterRules(order))
            {
                return;
            }

            _cache.RemoveOrder(order);
        }

        private void OnPositionRemoved(Position position)
        {
            if (!FilterRules(position))
            {
                return;
            }

            _cache.RemovePosition(position);
        }

        private void OnLocalOrdersUpdated(object sender, BusinessLayer.LocalOrders.LocalOrderEventArgs args)
        {
            if (!FilterRules(args.LocalOrder))
            {
                return;
            }

            // Added and Updated both go to AddOrder, so an updated local order reaches the cache
            // by the same path as a new one; any other lifecycle value removes it.
            switch (args.Lifecycle)
            {
                case EntityLifecycle.Added:
                case EntityLifecycle.Updated:
                    _cache.AddOrder(args.LocalOrder);
                    break;
                default:
                    _cache.RemoveOrder(args.LocalOrder);
                    break;
            }
        }

        private void Subscribe()
        {
            Core.Instance.OrderAdded += OnOrderAdded;
            Core.Instance.OrderRemoved += OnOrderRemoved;
            Core.Instance.PositionAdded += OnPositionAdded;
            Core.Instance.PositionRemoved += OnPositionRemoved;
            Core.Instance.TradeAdded += OnTradeAdded;
            Core.Instance.LocalOrders.Updated += OnLocalOrdersUpdated;
        }

        private void Unsubscribe()
        {
            Core.Instance.OrderAdded -= OnOrderAdded;
            Core.Instance.OrderRemoved -= OnOrderRemoved;
            Core.Instance.PositionAdded -= OnPositionAdded;
            Core.Instance.PositionRemoved -= OnPositionRemoved;
            Core.Instance.TradeAdded -= OnTradeAdded;
            Core.Instance.LocalOrders.Updated -= OnLocalOrdersUpdated;
        }

        /// <summary>
        /// A null object is rejected before the symbol check runs; the account is compared with ==.
        /// </summary>
        private bool FilterRules(ITradingObject tradingObject)
        {
            return tradingObject != null
                   && Instrument.IsCorrectSymbolForTradingObject(tradingObject)
                   && tradingObject.Account == Account;
        }
    }
}
