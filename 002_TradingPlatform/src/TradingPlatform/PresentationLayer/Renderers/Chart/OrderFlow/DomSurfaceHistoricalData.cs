/*
 * Holds a tick history for the DOM surface chart, built from quotes and trades, where each item
 * carries the current order book snapshot. New items go to a processor whose callback adds them to
 * the history. Tick must be called repeatedly, because it does three jobs. It rebuilds the book
 * after a NewLevel2 event has flagged a change. It pads the history with a repeat item when the
 * newest item is over 100 ms old. Every 100th call it trims excess items. With an aggregation
 * level above 1, each group of raw items is summarized into one aggregated item kept in a separate
 * list, and Count and the indexer then read that list. Compress ends live updates, appends a gap
 * marker and returns up to the last 2000 items, in a form the constructor accepts as initial
 * items.
 */
using System;
using System.Linq;
using TradingPlatform.BusinessLayer;
using System.Collections.Generic;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow
{
    public class DomSurfaceHistoricalData : HistoricalData
    {
        /// <summary>
        /// The book of the last snapshot; empty until the first one.
        /// </summary>
        internal Level2Item[] Level2Asks = new Level2Item[0], Level2Bids = new Level2Item[0];

        /// <summary>
        /// Wrapped copies of the latest book. Every pushed item shares these arrays by reference
        /// until the next rebuild. They are null until Tick first rebuilds the book.
        /// </summary>
        internal DomSurfaceHistoryItemBidAskItem[] AskItems, BidItems;

        /// <summary>
        /// Number of levels per side requested when the book is next rebuilt; the default is 10.
        /// </summary>
        public int Level2Count
        {
            get
            {
                return level2Count;
            }
            set
            {
                level2Count = value;
            }
        }

        /// <summary>
        /// NaN by default; a value equal to the symbol's tick size is also passed on as NaN.
        /// </summary>
        public double CustomTickSize
        {
            get
            {
                return customTickSize;
            }
            set
            {
                customTickSize = value;
            }
        }

        private bool HasLevel2Data
        {
            get
            {
                return (Level2Asks != null && Level2Asks.Length != 0) ||
                    (Level2Bids != null && Level2Bids.Length != 0);
            }
        }

        public event Action Level2DataInitialized;

        private int level2Count = 10;
        private double customTickSize = double.NaN;
        /// <summary>
        /// Starts true so that the first Tick builds the book.
        /// </summary>
        private bool level2Changed = true;

        private DomSurfaceHistoryItemProcessor processor;
        /// <summary>
        /// Reused for trades that print strictly inside the spread.
        /// </summary>
        private AggressorFlag lastAggressor;
        private AggressorFlag lastAggregatedAggressor;
        private Quote lastQuote;
        private int tickCounter;

        private int maxPointCount = 1000000;
        private int aggregationLevel = 1;
        private List<DomSurfaceHistoryItem> aggregatedItems;

        /// <summary>
        /// Position of the next item within the current group; 0 means the next item starts a new
        /// group.
        /// </summary>
        private int aggregationCounter;
        private DomSurfaceAggregatedHistoryItem currentAggregatedItem = new DomSurfaceAggregatedHistoryItem();

        public DomSurfaceHistoricalData(Symbol symbol, List<IHistoryItem> initialItems = null)
                    : base(new HistoryRequestParameters()
                    {
                        Symbol = symbol,
                        Period = Period.TICK1,
                        Aggregation = new HistoryAggregationTick(1),
                        HistoryType = HistoryType.Bid
                    })
        {
            // The processor is started and given its callback before any live subscription exists.
            this.processor = new DomSurfaceHistoryItemProcessor();
            this.processor.Start();
            this.processor.Processor = ProcessItem;
            this.Reload();

            if (initialItems != null)
            {
                // Initial items bypass the processor and are added directly, with indicators
                // updated.
                foreach (DomSurfaceHistoryItem item in initialItems)
                {
                    this.AddNewItem(item, true);
                }
            }

            // The subscription comes after the initial items, so live data follows them in time.
            this.SubscribeSymbol();
        }

        protected override bool NeedSubscribe
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Classifies a trade against the last quote. With bid 99.5 and ask 100.0, a trade at 100.0
        /// is Buy, one at 99.5 is Sell, and one at 99.75 repeats the previous side. Before any
        /// quote arrives the side is None and lastAggressor is not updated.
        /// </summary>
        protected override void ProcessLast(Last last)
        {
            // The trade item copies bid and ask from the newest item, so trades that arrive before
            // the first item are dropped.
            if (this.Count == 0)
                return;

            DomSurfaceHistoryItem item = (DomSurfaceHistoryItem)this[0, TradingPlatform.BusinessLayer.SeekOriginHistory.End];

            AggressorFlag aggressor = AggressorFlag.None;
            if (this.lastQuote != null)
            {
                if (last.Price >= this.lastQuote.Ask)
                    aggressor = AggressorFlag.Buy;
                else if (last.Price <= this.lastQuote.Bid)
                    aggressor = AggressorFlag.Sell;
                else
                    aggressor = this.lastAggressor;

                this.lastAggressor = aggressor;
            }

            this.PushItem(last.Time.Ticks, item.Bid, item.Ask,
                last.Price, last.Size, aggressor);
        }

        protected override void ProcessMark(Mark mark)
        {
        }

        protected override void ProcessQuote(Quote quote)
        {
            // When both sides of the book are present, their first levels are used instead of the
            // quote's own bid and ask.
            if (this.Level2Bids != null && this.Level2Bids.Length > 0 &&
                this.Level2Asks != null && this.Level2Asks.Length > 0)
            {
                this.PushItem(quote.Time.Ticks, this.Level2Bids[0].Price,
                    this.Level2Asks[0].Price, 0, 0, AggressorFlag.None);
            }
            else
                this.PushItem(quote.Time.Ticks, quote.Bid, quote.Ask, 0, 0, AggressorFlag.None);
            // Stored for ProcessLast to classify later trades.
            this.lastQuote = quote;
        }

        protected override void SubscribeSymbol()
        {
            base.SubscribeSymbol();

            if (base.Symbol != null)
            {
                base.Symbol.NewLast += new LastHandler(base.Symbol_NewLast);
                base.Symbol.NewLevel2 += this.Symbol_NewLevel2;
            }
        }

        /// <summary>
        /// Only sets a flag, so many book updates between two Ticks cost one rebuild.
        /// </summary>
        private void Symbol_NewLevel2(Symbol symbol, Level2Quote level2, DOMQuote dom)
        {
            this.level2Changed = true;
        }

        protected override void UnSubscribeSymbol()
        {
            base.UnSubscribeSymbol();

            if (base.Symbol != null)
            {
                base.Symbol.NewLast -= new LastHandler(base.Symbol_NewLast);
                base.Symbol.NewLevel2 -= this.Symbol_NewLevel2;
            }
        }

        public void Tick()
        {
            if (this.level2Changed)
            {
                this.level2Changed = false;

                DepthOfMarketAggregatedCollections dom = base.Symbol.DepthOfMarket.GetDepthOfMarketAggregatedCollections(new GetDepthOfMarketParameters()
                {
                    GetLevel2ItemsParameters = new GetLevel2ItemsParameters()
                    {
                        AggregateMethod = AggregateMethod.ByPriceLVL,
                        CustomTickSize = this.CustomTickSize == Symbol.TickSize ? double.NaN : this.CustomTickSize,
                        CalculateCumulative = true,
                        LevelsCount = this.Level2Count
                    },
                    CalculateImbalancePercent = true
                });

                // Captured before the arrays are replaced, so the book's first appearance can be
                // detected.
                bool hadLevel2 = this.HasLevel2Data;

                this.Level2Asks = dom.Asks;
                this.Level2Bids = dom.Bids;
                // New arrays are built on each rebuild, and earlier items keep the arrays they
                // were created with.
                this.AskItems = dom.Asks.Select(a => new DomSurfaceHistoryItemBidAskItem(a)).ToArray();
                this.BidItems = dom.Bids.Select(a => new DomSurfaceHistoryItemBidAskItem(a)).ToArray();

                // Fires once, on the transition from no book to a book.
                if (!hadLevel2 && this.HasLevel2Data)
                {
                    this.Level2DataInitialized?.Invoke();
                }
            }

            if (this.Count == 0)
                return;

            DomSurfaceHistoryItem lastItem = (DomSurfaceHistoryItem)this[0, TradingPlatform.BusinessLayer.SeekOriginHistory.End];
            // After a gap marker the method returns, so neither padding nor trimming happens.
            if (lastItem.Gap)
            {
                return;
            }

            IHistoryItem item = this.items[this.items.Count - 1];
            // If the newest raw item is at time t and now is t + 150 ms, an item at t + 10 ticks
            // (1 µs) is pushed with the same bid and ask and no trade. While nothing new arrives,
            // each Tick adds another such item.
            if ((new TimeSpan(Core.Instance.TimeUtils.DateTimeUtcNow.Ticks - item.TicksLeft)).TotalMilliseconds > 100)
            {
                DomSurfaceHistoryItem historyItem = (DomSurfaceHistoryItem)item;
                this.PushItem(historyItem.TicksLeft + 10, historyItem.Bid, historyItem.Ask, 0, 0, AggressorFlag.None);
            }

            // This trims on every 100th call; the MaxPointCount setter sets the counter to 99 so
            // the next Tick trims.
            if (++this.tickCounter % 100 == 0)
            {
                this.CutExcessItems();
            }
        }

        private void PushItem(long ticks, double bid, double ask, double last, double lastSize, AggressorFlag aggressor, bool gap = false)
        {
            // The processor is read once into a local; after Dispose it is null and new items are
            // dropped.
            DomSurfaceHistoryItemProcessor currentProcessor = this.processor;
            if (currentProcessor == null)
                return;

            DomSurfaceHistoryItem item = new DomSurfaceHistoryItem();
            item.TicksLeft = ticks;
            item.Bid = bid;
            item.Ask = ask;
            item.Last = last;
            item.LastSize = lastSize;
            item.Aggressor = aggressor;
            item.Bids = this.BidItems;
            item.Asks = this.AskItems;
            item.Gap = gap;
            currentProcessor.Push(item);
        }

        /// <summary>
        /// Stops the symbol subscriptions before building the result. An empty history returns
        /// null, and the subscriptions stay stopped.
        /// </summary>
        public List<IHistoryItem> Compress()
        {
            this.UnSubscribeSymbol();

            if (this.Count == 0)
                return null;

            {
                DomSurfaceHistoryItem item = (DomSurfaceHistoryItem)this[0, TradingPlatform.BusinessLayer.SeekOriginHistory.End];
                // The marker is added directly, so the copy below includes it.
                DomSurfaceHistoryItem gapItem = new DomSurfaceHistoryItem();
                // The marker is placed 1000 ticks (0.1 ms) after the newest item.
                gapItem.TicksLeft = item.TicksLeft + 1000;
                gapItem.Bid = item.Bid;
                gapItem.Ask = item.Ask;
                gapItem.Aggressor = AggressorFlag.None;
                gapItem.Bids = this.BidItems;
                gapItem.Asks = this.AskItems;
                gapItem.Gap = true;
                this.AddNewItem(gapItem, false);
            }

            var data = new List<IHistoryItem>();

            // With Count 5000 this copies indices 3000 to 4999. Both Count and the indexer follow
            // aggregation, so an aggregated history returns aggregated items.
            int minNumber = this.Count - 2000;
            minNumber = Math.Max(0, minNumber);
            for (int i = minNumber; i < this.Count; i++)
            {
                data.Add(this[i, TradingPlatform.BusinessLayer.SeekOriginHistory.Begin]);
            }

            return data;
        }

        public int MaxPointCount
        {
            get
            {
                return maxPointCount;
            }
            set
            {
                this.maxPointCount = value;
                tickCounter = 99;
            }
        }

        /// <summary>
        /// Trims only past 1.5 times the limit and then brings the count back down to the limit.
        /// With a limit of 1,000,000 and 1,500,001 raw items, 500,001 items are cut.
        /// </summary>
        private void CutExcessItems()
        {
            this.tickCounter = 0;

            if (this.IsAggregated)
            {
                // In aggregated mode the raw count is checked. After the cut, a forced
                // re-aggregation rebuilds the grouped list from the remaining raw items.
                if (base.Count > MaxPointCount * 1.5)
                {
                    base.CutItems(base.Count - MaxPointCount);

                    this.Reaggregate(AggregationLevel, true);
                }
            }
            else
            {
                if (this.Count > this.MaxPointCount * 1.5)
                {
                    base.CutItems(this.Count - this.MaxPointCount);
                }
            }
        }

        /// <summary>
        /// Nulling the processor makes later PushItem calls drop their items.
        /// </summary>
        public override void Dispose()
        {
            if (this.processor != null)
            {
                this.processor.Stop();
                this.processor = null;
            }

            base.Dispose();
        }

        public override int Count
        {
            get
            {
                if (this.IsAggregated)
                {
                    return this.aggregatedItems.Count;
                }
                return base.Count;
            }
        }

        /// <summary>
        /// Reads under itemsLocker while aggregated. Offset 0 from End is the newest item, and an
        /// offset from Begin past the end returns null.
        /// </summary>
        public override IHistoryItem this[int offset, SeekOriginHistory origin = SeekOriginHistory.End]
        {
            get
            {
                if (IsAggregated)
                {
                    IHistoryItem historyItem = null;
                    lock (itemsLocker)
                    {
                        if (origin == SeekOriginHistory.End)
                        {
                            historyItem = this.aggregatedItems[this.Count - 1 - offset];
                        }
                        else if (offset < this.aggregatedItems.Count)
                            historyItem = this.aggregatedItems[offset];
                    }
                    return historyItem;
                }
                return base[offset, origin];
            }
        }

        public int AggregationLevel
        {
            get
            {
                return aggregationLevel;
            }
            private set
            {
                this.aggregationLevel = value;
            }
        }

        public bool IsAggregated
        {
            get
            {
                return AggregationLevel > 1;
            }
        }

        /// <summary>
        /// Does nothing when the level is unchanged unless forced, and level 1 drops the grouped
        /// list. Any other level rebuilds the list from every raw item with the counter reset. A
        /// trailing group shorter than the level stays out of the list but remains in
        /// currentAggregatedItem and aggregationCounter, so the next live item continues that group
        /// and appends it.
        /// </summary>
        public void Reaggregate(int aggregationLevel, bool force)
        {
            if (AggregationLevel == aggregationLevel && !force)
            {
                return;
            }

            if (aggregationLevel == 1)
            {
                lock (itemsLocker)
                {
                    this.aggregatedItems = null;
                    this.AggregationLevel = 1;
                    return;
                }
            }

            lock (itemsLocker)
            {
                var itemsAggregated = new List<DomSurfaceHistoryItem>();
                this.aggregationCounter = 0;

                for (int i = 0; i < this.items.Count; i++)
                {
                    DomSurfaceHistoryItem item = (DomSurfaceHistoryItem)this.items[i];

                    this.AggregateItem(item, aggregationLevel, itemsAggregated, false);
                }

                this.aggregatedItems = itemsAggregated;
                AggregationLevel = aggregationLevel;
            }
        }

        /// <summary>
        /// At level 3, item A opens a group (counter 0 to 1), item B adds to it (counter 1 to 2),
        /// and item C closes it (counter 2 equals level - 1). The group's bid, ask and book then
        /// come from C and the counter returns to 0. Trade prices are averaged by size: a trade at
        /// 100 for 2 followed by one at 101 for 3 gives (200 + 303) / 5 = 100.6.
        /// </summary>
        private void AggregateItem(DomSurfaceHistoryItem item, int aggregationLevel, List<DomSurfaceHistoryItem> itemsAggregated, bool force)
        {
            if (this.aggregationCounter == 0)
            {
                this.currentAggregatedItem = new DomSurfaceAggregatedHistoryItem();
                this.currentAggregatedItem.TicksLeft = item.TicksLeft;
                this.currentAggregatedItem.Last = item.Last;
                this.currentAggregatedItem.LastSize = item.LastSize;
                // Any aggressor other than Buy, None included, adds to the sell size. Quote items
                // have size 0 and so add nothing.
                if (item.Aggressor == AggressorFlag.Buy)
                {
                    this.currentAggregatedItem.BuyLastSize += item.LastSize;
                }
                else
                {
                    this.currentAggregatedItem.SellLastSize += item.LastSize;
                }
                // On equal buy and sell sizes the group takes the previous closed group's side.
                if (this.currentAggregatedItem.BuyLastSize > this.currentAggregatedItem.SellLastSize)
                    this.currentAggregatedItem.Aggressor = AggressorFlag.Buy;
                else if (this.currentAggregatedItem.BuyLastSize < this.currentAggregatedItem.SellLastSize)
                    this.currentAggregatedItem.Aggressor = AggressorFlag.Sell;
                else
                    this.currentAggregatedItem.Aggressor = this.lastAggregatedAggressor;

                // The group sums into data of its own: combined into the raw item's data, the
                // item would change and each re-aggregation would count its group again.
                this.currentAggregatedItem.VolumeAnalysisData = item.VolumeAnalysisData == null ? null : new VolumeAnalysisData();
                this.currentAggregatedItem.VolumeAnalysisData?.Combine(item.VolumeAnalysisData);

                // On the live path the open group is listed at once with the newest book, so the
                // chart shows it before it completes. Later items update the same object.
                if (force)
                {
                    this.currentAggregatedItem.Bid = item.Bid;
                    this.currentAggregatedItem.Ask = item.Ask;
                    this.currentAggregatedItem.BidSize = item.BidSize;
                    this.currentAggregatedItem.AskSize = item.AskSize;
                    this.currentAggregatedItem.Bids = item.Bids;
                    this.currentAggregatedItem.Asks = item.Asks;

                    itemsAggregated.Add(this.currentAggregatedItem);
                }

                ++this.aggregationCounter;
                return;
            }

            // Quote-only items with Last 0 leave the group's price unchanged.
            if (this.currentAggregatedItem.Last == 0 && item.Last != 0)
            {
                this.currentAggregatedItem.Last = item.Last;
            }
            else if (this.currentAggregatedItem.Last != 0 && item.Last != 0)
            {
                this.currentAggregatedItem.Last = (this.currentAggregatedItem.Last * this.currentAggregatedItem.LastSize + item.Last * item.LastSize) / (this.currentAggregatedItem.LastSize + item.LastSize);
            }
            this.currentAggregatedItem.LastSize += item.LastSize;

            if (item.Aggressor == AggressorFlag.Buy)
            {
                this.currentAggregatedItem.BuyLastSize += item.LastSize;
            }
            else
            {
                this.currentAggregatedItem.SellLastSize += item.LastSize;
            }

            if (this.currentAggregatedItem.VolumeAnalysisData == null)
            {
                this.currentAggregatedItem.VolumeAnalysisData = item.VolumeAnalysisData == null ? null : new VolumeAnalysisData();
                this.currentAggregatedItem.VolumeAnalysisData?.Combine(item.VolumeAnalysisData);
            }
            else if (this.currentAggregatedItem.VolumeAnalysisData != null && item.VolumeAnalysisData != null)
            {
                // Combine adds to the group's own data; the raw items' data stay as they are.
                this.currentAggregatedItem.VolumeAnalysisData.Combine(item.VolumeAnalysisData);
            }

            if (this.currentAggregatedItem.BuyLastSize > this.currentAggregatedItem.SellLastSize)
                this.currentAggregatedItem.Aggressor = AggressorFlag.Buy;
            else if (this.currentAggregatedItem.BuyLastSize < this.currentAggregatedItem.SellLastSize)
                this.currentAggregatedItem.Aggressor = AggressorFlag.Sell;
            else
                this.currentAggregatedItem.Aggressor = this.lastAggregatedAggressor;

            bool isLast = this.aggregationCounter == aggregationLevel - 1;

            if (force || isLast)
            {
                this.currentAggregatedItem.Bid = item.Bid;
                this.currentAggregatedItem.Ask = item.Ask;
                this.currentAggregatedItem.BidSize = item.BidSize;
                this.currentAggregatedItem.AskSize = item.AskSize;
                this.currentAggregatedItem.Bids = item.Bids;
                this.currentAggregatedItem.Asks = item.Asks;

                if (itemsAggregated.Count == 0)
                {
                    itemsAggregated.Add(this.currentAggregatedItem);
                }
                else if (itemsAggregated[itemsAggregated.Count - 1] != this.currentAggregatedItem)
                {
                    itemsAggregated.Add(this.currentAggregatedItem);
                }
            }

            if (isLast)
            {
                // Remembered as the tie-breaker for the next group.
                this.lastAggregatedAggressor = this.currentAggregatedItem.Aggressor;
                this.aggregationCounter = 0;
            }
            else
            {
                ++this.aggregationCounter;
            }
        }

        /// <summary>
        /// Forces strictly increasing times by changing the passed item itself; a new item at 1000
        /// after a last item at 1000 becomes 1010. While aggregated, the grouped list receives the
        /// item before the raw list does.
        /// </summary>
        protected override void AddNewItem(IHistoryItem historyItem, bool updateIndicators = true, HistoryEventArgs e = null)
        {
            int count = this.items.Count;
            if (count > 0)
            {
                IHistoryItem lastItem = this.items[count - 1];
                if (historyItem.TicksLeft <= lastItem.TicksLeft)
                {
                    historyItem.TicksLeft = lastItem.TicksLeft + 10;
                }
            }

            if (this.IsAggregated)
            {
                lock (this.itemsLocker)
                {
                    this.AggregateItem((DomSurfaceHistoryItem)historyItem, this.AggregationLevel, this.aggregatedItems, true);
                }
            }
            base.AddNewItem(historyItem, updateIndicators, e);
        }

        /// <summary>
        /// Callback for the processor; indicators are not updated for each item.
        /// </summary>
        private void ProcessItem(DomSurfaceHistoryItem item)
        {
            this.AddNewItem(item, false);
        }
    }

}
