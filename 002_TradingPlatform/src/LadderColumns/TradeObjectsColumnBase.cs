/*
 * Shows a ladder column's orders, with their stop-loss and take-profit levels, as trade objects on
 * price rows, and lets the user hover, click and drag them. Core order events and LoadOrders feed
 * AddOrder and RemoveOrder. These keep three maps in step: objects by tick-rounded price, where
 * objects sharing a price are merged; objects by id; and prices by id. PlaceTradeObject and
 * RemoveTradeObject change the maps under a lock on the price map. A left press records its price,
 * and a move to another row starts a drag that lifts the object and its children off the map;
 * later moves and auto-scroll update their dragged prices until mouse-up, mouse-leave or Escape
 * ends the drag. TickAsync periodically totals the remaining quantity of the column's supported
 * orders.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Collections.Concurrent;
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.LadderView;
using TradingPlatform.PresentationLayer.Renderers.Scalper;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;
using TradingPlatform.PresentationLayer.Plugins.Model.Columns;

namespace LadderColumns
{
    abstract class TradeObjectsColumnBase : ScalperColumnBase, IShowInSpread, ITradeObjectsOwner
    {
        private const int ScrollMarginTicks = 2;

        /// <summary>
        /// Second column that shares this column's orders. When set, AddOrder places stop-loss and
        /// take-profit objects there instead of here, and RemoveTradingObject also looks there for
        /// children. Each drag step moves dragged children in both columns. Dispose clears it.
        /// </summary>
        public TradeObjectsColumnBase LinkedColumn;


        /// <summary>
        /// Price row under the last left press, or NaN when no press is active. A non-NaN value
        /// lets a move start a drag and keeps hover from being dropped while the button is held.
        /// StartDrag overwrites it with the hovered row's price.
        /// </summary>
        private double mouseDownPrice;
        /// <summary>
        /// Last pointer position inside the column. OnScrolled reads it to find the row under a
        /// still pointer while the ladder auto-scrolls.
        /// </summary>
        private Point lastMouseLocation;

        /// <summary>
        /// Object currently flagged IsHover, and the price row it was found on. hoveredPrice is
        /// used to rebuild that row's rectangle for hit tests and as the starting price of a drag.
        /// </summary>
        private TradeObject hoveredObject;
        private double hoveredPrice;
        /// <summary>
        /// Row price under the pointer, or NaN outside the column. PlaceTradeObject and
        /// RemoveTradeObject compare it with the row they change, so hover can move onto a newly
        /// merged or remaining object.
        /// </summary>
        private double mousePrice;

        /// <summary>
        /// Object being dragged, or null when no drag runs. It is usually taken out of
        /// tradeObjectsByPrice for the drag and drawn at its CurrentDraggedPrice instead.
        /// </summary>
        private TradeObject draggedObject;

        private readonly IGetOrderParameters orderParameters;
        private readonly TradeObjectEditor editor;
        private readonly DOMDataModelBase dataModel;
        /// <summary>
        /// One entry per occupied price row, keyed by the price after RoundPriceToTickSize, so Draw
        /// and clicks can find it with the exact price a row index maps to. A value may be a merged
        /// object that stands for several trade objects. The dictionary is also the lock object for
        /// map changes.
        /// </summary>
        protected readonly ConcurrentDictionary<double, TradeObject> tradeObjectsByPrice;
        /// <summary>
        /// Holds only objects with a non-empty Id. pricesById gives the rounded price each such
        /// object sits on, and removals fall back to it when the caller's price does not match.
        /// </summary>
        private readonly ConcurrentDictionary<string, TradeObject> tradeObjectsById;
        private readonly ConcurrentDictionary<string, double> pricesById;
        private readonly Action onChanged;
        /// <summary>
        /// Children of the dragged object, keyed by the price they are drawn on during the drag.
        /// MoveDraggedChildren replaces the whole dictionary on each step, so the field is not
        /// readonly.
        /// </summary>
        private ConcurrentDictionary<double, TradeObject> draggedChildren;
        /// <summary>
        /// Set when a right or middle click was acted on. The next ProcessMouseUp reports handled
        /// and clears it.
        /// </summary>
        private bool clickHandled;

        internal SideCellStyle BuyCellStyle;
        internal SideCellStyle SellCellStyle;
        /// <summary>
        /// OnThemeChanged sets theme colors on BuyCellStyle and SellCellStyle; OtherCellStyle is
        /// not touched there.
        /// </summary>
        internal SideCellStyle OtherCellStyle;

        /// <summary>
        /// Counts TickAsync calls so the quantity total is rebuilt only on every eleventh call.
        /// </summary>
        private int tickCounter;

        /// <summary>
        /// Decides which trading objects this column shows. AddOrder drops unsupported orders, and
        /// TickAsync counts only supported ones in its total.
        /// </summary>
        protected abstract bool IsSupported(ITradingObject tradingObject);

        public Symbol Symbol => this.Model.Symbol;

        public bool AllowNewSLTP => GeneralSettings.AllowNewSLTP;

        /// <summary>
        /// Column resizing is held off while the inline editor is open.
        /// </summary>
        public override bool ResizeTempDisabled => editor.Visible;

        /// <summary>
        /// True only for non-crypto symbols, when mouse trading is permitted for the column's
        /// account and symbol and the data model has not locked it.
        /// </summary>
        public bool IsMouseTraidingOn
        {
            get
            {
                try
                {
                    // Crypto symbols return false before any permission check runs.
                    if (this.Model?.Symbol?.SymbolType == SymbolType.CryptoCurrency)
                    {
                        return false;
                    }

                    AllowedResult allowedResult = TradingOperations.IsAllowed(TradingOperation.MouseTrading, new TradingOperationParameters
                    {
                        Account = this.Model.Account,
                        Symbol = this.Model.Symbol
                    });
                    return !this.dataModel.IsMouseTradingLocked && allowedResult.Status == TradingOperationStatus.Yes;
                }
                catch (Exception ex)
                {
                    // Any failure during the check is logged and treated as mouse trading being
                    // off. That also stops the hand cursor from showing over a hovered draggable
                    // object.
                    Core.Instance.Loggers.Log(ex);

                    return false;
                }
            }
        }

        /// <summary>
        /// Remaining quantity of the column's supported orders and its formatted text. TickAsync
        /// refreshes both, and they are exposed through TotalValue and TotalText.
        /// </summary>
        public double TotalQuantity;

        public string TotalQuantityText;

        public string SourceTitle => orderParameters.SendingSource;

        public override double TotalValue => TotalQuantity;

        public override string TotalText => TotalQuantityText;

        /// <summary>
        /// Subscribes to the core order events and the data model's scroll event. Dispose detaches
        /// them; until then the core keeps invoking this column's handlers.
        /// </summary>
        public TradeObjectsColumnBase(ScalperGeneralSettings generalSettings, DOMDataModelBase dataModel, IGetOrderParameters orderParameters, TradeObjectEditor editor, IModifierKeys modifierKeysHandler, Action onChanged)
            : base(generalSettings, dataModel, modifierKeysHandler)
        {
            this.dataModel = dataModel;

            AllowCustomizeForeColor = false;
            AllowCustomizeContentAligment = false;
            AllowCustomizeFont = true;

            this.onChanged = onChanged;
            this.orderParameters = orderParameters;
            this.editor = editor;
            // NaN marks both "no pointer price" and "no press", and later checks test double.IsNaN
            // rather than a sentinel number.
            this.mousePrice = double.NaN;
            this.mouseDownPrice = double.NaN;
            this.tradeObjectsByPrice = new ConcurrentDictionary<double, TradeObject>();
            this.tradeObjectsById = new ConcurrentDictionary<string, TradeObject>();
            this.pricesById = new ConcurrentDictionary<string, double>();
            this.draggedChildren = new ConcurrentDictionary<double, TradeObject>();

            Core.Instance.OrderAdded += this.OnOrderAdded;
            Core.Instance.OrderRemoved += this.OnOrderRemoved;
            Core.Instance.OrdersHistoryAdded += this.OnOrdersHistoryAdded;
            Core.Instance.LocalOrders.Updated += this.OnLocalOrdersUpdated;
            this.dataModel.Scrolled += this.OnScrolled;
        }

        private void OnOrderAdded(Order order)
        {
            this.AddOrder(order);
        }

        private void OnOrderRemoved(Order order)
        {
            this.RemoveOrder(order);
        }

        /// <summary>
        /// A deleted local order is removed. Any other lifecycle change re-runs AddOrder, which
        /// rebuilds the order's object and its stop-loss and take-profit children.
        /// </summary>
        private void OnLocalOrdersUpdated(object sender, LocalOrders.LocalOrderEventArgs e)
        {
            if (e.Lifecycle == TradingPlatform.BusinessLayer.EntityLifecycle.Deleted)
            {
                this.RemoveOrder(e.LocalOrder);
            }
            else
            {
                this.AddOrder(e.LocalOrder);
            }
        }

        /// <summary>
        /// Removes an order's stop-loss objects (stopLoss true) or take-profit objects from index
        /// startIndex upward, in LinkedColumn when it is set. Index 0 uses the bare key and higher
        /// indexes append the number, matching the keys AddSlTp builds.
        /// </summary>
        private void RemoveStaleSlTp(IOrder order, TradeObject parent, bool stopLoss, int startIndex = 0)
        {
            if (startIndex == 0)
            {
                (LinkedColumn ?? this).RemoveSlTpByKey(order.Id + (stopLoss ? Texts.StopLossKeySuffix() : Texts.TakeProfitKeySuffix()), parent);
            }
            // Walks suffixes 1, 2, 3 … and stops at the first key that is not removed. Example:
            // with startIndex 2, the keys ending in 2 and 3 are removed and the loop stops when 4
            // is missing. A gap in the numbering ends the walk early.
            for (var i = Math.Max(startIndex, 1); (LinkedColumn ?? this).RemoveSlTpByKey($"{order.Id}{(stopLoss ? Texts.StopLossKeySuffix() : Texts.TakeProfitKeySuffix())}{i}", parent); i++)
            {
            }
        }

        /// <summary>
        /// Applies only to this column's account and symbol. When a cancellation is recorded for an
        /// object this column holds, its dragged price is cleared and its drag completed.
        /// </summary>
        private void OnOrdersHistoryAdded(OrderHistory orderHistory)
        {
            if (this.Model.Account != orderHistory.Account || !this.Model.Symbol.IsCorrectSymbolForTradingObject(orderHistory))
            {
                return;
            }

            if (this.tradeObjectsById.TryGetValue(orderHistory.Id, out var tradeObject) && orderHistory.Status == OrderStatus.Cancelled)
            {
                tradeObject.CurrentDraggedPrice = double.NaN;
                ((IDraggableTradeObject)tradeObject).CompleteDrag();
            }
        }

        /// <summary>
        /// Places or re-links one stop-loss (stopLoss true) or take-profit item of order under
        /// parent. The key is the order id, the kind suffix, then the index, except that index 0
        /// has no number. For order "A" the keys run "A"+suffix, "A"+suffix+"1", "A"+suffix+"2",
        /// and so on.
        /// </summary>
        private void AddSlTp(IOrder order, TradeObject parent, double price, bool stopLoss, int index)
        {
            string suffix = (index == 0) ? string.Empty : index.ToString();
            string key = stopLoss ? order.Id + Texts.StopLossKeySuffix() + suffix : order.Id + Texts.TakeProfitKeySuffix() + suffix;
            // If an object with a recorded price is already stored under the key, it is lifted
            // from its price row and its drag state is reset. It is then linked to parent instead
            // of a new object being created.
            if (this.tradeObjectsById.TryGetValue(key, out TradeObject existing) && existing.Id is not (null or "") && this.pricesById.TryGetValue(existing.Id, out double existingPrice))
            {
                this.RemoveTradeObject(existingPrice, existing);
                existing.CurrentDraggedPrice = double.NaN;
                ((IDraggableTradeObject)existing).CompleteDrag();
                // Parent and child are linked both ways. The parent's Children list is what
                // StartDrag and RemoveTradingObject walk, and RelatedObjects is filled on both
                // sides.
                parent.RelatedObjects.Add(existing);
                parent.Children.Add(existing);
                existing.RelatedObjects.Add(parent);
            }
            else
            {
                // A new stop-loss or take-profit object is created for the item and placed at
                // price, which PlaceTradeObject rounds to the tick size.
                TradeObject slTp = stopLoss ? new StopLossTradeObject(null, order, this, index) : new TakeProfitTradeObject(null, order, this, index);
                this.PlaceTradeObject(price, slTp);
                parent.RelatedObjects.Add(slTp);
                parent.Children.Add(slTp);
                slTp.RelatedObjects.Add(parent);
            }
        }

        /// <summary>
        /// Returns true only when key maps to an object with a non-empty Id that also has a
        /// recorded price. That object is removed from the maps and unlinked from parent. The
        /// result drives the loop in RemoveStaleSlTp.
        /// </summary>
        private bool RemoveSlTpByKey(string key, TradeObject parent)
        {
            if (this.tradeObjectsById.TryGetValue(key, out TradeObject existing) && existing.Id is not (null or "") && this.pricesById.TryGetValue(existing.Id, out double price))
            {
                this.RemoveTradeObject(price, existing);
                parent.RelatedObjects.Remove(existing);
                parent.Children.Remove(existing);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds or rebuilds the object for one order of this column's account and symbol. An order
        /// tied to a position becomes an object related to that position. Any other order gets its
        /// own object plus one object per active stop-loss and take-profit item, and items no
        /// longer present are removed. onChanged fires after either path, but not when the order is
        /// filtered out or its position or object is missing.
        /// </summary>
        private void AddOrder(IOrder order)
        {
            if (this.Model.Account != order.Account || !this.Model.Symbol.IsCorrectSymbolForTradingObject(order))
            {
                return;
            }

            if (!this.IsSupported(order))
            {
                return;
            }

            // An order with a PositionId is skipped entirely while the core does not know the
            // position.
            if (!string.IsNullOrEmpty(order.PositionId))
            {
                Position positionById = Core.Instance.GetPositionById(order.PositionId, order.ConnectionId);
                if (positionById == null)
                {
                    return;
                }

                this.AddTradeObject(order, positionById);
            }
            else
            {
                TradeObject tradeObject = this.AddTradeObject(order);
                if (tradeObject == null)
                {
                    return;
                }

                // Stop and stop-limit orders are anchored at their trigger price and all other
                // orders at their order price. Relative stop-loss and take-profit offsets are
                // measured from this anchor.
                double price = order.Price;
                OrderType orderType = Core.Instance.GetOrderType(order.OrderTypeId, order.ConnectionId);
                if ((orderType != null && orderType.Behavior == OrderTypeBehavior.Stop) || (orderType != null && orderType.Behavior == OrderTypeBehavior.StopLimit))
                {
                    price = order.TriggerPrice;
                }

                // With no usable price, the symbol's last price is used, then Bid for a buy order
                // or Ask for a sell order.
                if (double.IsNaN(price))
                {
                    price = order.Symbol.Last;
                    if (double.IsNaN(price))
                    {
                        price = ((order.Side != Side.Buy) ? order.Symbol.Ask : order.Symbol.Bid);
                    }
                }

                // Items are read only when the order has a stop-loss at all. Inactive items are
                // skipped but keep their index, so item 2 still gets the suffix 2.
                SlTpHolder stopLoss = order.StopLoss;
                if (stopLoss != null)
                {
                    for (int i = 0; i < order.StopLossItems.Length; i++)
                    {
                        stopLoss = order.StopLossItems[i];
                        if (!stopLoss.Active)
                        {
                            continue;
                        }

                        // Relative offsets are signed by side: a buy order's stop-loss uses minus
                        // the offset and a sell order's uses plus. Example: a buy anchored at P
                        // with offset 10 calls CalculatePrice(P, -10). Absolute items use their
                        // price as given.
                        double num = ((stopLoss.PriceMeasurement != PriceMeasurement.Absolute) ? order.Symbol.CalculatePrice(price, ((order.Side != Side.Buy) ? 1 : (-1)) * stopLoss.Price) : stopLoss.Price);
                        (LinkedColumn ?? this).AddSlTp(order, tradeObject, num, true, i);
                    }

                    // Items from index Length upward are no longer on the order and are removed.
                    this.RemoveStaleSlTp(order, tradeObject, true, order.StopLossItems.Length);
                }
                else
                {
                    // With no stop-loss on the order, every stop-loss object from index 0 upward
                    // is removed.
                    this.RemoveStaleSlTp(order, tradeObject, true, 0);
                }

                SlTpHolder takeProfit = order.TakeProfit;
                if (takeProfit != null)
                {
                    for (int j = 0; j < order.TakeProfitItems.Length; j++)
                    {
                        takeProfit = order.TakeProfitItems[j];
                        if (!takeProfit.Active)
                        {
                            continue;
                        }

                        // Take-profit signs are the reverse of stop-loss: plus the offset for a
                        // buy and minus for a sell, so a buy with offset 10 calls
                        // CalculatePrice(P, 10).
                        double num2 = ((takeProfit.PriceMeasurement != PriceMeasurement.Absolute) ? order.Symbol.CalculatePrice(price, ((order.Side != Side.Buy) ? (-1) : 1) * takeProfit.Price) : takeProfit.Price);
                        (LinkedColumn ?? this).AddSlTp(order, tradeObject, num2, false, j);
                    }

                    this.RemoveStaleSlTp(order, tradeObject, false, order.TakeProfitItems.Length);
                }
                else
                {
                    this.RemoveStaleSlTp(order, tradeObject, false, 0);
                }
            }

            // Notifies the owner after each accepted order, on both the position path and the
            // plain-order path.
            Action action = onChanged;
            action?.Invoke();
        }

        /// <summary>
        /// Removes what this column holds for the order: the keys ending in the take-profit,
        /// stop-loss and StopLossTakeProfitKeySuffix suffixes, the numbered stop-loss and
        /// take-profit items, and finally the order's own object with its children. A drag or hover
        /// on the order's own object or on a bare-key object is dropped before the numbered items
        /// are walked.
        /// </summary>
        private void RemoveOrder(IOrder order)
        {
            string text = order.Id + Texts.TakeProfitKeySuffix();
            string text2 = order.Id + Texts.StopLossKeySuffix();
            string text3 = order.Id + Texts.StopLossTakeProfitKeySuffix();

            TradeObject tradeObject;
            double price;

            if (this.tradeObjectsById.TryGetValue(text, out tradeObject) && tradeObject.Id is not (null or "") && this.pricesById.TryGetValue(tradeObject.Id, out price))
            {
                this.RemoveTradeObject(price, tradeObject);
            }

            if (this.tradeObjectsById.TryGetValue(text2, out tradeObject) && tradeObject.Id is not (null or "") && this.pricesById.TryGetValue(tradeObject.Id, out price))
            {
                this.RemoveTradeObject(price, tradeObject);
            }

            if (this.tradeObjectsById.TryGetValue(text3, out tradeObject) && tradeObject.Id is not (null or "") && this.pricesById.TryGetValue(tradeObject.Id, out price))
            {
                this.RemoveTradeObject(price, tradeObject);
            }

            if (this.draggedObject != null && (this.draggedObject.Id == order.Id || this.draggedObject.Id == text || this.draggedObject.Id == text2 || this.draggedObject.Id == text3))
            {
                this.CancelDrag();
            }

            if (this.hoveredObject != null && (this.hoveredObject.Id == order.Id || this.hoveredObject.Id == text || this.hoveredObject.Id == text2 || this.hoveredObject.Id == text3))
            {
                this.hoveredObject = null;
            }

            // Numbered items are walked from 1 upward, and the walk stops at the first missing
            // number. These items are looked up in this column only.
            int n = 1;
            while (this.tradeObjectsById.TryGetValue($"{order.Id}{Texts.StopLossKeySuffix()}{n}", out tradeObject) && !(tradeObject.Id is null or "") && this.pricesById.TryGetValue(tradeObject.Id, out price))
            {
                this.RemoveTradeObject(price, tradeObject);
                n++;
            }

            n = 1;
            while (this.tradeObjectsById.TryGetValue($"{order.Id}{Texts.TakeProfitKeySuffix()}{n}", out tradeObject) && !(tradeObject.Id is null or "") && this.pricesById.TryGetValue(tradeObject.Id, out price))
            {
                this.RemoveTradeObject(price, tradeObject);
                n++;
            }

            // RemoveTradingObject then removes the order's own object and disposes its children,
            // including those held by LinkedColumn.
            this.RemoveTradingObject(order);
            Action action = onChanged;
            action?.Invoke();
        }

        /// <summary>
        /// Paints each visible row. Objects at a row's exact price are drawn in row order, except
        /// the hovered one, which is drawn once after the loop so it lies on top. Dragged children
        /// and the dragged object are drawn on the rows that match their dragged prices.
        /// </summary>
        public override void Draw(Graphics gr)
        {
            if (!Visible)
            {
                return;
            }

            // Drawing is clipped to the column rectangle and the clip is reset at the end, so
            // objects wider than a cell do not paint into neighbouring columns.
            gr.SetClip(Rectangle);

            base.Draw(gr);

            Font mainFont = Font ?? GeneralSettings.MainTextFont;

            var param = new TradeObjectDrawParameters
            {
                Mode = global::LadderCommon.TradeObjectDrawModes.Default
            };

            Rectangle hoveredRectangle = Rectangle.Empty;
            // The data model turns row index i into a pixel top and a price, and that price is the
            // exact lookup key.
            for (int i = 0; i < Model.Items.Count; i++)
            {
                int y = this.dataModel.IndexToPixel(Rectangle.Top, i);
                int num = ((BorderWidth != 0) ? 1 : 0);
                // The cell is inset one pixel top and bottom and narrowed further when a border is
                // drawn. Example: a column at X 200, width 80, BorderWidth 1, row top 40 and
                // Tick_HeightPixel 18 gives (201, 41, 78, 16). With no border it gives (200, 41,
                // 79, 16).
                Rectangle rect = new Rectangle((num != 0) ? (Rectangle.X + 1) : Rectangle.X, y + 1, (num != 0) ? (Rectangle.Width - 2) : (Rectangle.Width - 1), Model.Tick_HeightPixel - 2);
                double indexToPrice = this.dataModel.IndexToPrice(i);
                if (this.tradeObjectsByPrice.TryGetValue(indexToPrice, out TradeObject tradeObject))
                {
                    // The hovered object's cell is remembered and drawn after the loop. A hovered
                    // object on no visible row is not drawn.
                    if (tradeObject == this.hoveredObject)
                    {
                        hoveredRectangle = rect;
                    }
                    else
                    {
                        tradeObject.TextFont = mainFont;
                        tradeObject.Draw(gr, rect, param);
                    }
                }

                // A dragged child keyed at this row's price is drawn here, after any object
                // already at that price.
                if (this.draggedChildren.TryGetValue(indexToPrice, out TradeObject child))
                {
                    child.TextFont = mainFont;
                    child.Draw(gr, rect, param);
                }

                // The dragged object is drawn only while its dragged price is set and equals this
                // row's price.
                if (this.draggedObject != null && !double.IsNaN(this.draggedObject.CurrentDraggedPrice) && this.draggedObject.CurrentDraggedPrice == indexToPrice)
                {
                    this.draggedObject.TextFont = mainFont;
                    this.draggedObject.Draw(gr, rect, param);
                }
            }

            if (this.hoveredObject != null && !hoveredRectangle.IsEmpty)
            {
                this.hoveredObject.TextFont = mainFont;
                this.hoveredObject.Draw(gr, hoveredRectangle, param);
            }

            gr.ResetClip();
        }

        /// <summary>
        /// Resets the font to 10 pixels and tints the buy and sell cell backgrounds with the theme
        /// colors at alpha 25 of 255. The theme change is then passed to each placed object.
        /// Objects lifted off the map for a drag are not in tradeObjectsByPrice, so they are not
        /// notified here.
        /// </summary>
        public override void OnThemeChanged()
        {
            base.OnThemeChanged();

            Font = new Font(Texts.DefaultFontName(), 10f, GraphicsUnit.Pixel);
            if (this.BuyCellStyle != null)
            {
                this.BuyCellStyle.BackColor = Color.FromArgb(25, ThemeManager.Instance.CurrentTheme.BuyColor);
                this.BuyCellStyle.ForeColor = ThemeManager.Instance.CurrentTheme.ActiveTextColor;
                this.BuyCellStyle.InfoColor = ThemeManager.Instance.CurrentTheme.InfoColor;
                this.BuyCellStyle.SecondaryForeColor = ThemeManager.Instance.CurrentTheme.ActiveTextColor;
            }

            if (this.SellCellStyle != null)
            {
                this.SellCellStyle.BackColor = Color.FromArgb(25, ThemeManager.Instance.CurrentTheme.SellColor);
                this.SellCellStyle.ForeColor = ThemeManager.Instance.CurrentTheme.ActiveTextColor;
                this.SellCellStyle.InfoColor = ThemeManager.Instance.CurrentTheme.InfoColor;
                this.SellCellStyle.SecondaryForeColor = ThemeManager.Instance.CurrentTheme.ActiveTextColor;
            }

            foreach (var item in tradeObjectsByPrice.Values)
            {
                item.OnThemeChanged();
            }
        }

        /// <summary>
        /// Over the column, shows a hand while a drag runs, or over a draggable hovered object when
        /// mouse trading is on. Otherwise it defers to the base cursor.
        /// </summary>
        public override NativeCursors GetCursor(Point location)
        {
            if (!Rectangle.Contains(location))
            {
                return base.GetCursor(location);
            }

            if (this.draggedObject != null)
            {
                return NativeCursors.Hand;
            }

            if (IsMouseTraidingOn && this.hoveredObject != null && this.hoveredObject.AllowDrag)
            {
                return NativeCursors.Hand;
            }

            return base.GetCursor(location);
        }

        /// <summary>
        /// Cancels any drag first so dragged objects and children have their drags completed, then
        /// empties all three maps. Hover fields are left as they are, and exceptions are logged.
        /// </summary>
        public void ClearTradeObjects()
        {
            try
            {
                this.CancelDrag();
                this.tradeObjectsByPrice.Clear();
                this.tradeObjectsById.Clear();
                this.pricesById.Clear();
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }
        }

        /// <summary>
        /// Replays the core's existing orders and local orders for this column's symbol and account
        /// through AddOrder. An exception is logged and ends the replay, so orders after it are not
        /// loaded.
        /// </summary>
        public void LoadOrders()
        {
            try
            {
                foreach (var order in Core.Instance.GetOrdersAndLocalOrders().Where(this.IsOwnOrder))
                {
                    this.AddOrder(order);
                }
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }
        }

        /// <summary>
        /// Creates and places the object for tradingObject, or replaces the one already held under
        /// the same Id, all under the price-map lock. Returns null when TradeObject.Create returns
        /// null, and nothing new is placed in that case.
        /// </summary>
        private TradeObject AddTradeObject(ITradingObject tradingObject, ITradingObject relatedObject = null)
        {
            lock (this.tradeObjectsByPrice)
            {
                if (!this.tradeObjectsById.TryGetValue(tradingObject.Id, out TradeObject tradeObject))
                {
                    tradeObject = TradeObject.Create(tradingObject, relatedObject, this);
                }
                else
                {
                    // A drag on the replaced object, or on a merged group that contains it, is
                    // cancelled before its entry is removed.
                    if (this.draggedObject != null)
                    {
                        if (!string.IsNullOrEmpty(this.draggedObject.Id))
                        {
                            if (this.draggedObject.Id == tradeObject.Id)
                            {
                                this.CancelDrag();
                            }
                        }
                        else if (this.draggedObject is TradeObjectsGroup group && group.GetItems().Any((TradeObject item) => item.Id == tradeObject.Id))
                        {
                            this.CancelDrag();
                        }
                    }

                    // The old object and its children that have a recorded price here are removed,
                    // and a fresh object is created. When the old object has no recorded price, it
                    // is kept and placed again at its ValidPrice.
                    if (!string.IsNullOrEmpty(tradeObject.Id) && this.pricesById.TryGetValue(tradeObject.Id, out double price))
                    {
                        this.RemoveTradeObject(price, tradeObject);
                        foreach (TradeObject child in tradeObject.Children)
                        {
                            if (this.pricesById.TryGetValue(child.Id, out double childPrice))
                            {
                                this.RemoveTradeObject(childPrice, child);
                            }
                        }

                        tradeObject = TradeObject.Create(tradingObject, relatedObject, this);
                    }
                }

                if (tradeObject == null)
                {
                    return null;
                }

                this.PlaceTradeObject(tradeObject.ValidPrice, tradeObject);
                return tradeObject;
            }
        }

        /// <summary>
        /// Puts tradeObject on the row for price. The price is first rounded with
        /// RoundPriceToTickSize using the data model's CustomTickSize, so it matches the keys Draw
        /// looks up. Objects with an Id are also indexed by Id and by price.
        /// </summary>
        public void PlaceTradeObject(double price, TradeObject tradeObject)
        {
            lock (this.tradeObjectsByPrice)
            {
                price = this.Model.Symbol.RoundPriceToTickSize(price, this.dataModel.CustomTickSize);
                if (!string.IsNullOrEmpty(tradeObject.Id))
                {
                    this.tradeObjectsById[tradeObject.Id] = tradeObject;
                    this.pricesById[tradeObject.Id] = price;
                }

                if (!this.tradeObjectsByPrice.TryGetValue(price, out TradeObject current))
                {
                    this.tradeObjectsByPrice[price] = tradeObject;
                    current = tradeObject;
                }
                else
                {
                    // When the row is occupied, the existing entry merges in the new one. Merge
                    // may return a different object, which replaces the entry, or null, which
                    // empties the row.
                    current = current.Merge(tradeObject);
                    if (current != null)
                    {
                        this.tradeObjectsByPrice[price] = current;
                    }
                    else
                    {
                        this.tradeObjectsByPrice.TryRemove(price, out _);
                    }
                }

                // If the pointer is on this row and the row now holds an object other than the
                // hovered one, hover moves to it.
                if (current != null && this.mousePrice == price && current != this.hoveredObject)
                {
                    if (this.hoveredObject != null)
                    {
                        this.hoveredObject.UpdateMouseLocation(Point.Empty);
                        this.hoveredObject.IsHover = false;
                        this.hoveredObject = null;
                    }

                    current.IsHover = true;
                    this.hoveredObject = current;
                    this.hoveredPrice = price;
                }
            }
        }

        /// <summary>
        /// Removes the main object for a trading object and each of its children, looking for each
        /// child first in this column and then in LinkedColumn. Removed children and the main
        /// object are disposed. Nothing happens when the Id is not indexed, and children found in
        /// neither column are not disposed.
        /// </summary>
        private void RemoveTradingObject(ITradingObject tradingObject)
        {
            // The Id entry is dropped before RemoveTradeObject runs. The row is therefore found
            // from ValidPrice, rounded the same way as in PlaceTradeObject, with pricesById as the
            // fallback.
            if (!this.tradeObjectsById.TryRemove(tradingObject.Id, out TradeObject tradeObject))
            {
                return;
            }

            double price = tradeObject.ValidPrice;
            price = this.Model.Symbol.RoundPriceToTickSize(price, this.dataModel.CustomTickSize);
            this.RemoveTradeObject(price, tradeObject);
            foreach (TradeObject item in tradeObject.Children)
            {
                if (this.pricesById.TryGetValue(item.Id, out double itemPrice))
                {
                    this.RemoveTradeObject(itemPrice, item);
                    item.Dispose();
                }
                else if (this.LinkedColumn is TradeObjectsColumnBase linked && linked.pricesById.TryGetValue(item.Id, out double linkedPrice))
                {
                    linked.RemoveTradeObject(linkedPrice, item);
                    item.Dispose();
                }
            }

            tradeObject.Dispose();
        }

        /// <summary>
        /// Takes tradeObject out of its row and out of both Id maps. Returns true if a row held it
        /// and false otherwise. Exclude returns what remains of a merged entry, or null when
        /// nothing is left, which empties the row.
        /// </summary>
        public bool RemoveTradeObject(double price, TradeObject tradeObject)
        {
            lock (this.tradeObjectsByPrice)
            {
                // The row is found at price when that row's entry has the same Id. Otherwise it is
                // found at the price recorded for the Id, which then overwrites price. Example:
                // called with 100.50 for an object recorded at 100.75, the first test fails and
                // the object is removed from 100.75.
                if ((this.tradeObjectsByPrice.TryGetValue(price, out TradeObject current) && current.Id == tradeObject.Id) || (!string.IsNullOrEmpty(tradeObject.Id) && this.pricesById.TryGetValue(tradeObject.Id, out price) && this.tradeObjectsByPrice.TryGetValue(price, out current)))
                {
                    TradeObject remaining = current.Exclude(tradeObject);
                    if (remaining != null)
                    {
                        this.tradeObjectsByPrice[price] = remaining;
                    }
                    else
                    {
                        this.tradeObjectsByPrice.TryRemove(price, out _);
                    }

                    this.tradeObjectsById.TryRemove(tradeObject.Id, out _);
                    this.pricesById.TryRemove(tradeObject.Id, out _);
                    // Same hover hand-over as in PlaceTradeObject: if the pointer is on this row
                    // and another object remains, that object becomes the hovered one.
                    if (remaining != null && this.mousePrice == price && remaining != this.hoveredObject)
                    {
                        if (this.hoveredObject != null)
                        {
                            this.hoveredObject.UpdateMouseLocation(Point.Empty);
                            this.hoveredObject.IsHover = false;
                            this.hoveredObject = null;
                        }

                        remaining.IsHover = true;
                        this.hoveredObject = remaining;
                        this.hoveredPrice = price;
                    }

                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Drops hover when the pointer leaves the hovered object, and starts a drag once a press
        /// moves to another row. During a drag it moves the object and sets auto-scroll; otherwise
        /// it picks up hover on the row under the pointer. Returns true when a drag runs or starts,
        /// or an object is hovered. Nothing happens while the editor is open.
        /// </summary>
        public override bool ProcessMouseMove(ScalperMouseNativeEventArgs e)
        {
            if (base.ProcessMouseMove(e))
            {
                return true;
            }

            if (this.editor.Visible)
            {
                return false;
            }

            lock (this.tradeObjectsByPrice)
            {
                // Hover is dropped only while no press is active, so an object stays hovered for
                // the whole press until a drag starts.
                if (this.hoveredObject != null && double.IsNaN(this.mouseDownPrice))
                {
                    Rectangle rect = new Rectangle(Rectangle.X, this.dataModel.PriceToPixel(Rectangle.Top, this.hoveredPrice), Rectangle.Width, this.Model.Tick_HeightPixel);
                    if (!this.hoveredObject.IsMouseOver(e.Location, rect))
                    {
                        this.hoveredObject.UpdateMouseLocation(Point.Empty);
                        this.hoveredObject.IsHover = false;
                        this.hoveredObject = null;
                    }
                }

                // Outside the column only the pointer price is cleared, and a running drag keeps
                // its last dragged price.
                if (!Rectangle.Contains(e.Location))
                {
                    this.mousePrice = double.NaN;
                    return false;
                }

                bool result = false;
                double num = this.dataModel.PixelToPrice(Rectangle.Y, e.Y);
                // A drag starts only when no drag runs, a press is recorded, the pointer is on a
                // different row than the press and an object is hovered. The target is looked up
                // at the current X and the vertical centre of the pressed row, inside the hovered
                // row's rectangle, and only a target with AllowDrag starts the drag.
                if (this.draggedObject == null && !double.IsNaN(this.mouseDownPrice) && this.mouseDownPrice != num && this.hoveredObject != null)
                {
                    Rectangle rect = new Rectangle(Rectangle.X, this.dataModel.PriceToPixel(Rectangle.Top, this.hoveredPrice), Rectangle.Width, this.Model.Tick_HeightPixel);
                    Point dragStartLocation = new Point(e.X, this.dataModel.PriceToPixel(Rectangle.Top, this.mouseDownPrice) + this.Model.Tick_HeightPixel / 2);
                    TradeObject target = this.hoveredObject.GetObjectAt(dragStartLocation, rect);
                    if (target is { AllowDrag: true })
                    {
                        this.StartDrag(target);
                        result = true;
                    }
                }

                this.mousePrice = num;
                this.lastMouseLocation = e.Location;
                if (this.draggedObject != null)
                {
                    // Children in LinkedColumn and in this column are shifted before
                    // CurrentDraggedPrice changes, because MoveDraggedChildren takes the old
                    // dragged price to compute the step. A price the object cannot move to leaves
                    // it where it was and sets ScrollMode.None.
                    if (this.draggedObject.CanMoveTo(num))
                    {
                        this.LinkedColumn?.MoveDraggedChildren(num, this.draggedObject.CurrentDraggedPrice, this.draggedObject.Fake);
                        this.MoveDraggedChildren(num, this.draggedObject.CurrentDraggedPrice, this.draggedObject.Fake);
                        this.draggedObject.CurrentDraggedPrice = num;
                        // The auto-scroll zone is two rows in from each edge. A dragged price at
                        // or above the price two indexes past Tick_Top's index selects
                        // ScrollMode.Down. One at or below the price two indexes before
                        // TickBottom's index selects Up, and anything between selects None.
                        int minIdx = this.dataModel.PriceToIndex(this.dataModel.Tick_Top) + 2;
                        double minPrice = this.dataModel.IndexToPrice(minIdx);
                        int maxIdx = this.dataModel.PriceToIndex(this.dataModel.TickBottom) - 2;
                        double maxPrice = this.dataModel.IndexToPrice(maxIdx);
                        if (this.draggedObject.CurrentDraggedPrice >= minPrice)
                        {
                            this.Model.ScrollMode = ScrollMode.Down;
                        }
                        else if (this.draggedObject.CurrentDraggedPrice <= maxPrice)
                        {
                            this.Model.ScrollMode = ScrollMode.Up;
                        }
                        else
                        {
                            this.Model.ScrollMode = ScrollMode.None;
                        }
                    }
                    else
                    {
                        this.Model.ScrollMode = ScrollMode.None;
                    }

                    result = true;
                }
                else
                {
                    // Without a drag, auto-scroll is switched off. If nothing is hovered, the
                    // object at the pointer's exact row price becomes hovered.
                    this.Model.ScrollMode = ScrollMode.NoScroll;
                    if (this.hoveredObject == null && this.tradeObjectsByPrice.TryGetValue(num, out TradeObject underMouse))
                    {
                        this.hoveredObject = underMouse;
                        this.hoveredPrice = num;
                        underMouse.IsHover = true;
                    }
                }

                // The hovered object receives every pointer position, and any hovered object makes
                // the move count as handled.
                this.hoveredObject?.UpdateMouseLocation(e.Location);

                if (this.hoveredObject != null)
                {
                    result = true;
                }

                return result;
            }
        }

        /// <summary>
        /// Leaving the column cancels any drag and clears hover and both recorded prices. It always
        /// reports the event as handled.
        /// </summary>
        public override bool ProcessMouseLeave(EventArgs e)
        {
            this.CancelDrag();
            if (this.hoveredObject != null)
            {
                this.hoveredObject.UpdateMouseLocation(Point.Empty);
                this.hoveredObject.IsHover = false;
                this.hoveredObject = null;
            }

            this.mousePrice = double.NaN;
            this.mouseDownPrice = double.NaN;
            this.draggedObject = null;
            return true;
        }

        /// <summary>
        /// Records the row price of a left press inside the column while the editor is closed.
        /// Always returns false, even after recording the press.
        /// </summary>
        public override bool ProcessMouseDown(ScalperMouseNativeEventArgs e)
        {
            if (base.ProcessMouseDown(e))
            {
                return true;
            }

            if (!Rectangle.Contains(e.Location))
            {
                return false;
            }

            if (this.editor.Visible)
            {
                return false;
            }

            if (e.Button != TradingPlatform.BusinessLayer.Native.NativeMouseButtons.Left)
            {
                return false;
            }

            this.mouseDownPrice = this.dataModel.PixelToPrice(Rectangle.Y, e.Y);
            return false;
        }

        /// <summary>
        /// Ends a drag. A Fake dragged object completes only its children's drags, and other
        /// objects complete their own drag. Dragged children in both columns are cleared and the
        /// press and drag are reset. Auto-scroll stops on every release that gets past the editor
        /// check.
        /// </summary>
        public override bool ProcessMouseUp(ScalperMouseNativeEventArgs e)
        {
            if (base.ProcessMouseUp(e))
            {
                return true;
            }

            if (this.editor.Visible)
            {
                return false;
            }

            lock (this.tradeObjectsByPrice)
            {
                if (this.draggedObject != null && (!double.IsNaN(this.mouseDownPrice) || this.draggedObject.Fake))
                {
                    if (this.draggedObject.Fake)
                    {
                        foreach (TradeObject item in this.draggedObject.Children)
                        {
                            ((IDraggableTradeObject)item).CompleteDrag();
                        }
                    }
                    else
                    {
                        // Releasing on the row where the press was recorded clears the dragged
                        // price, so the drag is completed with no dragged price.
                        if (this.draggedObject.CurrentDraggedPrice == this.mouseDownPrice)
                        {
                            this.draggedObject.CurrentDraggedPrice = double.NaN;
                        }

                        ((IDraggableTradeObject)this.draggedObject).CompleteDrag();
                    }

                    this.draggedChildren.Clear();
                    this.LinkedColumn?.draggedChildren.Clear();
                }

                this.mouseDownPrice = double.NaN;
                this.draggedObject = null;
            }

            this.Model.ScrollMode = ScrollMode.NoScroll;
            // The flag set by ProcessMouseClick makes this release report handled once, and then
            // it is cleared.
            if (this.clickHandled)
            {
                this.clickHandled = false;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Acts on a click at a row whose object is hovered. Right closes it and middle passes it
        /// to ProcessMiddleClick. Other buttons open the editor on the part under the pointer,
        /// unless that part is a NonEditableTradeObject. Any click inside the column with the
        /// editor closed reports handled, even on an empty row.
        /// </summary>
        public override bool ProcessMouseClick(ScalperMouseNativeEventArgs e)
        {
            if (!Rectangle.Contains(e.Location))
            {
                return false;
            }

            if (this.editor.Visible)
            {
                return false;
            }

            double num = this.dataModel.PixelToPrice(Rectangle.Y, e.Y);
            // The exact row price must hold an object that is currently hovered; a click on a row
            // that holds no hovered object does nothing.
            if (this.tradeObjectsByPrice.TryGetValue(num, out TradeObject tradeObject) && tradeObject.IsHover)
            {
                if (e.Button == TradingPlatform.BusinessLayer.Native.NativeMouseButtons.Right)
                {
                    tradeObject.Close();
                    this.clickHandled = true;
                    return true;
                }

                if (e.Button == TradingPlatform.BusinessLayer.Native.NativeMouseButtons.Middle)
                {
                    tradeObject.ProcessMiddleClick();
                    this.clickHandled = true;
                    return true;
                }

                Point location = e.Location;
                TradeObject target = tradeObject.GetObjectAt(location, Rectangle.Width);
                if (target != null)
                {
                    if (target is NonEditableTradeObject)
                    {
                        return true;
                    }

                    Rectangle rect = new Rectangle(Rectangle.Left, this.dataModel.PriceToPixel(Rectangle.Top, num), Rectangle.Width, this.Model.Tick_HeightPixel);
                    this.editor?.Show(this, target, rect);
                    // The press is cleared when the editor opens, so the following pointer
                    // movement cannot start a drag.
                    this.mouseDownPrice = double.NaN;
                    return true;
                }
            }

            return true;
        }

        /// <summary>
        /// While auto-scrolling, the ladder moves under a still pointer. The price under
        /// lastMouseLocation is recomputed and the drag is moved there, children first as in
        /// ProcessMouseMove. The scroll argument is not read.
        /// </summary>
        private void OnScrolled(double indexToPrice)
        {
            if (this.Model.ScrollMode == ScrollMode.Down || this.Model.ScrollMode == ScrollMode.Up)
            {
                int index = this.dataModel.PixelToIndex(Rectangle.Y, this.lastMouseLocation.Y);
                double num = this.dataModel.IndexToPrice(index);
                if (this.draggedObject != null && this.draggedObject.CanMoveTo(num))
                {
                    this.LinkedColumn?.MoveDraggedChildren(num, this.draggedObject.CurrentDraggedPrice, this.draggedObject.Fake);
                    this.MoveDraggedChildren(num, this.draggedObject.CurrentDraggedPrice, this.draggedObject.Fake);
                    this.draggedObject.CurrentDraggedPrice = num;
                }
            }
        }

        /// <summary>
        /// Escape cancels any drag and is marked handled even when no drag runs; other keys are not
        /// handled.
        /// </summary>
        public override bool ProcessKeyDown(NativeKeyEventArgs e)
        {
            if (e.Key == NativeKey.Escape)
            {
                this.CancelDrag();
                e.Handled = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Abandons the drag. The dragged object's price is cleared before its drag is completed.
        /// For non-Fake objects, each child's current and parent dragged prices are also cleared
        /// and its drag completed. Dragged children of both columns, the press and auto-scroll are
        /// reset. Does nothing when no drag runs.
        /// </summary>
        private void CancelDrag()
        {
            if (this.draggedObject == null)
            {
                return;
            }

            this.draggedObject.CurrentDraggedPrice = double.NaN;
            ((IDraggableTradeObject)this.draggedObject).CompleteDrag();
            if (!this.draggedObject.Fake)
            {
                foreach (TradeObject item in this.draggedObject.Children)
                {
                    item.CurrentDraggedPrice = double.NaN;
                    item.ParentDraggedPrice = double.NaN;
                    ((IDraggableTradeObject)item).CompleteDrag();
                }
            }

            this.draggedChildren.Clear();
            this.LinkedColumn?.draggedChildren.Clear();
            this.mouseDownPrice = double.NaN;
            this.draggedObject = null;
            this.Model.ScrollMode = ScrollMode.NoScroll;
        }

        /// <summary>
        /// Detaches the handlers the constructor attached and drops the link to the other column.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            Core.Instance.OrderAdded -= this.OnOrderAdded;
            Core.Instance.OrderRemoved -= this.OnOrderRemoved;
            Core.Instance.OrdersHistoryAdded -= this.OnOrdersHistoryAdded;
            Core.Instance.LocalOrders.Updated -= this.OnLocalOrdersUpdated;
            this.LinkedColumn = null;
            this.dataModel.Scrolled -= this.OnScrolled;
        }

        /// <summary>
        /// Lifts tradeObject off the hovered row and makes it the dragged object. For a group, each
        /// item actually removed from the row is merged into one dragged object, and if none is
        /// removed no drag starts. A Fake object is not removed from the map. The dragged object's
        /// children are then gathered in LinkedColumn and here.
        /// </summary>
        public void StartDrag(TradeObject tradeObject)
        {
            // The drag starts from the hovered row's price. CurrentDraggedPrice starts there too,
            // and MoveDraggedChildren steps from it.
            this.mouseDownPrice = this.hoveredPrice;
            if (tradeObject is TradeObjectsGroup group)
            {
                IEnumerable<TradeObject> source = group.GetItems();
                TradeObject merged = null;
                foreach (var item in source)
                {
                    if (this.RemoveTradeObject(this.mouseDownPrice, item))
                    {
                        if (merged == null)
                        {
                            merged = item;
                        }
                        else
                        {
                            merged = merged.Merge(item);
                        }
                    }
                }

                this.draggedObject = merged;
            }
            else
            {
                if (!tradeObject.Fake)
                {
                    this.RemoveTradeObject(this.mouseDownPrice, tradeObject);
                }

                this.draggedObject = tradeObject;
            }

            if (this.draggedObject != null)
            {
                this.draggedObject.CurrentDraggedPrice = this.mouseDownPrice;
                this.LinkedColumn?.AddDraggedChildren(this.draggedObject.Children, this.draggedObject.CurrentDraggedPrice);
                this.AddDraggedChildren(this.draggedObject.Children, this.draggedObject.CurrentDraggedPrice);
            }
        }

        /// <summary>
        /// Moves each child, and depth first its descendants, from the price map into
        /// draggedChildren. A child with a recorded price here is keyed at that price; one without
        /// is keyed at the given price. A child held only by the other column is therefore keyed at
        /// the dragged object's price in this column. Two children on one price share a key, and
        /// the later one replaces the earlier.
        /// </summary>
        public void AddDraggedChildren(IEnumerable<TradeObject> triggerChildren, double price)
        {
            if (triggerChildren == null)
            {
                return;
            }

            foreach (var item in triggerChildren)
            {
                this.AddDraggedChildren(item.Children, price);
                if (!string.IsNullOrEmpty(item.Id) && this.pricesById.TryGetValue(item.Id, out double num))
                {
                    this.RemoveTradeObject(num, item);
                    this.draggedChildren[num] = item;
                    item.CurrentDraggedPrice = num;
                }
                else
                {
                    this.draggedChildren[price] = item;
                    item.CurrentDraggedPrice = price;
                }
            }
        }

        /// <summary>
        /// Shifts each dragged child by price − prevPrice. Example: a child at 1.1, with the object
        /// moving from 2.0 to 2.2, lands at 1.3. A true third argument (callers pass the dragged
        /// object's Fake flag) leaves each child's ParentDraggedPrice unchanged.
        /// </summary>
        public void MoveDraggedChildren(double price, double prevPrice, bool callFromParent)
        {
            ConcurrentDictionary<double, TradeObject> movedChildren = new ConcurrentDictionary<double, TradeObject>();

            double num = price - prevPrice;
            foreach (var item in this.draggedChildren)
            {
                // Converting key and step to decimal rounds away binary noise, so 1.1 plus a step
                // of 0.2 gives exactly 1.3. In double the sum would be 1.3000000000000003, which
                // would miss the 1.3 row key.
                double num2 = (double)((decimal)item.Key + (decimal)num);
                movedChildren[num2] = item.Value;
                item.Value.CurrentDraggedPrice = num2;
                if (!callFromParent)
                {
                    item.Value.ParentDraggedPrice = price;
                }
            }

            this.draggedChildren = movedChildren;
        }

        /// <summary>
        /// Maps CancelationPriority to an order comparer, and any other value gives null.
        /// GetPositionsComparer does the same for positions.
        /// </summary>
        public IComparer<IOrder> GetOrdersComparer()
        {
            switch (this.GeneralSettings.CancelationPriority)
            {
                case ScalperPopType.LIFO:
                    return new OrderLifoComparer();

                case ScalperPopType.FIFO:
                    return new OrderFifoComparer();

                case ScalperPopType.MaxVolume:
                    return new OrderMaxVolumeComparer();

                default:
                    return null;
            }
        }

        public IComparer<Position> GetPositionsComparer()
        {
            switch (this.GeneralSettings.CancelationPriority)
            {
                case ScalperPopType.LIFO:
                    return new PositionLifoComparer();

                case ScalperPopType.FIFO:
                    return new PositionFifoComparer();

                case ScalperPopType.MaxVolume:
                    return new PositionMaxVolumeComparer();

                default:
                    return null;
            }
        }

        /// <summary>
        /// Chooses which of orders to cancel, sorting the caller's list in place in the First, Last
        /// and default modes. First and Last return a new list with only the top order. Other
        /// non-default modes return the list untouched, and the default mode returns all orders
        /// sorted by cancellation priority. An empty list is returned as is.
        /// </summary>
        public List<IOrder> SelectOrdersToCancel(List<IOrder> orders)
        {
            if (orders.Count == 0)
            {
                return orders;
            }

            switch (this.GeneralSettings.OrdersGroupCancellationMode)
            {
                case ScalperGroupCancellationMode.First:
                case ScalperGroupCancellationMode.Last:
                    {
                        // If any update time is unique, orders are ordered by time; if every
                        // time is shared, they are ordered by volume. Only the first order after
                        // sorting is cancelled.
                        var type = (orders.GroupBy((IOrder o) => o.LastUpdateTime).Any((IGrouping<DateTime, IOrder> g) => g.Count() == 1) ? OrderComparerType.Time : OrderComparerType.MaxVolume);
                        // Example: update times T1, T1, T2 contain a one-order group, so time
                        // ordering is used, while T1, T1 alone falls back to volume. First sorts
                        // with the FIFO comparer, Last with the LIFO comparer, and element 0 of
                        // the sorted list is taken.
                        if (this.GeneralSettings.OrdersGroupCancellationMode == ScalperGroupCancellationMode.First)
                        {
                            orders.Sort(new OrderFifoComparer(type));
                        }
                        else if (this.GeneralSettings.OrdersGroupCancellationMode == ScalperGroupCancellationMode.Last)
                        {
                            orders.Sort(new OrderLifoComparer(type));
                        }

                        return new List<IOrder> { orders[0] };
                    }
            }

            if (this.GeneralSettings.OrdersGroupCancellationMode != default(ScalperGroupCancellationMode))
            {
                return orders;
            }

            // GetOrdersComparer returns null for a priority it does not map, and List.Sort then
            // uses the default comparer for IOrder.
            orders.Sort(this.GetOrdersComparer());
            return orders;
        }

        /// <summary>
        /// Prices that currently hold a placed object. Objects and children lifted off the map for
        /// a drag are not included.
        /// </summary>
        public ICollection<double> GetTradeObjectsPrices()
        {
            return this.tradeObjectsByPrice.Keys;
        }

        /// <summary>
        /// Closes whatever sits on the exact price row, which may be a merged object. An empty row
        /// is ignored.
        /// </summary>
        public void Close(double price)
        {
            if (this.tradeObjectsByPrice.TryGetValue(price, out TradeObject tradeObject))
            {
                tradeObject.Close();
            }
        }

        /// <summary>
        /// The base TickAsync runs on every call. The counter returns early for counts 1 to 10, and
        /// the eleventh call resets it to 0 and rebuilds the total from the core's orders.
        /// </summary>
        public override void TickAsync()
        {
            base.TickAsync();
            try
            {
                if (++this.tickCounter <= 10)
                {
                    return;
                }

                this.tickCounter = 0;
                // Without a symbol or account the previous total is kept, and an exception while
                // summing is logged with the previous total also kept.
                if (Model.Symbol == null || Model.Account == null)
                {
                    return;
                }

                // In lot mode, remaining quantity is multiplied by the lot size, e.g. 3 × 100 =
                // 300. Only the column's own orders (its symbol and account) accepted by
                // IsSupported are counted.
                double num = Core.Instance.GetOrdersAndLocalOrders().Where(this.IsOwnOrder).Where(this.IsSupportedOrder).Sum((IOrder o) => ScalperRendererBase.DisplayQuantityInLots ? (o.RemainingQuantity * o.Symbol.LotSize) : o.RemainingQuantity);
                this.TotalQuantity = num;
                this.TotalQuantityText = Model.Symbol.FormatQuantity(num, ScalperRendererBase.DisplayQuantityInLots, ScalperRendererBase.AbbreviateVolumes);
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }
        }

        /// <summary>
        /// The same symbol and account test that AddOrder applies, used for loading orders and for
        /// totals.
        /// </summary>
        private bool IsOwnOrder(IOrder o)
        {
            return Model.Symbol.IsCorrectSymbolForTradingObject(o) && Model.Account == o.Account;
        }

        private bool IsSupportedOrder(IOrder o)
        {
            return this.IsSupported(o);
        }
    }
}
