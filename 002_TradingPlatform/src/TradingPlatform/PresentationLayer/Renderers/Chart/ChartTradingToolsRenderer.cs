using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradeMarkers;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Tools.View.TradingTools;
using TradingPlatform.PresentationLayer.Renderers.LadderView;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Shows the user's trading on the chart's symbol: a view for each working order and open
    /// position (dragged to modify, with their stop loss and take profit) and a marker for each
    /// trade. The views are made again from the business layer's orders, positions and trades
    /// whenever one of them is added or removed, on the next paint; what the user did to a view
    /// (collapsing it) is kept per object in GetToolState.
    /// </summary>
    public class ChartTradingToolsRenderer : ChartToolRenderer
    {
        /// <summary>
        /// What the chart keeps for the view of one trading object.
        /// </summary>
        public class ToolState
        {
            public bool Collapsed { get; set; }
        }

        private readonly IGetOrderParameters getOrderParameters;
        private readonly Dictionary<(string, Type), ToolState> toolStates = new Dictionary<(string, Type), ToolState>();
        private readonly Dictionary<int, List<TradeMarkerView>> buyMarkers = new Dictionary<int, List<TradeMarkerView>>();
        private readonly Dictionary<int, List<TradeMarkerView>> sellMarkers = new Dictionary<int, List<TradeMarkerView>>();
        private volatile bool needRepopulate = true;
        private bool subscribed;
        private bool showOrders = true;
        private bool showPositions = true;
        private bool showTrades = true;
        private Point? mouseTradingPress;

        public ChartTradingToolsRenderer(IGetOrderParameters getOrderParameters, Chart chart, ChartNewToolRenderer newToolRenderer, IModifierKeys modifierKeys)
            : base(chart?.ChartID ?? 0, chart, null, newToolRenderer, modifierKeys)
        {
            this.getOrderParameters = getOrderParameters;
            this.OrderStyle = new PLRendererStyle();
            this.PositionStyle = new RREarlyRendererStyle();
            this.SlTpStyle = new SlTpTradingToolStyle();
            this.TradesSettings = new 걼.ChartTradesDisplaySettings();
            this.UseInAutoScale = false;
        }

        /// <summary>
        /// The order entry whose parameters the views send requests with.
        /// </summary>
        internal IGetOrderParameters 걧겼 => this.getOrderParameters;

        internal TradingToolBaseStyle OrderStyle { get; }

        internal RREarlyRendererStyle PositionStyle { get; }

        internal SlTpTradingToolStyle SlTpStyle { get; }

        internal 걼.ChartTradesDisplaySettings TradesSettings { get; }

        public bool ShowOrders
        {
            get => this.showOrders;
            set => this.showOrders = value;
        }

        public bool ShowPositions
        {
            get => this.showPositions;
            set => this.showPositions = value;
        }

        public bool ShowTrades
        {
            get => this.showTrades;
            set
            {
                this.showTrades = value;
                this.needRepopulate = true;
            }
        }

        /// <summary>
        /// Whether trade markers show their labels.
        /// </summary>
        public bool ShowTradeBillets { get; set; } = true;

        /// <summary>
        /// Whether the plates of orders and positions are drawn at the window's left side.
        /// </summary>
        public bool ShowVisualTradingOnLeftSide { get; set; }

        /// <summary>
        /// Set on charts that only show trading (no trading from the chart).
        /// </summary>
        public bool NotTradingContext { get; set; }

        /// <summary>
        /// Whether the views are on screen: there is a symbol and something is shown.
        /// </summary>
        public bool TradingZoneVisible => this.Visible && this.Instrument != null && (this.ShowOrders || this.ShowPositions);

        public bool MouseTradeEnabled { get; set; }

        /// <summary>
        /// Quick order entry is the mouse trading mode.
        /// </summary>
        public bool QuickOEMode => this.MouseTradeEnabled;

        public bool IsOCOMode { get; set; }

        public bool ShowingOE { get; set; }

        public bool ReduceOnlyMode { get; set; }

        public ChartTradingToolsRendererPnlType PnLType
        {
            get => this.PositionStyle.PnLType;
            set => this.PositionStyle.PnLType = value;
        }

        /// <summary>
        /// Id of the trade picked in a trades list; its marker is highlighted.
        /// </summary>
        public string ActiveSelectionTrade { get; set; }

        public override Symbol Instrument
        {
            get => base.Instrument;
            set
            {
                this.needRepopulate = true;
                base.Instrument = value;
            }
        }

        /// <summary>
        /// The view of the trading object with that id, of that view type; null when there is none.
        /// </summary>
        public TradingToolViewBase 겅(string id, Type type)
        {
            if (id == null)
                return null;
            return this.tools.OfType<TradingToolViewBase>().FirstOrDefault(t => t.ID == id && (type == null || type.IsInstanceOfType(t)));
        }

        /// <summary>
        /// The state kept for the object with that id and kind (MainObject.OrderObject,
        /// PositionObject); made on first use.
        /// </summary>
        public ToolState GetToolState(string id, Type type)
        {
            var key = (id ?? string.Empty, type);
            lock (this.toolStates)
            {
                if (!this.toolStates.TryGetValue(key, out var state))
                    this.toolStates[key] = state = new ToolState();
                return state;
            }
        }

        protected override void Subscribe()
        {
            if (this.subscribed)
                return;
            this.subscribed = true;
            Core.Instance.OrderAdded += this.OnOrderChanged;
            Core.Instance.OrderRemoved += this.OnOrderChanged;
            Core.Instance.PositionAdded += this.OnPositionChanged;
            Core.Instance.PositionRemoved += this.OnPositionChanged;
            Core.Instance.TradeAdded += this.OnTradeAdded;
        }

        protected override void Unsubscribe()
        {
            if (!this.subscribed)
                return;
            this.subscribed = false;
            Core.Instance.OrderAdded -= this.OnOrderChanged;
            Core.Instance.OrderRemoved -= this.OnOrderChanged;
            Core.Instance.PositionAdded -= this.OnPositionChanged;
            Core.Instance.PositionRemoved -= this.OnPositionChanged;
            Core.Instance.TradeAdded -= this.OnTradeAdded;
        }

        private void OnOrderChanged(Order order)
        {
            if (this.IsOwnSymbol(order?.Symbol))
                this.needRepopulate = true;
        }

        private void OnPositionChanged(Position position)
        {
            if (this.IsOwnSymbol(position?.Symbol))
                this.needRepopulate = true;
        }

        private void OnTradeAdded(Trade trade)
        {
            if (this.IsOwnSymbol(trade?.Symbol))
                this.needRepopulate = true;
        }

        private bool IsOwnSymbol(Symbol symbol)
        {
            var own = base.Instrument;
            return own != null && symbol != null && (ReferenceEquals(own, symbol) || (own.Name == symbol.Name && own.ConnectionId == symbol.ConnectionId));
        }

        /// <summary>
        /// Makes the views again: the chart symbol's working orders, its open positions and, when
        /// shown, its trades. Views of objects still there are kept, so dragging survives.
        /// </summary>
        public override void RepopulateTools()
        {
            this.needRepopulate = false;
            var previous = this.tools.OfType<TradingToolViewBase>().ToList();
            var result = new List<ToolView>();
            if (base.Instrument == null)
            {
                this.ReplaceTools(previous, result);
                return;
            }

            TradingToolViewBase Keep(string id, Type type, Func<TradingToolViewBase> create)
            {
                var old = previous.FirstOrDefault(t => t.ID == id && t.GetType() == type);
                if (old != null)
                {
                    previous.Remove(old);
                    return old;
                }
                var view = create();
                if (view.MovementState != null)
                    view.MovementState.CandleSnap = false;
                return view;
            }

            try
            {
                foreach (var position in Core.Instance.Positions.Where(p => this.IsOwnSymbol(p.Symbol)))
                {
                    var view = Keep(position.Id, typeof(겱.PositionTradingTool), () => new 겱.PositionTradingTool(position, this.getOrderParameters, this, this.PositionStyle, this.SlTpStyle));
                    view.Collapsed = this.GetToolState(position.Id, typeof(PositionObject)).Collapsed;
                    result.Add(view);
                }
                foreach (var order in Core.Instance.Orders.Where(o => this.IsOwnSymbol(o.Symbol)))
                {
                    var view = Keep(order.Id, typeof(걤.OrderToolView), () => new 걤.OrderToolView(order, this.getOrderParameters, this, this.OrderStyle, this.SlTpStyle));
                    view.Collapsed = this.GetToolState(order.Id, typeof(MainObject.OrderObject)).Collapsed;
                    result.Add(view);
                }
                this.buyMarkers.Clear();
                this.sellMarkers.Clear();
                if (this.ShowTrades)
                {
                    foreach (var trade in this.LoadTrades())
                    {
                        var marker = Keep(trade.Id, typeof(TradeMarkerView), () => new TradeMarkerView(trade, this.buyMarkers, this.sellMarkers, this, this.TradesSettings));
                        result.Add(marker);
                    }
                }
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }
            this.ReplaceTools(previous, result);
        }

        private IEnumerable<Trade> LoadTrades()
        {
            var symbol = base.Instrument;
            if (symbol == null)
                return Enumerable.Empty<Trade>();
            var parameters = new TradesHistoryRequestParameters
            {
                SymbolId = symbol.Id,
                From = DateTime.MinValue,
                To = DateTime.MaxValue
            };
            return Core.Instance.GetTrades(parameters, symbol.ConnectionId) ?? (IEnumerable<Trade>)Array.Empty<Trade>();
        }

        private void ReplaceTools(List<TradingToolViewBase> removed, List<ToolView> result)
        {
            foreach (var view in removed)
            {
                if (this.HoverTool == view)
                    this.HoverTool = null;
                view.Dispose();
            }
            this.tools = result;
        }

        public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
            if (this.needRepopulate)
                this.RepopulateTools();
            base.Draw(gr, window, windowsContainer, advParams);
        }

        public override bool SkipTool(ToolView tool, bool ignoreTimeFrameCheck = false, IChartWindow window = null)
        {
            switch (tool)
            {
                case 겱.PositionTradingTool _:
                    return !this.ShowPositions;
                case 걤.OrderToolView _:
                    return !this.ShowOrders;
                case TradeMarkerView _:
                    return !this.ShowTrades;
                default:
                    return false;
            }
        }

        /// <summary>
        /// With mouse trading on, a press on the chart that no plate takes is kept for the click
        /// that follows (and the chart does not start scrolling).
        /// </summary>
        public override bool ProcessMouseDown(ChartMouseNativeEventArgs e)
        {
            this.mouseTradingPress = null;
            if (base.ProcessMouseDown(e))
                return true;
            if (!this.MouseTradeEnabled || this.NotTradingContext || e.Window == null || !e.Window.ClientRectangle.Contains(e.Location) || (e.Button != NativeMouseButtons.Left && e.Button != NativeMouseButtons.Right))
                return false;
            this.mouseTradingPress = e.Location;
            return true;
        }

        /// <summary>
        /// Mouse trading: a left click buys and a right click sells at the price under the mouse,
        /// a limit order on the near side of the market and a stop order beyond it, of the
        /// quantity the panel's order parameters hand (one lot; the quick order entry's own quantity
        /// is its own). A press that moved is no click.
        /// </summary>
        public override bool ProcessMouseClick(ChartMouseNativeEventArgs e)
        {
            Point? press = this.mouseTradingPress;
            this.mouseTradingPress = null;
            Symbol symbol = base.Instrument;
            if (press == null || symbol == null || Math.Abs(press.Value.X - e.Location.X) > 3 || Math.Abs(press.Value.Y - e.Location.Y) > 3)
                return base.ProcessMouseClick(e);
            double price = symbol.RoundPriceToTickSize(((ChartWindow)e.Window).PointsConverter.GetDataY(e.Location.Y));
            Side side = e.Button == NativeMouseButtons.Left ? Side.Buy : Side.Sell;
            bool limit = side == Side.Buy ? price < symbol.Ask : price > symbol.Bid;
            OrderTypeBehavior behavior = limit ? OrderTypeBehavior.Limit : OrderTypeBehavior.Stop;
            OrderType orderType = Core.Instance.OrderTypes.FirstOrDefault(ot => ot.Behavior == behavior && ot.ConnectionId == symbol.ConnectionId);
            PlaceOrderRequestParameters request = orderType == null ? null : this.getOrderParameters?.CurrentPlaceOrderParameters(orderType);
            if (request == null)
                return true;
            request.Side = side;
            if (limit)
                request.Price = price;
            else
                request.TriggerPrice = price;
            this.getOrderParameters.TryPlaceOrder(request);
            e.NeedRedraw = true;
            return true;
        }

        public override void ThemeChanged(bool applyToTable)
        {
            base.ThemeChanged(applyToTable);
            this.OrderStyle.OnThemeChanged();
            this.PositionStyle.OnThemeChanged();
            this.SlTpStyle.OnThemeChanged();
            this.TradesSettings.OnThemeChanged();
        }

        public override void Dispose()
        {
            this.Unsubscribe();
            base.Dispose();
        }
    }
}
