/*
 * Builds the rows that order flow charts draw from a symbol's depth of market. While IsActive is
 * true it listens to the current symbol's NewLevel2 event. Updates refresh at most once per
 * FRefreshTime; an update that arrives too soon sets a pending flag, which OnAsyncTimer later
 * serves. A refresh takes asks and bids from OnExternalSource or from the symbol's aggregated
 * depth, records the largest size, and writes rows into DataContainers, bids first and asks after.
 * Initialize sets the interval to 500 ms; until it runs, FRefreshTime is 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow
{
    /// <summary>
    /// Provides Level2Items and other dom data from symbol.DepthOfMarket.
    /// </summary>
    public class MarketDepthDataProvider
    {
        /// <summary>
        /// Combined asks and bids, each uses own index in this list
        /// </summary>
        public List<MDDataContainer> DataContainers { get; private set; }
        
        /// <summary>
        /// Controls how many Level2Items will be used
        /// </summary>
        public int Level2Count { get; set; }
        
        /// <summary>
        /// Max of ask/bid sizes
        /// </summary>
        public double MaxAskBidSize { get; private set; }

        /// <summary>
        /// UTC ticks recorded only by OnNewLevel2 after it refreshes, and compared against
        /// FRefreshTime.
        /// </summary>
        private long _lastRefreshTime;

        /// <summary>
        /// Used to control how often level2 is fetched.
        /// </summary>
        public long FRefreshTime { get; set; }

        /// <summary>
        /// Raised after DataContainers has been cleared and rebuilt, so listeners must re-read the
        /// whole list.
        /// </summary>
        public event Action OnLevel2CountChanged;
        /// <summary>
        /// Raised at the end of every refresh that got past the symbol and activity checks.
        /// </summary>
        public event Action OnCalculate;

        /// <summary>
        /// if nan, symbol tick size will be used
        /// </summary>
        public double CustomTickSize { get; set; }

        public bool AggregateByPrice { get; set; }

        private Symbol _currentSymbol;

        /// <summary>
        /// High impact method
        /// </summary>
        public Symbol CurrentSymbol
        {
            get => _currentSymbol;

            set
            {
                // Handlers are moved only while active. When inactive, the symbol is just stored,
                // and it is subscribed later when IsActive turns true.
                if(IsActive)
                {
                    UnsetEventsFor(_currentSymbol);
                    SetEventsFor(value);
                }
                
                _currentSymbol = value;
            }
        }

        private bool _isActive;
        /// <summary>
        /// High impact method
        /// </summary>
        public bool IsActive
        {
            get => _isActive;
            set
            {
                // Assigning the same value returns early, so repeated true assignments do not
                // subscribe the handler again.
                if (_isActive == value)
                    return;
                _isActive = value;

                if (value)
                    SetEventsFor(CurrentSymbol);
                else
                    UnsetEventsFor(CurrentSymbol);
            }
        }

        private bool _forceRefresh = false;
        /// <summary>
        /// Latest asks and bids handed to ProcessData; both start as empty arrays.
        /// </summary>
        private Level2Item[] _asksBkp = new Level2Item[0], _bidsBkp = new Level2Item[0];

        /// <summary>
        /// Assign this to be used in favor of regular Level2/Dom methods
        /// </summary>
        public event Func<(Level2Item[] asks, Level2Item[] bids)> OnExternalSource;   
        
        public MarketDepthDataProvider()
        {
            CustomTickSize = double.NaN;
            DataContainers = new List<MDDataContainer>();
        }

        public void Initialize()
        {
            Level2Count = 0;
            MaxAskBidSize = 0;
            // 500 ms is 5,000,000 ticks, the same unit as the DateTime ticks compared in
            // IsTimeToRefresh.
            FRefreshTime = TimeSpan.FromMilliseconds(500).Ticks;
        }

        public void Populate(int level2LevelsCount)
        {
            Level2Count = level2LevelsCount;
            // A forced recalculation rebuilds DataContainers and raises OnLevel2CountChanged even
            // when the row count is unchanged. It does nothing when there is no symbol or the
            // provider is inactive.
            Refresh(true);
        }

        /// <summary>
        /// High impact method
        /// </summary>
        public void OnAsyncTimer()
        {
            if (!IsActive)
                return;

            // Runs a deferred refresh only when one is pending and the interval since the last
            // OnNewLevel2 refresh has passed.
            if (_forceRefresh && IsTimeToRefresh(out _))
                Refresh(false);
        }

        public void Dispose()
        {
            // Unsubscribes from the current symbol whether or not the provider is active.
            UnsetEventsFor(_currentSymbol);
        }

        private void SetEventsFor(Symbol symbol)
        {
            if(symbol != null)
                symbol.NewLevel2 += OnNewLevel2;
        }

        private void UnsetEventsFor(Symbol symbol)
        {
            if (symbol != null)
                symbol.NewLevel2 -= OnNewLevel2;
        }

        /// <summary>
        /// Adapter matching the NewLevel2 event signature. The quote arguments are ignored because
        /// Refresh re-reads the whole book.
        /// </summary>
        private void OnNewLevel2(Symbol s, Level2Quote l1Quote, DOMQuote domQuote)
        {
            OnNewLevel2();
        }

        /// <summary>
        /// Example with FRefreshTime at 5,000,000 ticks: an update 300 ms after the last refresh is
        /// deferred through _forceRefresh, while one 600 ms after refreshes at once and stores the
        /// new time.
        /// </summary>
        internal void OnNewLevel2()
        {
            if(IsTimeToRefresh(out var refreshTime))
            {
                Refresh(false);
                // The stored time was taken before Refresh ran, so the interval counts from the
                // start of that refresh.
                _lastRefreshTime = refreshTime;
            }
            else
                _forceRefresh = true;
        }

        /// <summary>
        /// Calculates Level2Items.
        /// </summary>
        private void Refresh(bool recalculate = false)
        {
            if (CurrentSymbol == null)
                return;
            if(!IsActive)
                return;

            Level2Item[] asks;
            Level2Item[] bids;

            // When subscribed, the external source replaces the symbol's book. With several
            // subscribers, the multicast call returns only the last one's result.
            if (OnExternalSource != null)
            {
                var (eAsks, eBids) = OnExternalSource();

                asks = eAsks;
                bids = eBids;
            }
            else
            {
                // Aggregates by price level only when AggregateByPrice is set. Cumulative sizes
                // and imbalance percentages are computed so the containers can expose them, and
                // LevelsCount caps each side at Level2Count.
                var dom = CurrentSymbol.DepthOfMarket.GetDepthOfMarketAggregatedCollections(new GetDepthOfMarketParameters()
                {
                    GetLevel2ItemsParameters = new GetLevel2ItemsParameters()
                    {
                        AggregateMethod = AggregateByPrice ? AggregateMethod.ByPriceLVL : AggregateMethod.None,
                        CustomTickSize = CustomTickSize,
                        CalculateCumulative = true,
                        LevelsCount = Level2Count,
                    },
                    CalculateImbalancePercent = true,
                });
                
                asks = dom.Asks;
                bids = dom.Bids;
            }

            // An empty side counts as 0, so an empty book gives MaxAskBidSize 0 instead of making
            // Max throw.
            var maxAskSize = asks.Any() ? asks.Max(x => x.Size) : 0;
            var maxBidsSize = bids.Any() ? bids.Max(x => x.Size) : 0;

            _asksBkp = asks;
            _bidsBkp = bids;

            MaxAskBidSize = Math.Max(maxAskSize, maxBidsSize);

            // The layout needs two rows per level of the shorter side. Example: 10 asks and 8 bids
            // need 16 containers, so any other count forces a rebuild.
            if (Math.Min(_asksBkp.Length, _bidsBkp.Length) * 2 != DataContainers.Count)
                recalculate = true;
            ProcessData(_asksBkp, _bidsBkp, recalculate);

            if (recalculate)
                OnLevel2CountChanged?.Invoke();

            OnCalculate?.Invoke();
        }

        private bool IsTimeToRefresh(out long refreshTime)
        {
            refreshTime = Core.Instance.TimeUtils.DateTimeUtcNow.Ticks;

            // Strictly greater: a gap exactly equal to FRefreshTime is not yet due.
            return (refreshTime - _lastRefreshTime) > FRefreshTime;
        }

        /// <summary>
        /// Lays out 2 × min(bids, asks) rows, and levels beyond that on the longer side are
        /// dropped. Example with length 3: bid[2], bid[1], bid[0], ask[0], ask[1], ask[2], with
        /// bids read outward-in and asks read inside-out.
        /// </summary>
        private void ProcessData(Level2Item[] asks, Level2Item[] bids, bool recalculate)
        {
            // Without a rebuild, existing containers are repointed at the new items. Refresh
            // forces a rebuild whenever the count differs, so reuse happens only when sizes match.
            if (recalculate)
                DataContainers.Clear();

            var length = Math.Min(bids.Length, asks.Length);
            var structIndex = 0;
            for (int i = length - 1; i >= 0; i--)
            {
                // Grows the list on demand after a Clear.
                if (DataContainers.Count <= structIndex)
                    DataContainers.Add(new MDDataContainer());

                DataContainers[structIndex].ApplyData(bids[i], PriceType.Bid);

                structIndex++;
            }

            // Asks start right after the bid block, at index length.
            structIndex = length;
            for (int i = 0; i < length; i++)
            {
                if (DataContainers.Count <= structIndex)
                    DataContainers.Add(new MDDataContainer());

                DataContainers[structIndex].ApplyData(asks[i], PriceType.Ask);

                structIndex++;
            }
        }
    }
}
