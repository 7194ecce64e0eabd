// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
// Core holds the connections and what they serve (symbols, accounts, orders, positions, trades), sends
// trading requests to the connection of their symbol and reports the answers as events.
using System;
using System.Collections.Generic;
using System.Linq;

namespace TradingPlatform.BusinessLayer
{
    public class Core
    {
        private Core()
        {
        }

        public static Core Instance { get; } = new Core();

        #region Services

        public ConnectionsManager Connections { get; } = new ConnectionsManager();

        public LoggersManager Loggers { get; } = new LoggersManager();

        public TimeUtilsManager TimeUtils { get; } = new TimeUtilsManager();

        public LicencesManager Licences { get; } = new LicencesManager();

        public RulesManager RulesManager { get; } = new RulesManager();

        public MessengersManager Messengers { get; } = new MessengersManager();

        public LocalOrders LocalOrders { get; } = new LocalOrders();

        public Indicators Indicators { get; } = new Indicators();

        public VolumeAnalysisManager VolumeAnalysis { get; } = new VolumeAnalysisManager();

        public StrategyManager Strategies { get; } = new StrategyManager();

        public CustomSessionsManager CustomSessions { get; } = new CustomSessionsManager();

        public HistoryAggregationsManager HistoryAggregations { get; } = new HistoryAggregationsManager();

        /// <summary>The stand-in never locks trading as a whole.</summary>
        public TradingStatus TradingStatus => TradingStatus.Allowed;

        #endregion

        #region What the connected connections serve

        private IEnumerable<Connection> Connected => this.Connections.All.Where(c => c.State == ConnectionState.Connected);

        public Symbol[] Symbols => this.Connected.SelectMany(c => c.BusinessObjects.Symbols).ToArray();

        public Account[] Accounts => this.Connected.SelectMany(c => c.BusinessObjects.Accounts).ToArray();

        public OrderType[] OrderTypes => this.Connected.SelectMany(c => c.BusinessObjects.OrderTypes).ToArray();

        public Order[] Orders => this.Connections.All.SelectMany(c => c.Server.Orders).ToArray();

        public Position[] Positions => this.Connections.All.SelectMany(c => c.Server.Positions).ToArray();

        public event Action<Order> OrderAdded;

        public event Action<Order> OrderRemoved;

        public event Action<OrderHistory> OrdersHistoryAdded;

        public event Action<Position> PositionAdded;

        public event Action<Position> PositionRemoved;

        public event Action<Trade> TradeAdded;

        internal void RaiseOrderAdded(Order order) => this.OrderAdded?.Invoke(order);

        internal void RaiseOrderRemoved(Order order) => this.OrderRemoved?.Invoke(order);

        internal void RaiseOrderHistoryAdded(OrderHistory history) => this.OrdersHistoryAdded?.Invoke(history);

        internal void RaisePositionAdded(Position position) => this.PositionAdded?.Invoke(position);

        internal void RaisePositionRemoved(Position position) => this.PositionRemoved?.Invoke(position);

        internal void RaiseTradeAdded(Trade trade) => this.TradeAdded?.Invoke(trade);

        public Symbol GetSymbol(SymbolInfo info) => info == null ? null : this.GetSymbol(new GetSymbolRequestParameters { SymbolId = info.SymbolId }, info.ConnectionId);

        public Symbol GetSymbol(GetSymbolRequestParameters parameters, string connectionId = null) =>
            this.Connections.All.Where(c => connectionId == null || c.Id == connectionId)
                .SelectMany(c => c.BusinessObjects.Symbols).FirstOrDefault(s => s.Id == parameters.SymbolId);

        public Account GetAccount(AccountInfo info) =>
            info == null ? null : this.Connections[info.ConnectionId]?.BusinessObjects.Accounts.FirstOrDefault(a => a.Id == info.AccountId);

        public OrderType GetOrderType(string orderTypeId, string connectionId) =>
            this.Connections[connectionId]?.BusinessObjects.OrderTypes.FirstOrDefault(ot => ot.Id == orderTypeId);

        public Position GetPositionById(string positionId, string connectionId) =>
            this.Connections[connectionId]?.Server.Positions.FirstOrDefault(p => p.Id == positionId);

        /// <summary>The fills of a symbol in a time range.</summary>
        public IList<Trade> GetTrades(TradesHistoryRequestParameters parameters, string connectionId)
        {
            Trade[] trades = this.Connections[connectionId]?.Server.Trades ?? new Trade[0];
            return trades.Where(t => t.Symbol.Id == parameters.SymbolId && t.DateTime >= parameters.From && t.DateTime <= parameters.To).ToList();
        }

        /// <summary>The contracts of the symbol's root at its connection (the feed file serves one).</summary>
        public IList<Symbol> GetFutureContracts(GetFutureContractsRequestParameters parameters) =>
            (this.Connections[parameters.ConnectionId]?.BusinessObjects.Symbols ?? new Symbol[0]).Where(s => s.Root == parameters.Root).ToList();

        /// <summary>The option series of an underlier; the feed file serves no options.</summary>
        public IList<OptionSerie> GetOptionSeries(GetOptionSeriesRequestParameters parameters) => new List<OptionSerie>();

        /// <summary>The strikes of an option series; the feed file serves no options.</summary>
        public IList<Symbol> GetStrikes(GetStrikesRequestParameters parameters) => new List<Symbol>();

        #endregion

        #region Trading

        public TradingOperationResult PlaceOrder(PlaceOrderRequestParameters parameters) =>
            this.Log(parameters, parameters.Symbol?.Connection?.Server.PlaceOrder(parameters));

        public TradingOperationResult ModifyOrder(ModifyOrderRequestParameters parameters) =>
            this.Log(parameters, parameters.Symbol?.Connection?.Server.ModifyOrder(parameters));

        public TradingOperationResult CancelOrder(CancelOrderRequestParameters parameters) =>
            this.Log(parameters, parameters.Order?.Symbol?.Connection?.Server.CancelOrder(parameters.Order));

        public TradingOperationResult ClosePosition(ClosePositionRequestParameters parameters) =>
            this.Log(parameters, parameters.Position?.Symbol?.Connection?.Server.ClosePosition(parameters));

        private TradingOperationResult Log(TradingRequestParameters parameters, TradingOperationResult result)
        {
            result = result ?? TradingOperationResult.CreateError("No connection");
            if (result.Status == TradingOperationResultStatus.Failure)
                this.Loggers.Log($"{parameters.GetType().Name} from {parameters.SendingSource}: {result.Message}");
            return result;
        }

        public PnL CalculatePnL(PnLRequestParameters parameters)
        {
            Symbol symbol = parameters.Symbol;
            double closePrice = parameters.ClosePrice;
            if (double.IsNaN(closePrice))
                closePrice = parameters.Side == Side.Buy ? symbol.Bid : symbol.Ask;
            double value = CalculateGrossPnL(symbol, parameters.Side, parameters.Quantity, parameters.OpenPrice, closePrice);
            return new PnL(new PnLItem(value, symbol.QuotingCurrency));
        }

        /// <summary>The profit of quantity lots bought (or sold) at openPrice and closed at closePrice.</summary>
        internal static double CalculateGrossPnL(Symbol symbol, Side side, double quantity, double openPrice, double closePrice) =>
            (closePrice - openPrice) / symbol.TickSize * symbol.GetTickCost(openPrice) * quantity * (side == Side.Buy ? 1 : -1);

        #endregion

        /// <summary>An alert raised by the platform (a price alert, a table alert ...): logged and passed to AlertReceived.</summary>
        public void Alert(string message, string symbolName = null, string connectionName = null, Action action = null, string title = null)
        {
            this.Loggers.Log($"Alert {title}: {message} ({symbolName}, {connectionName})");
            this.AlertReceived?.Invoke(message, symbolName, connectionName, action, title);
        }

        /// <summary>For the start's shell: text, symbol name, connection name, the alert's action, title.</summary>
        public event Action<string, string, string, Action, string> AlertReceived;
    }
}
