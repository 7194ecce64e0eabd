// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
// A history is built from the connection's rows of its symbol (the rows before the replay and the rows
// replayed so far) for the requested range, aggregation and history type, and then grows with the
// symbol's live trades and quotes, raising NewHistoryItem for a new item and HistoryItemUpdated when the
// newest item changes. Indicators added to it are computed over it and updated with it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace TradingPlatform.BusinessLayer
{
    public class HistoricalData : IEnumerable<IHistoryItem>, IDisposable
    {
        protected readonly List<IHistoryItem> items = new List<IHistoryItem>();
        protected readonly object itemsLocker = new object();

        private readonly List<Indicator> indicators = new List<Indicator>();
        private readonly HistoryBuilder builder;
        private readonly DateTime fromTime;
        private readonly DateTime toTime;
        private readonly CancellationToken cancellationToken;
        private VolumeAnalysisCalculationProgress volumeAnalysis;
        private readonly bool excludeOutOfSession;
        private bool subscribed;
        private bool disposed;

        /// <summary>The trades the items were built from, in time order; bars refer to them by index.</summary>
        internal readonly List<HistoryTrade> Trades = new List<HistoryTrade>();

        /// <summary>Time of the newest row seen: the history's "now".</summary>
        internal long LastTime;

        public HistoricalData(HistoryRequestParameters parameters)
        {
            this.Symbol = parameters.Symbol;
            this.Aggregation = parameters.Aggregation ?? new HistoryAggregationTime(parameters.Period);
            this.Period = this.Aggregation.TryGetPeriod(out Period period) ? period : parameters.Period;
            this.HistoryType = parameters.HistoryType;
            this.SessionsContainer = parameters.SessionsContainer;
            this.excludeOutOfSession = parameters.ExcludeOutOfSession && parameters.SessionsContainer != null;
            this.UsePrevCloseAsOpen = parameters.UsePrevCloseAsOpenPriceBar;
            this.fromTime = parameters.FromTime;
            this.toTime = parameters.ToTime == default ? DateTime.MaxValue : parameters.ToTime;
            this.cancellationToken = parameters.CancellationToken;
            this.builder = this.Aggregation.CreateBuilder(this);

            if (!this.NeedSubscribe || this.Symbol == null)
                return;
            // The history rows never change: they are read without the feed's lock, so that loads
            // of the history run side by side and the replay goes on meanwhile.
            var progress = parameters.ProgressInfo;
            var history = this.Symbol.HistoryRows;
            this.Load(history, progress, 0, history.Count + this.Symbol.ReplayedRows.Count);
            // The replayed rows are read and the live events subscribed under the feed's lock, which
            // the replay holds while it applies a row: no row is lost or taken twice.
            lock (this.Symbol.FeedLock)
            {
                var replayed = this.Symbol.ReplayedRows;
                this.Load(replayed, progress, history.Count, history.Count + replayed.Count);
                if (progress != null)
                    progress.ProgressValue = 100;
                // Live trades are added while the range reaches past the newest row.
                if (this.toTime.Ticks >= this.LastTime)
                {
                    this.Symbol.NewLast += this.Symbol_NewLast;
                    this.SubscribeSymbol();
                    this.subscribed = true;
                }
            }
        }

        public Symbol Symbol { get; }

        public HistoryAggregation Aggregation { get; }

        public Period Period { get; }

        public HistoryType HistoryType { get; }

        internal ISessionsContainer SessionsContainer { get; }

        /// <summary>A new bar opens at the previous bar's close.</summary>
        internal bool UsePrevCloseAsOpen { get; }

        public virtual int Count
        {
            get
            {
                lock (this.itemsLocker)
                    return this.items.Count;
            }
        }

        /// <summary>The item at an offset from the oldest (Begin) or the newest (End) item; null out of range.</summary>
        public virtual IHistoryItem this[int offset, SeekOriginHistory origin = SeekOriginHistory.End]
        {
            get
            {
                lock (this.itemsLocker)
                {
                    int index = origin == SeekOriginHistory.Begin ? offset : this.items.Count - 1 - offset;
                    return index >= 0 && index < this.items.Count ? this.items[index] : null;
                }
            }
        }

        public event HistoryEventHandler NewHistoryItem;

        public event HistoryEventHandler HistoryItemUpdated;

        /// <summary>Raised when the volume analysis of an item changed with a live trade.</summary>
        public event Action HistoryItemVolumeAnalysisUpdated;

        /// <summary>The running or finished volume analysis of this history; null until one is asked for.</summary>
        public IVolumeAnalysisCalculationProgress VolumeAnalysisCalculationProgress => this.volumeAnalysis;

        /// <summary>Computes the volumes by price level of every item from the trades in it, in the background.</summary>
        public IVolumeAnalysisCalculationProgress CalculateVolumeProfile(VolumeAnalysisCalculationParameters parameters)
        {
            this.volumeAnalysis?.AbortLoading();
            var progress = new VolumeAnalysisCalculationProgress(parameters);
            this.volumeAnalysis = progress;
            Task.Run(() => progress.Run(this));
            return progress;
        }

        /// <summary>Index of the item that holds the time (the last one starting at or before it); -1 before the first.</summary>
        public double GetIndexByTime(long ticks, SeekOriginHistory origin = SeekOriginHistory.Begin)
        {
            lock (this.itemsLocker)
            {
                int lo = 0, hi = this.items.Count - 1, found = -1;
                while (lo <= hi)
                {
                    int mid = (lo + hi) / 2;
                    if (this.items[mid].TicksLeft <= ticks)
                    {
                        found = mid;
                        lo = mid + 1;
                    }
                    else
                        hi = mid - 1;
                }
                if (found < 0)
                    return -1;
                return origin == SeekOriginHistory.Begin ? found : this.items.Count - 1 - found;
            }
        }

        /// <summary>What is left of the newest bar: time for a time aggregation, else what its rule still needs.</summary>
        public string GetTimeToNextBar()
        {
            var last = this[0] as HistoryItemBar;
            return last == null ? string.Empty : this.Aggregation.FormatRemaining(last, this.LastTime);
        }

        public void AddIndicator(Indicator indicator)
        {
            lock (this.itemsLocker)
            {
                this.indicators.Add(indicator);
                indicator.Attach(this);
            }
        }

        public void RemoveIndicator(Indicator indicator)
        {
            lock (this.itemsLocker)
            {
                if (this.indicators.Remove(indicator))
                    indicator.Detach();
            }
        }

        public IEnumerator<IHistoryItem> GetEnumerator()
        {
            lock (this.itemsLocker)
                return new List<IHistoryItem>(this.items).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();

        public virtual void Dispose()
        {
            if (this.disposed)
                return;
            this.disposed = true;
            this.volumeAnalysis?.AbortLoading();
            if (this.subscribed)
            {
                this.Symbol.NewLast -= this.Symbol_NewLast;
                this.UnSubscribeSymbol();
                this.subscribed = false;
            }
            lock (this.itemsLocker)
            {
                foreach (var indicator in this.indicators)
                    indicator.Detach();
                this.indicators.Clear();
            }
        }

        /// <summary>False when a subclass feeds itself: then the base loads no rows and subscribes to nothing.</summary>
        protected virtual bool NeedSubscribe => true;

        protected virtual void SubscribeSymbol()
        {
            if (this.Symbol != null)
                this.Symbol.NewQuote += this.Symbol_NewQuote;
        }

        protected virtual void UnSubscribeSymbol()
        {
            if (this.Symbol != null)
                this.Symbol.NewQuote -= this.Symbol_NewQuote;
        }

        protected void Symbol_NewLast(Symbol symbol, Last last)
        {
            if (!this.disposed)
                this.ProcessLast(last);
        }

        private void Symbol_NewQuote(Symbol symbol, Quote quote)
        {
            if (!this.disposed)
                this.ProcessQuote(quote);
        }

        protected virtual void ProcessLast(Last last)
        {
            this.AddTrade(new HistoryTrade(last.Time.Ticks, last.Price, last.Size, last.AggressorFlag), true);
        }

        protected virtual void ProcessQuote(Quote quote) => this.builder.Quote(quote.Time.Ticks, quote.Bid, quote.Ask, quote.BidSize, quote.AskSize, true);

        protected virtual void ProcessMark(Mark mark)
        {
        }

        /// <summary>Drops the items and builds them again from the symbol's rows (only when the base feeds itself).</summary>
        protected void Reload()
        {
            lock (this.itemsLocker)
            {
                this.items.Clear();
                this.Trades.Clear();
            }
            this.builder.Reset();
            if (this.NeedSubscribe && this.Symbol != null)
            {
                lock (this.Symbol.FeedLock)
                {
                    this.Load(this.Symbol.HistoryRows);
                    this.Load(this.Symbol.ReplayedRows);
                }
            }
            lock (this.itemsLocker)
                foreach (var indicator in this.indicators)
                    indicator.Attach(this);
        }

        /// <summary>Removes the oldest items.</summary>
        protected void CutItems(int count)
        {
            lock (this.itemsLocker)
                this.items.RemoveRange(0, Math.Max(0, Math.Min(count, this.items.Count)));
        }

        protected virtual void AddNewItem(IHistoryItem historyItem, bool updateIndicators = true, HistoryEventArgs e = null)
        {
            lock (this.itemsLocker)
            {
                this.items.Add(historyItem);
                if (updateIndicators)
                    foreach (var indicator in this.indicators)
                        indicator.Update(this.items.Count - 1);
            }
            this.NewHistoryItem?.Invoke(this, e ?? new HistoryEventArgs(historyItem));
        }

        /// <summary>The newest item changed (a trade or a quote was added to it).</summary>
        internal void UpdateLastItem(IHistoryItem historyItem, bool live)
        {
            if (!live)
                return;
            lock (this.itemsLocker)
                foreach (var indicator in this.indicators)
                    indicator.Update(this.items.Count - 1);
            this.HistoryItemUpdated?.Invoke(this, new HistoryEventArgs(historyItem));
        }

        internal void AddItem(IHistoryItem item, bool live)
        {
            if (live)
                this.AddNewItem(item);
            else
                lock (this.itemsLocker)
                    this.items.Add(item);
        }

        internal object SyncRoot => this.itemsLocker;

        /// <summary>Count of items as the builder sees them (without a subclass's own view).</summary>
        internal int BaseCount
        {
            get
            {
                lock (this.itemsLocker)
                    return this.items.Count;
            }
        }

        internal IHistoryItem LastItem
        {
            get
            {
                lock (this.itemsLocker)
                    return this.items.Count > 0 ? this.items[this.items.Count - 1] : null;
            }
        }

        internal IHistoryItem ItemAt(int index)
        {
            lock (this.itemsLocker)
                return this.items[index];
        }

        /// <summary>Adds the rows in the requested range; the progress says how many of all rows are read.</summary>
        private void Load(IReadOnlyList<FeedRow> rows, HistoryRequestParametersProgressInfo progress = null, int before = 0, int total = 0)
        {
            if (rows == null)
                return;
            int done = before;
            foreach (var row in rows)
            {
                if (progress != null && ++done % 1000 == 0)
                    progress.ProgressValue = 100f * done / total;
                if (this.cancellationToken.IsCancellationRequested)
                    return;
                this.LastTime = Math.Max(this.LastTime, row.Time.Ticks);
                if (row.Time < this.fromTime || row.Time > this.toTime)
                {
                    if (!row.IsTrade)
                        this.builder.Book(row);
                    continue;
                }
                if (row.IsTrade)
                    this.AddTrade(new HistoryTrade(row.Time.Ticks, row.Price, row.Size, row.Kind == FeedRowKind.Buy ? AggressorFlag.Buy : AggressorFlag.Sell), false);
                else
                    this.builder.Book(row);
            }
        }

        private void AddTrade(HistoryTrade trade, bool live)
        {
            if (this.excludeOutOfSession && !this.SessionsContainer.ContainsDate(trade.Time))
                return;
            lock (this.itemsLocker)
            {
                trade.Bid = this.builder.BestBid;
                trade.Ask = this.builder.BestAsk;
                this.Trades.Add(trade);
                this.LastTime = Math.Max(this.LastTime, trade.Time);
            }
            var item = this.builder.Trade(this.Trades.Count - 1, trade, live);
            if (live && item != null && this.volumeAnalysis != null && this.volumeAnalysis.Update(this, item, trade))
                this.HistoryItemVolumeAnalysisUpdated?.Invoke();
        }
    }

    /// <summary>One trade as the history keeps it.</summary>
    internal struct HistoryTrade
    {
        public long Time;
        public double Price;
        public double Size;
        public AggressorFlag Side;
        public double Bid;
        public double Ask;

        public HistoryTrade(long time, double price, double size, AggressorFlag side)
        {
            this.Time = time;
            this.Price = price;
            this.Size = size;
            this.Side = side;
            this.Bid = double.NaN;
            this.Ask = double.NaN;
        }
    }
}
