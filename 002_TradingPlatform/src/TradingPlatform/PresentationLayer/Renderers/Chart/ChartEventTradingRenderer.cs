/*
 * Shows the option strikes of the chart symbol's latest monthly option series as a column of small
 * buttons at the right edge of the chart's main window, and opens a clicked button into a popup
 * with buy buttons for the call and put, their ask quotes, and any open positions with close
 * buttons. Turning Enabled on or setting Instrument calls ReloadStrikes, which cancels any earlier
 * load, clears the items under _itemsLock through Reset, and starts LoadStrikes on a background
 * task. LoadStrikes builds the items and subscribes to each option's quote events, so each update
 * redraws the chart. Draw recomputes every item's rectangles on each pass, and the mouse handlers
 * hit-test those same rectangles, so hover and clicks follow the last drawn layout. Popup clicks
 * run actions that ask for confirmation and then place market buy orders or close positions on a
 * background task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Collections.Concurrent;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading.Tasks;

using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.BusinessLayer.Utils;

using TradingPlatform.PresentationLayer.Renderers.Chart;

using TradingPlatform.PresentationLayer.Plugins;

using static TradingPlatform.BusinessLayer.loc;
using System.Web;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Keeps its strike items in _items, which LoadStrikes and Reset replace as a whole under
    /// _itemsLock. Draw, the mouse handlers, AllowTrackCursor and UpdatePositions read the current
    /// reference without the lock, so each of them works on whichever list was stored when it
    /// started.
    /// </summary>
    public class ChartEventTradingRenderer : ChartBaseRenderer, 겅.겯, IInstrumentableRenderer
    {
        /// <summary>
        /// Supplies the symbol, the account, the main window and RedrawBuffer; every load, draw and
        /// trade goes through it.
        /// </summary>
        private Chart _chart;
        /// <summary>
        /// Item whose small strike button is under the mouse, or null. ProcessMouseMove sets it,
        /// Draw uses it for highlighting and the hover label, and ProcessMouseClick toggles its
        /// Collapsed flag.
        /// </summary>
        private ChartEventTradingRendererItem _hoveredItem;

        /// <summary>
        /// Setting this field through Instrument starts a reload, but LoadStrikes looks strikes up
        /// from _chart.Model.Symbol.
        /// </summary>
        private Symbol _instrument;
        private bool _enabled;
        /// <summary>
        /// Quantity for every market order placed by Trade. The constructor sets it to 1, and it is
        /// checked against the option's lot limits only when a buy is clicked.
        /// </summary>
        private double _orderQuantity;
        /// <summary>
        /// Each load gets a new source. ReloadStrikes cancels the previous one before creating the
        /// next, so only the newest load runs uncancelled.
        /// </summary>
        private CancellationTokenSource _loadingCancellation;
        /// <summary>
        /// Turning this on reloads the strikes. Turning it off keeps the items, but Draw and the
        /// mouse handlers skip all work while it is false.
        /// </summary>
        public bool Enabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
                if (value)
                    ReloadStrikes();
            }
        }

        /// <summary>
        /// Starts as NotAvailable. LoadStrikes moves it through Loading to Available or back to
        /// NotAvailable from its background task.
        /// </summary>
        private ChartEventTradingRendererStrikesAvailabilityState _strikesAvailabilityState = ChartEventTradingRendererStrikesAvailabilityState.NotAvailable;
        public ChartEventTradingRendererStrikesAvailabilityState StrikesAvailabilityState
        {
            get => _strikesAvailabilityState;
            set
            {
                _strikesAvailabilityState = value;
                // Raised on every assignment, even when the value is unchanged, and on the thread
                // that assigns it, which can be the loading task.
                StrikesAvailabilityStateChanged?.Invoke();
            }
        }

        public event Action StrikesAvailabilityStateChanged;

        public Symbol Instrument
        {
            get => _instrument;
            set
            {
                //User changes instrument, we need to load new strikes series
                _instrument = value;
                // A reload runs even when the same symbol is assigned again.
                ReloadStrikes();
            }
        }

        public double OrderQuantity
        {
            get => _orderQuantity;
            // Any value is accepted here. Trade checks it against MinLot, MaxLot and LotStep when
            // an order is about to be sent.
            set { _orderQuantity = value; }
        }

        /// <summary>
        /// Once a list is stored here it is never changed, only replaced, so enumerating a
        /// reference taken earlier stays valid while a reload runs. Draw still writes layout
        /// rectangles into the items themselves.
        /// </summary>
        private List<ChartEventTradingRendererItem> _items = new List<ChartEventTradingRendererItem>();
        /// <summary>
        /// Serialises Reset with the per-item adds in LoadStrikes, so unsubscribing and adding
        /// items never overlap.
        /// </summary>
        private readonly object _itemsLock = new object();

        /// <summary>
        /// ThemeChanged builds these from PrimaryTextColor: the normal border is the same colour at
        /// alpha 127 of 255, and the hover border is fully opaque.
        /// </summary>
        private Color _borderColor;
        private Color _borderHoverColor;

        /// <summary>
        /// Border colours used instead of the two above when an item's HasBids is true, built from
        /// the theme's WarningColor.
        /// </summary>
        private Color _bidsBorderColor;
        private Color _bidsBorderHoverColor;

        /// <summary>
        /// ThemeChanged rebuilds all brushes and pens. The constructor calls it before any Draw can
        /// run, so they are never null while drawing.
        /// </summary>
        private SolidBrush _secondaryTextBrush;
        private SolidBrush _buyTextBrush;
        private SolidBrush _sellTextBrush;
        private Brush _primaryBackBrush;
        private Pen _primaryBackPen;
        private Brush _secondaryBackBrush;
        private Pen _secondaryBackPen;

        private Brush _primaryTextBrush;
        private SolidBrush _buyBrush;
        private SolidBrush _sellBrush;
        private Pen _buyPen;
        private Pen _sellPen;

        private Brush _buyHoverBrush;
        private Brush _sellHoverBrush;
        private Pen _buyHoverPen;
        private Pen _sellHoverPen;

        private Font _headerFont;
        /// <summary>
        /// 11-pixel regular font used for labels, quotes, quantities and PnL text.
        /// </summary>
        private Font _font;

        /// <summary>
        /// Last mouse position, set while the renderer is visible and enabled. Point.Empty means
        /// the cursor is not tracked, and AllowTrackCursor then returns true.
        /// </summary>
        private Point _mouseLocation = Point.Empty;

        /// <summary>
        /// Indicates whether chart can change current cursor price during chart cursor moving.
        /// Cursor tracking must be disabled when popup is shown and mouse cursor is moving over popup. 
        /// </summary>
        public bool AllowTrackCursor
        {
            get
            {
                // Point.Empty equals (0,0), so a cursor exactly at the top-left pixel is also
                // treated as untracked.
                if (_mouseLocation.IsEmpty)
                    return true;
                // Tests each item's small button and popup rectangle as they were left by the most
                // recent Draw.
                return !_items.Any(IsUnderCursor);
            }
        }

        /// <summary>
        /// The steps run in this order: Enabled is set false first, so no load starts while the
        /// object is being built; the Core position events are subscribed and later removed in
        /// Dispose; ThemeChanged creates the drawing resources before the first Draw.
        /// </summary>
        public ChartEventTradingRenderer(Chart chart) : base()
        {
            _chart = chart;

            // Goes through the setter, which does not reload when the value is false.
            Enabled = false;

            // Any position add or remove re-matches positions for all items, whatever symbol the
            // position belongs to.
            Core.Instance.PositionAdded += OnPositionAdded;
            Core.Instance.PositionRemoved += OnPositionRemoved;

            OrderQuantity = 1;

            ThemeChanged(true);
            Localize();
        }

        /// <summary>
        /// Matches each item's put and call to an open position on the chart's current account,
        /// then asks for a redraw. It is called from position events and at the end of LoadStrikes,
        /// so it can run on any thread, and its exceptions are logged, not rethrown.
        /// </summary>
        private void UpdatePositions()
        {
            try
            {
                var account = _chart.Model.Account;
                foreach (var item in _items)
                {
                    // FirstOrDefault keeps only one position per side for display, even when
                    // several positions match. ClosePosition closes every match.
                    item.PutPosition = Core.Instance.Positions.FirstOrDefault(p => p.Symbol == item.Put && p.Account == account);
                    item.CallPosition = Core.Instance.Positions.FirstOrDefault(p => p.Symbol == item.Call && p.Account == account);
                }

                _chart.RedrawBuffer();
            } catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }
        }

        /// <summary>
        /// Runs in this order: cancel the running load, create a new token, clear the items, and
        /// only then check the preconditions. The old items are therefore removed even when the new
        /// state turns out to be NotAvailable.
        /// </summary>
        private void ReloadStrikes() {

            // Cancelling before Reset means an older load that next takes _itemsLock sees its
            // token set and stops adding.
            _loadingCancellation?.Cancel();
            _loadingCancellation = new CancellationTokenSource();
            var token = _loadingCancellation.Token;

            Reset();

            // No load starts when the renderer is off, there is no chart or chart symbol, or the
            // symbol's state is Fake.
            if (!Enabled || _chart == null || _chart.Model.Symbol == null || _chart.Model.Symbol.State == BusinessObjectState.Fake)
            {
                StrikesAvailabilityState = ChartEventTradingRendererStrikesAvailabilityState.NotAvailable;
                return;
            }

            // Loading runs off the UI thread. The token captured above lets a newer reload stop
            // this one; a stale load adds nothing after the Reset above.
            Task.Factory.StartNew(() => LoadStrikes(token));
        }

        /// <summary>
        /// Runs on a thread-pool task. It requests the option series, picks the monthly one,
        /// requests its strikes, builds one item per strike price from high to low, subscribes each
        /// option to redraws, matches positions, and reports Available. Any exception is logged and
        /// reports NotAvailable. A cancelled run returns without changing the state.
        /// </summary>
        private void LoadStrikes(CancellationToken token)
        {
            try
            {
                // Set before the blocking requests, so listeners can show that loading is in
                // progress.
                StrikesAvailabilityState = ChartEventTradingRendererStrikesAvailabilityState.Loading;

                var symbol = _chart.Model.Symbol;

                var optionSeries = Core.Instance.GetOptionSeries(new GetOptionSeriesRequestParameters
                {
                    ConnectionId = symbol.ConnectionId,
                    UnderlierId = symbol.Id,
                    ExchangeId = symbol.Exchange.Id
                });

                // First cancellation check, right after the first blocking request.
                if (token.IsCancellationRequested)
                    return;

                // Only Monthly series are used. If several exist, the one with the greatest
                // ExpirationDate is chosen.
                var monthlySerie = optionSeries.Where(x => x.SerieType == OptionSerieType.Monthly).OrderByDescending(x=> x.ExpirationDate).FirstOrDefault();
                if (monthlySerie == null)
                {
                    StrikesAvailabilityState = ChartEventTradingRendererStrikesAvailabilityState.NotAvailable;
                    return;
                }

                var strikes = Core.Instance.GetStrikes(new GetStrikesRequestParameters
                {
                    ConnectionId = monthlySerie.ConnectionId,
                    ExpirationDate = monthlySerie.ExpirationDate,
                    UnderlierId = monthlySerie.UnderlierId,
                    SerieId = monthlySerie.Id
                });

                // A series with no strikes is reported as NotAvailable, and no items are built.
                if (!strikes.Any())
                {
                    StrikesAvailabilityState = ChartEventTradingRendererStrikesAvailabilityState.NotAvailable;
                    return;
                }

                // Strikes are keyed by price per option type. A duplicate price within one type
                // makes ToDictionary throw ArgumentException, which the catch below turns into
                // NotAvailable.
                var putStrikes = strikes.Where(x => x.OptionType == OptionType.Put).ToDictionary(k => k.StrikePrice, v => v);
                var callStrikes = strikes.Where(x => x.OptionType == OptionType.Call).ToDictionary(k => k.StrikePrice, v => v);

                // The union of put and call prices is sorted descending, so items run from the
                // highest strike down. For example, puts {100, 105} and calls {105, 110} give item
                // 110 with only a call, item 105 with both, and item 100 with only a put.
                foreach (var strikePrice in putStrikes.Keys.Union(callStrikes.Keys).OrderByDescending(x => x).ToArray())
                {
                    // TryGetValue leaves the variable null when that side has no strike at this
                    // price.
                    putStrikes.TryGetValue(strikePrice, out var putStrike);
                    callStrikes.TryGetValue(strikePrice, out var callStrike);

                    var zone = new ChartEventTradingRendererItem()
                    {
                        Price = strikePrice,
                        Put = putStrike,
                        Call = callStrike,
                    };

                    // Cancellation is checked under the lock that Reset takes, so a load superseded
                    // by a reload never subscribes or adds anything after that Reset.
                    lock (_itemsLock)
                    {
                        if (token.IsCancellationRequested)
                            return;

                        if (putStrike != null)
                        {
                            // Any new day bar, trade or quote on either option triggers a chart
                            // redraw. Reset removes exactly these three handlers.
                            putStrike.NewDayBar += OnSymbolUpdated;
                            putStrike.NewLast += OnSymbolUpdated;
                            putStrike.NewQuote += OnSymbolUpdated;
                        }
                        if (callStrike != null)
                        {
                            callStrike.NewDayBar += OnSymbolUpdated;
                            callStrike.NewLast += OnSymbolUpdated;
                            callStrike.NewQuote += OnSymbolUpdated;
                        }

                        // Yes buys the call and No buys the put. The close actions read
                        // _chart.Model.Account when they are clicked, not when the item is built.
                        zone.YesZone.ClickAction = () => Trade(callStrike);
                        zone.NoZone.ClickAction = () => Trade(putStrike);
                        zone.YesCloseZone.ClickAction = () => ClosePosition(callStrike, _chart.Model.Account);
                        zone.NoCloseZone.ClickAction = () => ClosePosition(putStrike, _chart.Model.Account);

                        // The list is replaced rather than changed, so readers on other threads
                        // keep a consistent snapshot.
                        _items = new List<ChartEventTradingRendererItem>(_items) { zone };
                    }

                    // Cancellation is checked after each add, so a superseded load stops early.
                    // Items added before the cancellation are removed by the Reset that follows it.
                    if (token.IsCancellationRequested)
                        return;
                }

                // Runs once after all items are added, so the positions are matched and the chart
                // is redrawn in a single pass.
                UpdatePositions();

                if (token.IsCancellationRequested)
                    return;

                // Reached only when every strike was added without cancellation.
                StrikesAvailabilityState = ChartEventTradingRendererStrikesAvailabilityState.Available;
            }
            catch (Exception e)
            {
                Core.Instance.Loggers.Log(e);

                StrikesAvailabilityState = ChartEventTradingRendererStrikesAvailabilityState.NotAvailable;
            }
        }

        /// <summary>
        /// Confirms position close
        /// </summary>
        /// <param name="symbol"></param>
        /// <param name="account"></param>
        private static void ClosePosition(Symbol symbol, Account account)
        {
            // Takes a snapshot of every position on this symbol and account at click time.
            // Positions opened after this point are not part of the confirmation.
            var positions = Core.Instance.Positions
                .Where(p => p.Symbol == symbol)
                .Where(p => p.Account == account)
                .ToArray();

            // With no matching position, no dialog is shown.
            if (!positions.Any())
                return;

            var message = $"Do you want to close your position in {symbol}?";
            Application.Instance.Notifications.ShowConfirmation(message, result =>
            {
                // After Yes, the close requests are sent from a background task, one per matched
                // position.
                Task.Factory.StartNew(() =>
                {
                    if (result == MessageBoxResult.Yes)
                    {
                        foreach (var position in positions)
                        {
                            // CloseQuantity equals the position's full Quantity, so each position
                            // is closed completely.
                            Core.Instance.ClosePosition(new ClosePositionRequestParameters { Position = position, CloseQuantity = position.Quantity, SendingSource = _("Trading Renderer") });
                        }
                    }
                });
            }, "Close position");
        }

        /// <summary>
        /// Submits MarketOrder for specified symbol and selected quantity
        /// </summary>
        /// <param name="symbol"></param>
        private void Trade(Symbol symbol)
        {
            // A strike without this side has nothing to buy.
            if (symbol == null)
                return;

            // Uses the first allowed order type with Market behaviour. If the symbol has none, the
            // click does nothing and shows no message.
            var marketOrderType = symbol.GetAlowedOrderTypes(OrderTypeUsage.Order).FirstOrDefault(x => x.Behavior == OrderTypeBehavior.Market);
            if (marketOrderType == null)
                return;

            // Checks run in the order minimum, maximum, then step, and the first failure shows an
            // error and stops. With MinLot 1, MaxLot 100 and LotStep 1, a quantity of 0.5 fails
            // the minimum, 150 fails the maximum, and 2.5 fails the step because 2.5 % 1 = 0.5.
            if (OrderQuantity < symbol.MinLot)
            {
                Application.Instance.Notifications.ShowError("Too small quantity is selected, try to increase order quantity");
                return;
            }
            if (OrderQuantity > symbol.MaxLot)
            {
                Application.Instance.Notifications.ShowError("Too large quantity is selected, try to decrease order quantity");
                return;
            }
            // Decimal modulo, so a step such as 0.1 accepts exact multiples like 0.3. A zero step
            // is rejected.
            if (symbol.LotStep == 0 || (decimal)OrderQuantity % (decimal)symbol.LotStep != 0)
            {
                Application.Instance.Notifications.ShowError($"Incorrect order quantity is selected, typically quantity step is {symbol.LotStep}");
                return;
            }

            // Every order is a Buy: Yes buys the call and No buys the put. The account is the
            // option symbol's default account, and the time in force is the first one the order
            // type allows.
            var parameters = new PlaceOrderRequestParameters
            {
                Account = symbol.GetDefaultAccount(),
                Symbol = symbol,
                OrderTypeId = marketOrderType.Id,
                Quantity = OrderQuantity,
                Side = Side.Buy,
                TimeInForce = marketOrderType.AllowedTifs.First(),
                SendingSource = _("Trading renderer")
            };
            // Validation by the order type runs after the local quantity checks, and its failure
            // reason is shown as it is.
            var validationResult = marketOrderType.ValidateOrderRequestParameters(parameters);

            if (validationResult.State == ValidateState.Fail)
            {
                Application.Instance.Notifications.ShowError(validationResult.Reason);
                return;
            }

            // The confirmation text follows the application's "Display quantity in lots" setting.
            var message = marketOrderType?.GetConfirmMessage(parameters, new FormatSettings { DisplayQuantityInLots = (bool)Application.Instance.Settings.GetSettingValue("Display quantity in lots") });

            // The order is placed only after the user answers Yes, on a background task.
            Application.Instance.Notifications.ShowConfirmation(
                message,
                result =>
                {
                    if (result == MessageBoxResult.Yes)
                    {
                        Task.Factory.StartNew(() => Core.Instance.PlaceOrder(parameters));
                    }
                }, "Place order");
        }

        #region WriteBuffer

        /// <summary>
        /// Removes the Core position handlers and, through Reset, every option quote handler added
        /// by LoadStrikes.
        /// </summary>
        public override void Dispose()
        {
            Core.Instance.PositionAdded -= OnPositionAdded;
            Core.Instance.PositionRemoved -= OnPositionRemoved;

            Reset();

            base.Dispose();
        }

        /// <summary>
        /// Under _itemsLock, removes the three handlers from each item's put and call, skipping a
        /// missing side, and then stores a new empty list. Code still holding the old list keeps
        /// using it until it finishes.
        /// </summary>
        private void Reset()
        {
            lock (_itemsLock)
            {
                foreach (var item in _items)
                {
                    if (item.Put != null)
                    {
                        item.Put.NewDayBar -= OnSymbolUpdated;
                        item.Put.NewLast -= OnSymbolUpdated;
                        item.Put.NewQuote -= OnSymbolUpdated;
                    }
                    if (item.Call != null)
                    {
                        item.Call.NewDayBar -= OnSymbolUpdated;
                        item.Call.NewLast -= OnSymbolUpdated;
                        item.Call.NewQuote -= OnSymbolUpdated;
                    }
                }
                _items = new List<ChartEventTradingRendererItem>();
            }
        }
        /// <summary>
        /// Only asks for a redraw. Quote values are read from the Symbol objects when Draw runs.
        /// </summary>
        private void OnSymbolUpdated(Symbol symbol, MessageQuote message)
        {
            _chart?.RedrawBuffer();
        }
        /// <summary>
        /// Either position event re-matches positions for all items.
        /// </summary>
        private void OnPositionRemoved(Position position)
        {
            UpdatePositions();
        }
        private void OnPositionAdded(Position position)
        {
            UpdatePositions();
        }

        #endregion

        #region Drawing

        /// <summary>
        /// Draws graphical content
        /// </summary>
        public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
            // When hidden or disabled, nothing is drawn, but the items and their rectangles are
            // kept.
            if (!Visible || !Enabled)
                return;

            base.Draw(gr, window, windowsContainer, advParams);

            try
            {
                //Always show for main window
                window = _chart.MainWindow;

                // Layout always uses the main window's client area, whichever window was passed
                // in.
                var rc = window.ClientRectangle;

                // clipY1 is the reference bottom for price-to-pixel conversion. clipX1 places the
                // button column 20 pixels inside the right edge.
                var clipY1 = rc.Bottom;
                var clipX1 = rc.Right - 20;

                // The smoothing mode and clip are saved here and restored after the loop, so the
                // caller's settings come back.
                var mode = gr.SmoothingMode;
                var clip = gr.ClipBounds;

                gr.SetClip(rc);

                // One snapshot for the whole pass: a reload replaces the list meanwhile.
                var items = _items;
                // Iterates the snapshot taken above, not the field, so a concurrent reload cannot
                // change the list during this pass.
                for (int i = 0; i < items.Count; i++)
                {
                    var item = items[i];

                    // Half-size of the square strike button: 8 gives a 16×16 button centred on the
                    // strike's screen Y.
                    int buttonSize = 8;

                    // Converts the strike price to a screen Y position in the main window.
                    var chartScreenY = (int)Math.Round(window.PointsConverter.GetScreenYFast(item.Price, clipY1));
                    // Strikes up to 120 pixels above the top are still drawn, because an expanded
                    // popup hangs down by up to 120 pixels from the button's top. Strikes more
                    // than 10 pixels below the bottom are skipped.
                    if (chartScreenY >= rc.Top - 120 && chartScreenY <= rc.Bottom + 10)
                    {
                        // For example, a strike mapped to y = 300 gets the button rectangle
                        // (rc.Right − 20, 292, 16, 16).
                        var itemScreenY = chartScreenY - buttonSize;

                        item.Rectangle.X = clipX1;
                        item.Rectangle.Y = itemScreenY;
                        item.Rectangle.Width = buttonSize * 2;
                        item.Rectangle.Height = buttonSize * 2;

                        // The border uses the warning colour when HasBids is true for the item,
                        // and the full-strength variant when the item is hovered or expanded.
                        var borderColor = item.HasBids ? _bidsBorderColor : _borderColor;

                        if (item == _hoveredItem || !item.Collapsed)
                        {
                            borderColor = item.HasBids ? _bidsBorderHoverColor : _borderHoverColor;
                        }

                        // An open position on either side adds a fourth row to the popup and makes
                        // it 120 pixels tall instead of 90.
                        var isPositionOpened = item.CallPosition != null || item.PutPosition != null;

                        // collapssed button
                        if (item.Collapsed)
                        {
                            // A collapsed item shows only its small button.
                            gr.DrawZone(item.Rectangle, 10, $"{currentstrikes_gridtitle}...", _secondaryBackBrush, borderColor, textStringFormat: Utils.StringFormatCenterCenter, fontOverride: Resources.Fonts.ChartIconsFont12);

                            // The hover label is drawn right-aligned, 5 pixels left of the button.
                            if (item == _hoveredItem)
                            {
                                if (item.HasBids)
                                {
                                    if (item.PutPosition != null && item.CallPosition != null)
                                    {
                                        //both put and call symb
                                        var callPnL = item.CallPosition.NetPnL ?? item.CallPosition.GrossPnL;
                                        // PnL prefers NetPnL and falls back to GrossPnL. When both
                                        // are null, that line is skipped.
                                        if (callPnL != null)
                                            gr.DrawString($"{item.CallPosition.Quantity}ct | {callPnL.FormatValue()} | K: {_chart.Model.Symbol.FormatPrice(item.Price)}", _font, _buyTextBrush, item.Rectangle.Left - 5, itemScreenY, Utils.StringFormatFarCenter);

                                        var putPnL = item.PutPosition.NetPnL ?? item.PutPosition.GrossPnL;
                                        if (putPnL != null)
                                            gr.DrawString($"{item.PutPosition.Quantity}ct | {putPnL.FormatValue()} | K: {_chart.Model.Symbol.FormatPrice(item.Price)}", _font, _sellTextBrush, item.Rectangle.Left - 5, chartScreenY + buttonSize, Utils.StringFormatFarCenter);
                                    }
                                    else if (item.PutPosition != null)
                                    {
                                        var putPnL = item.PutPosition.NetPnL ?? item.PutPosition.GrossPnL;
                                        if (putPnL != null)
                                            gr.DrawString($"{item.PutPosition.Quantity}ct | {putPnL.FormatValue()} | K: {_chart.Model.Symbol.FormatPrice(item.Price)}", _font, _sellTextBrush, item.Rectangle.Left - 5, chartScreenY, Utils.StringFormatFarCenter);
                                    }
                                    //call pos
                                    else if (item.CallPosition != null)
                                    {
                                        var callPnL = item.CallPosition.NetPnL ?? item.CallPosition.GrossPnL;
                                        if (callPnL != null)
                                            gr.DrawString($"{item.CallPosition.Quantity}ct | {callPnL.FormatValue()} | K: {_chart.Model.Symbol.FormatPrice(item.Price)}", _font, _buyTextBrush, item.Rectangle.Left - 5, chartScreenY, Utils.StringFormatFarCenter);
                                    }   
                                }
                                else
                                    gr.DrawString($"{currentstrikes_buttontitle}" + _chart.Model.Symbol.FormatPrice(item.Price), _font, _secondaryTextBrush, item.Rectangle.Left - 5, chartScreenY, Utils.StringFormatFarCenter);
                            }
                        }
                        else
                        {
                            // Expanded popup layout: 300 pixels wide, split into two 150-pixel
                            // columns, with 30-pixel rows and a 75-pixel base width for the quote
                            // boxes.
                            int yesZoneWidth = 150;
                            int yesQuoteWidth = 75;

                            int zoneHeight = 30;

                            //show/hide expanded view button
                            gr.DrawZone(item.Rectangle, 10, $"{currentstrikes_gridtitle}...", _secondaryBackBrush, borderColor, textStringFormat: Utils.StringFormatCenterCenter, fontOverride: Resources.Fonts.ChartIconsFont12);

                            // The popup's right edge sits 25 pixels inside the window, 5 pixels
                            // left of the button column, and its top lines up with the button's
                            // top. Its height is three rows, or four when a position is open.
                            item.generalZone.Rectangle.X = rc.Right - 300 - 25;
                            item.generalZone.Rectangle.Y = itemScreenY;
                            item.generalZone.Rectangle.Width = 300;
                            item.generalZone.Rectangle.Height = isPositionOpened ? 120 : 90;

                            gr.DrawZone(item.generalZone.Rectangle, 5, string.Empty, _primaryBackBrush, Color.Yellow, _primaryBackPen, false, Utils.StringFormatCenterCenter, _font);

                            item.HeaderZone.Rectangle.X = item.generalZone.Rectangle.X;
                            item.HeaderZone.Rectangle.Y = item.generalZone.Rectangle.Y;
                            item.HeaderZone.Rectangle.Width = item.generalZone.Rectangle.Width;
                            item.HeaderZone.Rectangle.Height = zoneHeight;

                            // The header fills the first row, inset by 4 pixels on each side
                            // horizontally and 1 pixel vertically.
                            item.HeaderZone.Rectangle.Inflate(-4, -1);
                            gr.DrawString($"{_chart.Model.Symbol.Name} {currentstrikes_gridheader} {_chart.Model.Symbol.FormatPrice(item.Price)}", new Font($"{GeneralSansRegular}", 14, FontStyle.Bold, GraphicsUnit.Pixel), _primaryTextBrush, item.HeaderZone.Rectangle, Utils.StringFormatCenterCenter);

                            item.RisksZone.Rectangle.X = item.generalZone.Rectangle.X;
                            // The risk line fills the second row, 30 pixels below the popup top.
                            item.RisksZone.Rectangle.Y = item.generalZone.Rectangle.Y + zoneHeight;
                            item.RisksZone.Rectangle.Width = item.generalZone.Rectangle.Width;
                            item.RisksZone.Rectangle.Height = zoneHeight;
                            item.RisksZone.Rectangle.Inflate(-1, 0);
                            gr.FillRectangle(_secondaryBackBrush, item.RisksZone.Rectangle);

                            string breakEvenTitle;
                            // Uses the call's ask when there is a call and its ask is a number.
                            // For example, an ask of 0.5 gives 20 / 0.5 = 40, shown as "40.00".
                            // Otherwise the missing-data text is shown.
                            if (item.Call != null && !Double.IsNaN(item.Call.Ask))
                                breakEvenTitle = $"{currentstrikes_facedown_lossiftimprice_title}" + (20d / item.Call.Ask).ToString(@"f2"); 
                            else
                                breakEvenTitle = $"{currentstrikes_facedown_lossiftimprice_title}" + _(0.ToString(), null, currentstrikes_facedown_data_missed); 

                            // The result of CalculateTicks from the chart symbol's last price to
                            // the strike is shown with its sign flipped.
                            gr.DrawString($"{breakEvenTitle} {currentstrikes_facedown_each}{-1 * _chart.Model.Symbol.CalculateTicks(_chart.Model.Symbol.Last, item.Price)}{currentstrikes_facedown_points}", _font, _primaryTextBrush, item.RisksZone.Rectangle, Utils.StringFormatCenterCenter);


                            // YES button
                            item.YesZone.Rectangle.X = item.generalZone.Rectangle.X;
                            // The buy buttons sit in the third row, 60 pixels below the top. Yes
                            // fills the left 150-pixel column, inset by 5 pixels, so with the
                            // popup at (X, Y) it becomes (X + 5, Y + 65, 140, 20).
                            item.YesZone.Rectangle.Y = item.generalZone.Rectangle.Y + 2 * zoneHeight;

                            item.YesZone.Rectangle.Width = yesZoneWidth;
                            item.YesZone.Rectangle.Height = zoneHeight;

                            item.YesZone.Rectangle.Inflate(-5, -5);
                            // The hover brush and pen are used when ProcessMouseMove's hit test
                            // has made YesZone the current hovered zone.
                            gr.DrawZone(item.YesZone.Rectangle, 4, string.Empty, item.CurrentHoveredZone == item.YesZone ? _buyHoverBrush : _buyBrush, Color.Yellow, item.CurrentHoveredZone == item.YesZone ? _buyHoverPen : _buyPen, false, Utils.StringFormatCenterCenter, _font);

                            var yesButtonResizeText = item.YesZone.Rectangle;
                            // The label takes the left 55 pixels of the Yes button.
                            yesButtonResizeText.Width = yesQuoteWidth - 20;
                            gr.DrawString($"{currentstrikes_bullbutton}", _font, _secondaryBackBrush, yesButtonResizeText, Utils.StringFormatCenterCenter);

                            // Yes quote zone
                            item.YesQuoteZone.Rectangle = item.YesZone.Rectangle;
                            // The quote box is 85 pixels wide and right-aligned inside the Yes
                            // button, one pixel lower at the top. For a Yes button at (X + 5, Y +
                            // 65, 140, 20) it becomes (X + 60, Y + 66, 85, 19).
                            var yesQuoteRealWidth = yesQuoteWidth + 10;
                            item.YesQuoteZone.Rectangle.X = item.YesQuoteZone.Rectangle.Right - yesQuoteRealWidth;
                            item.YesQuoteZone.Rectangle.Width = yesQuoteRealWidth;
                            item.YesQuoteZone.Rectangle.Y = item.YesQuoteZone.Rectangle.Y + 1;
                            item.YesQuoteZone.Rectangle.Height = item.YesQuoteZone.Rectangle.Height - 1;
                            gr.FillRectangle(_secondaryBackBrush, item.YesQuoteZone.Rectangle);

                            string yesQuoteTitle;
                            // A missing call or a NaN ask shows the missing-data text. Otherwise
                            // the ask is shown over the option's quoting currency, falling back to
                            // the underlier's currency.
                            if (item.Call == null || Double.IsNaN(item.Call.Ask))
                            {
                                yesQuoteTitle = _(0.ToString(), null, currentstrikes_facedown_data_missed);
                            }
                            else
                            {
                                yesQuoteTitle = item.Call.FormatPrice(item.Call.Ask) + "\n" + (item.Call.QuotingCurrency ?? item.Call.Underlier.QuotingCurrency).Name;
                            }

                            gr.DrawString(yesQuoteTitle, _font, _buyBrush, item.YesQuoteZone.Rectangle, Utils.StringFormatCenterCenter);

                            // NO button
                            item.NoZone.Rectangle.X = item.generalZone.Rectangle.X + yesZoneWidth;
                            // No mirrors Yes in the right column of the same row, 150 pixels to
                            // the right.
                            item.NoZone.Rectangle.Y = item.generalZone.Rectangle.Y + 2 * zoneHeight;

                            item.NoZone.Rectangle.Width = yesZoneWidth;
                            item.NoZone.Rectangle.Height = zoneHeight;

                            item.NoZone.Rectangle.Inflate(-5, -5);
                            gr.DrawZone(item.NoZone.Rectangle, 4, string.Empty, item.CurrentHoveredZone == item.NoZone ? _sellHoverBrush : _sellBrush, Color.Yellow, item.CurrentHoveredZone == item.NoZone ? _sellHoverPen : _sellPen, false, Utils.StringFormatCenterCenter, _font);

                            var NoButtonResizeText = item.NoZone.Rectangle;
                            // The label is right-aligned and mirrors Yes: it starts 55 pixels
                            // before the button's right edge and is 55 pixels wide.
                            NoButtonResizeText.X = NoButtonResizeText.Right - yesQuoteWidth + 20;
                            NoButtonResizeText.Width = yesQuoteWidth - 20;
                            gr.DrawString($"{currentstrikes_bearbutton}", _font, _secondaryBackBrush, NoButtonResizeText, Utils.StringFormatCenterCenter);

                            // NO quote zone
                            item.NoQuoteZone.Rectangle = item.NoZone.Rectangle;
                            // The quote box sits at the left end of the No button, 1 pixel in from
                            // its edge and 85 pixels wide.
                            item.NoQuoteZone.Rectangle.X = item.NoQuoteZone.Rectangle.X + 1;
                            item.NoQuoteZone.Rectangle.Width = yesQuoteRealWidth;
                            item.NoQuoteZone.Rectangle.Y = item.NoQuoteZone.Rectangle.Y + 1;
                            item.NoQuoteZone.Rectangle.Height = item.NoQuoteZone.Rectangle.Height - 1;
                            gr.FillRectangle(_secondaryBackBrush, item.NoQuoteZone.Rectangle);

                            string noQuoteTitle;
                            if (item.Put == null || Double.IsNaN(item.Put.Ask))
                            {
                                noQuoteTitle = _(0.ToString(), null, currentstrikes_facedown_data_missed);
                            }
                            else
                            {
                                noQuoteTitle = item.Put.FormatPrice(item.Put.Ask) + "\n" + (item.Put.QuotingCurrency ?? item.Put.Underlier.QuotingCurrency).Name;
                            }
                            gr.DrawString(noQuoteTitle, _font, _sellBrush, item.NoQuoteZone.Rectangle, Utils.StringFormatCenterCenter);

                            // The fourth row exists only when at least one side has an open
                            // position. A side without a position gets an empty box the width of
                            // its column.
                            if (isPositionOpened)
                            {
                                if (item.CallPosition == null)
                                {
                                    item.YesQntZone.Rectangle.X = item.generalZone.Rectangle.X;
                                    item.YesQntZone.Rectangle.Y = item.generalZone.Rectangle.Y + 3 * zoneHeight;

                                    item.YesQntZone.Rectangle.Width = yesZoneWidth;
                                    item.YesQntZone.Rectangle.Height = zoneHeight;

                                    item.YesQntZone.Rectangle.Inflate(-4, -4);
                                    gr.DrawZone(item.YesQntZone.Rectangle, 4, string.Empty, _secondaryBackBrush, Color.Yellow, _secondaryBackPen, false, Utils.StringFormatCenterCenter, _font);
                                }
                                else
                                {
                                    // Hovering the close button highlights both the quantity box
                                    // border and the close button border in the side's colour.
                                    var isHovered = item.CurrentHoveredZone == item.YesCloseZone;

                                    item.YesQntZone.Rectangle.X = item.generalZone.Rectangle.X;
                                    item.YesQntZone.Rectangle.Y = item.generalZone.Rectangle.Y + 3 * zoneHeight;

                                    // Worked layout: a 62-pixel box inset by 4 becomes 54 wide,
                                    // then text inset by 4 more becomes 46 wide starting 8 pixels
                                    // in, so its right edge is 54 pixels from the popup's left
                                    // edge.
                                    item.YesQntZone.Rectangle.Width = yesQuoteWidth - 13;
                                    item.YesQntZone.Rectangle.Height = zoneHeight;

                                    item.YesQntZone.Rectangle.Inflate(-4, -4);
                                    gr.DrawZone(item.YesQntZone.Rectangle, 4, string.Empty, _secondaryBackBrush, Color.Yellow, isHovered ? _buyPen : _secondaryBackPen, false, Utils.StringFormatCenterCenter, _font);
                                    item.YesQntZone.Rectangle.Inflate(-4, 0);
                                    gr.DrawString($"{item.CallPosition.Quantity}", _font, _buyBrush, item.YesQntZone.Rectangle, Utils.StringFormatNearCenter);

                                    // The 20×20 close button starts 18 pixels before the inner
                                    // quantity rectangle's right edge, 36 pixels from the popup's
                                    // left edge in the example above, so it overlaps the right end
                                    // of the quantity box. It sits 4 pixels below the top of the
                                    // fourth row.
                                    item.YesCloseZone.Rectangle.X = item.YesQntZone.Rectangle.Right - 20 + 2;
                                    item.YesCloseZone.Rectangle.Y = item.generalZone.Rectangle.Y + 3 * zoneHeight + 4; //20 is close button size
                                    item.YesCloseZone.Rectangle.Width = 20;
                                    item.YesCloseZone.Rectangle.Height = 20;
                                    gr.DrawZone(item.YesCloseZone.Rectangle, 4, "r", _secondaryBackBrush, isHovered ? _buyBrush.Color : _borderColor, textStringFormat: Utils.StringFormatCenterCenter, fontOverride: Resources.Fonts.ChartIconsFont12);

                                    // The call PnL box starts 60 pixels into the popup and is 90
                                    // pixels wide before the 4-pixel inset.
                                    item.YesPnLZone.Rectangle.X = item.generalZone.Rectangle.X + yesQuoteWidth - 15;
                                    item.YesPnLZone.Rectangle.Y = item.generalZone.Rectangle.Y + 3 * zoneHeight;

                                    item.YesPnLZone.Rectangle.Width = yesQuoteWidth + 15;
                                    item.YesPnLZone.Rectangle.Height = zoneHeight;

                                    item.YesPnLZone.Rectangle.Inflate(-4, -4);
                                    gr.DrawZone(item.YesPnLZone.Rectangle, 4, string.Empty, _secondaryBackBrush, Color.Yellow, _secondaryBackPen, false, Utils.StringFormatCenterCenter, _font);
                                    item.YesQntZone.Rectangle.Inflate(-2, 0);
                                    // NetPnL is used when present, otherwise GrossPnL. When both
                                    // are null, the box stays empty.
                                    var yesPnL = item.CallPosition.NetPnL ?? item.CallPosition.GrossPnL;
                                    if (yesPnL != null)
                                    {
                                        // A null formatted value is shown as "-".
                                        gr.DrawString(yesPnL.Format() ?? "-", _font, _buyBrush, item.YesPnLZone.Rectangle, Utils.StringFormatCenterCenter);
                                    }
                                }

                                if (item.PutPosition == null)
                                {
                                    item.NoQntZone.Rectangle.X = item.generalZone.Rectangle.X + yesZoneWidth;
                                    item.NoQntZone.Rectangle.Y = item.generalZone.Rectangle.Y + 3 * zoneHeight;

                                    item.NoQntZone.Rectangle.Width = yesZoneWidth;
                                    item.NoQntZone.Rectangle.Height = zoneHeight;

                                    item.NoQntZone.Rectangle.Inflate(-4, -4);
                                    gr.DrawZone(item.NoQntZone.Rectangle, 4, string.Empty, _secondaryBackBrush, Color.Yellow, _secondaryBackPen, false, Utils.StringFormatCenterCenter, _font);
                                }
                                else
                                {
                                    var isHovered = item.CurrentHoveredZone == item.NoCloseZone;

                                    item.NoQntZone.Rectangle.X = item.generalZone.Rectangle.X + yesZoneWidth;
                                    item.NoQntZone.Rectangle.Y = item.generalZone.Rectangle.Y + 3 * zoneHeight;

                                    item.NoQntZone.Rectangle.Width = yesQuoteWidth - 13;
                                    item.NoQntZone.Rectangle.Height = zoneHeight;

                                    item.NoQntZone.Rectangle.Inflate(-4, -4);
                                    gr.DrawZone(item.NoQntZone.Rectangle, 4, string.Empty, _secondaryBackBrush, Color.Yellow, isHovered ? _sellPen : _secondaryBackPen, false, Utils.StringFormatCenterCenter, _font);
                                    item.NoQntZone.Rectangle.Inflate(-4, 0);
                                    gr.DrawString($"{item.PutPosition.Quantity}", _font, _sellBrush, item.NoQntZone.Rectangle, Utils.StringFormatNearCenter);

                                    item.NoCloseZone.Rectangle.X = item.NoQntZone.Rectangle.Right - 20 + 2;
                                    item.NoCloseZone.Rectangle.Y = item.generalZone.Rectangle.Y + 3 * zoneHeight + 4; //20 is close button size
                                    item.NoCloseZone.Rectangle.Width = 20;
                                    item.NoCloseZone.Rectangle.Height = 20;
                                    gr.DrawZone(item.NoCloseZone.Rectangle, 4, "r", _secondaryBackBrush, isHovered ? _sellBrush.Color : _borderColor, textStringFormat: Utils.StringFormatCenterCenter, fontOverride: Resources.Fonts.ChartIconsFont12);

                                    // The put PnL box is right-aligned: it starts 90 pixels before
                                    // the popup's right edge and is 90 pixels wide before the
                                    // inset.
                                    item.NoPnLZone.Rectangle.X = item.generalZone.Rectangle.Right - yesQuoteWidth - 15;
                                    item.NoPnLZone.Rectangle.Y = item.generalZone.Rectangle.Y + 3 * zoneHeight;

                                    item.NoPnLZone.Rectangle.Width = yesQuoteWidth + 15;
                                    item.NoPnLZone.Rectangle.Height = zoneHeight;

                                    item.NoPnLZone.Rectangle.Inflate(-4, -4);
                                    gr.DrawZone(item.NoPnLZone.Rectangle, 4, string.Empty, _secondaryBackBrush, Color.Yellow, _secondaryBackPen, false, Utils.StringFormatCenterCenter, _font);
                                    item.YesQntZone.Rectangle.Inflate(-4, 0);
                                    var noPnL = item.PutPosition.NetPnL ?? item.PutPosition.GrossPnL;
                                    if (noPnL != null)
                                    {
                                        gr.DrawString(noPnL.Format() ?? "-", _font, _sellBrush, item.NoPnLZone.Rectangle, Utils.StringFormatCenterCenter);
                                    }
                                }
                            }
                        }
                    }
                }
                // Restores the caller's smoothing mode and clip saved before the loop.
                gr.SmoothingMode = mode;
                gr.SetClip(clip);
            }
            catch (Exception ex)
            {
                // An exception is logged and ends this pass, so the remaining items are not drawn
                // until the next Draw.
                Core.Instance.Loggers.Log(ex);
            }
        }       

        #endregion

        #region Colors

        /// <summary>
        /// Rebuilds all colours, brushes, pens and fonts from the current theme. The constructor
        /// calls it, and so does each theme change, so drawing always uses the latest theme.
        /// </summary>
        public override void ThemeChanged(bool applyToTable)
        {
            base.ThemeChanged(applyToTable);

            // Alpha 127 of 255 gives a half-transparent border for items that are neither hovered
            // nor expanded.
            _borderColor = System.Drawing.Color.FromArgb(127, ThemeManager.Instance.CurrentTheme.PrimaryTextColor);
            _borderHoverColor = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;

            _bidsBorderColor = System.Drawing.Color.FromArgb(127, ThemeManager.Instance.CurrentTheme.WarningColor);
            _bidsBorderHoverColor = ThemeManager.Instance.CurrentTheme.WarningColor;

            _secondaryTextBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryTextColor);
            _buyTextBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.BuyColor);
            _sellTextBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SellColor);
            _primaryBackBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryBackColor);
            _primaryBackPen = new Pen(ThemeManager.Instance.CurrentTheme.PrimaryBackColor);
            _secondaryBackBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
            _secondaryBackPen = new Pen(ThemeManager.Instance.CurrentTheme.SecondaryBackColor);

            _primaryTextBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryTextColor);
            _buyBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.BuyColor);
            _sellBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SellColor);
            _buyPen = new Pen(ThemeManager.Instance.CurrentTheme.BuyColor);
            _sellPen = new Pen(ThemeManager.Instance.CurrentTheme.SellColor);

            _buyHoverBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.BuyColorHover);
            _sellHoverBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SellColorHover);
            _buyHoverPen = new Pen(ThemeManager.Instance.CurrentTheme.BuyColorHover);
            _sellHoverPen = new Pen(ThemeManager.Instance.CurrentTheme.SellColorHover);

            // Both fonts use the theme's GeneralSansRegular family with sizes in pixels.
            _headerFont = new Font($"{GeneralSansRegular}", 14, FontStyle.Bold, GraphicsUnit.Pixel);
            _font = new Font($"{GeneralSansRegular}", 11, FontStyle.Regular, GraphicsUnit.Pixel);
        }

        #endregion

        #region Mouse Interaction

        /// <summary>
        /// Processes mouse click on chart window
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public override bool ProcessMouseClick(ChartMouseNativeEventArgs e)
        {
            // Only left clicks on a visible, enabled renderer are handled. The method always ends
            // by returning the base handler's result.
            if (e.Button != NativeMouseButtons.Left || !Visible || !Enabled)
                return base.ProcessMouseClick(e);

            // Clicks keep at most one item expanded, so the first item that is not collapsed is
            // the open popup.
            var collapsedButtonZone = _items.FirstOrDefault(x => !x.Collapsed);
            if (collapsedButtonZone != null && collapsedButtonZone.generalZone.Rectangle.Contains(e.Location))
            {
                // Runs the action of the zone that ProcessMouseMove last marked as hovered,
                // without a new hit test. A zone with no ClickAction does nothing.
                collapsedButtonZone.CurrentHoveredZone?.ClickAction?.Invoke();
                return base.ProcessMouseClick(e);
            }

            // A click on a strike button collapses every other item and toggles this one, opening
            // or closing its popup.
            if (_hoveredItem != null)
            {
                _items.Where(IsNotHovered).ToList().ForEach(c => c.Collapsed = true);
                _hoveredItem.Collapsed = !_hoveredItem.Collapsed;
            }

            return base.ProcessMouseClick(e);
        }

        /// <summary>
        /// Returns true without calling the base handler when the press lands on the open popup or
        /// on a strike button. Otherwise the press is passed to the base handler.
        /// </summary>
        public override bool ProcessMouseDown(ChartMouseNativeEventArgs e)
        {
            if (e.Button != NativeMouseButtons.Left || !Visible || !Enabled)
                return base.ProcessMouseDown(e);

            var collapsedButtonZone = _items.FirstOrDefault(x => !x.Collapsed);
            if (collapsedButtonZone != null && collapsedButtonZone.generalZone.Rectangle.Contains(e.Location))
            {
                return true;
            }

            //check others zones
            if (_hoveredItem != null)
            {
                return true;
            }

            return base.ProcessMouseDown(e);
        }

        /// <summary>
        /// Records the cursor position and finds the strike button under it. When the cursor is
        /// inside the open popup, only that popup's hovered zone is updated, and _hoveredItem is
        /// left as it was. NeedRedraw is set only when the hovered zone or hovered item actually
        /// changes.
        /// </summary>
        public override bool ProcessMouseMove(ChartMouseNativeEventArgs e)
        {
            if (!Visible || !Enabled)
            {
                _mouseLocation = Point.Empty;
                return base.ProcessMouseMove(e);
            }

            _mouseLocation = e.Location;

            var newHoveredZone = FindItem(e.Location);

            var hoveredZone = _items.FirstOrDefault(x => !x.Collapsed);
            if (hoveredZone != null && hoveredZone.generalZone.Rectangle.Contains(e.Location))
            {
                var newHoveredRectZone = hoveredZone.HitTest(e.Location);
                if (newHoveredRectZone != hoveredZone.CurrentHoveredZone)
                {
                    hoveredZone.CurrentHoveredZone = newHoveredRectZone;
                    e.NeedRedraw = true;
                }
            }
            else if (newHoveredZone != _hoveredItem)
            {
                _hoveredItem = newHoveredZone;
                e.NeedRedraw = true;
            }

            // While a strike button's item is hovered, its hovered zone is recomputed on every
            // move and the move is reported as handled.
            if (_hoveredItem != null)
            {
                _hoveredItem.CurrentHoveredZone = _hoveredItem.HitTest(e.Location);
                return true;
            }

            return base.ProcessMouseMove(e);
        }

        /// <summary>
        /// Searches visible price label item that is located under mouse cursor.
        /// </summary>
        private ChartEventTradingRendererItem FindItem(Point location)
        {
            // Checks items in list order, from the highest strike down, so where buttons overlap
            // the higher strike wins. Returns null when no button contains the point.
            foreach (var item in _items)
            {
                if (item.Rectangle.Contains(location))
                    return item;
            }
            return null;
        }

        /// <summary>
        /// Returns true for item whose button or popup is under mouse cursor.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private bool IsUnderCursor(ChartEventTradingRendererItem item)
        {
            // Uses the rectangles from the most recent Draw: the small button and the popup area.
            return item.Rectangle.Contains(_mouseLocation) || item.generalZone.Rectangle.Contains(_mouseLocation);
        }

        /// <summary>
        /// Returns true for item that is not the hovered one.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private bool IsNotHovered(ChartEventTradingRendererItem item)
        {
            // Compares references, so only the exact hovered instance is excluded.
            return item != _hoveredItem;
        }

        #endregion
    }
}
