// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
// A symbol of the stand-in connection: its tick size comes from the feed file's header, its level 1,
// day values and book from the feed's rows (the history rows at connect, the live rows as they replay).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace TradingPlatform.BusinessLayer
{
    public delegate void QuoteHandler(Symbol symbol, Quote quote);

    public delegate void Level2Handler(Symbol symbol, Level2Quote level2, DOMQuote dom);

    public delegate void DayBarHandler(Symbol symbol, DayBar dayBar);

    public delegate void MarkHandler(Symbol symbol, Mark mark);

    public class Symbol : BusinessObject
    {
        public const string DEFAULT_CONNECTION_ID = "";

        private readonly List<FeedRow> historyRows;
        private readonly List<FeedRow> replayedRows = new List<FeedRow>();
        private readonly SortedDictionary<double, Level2Item> bids = new SortedDictionary<double, Level2Item>();
        private readonly SortedDictionary<double, Level2Item> asks = new SortedDictionary<double, Level2Item>();
        private readonly int precision;
        private DateTime currentDay = DateTime.MinValue;

        internal Symbol(Connection connection, FeedFile feed)
            : base(connection)
        {
            this.Name = feed.SymbolName;
            this.Id = feed.SymbolName;
            this.Exchange = new Exchange(connection.Name);
            this.TickSize = feed.TickSize;
            this.precision = DecimalsOf(feed.TickSize);
            this.VariableTickList = new List<VariableTick> { new VariableTick(double.NegativeInfinity, double.PositiveInfinity, feed.TickSize, this.precision) };
            this.DepthOfMarket = new DepthOfMarket(this);
            this.historyRows = feed.History;
            foreach (FeedRow row in feed.History)
                this.Apply(row);
        }

        #region Feed rows for the history (part 2 of the stand-in)

        /// <summary>The rows before the replay starts, in time order.</summary>
        internal IReadOnlyList<FeedRow> HistoryRows => this.historyRows;

        /// <summary>Held while a live row is applied; take it to read ReplayedRows and subscribe to RowReplayed as one step.</summary>
        internal readonly object FeedLock = new object();

        /// <summary>The live rows replayed so far (a copy).</summary>
        internal IReadOnlyList<FeedRow> ReplayedRows
        {
            get { lock (this.FeedLock) return this.replayedRows.ToArray(); }
        }

        /// <summary>Raised on the replay thread for each live row, after the symbol's own events for it, under FeedLock.</summary>
        internal event Action<FeedRow> RowReplayed;

        #endregion

        #region Identity and contract

        public string Id { get; }

        public string Name { get; }

        public string Description => this.Name;

        public string Root => this.Name;

        public Exchange Exchange { get; }

        public Symbol Underlier => null;

        public string UnderlierId => this.Underlier?.Id;

        public DateTime ExpirationDate => default;

        public SymbolType SymbolType => SymbolType.Futures;

        public SymbolQuotingType QuotingType => SymbolQuotingType.Analogue;

        /// <summary>The feed's symbol is the contract that trades.</summary>
        public FutureContractType FutureContractType => FutureContractType.Actual;

        /// <summary>Call or put for an option; null: the feed's symbol is no option.</summary>
        public OptionType? OptionType => null;

        public double StrikePrice => double.NaN;

        public BusinessObjectState State => BusinessObjectState.Fine;

        public NettingType NettingType => NettingType.OnePosition;

        /// <summary>Volumes are counted in contracts, split by the aggressor of each trade.</summary>
        public SymbolVolumeType VolumeType => SymbolVolumeType.REGULAR;

        /// <summary>The feed's prices are its trades.</summary>
        public HistoryType HistoryType => HistoryType.Last;

        public HistoryMetadata HistoryMetadata => this.Connection.HistoryMetaData;

        public AdditionalInfoCollection AdditionalInfo { get; } = new AdditionalInfoCollection();

        public Asset QuotingCurrency => this.Connection.Currency;

        public double TickSize { get; }

        public double MinVolumeAnalysisTickSize => this.TickSize;

        public List<VariableTick> VariableTickList { get; }

        // The feed gives sizes in whole contracts: one contract a lot, one a step.
        public double LotSize => 1;

        public double LotStep => 1;

        public double MinLot => this.LotStep;

        // The feed names no limit: the stand-in takes 10000 lots, a size the order entries' editors can hold as a decimal.
        public double MaxLot => 10000;

        public double NotionalValueStep => this.LotStep * this.LotSize;

        public double TopPriceLimit => double.NaN;

        public double BottomPriceLimit => double.NaN;

        public TimeSpan QuoteDelay => TimeSpan.Zero;

        #endregion

        #region Level 1

        public double Bid { get; private set; } = double.NaN;

        public double Ask { get; private set; } = double.NaN;

        public double Spread => double.IsNaN(this.Bid) || double.IsNaN(this.Ask) ? double.NaN : this.RoundPriceToTickSize(this.Ask - this.Bid);

        public double Last { get; private set; } = double.NaN;

        public double LastSize { get; private set; } = double.NaN;

        public DateTime LastDateTime { get; private set; }

        public double Mark => double.IsNaN(this.Bid) || double.IsNaN(this.Ask) ? this.Last : (this.Bid + this.Ask) / 2;

        public double Open { get; private set; } = double.NaN;

        public double High { get; private set; } = double.NaN;

        public double Low { get; private set; } = double.NaN;

        public double Volume { get; private set; }

        public double QuoteAssetVolume { get; private set; }

        public double PrevClose { get; private set; } = double.NaN;

        public double PrevSettlement => this.PrevClose;

        public double ChangePercentage => double.IsNaN(this.PrevClose) || this.PrevClose == 0 || double.IsNaN(this.Last) ? double.NaN : (this.Last - this.PrevClose) / this.PrevClose * 100;

        public DepthOfMarket DepthOfMarket { get; }

        /// <summary>The size resting on the bid side of the book.</summary>
        public double TotalBuyQuantity => this.BookSide(true).Sum(l => l.Size);

        /// <summary>The size resting on the ask side of the book.</summary>
        public double TotalSellQuantity => this.BookSide(false).Sum(l => l.Size);

        public event QuoteHandler NewQuote;

        public event LastHandler NewLast;

        public event Level2Handler NewLevel2;

        public event DayBarHandler NewDayBar;

        public event MarkHandler NewMark;

        public event SymbolUpdateHandler Updated;

        #endregion

        #region Prices and quantities by tick size

        public double RoundPriceToTickSize(double price, double tickSize = double.NaN)
        {
            if (double.IsNaN(price) || double.IsInfinity(price))
                return price;
            if (double.IsNaN(tickSize) || tickSize <= 0)
                tickSize = this.TickSize;
            return Math.Round(Math.Round(price / tickSize) * tickSize, Math.Max(this.precision, DecimalsOf(tickSize)));
        }

        public double CalculateTicks(double fromPrice, double toPrice) => Math.Round((toPrice - fromPrice) / this.TickSize, 6);

        public double CalculatePrice(double price, double ticks) => this.RoundPriceToTickSize(price + ticks * this.TickSize);

        public double GetTickSize(double price) => this.FindVariableTick(price)?.TickSize ?? this.TickSize;

        // The feed gives no contract multiplier: a tick of one lot is worth its price change.
        public double GetTickCost(double price) => this.GetTickSize(price) * this.LotSize;

        /// <summary>The money value of quantity lots at price, bought or sold.</summary>
        public double CalculateValue(Side side, double price, double quantity) => price / this.TickSize * this.GetTickCost(price) * quantity;

        public VariableTick FindVariableTick(double price) => this.VariableTickList.FirstOrDefault(vt => vt.CheckPrice(price)) ?? this.VariableTickList[0];

        public string FormatPrice(double price)
        {
            if (double.IsNaN(price) || double.IsInfinity(price))
                return string.Empty;
            return this.RoundPriceToTickSize(price).ToString("F" + this.precision, CultureInfo.InvariantCulture);
        }

        public string FormatPriceWithMaxPrecision(double price)
        {
            if (double.IsNaN(price) || double.IsInfinity(price))
                return string.Empty;
            return price.ToString("0.##########", CultureInfo.InvariantCulture);
        }

        public string FormatOffset(double offset, string measureUnits = null)
        {
            if (double.IsNaN(offset))
                return string.Empty;
            // Offsets of this symbol are counted in ticks.
            return offset.ToString("0.##", CultureInfo.InvariantCulture);
        }

        public string FormatQuantity(double quantity, bool inLots = true, bool abbreviate = false, bool forceShortNumeralSystem = false, bool forceNoLots = false)
        {
            if (double.IsNaN(quantity))
                return string.Empty;
            double value = inLots || forceNoLots ? quantity : quantity * this.LotSize;
            if (abbreviate || forceShortNumeralSystem)
            {
                double abs = Math.Abs(value);
                if (abs >= 1e9) return (value / 1e9).ToString("0.##", CultureInfo.InvariantCulture) + "B";
                if (abs >= 1e6) return (value / 1e6).ToString("0.##", CultureInfo.InvariantCulture) + "M";
                if (abs >= 1e3) return (value / 1e3).ToString("0.##", CultureInfo.InvariantCulture) + "K";
            }
            return value.ToString("0." + new string('#', Math.Max(DecimalsOf(this.LotStep), 2)), CultureInfo.InvariantCulture);
        }

        internal static int DecimalsOf(double step)
        {
            for (int d = 0; d < 10; d++)
            {
                double scaled = step * Math.Pow(10, d);
                if (Math.Abs(scaled - Math.Round(scaled)) < 1e-9)
                    return d;
            }
            return 10;
        }

        #endregion

        #region Trading and history helpers

        public List<OrderType> GetAlowedOrderTypes(OrderTypeUsage usage) => this.Connection.BusinessObjects.OrderTypes.Where(ot => (ot.Usage & usage) == usage).ToList();

        public Account GetDefaultAccount(Account preferred = null)
        {
            if (preferred != null && preferred.ConnectionId == this.ConnectionId)
                return preferred;
            return this.Connection.BusinessObjects.Accounts.FirstOrDefault();
        }

        // The feed tells the aggressor of each trade.
        public DeltaCalculationType GetDeltaCalculationTypeForVolumeAnalysis() => DeltaCalculationType.AggressorFlag;

        /// <summary>The sessions of the symbol: no session set is assigned to it, so the default one.</summary>
        public CustomSessionsContainer FindSessionsContainer() => DefaultSessionsContainer.Instance;

        public HistoricalData GetHistory(HistoryRequestParameters parameters)
        {
            if (parameters.Symbol == null)
                parameters.Symbol = this;
            return new HistoricalData(parameters);
        }

        public ConnectionDependency GetConnectionStateDependency() => new ConnectionDependency { Behavior = ConnectionDependencyBehavior.Close, DependentConnectionsIds = new[] { this.ConnectionId } };

        public SymbolInfo CreateInfo() => new SymbolInfo(this.ConnectionId, this.Id);

        public override string ToString() => this.Name;

        #endregion

        #region Applying the feed

        /// <summary>Applies one live row and raises the symbol's events for it (replay thread).</summary>
        internal void Replay(FeedRow row)
        {
            lock (this.FeedLock)
            {
                this.replayedRows.Add(row);
                bool newDay = row.IsTrade && row.Time.Date != this.currentDay && this.currentDay != DateTime.MinValue;
                bool quoteChanged = this.Apply(row);
                if (row.IsTrade)
                {
                    var last = new Last(this, row, this.lastTickDirection);
                    this.NewLast?.Invoke(this, last);
                    this.NewDayBar?.Invoke(this, new DayBar(this, row.Time, this.Last, this.LastSize));
                    if (newDay)
                        this.Updated?.Invoke(this);
                }
                else
                {
                    this.NewLevel2?.Invoke(this, new Level2Quote(this, row), null);
                }
                if (quoteChanged)
                {
                    this.NewQuote?.Invoke(this, new Quote(this, row.Time));
                    if (!double.IsNaN(this.Mark))
                        this.NewMark?.Invoke(this, new Mark(this, row.Time, this.Mark));
                }
                this.RowReplayed?.Invoke(row);
            }
        }

        private TickDirection lastTickDirection;

        /// <summary>Applies a row to level 1, the day values and the book; true when bid or ask changed.</summary>
        private bool Apply(FeedRow row)
        {
            if (row.IsTrade)
            {
                if (row.Time.Date != this.currentDay)
                {
                    if (this.currentDay != DateTime.MinValue)
                        this.PrevClose = this.Last;
                    this.currentDay = row.Time.Date;
                    this.Open = this.High = this.Low = row.Price;
                    this.Volume = this.QuoteAssetVolume = 0;
                }
                if (!double.IsNaN(this.Last) && row.Price != this.Last)
                    this.lastTickDirection = row.Price > this.Last ? TickDirection.Up : TickDirection.Down;
                this.Last = row.Price;
                this.LastSize = row.Size;
                this.LastDateTime = row.Time;
                this.High = Math.Max(this.High, row.Price);
                this.Low = Math.Min(this.Low, row.Price);
                this.Volume += row.Size;
                this.QuoteAssetVolume += row.Size * row.Price;
                // A trade at a price has taken the levels of the other side that were better than it.
                if (row.Kind == FeedRowKind.Buy)
                    RemoveLevels(this.asks, p => p < row.Price);
                else
                    RemoveLevels(this.bids, p => p > row.Price);
                return this.UpdateBest();
            }

            var book = row.Kind == FeedRowKind.Bid ? this.bids : this.asks;
            var other = row.Kind == FeedRowKind.Bid ? this.asks : this.bids;
            double price = this.RoundPriceToTickSize(row.Price);
            lock (book)
            {
                if (row.Size <= 0)
                    book.Remove(price);
                else
                    book[price] = new Level2Item(price, row.Size, row.Time);
            }
            // The book never crosses: size resting at a price leaves no level of the other side at or beyond it.
            if (row.Size > 0)
                RemoveLevels(other, p => row.Kind == FeedRowKind.Bid ? p <= price : p >= price);
            return this.UpdateBest();
        }

        private static void RemoveLevels(SortedDictionary<double, Level2Item> book, Func<double, bool> where)
        {
            lock (book)
            {
                foreach (double price in book.Keys.Where(where).ToList())
                    book.Remove(price);
            }
        }

        /// <summary>Takes the best bid and ask from the book; true when either changed.</summary>
        private bool UpdateBest()
        {
            double bid = this.bids.Count > 0 ? this.bids.Keys.Last() : double.NaN;
            double ask = this.asks.Count > 0 ? this.asks.Keys.First() : double.NaN;
            bool changed = !Same(bid, this.Bid) || !Same(ask, this.Ask);
            this.Bid = bid;
            this.Ask = ask;
            return changed;
        }

        private static bool Same(double a, double b) => a == b || double.IsNaN(a) && double.IsNaN(b);

        /// <summary>The book's levels, best first.</summary>
        internal List<Level2Item> BookSide(bool bidSide)
        {
            var book = bidSide ? this.bids : this.asks;
            lock (book)
            {
                var levels = book.Values.ToList();
                if (bidSide)
                    levels.Reverse();
                return levels;
            }
        }

        #endregion
    }
}
