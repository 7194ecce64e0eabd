/*
 * Draws the ladder's size column and turns a left click on one of its rows into an order at that
 * row's price. The DOM constructor makes one combined column that can place orders. The market
 * depth constructor makes one read-only column for a single side. DrawCell draws each row's bar
 * and text, and also draws an outline for trade-object prices and for the hovered row.
 * ProcessMouseMove saves the hovered price and side, and DrawCell and NewOrderRectanglePen read
 * them back. ProcessMouseClick reads the clicked row under the model's lock, works out the side,
 * and sends the request through the order parameters.
 */
using System;
using System.Drawing;
using System.Linq;
using Platform.Renderers.LadderView.Model;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Chart.Internals;
using TradingPlatform.PresentationLayer.Renderers.LadderView;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    /// <summary>
    /// The ladder's size column: the Level 2 size at each price with a histogram bar relative to
    /// the largest level. In the DOM a click on a row places an order at that row's price: a buy
    /// on the bid side, a sell on the ask side.
    /// </summary>
    internal class SizeColumnRenderer : ColumnRenderer
    {
        /// <summary>
        /// Only the DOM constructor sets these five fields, so they stay null in a market depth
        /// column. The click handler and the trade-object outline both check for that null.
        /// </summary>
        private readonly IRenderingNativeControl nativeControl;
        private readonly IGetOrderParameters orderParameters;
        private readonly IOrderTypeProvider orderTypeProvider;
        private readonly IShowInSpread tradeObjects;
        private readonly INativeWindow parentWindow;

        /// <summary>
        /// These colours start empty and only get their values in OnThemeChanged. Dispose releases
        /// them.
        /// </summary>
        private readonly ColorResource bidHistogramColor = new ColorResource();
        private readonly ColorResource askHistogramColor = new ColorResource();
        private readonly ColorResource bidOrderPenColor = new ColorResource();
        private readonly ColorResource askOrderPenColor = new ColorResource();
        private readonly ColorResource tradeObjectColor = new ColorResource();

        /// <summary>
        /// Records whether the last row under the mouse was on the sell side or the buy side. When
        /// the mouse moves off the rows it keeps its old value, and it picks the colour of the
        /// hover outline.
        /// </summary>
        private ScalperDataItemType hoveredType;

        /// <summary>
        /// Size column of the DOM ladder.
        /// </summary>
        public SizeColumnRenderer(ScalperGeneralSettings generalSettings, DOMDataModelBase model, IRenderingNativeControl nativeControl, IGetOrderParameters orderParameters, IOrderTypeProvider orderTypeProvider, IShowInSpread tradeObjects, INativeWindow parentWindow)
            : base(generalSettings, model, ScalperDataItemType.Spread)
        {
            // The base receives Spread as its data type, and DataType stays null. That null makes
            // this one column show both sides of the DOM and work out the side row by row.
            this.nativeControl = nativeControl;
            this.orderParameters = orderParameters;
            this.orderTypeProvider = orderTypeProvider;
            this.tradeObjects = tradeObjects;
            this.parentWindow = parentWindow;
            // NaN means no row is hovered. NaN never equals a price, so DrawCell draws no hover
            // outline until the mouse moves over a row.
            this.MouseOnPrice = double.NaN;
            this.HistogramAlignment = VolumeColumnAlignment.Right;
        }

        /// <summary>
        /// Size column of one side of the market depth ladder.
        /// </summary>
        public SizeColumnRenderer(ScalperGeneralSettings generalSettings, MDDataModel model, ScalperDataItemType dataType)
            : base(generalSettings, model, dataType)
        {
            this.MouseOnPrice = double.NaN;
            // Ask maps to the ask side, and every other data type, Spread included, maps to the
            // bid side.
            this.DataType = dataType == ScalperDataItemType.Ask ? SizeColumnType.Ask : SizeColumnType.Bid;
        }

        /// <summary>
        /// Side shown by a DOM size column; a column without a side shows both.
        /// </summary>
        public SizeColumnType? DataType { get; set; }

        /// <summary>
        /// Edge of the cell the histogram bar grows from.
        /// </summary>
        public VolumeColumnAlignment HistogramAlignment { get; set; }

        /// <summary>
        /// Passed to the symbol's FormatQuantity to abbreviate large sizes.
        /// </summary>
        public bool AbbreviateVolumes { get; set; }

        /// <summary>
        /// Format of the column's total in the totals row.
        /// </summary>
        public StringFormat TotalAlignment { get; set; }

        /// <summary>
        /// Price of the row under the mouse, NaN when the mouse is not over the column.
        /// </summary>
        public double MouseOnPrice { get; private set; }

        /// <summary>
        /// Pen of the rectangle that shows where a click would place the new order.
        /// </summary>
        public Pen NewOrderRectanglePen => this.hoveredType == ScalperDataItemType.Ask ? this.askOrderPenColor.Pen : this.bidOrderPenColor.Pen;

        /// <summary>
        /// A market depth model gives the total of the base data type's side. A DOM model gives the
        /// total of DataType's side, or the sum of both sides when DataType is null. Any other
        /// model gives NaN, which TotalText turns into an empty string.
        /// </summary>
        public override double TotalValue
        {
            get
            {
                if (this.model is MDDataModel md)
                    return this.dataType == ScalperDataItemType.Ask ? md.AsksTotal : md.BidsTotal;
                if (this.model is DOMDataModelBase dom)
                {
                    if (this.DataType == SizeColumnType.Bid)
                        return dom.BidsTotal;
                    if (this.DataType == SizeColumnType.Ask)
                        return dom.AsksTotal;
                    return dom.BidsTotal + dom.AsksTotal;
                }
                return double.NaN;
            }
        }

        /// <summary>
        /// Comes out empty for a NaN or zero total, and the totals rows skip the column when it
        /// does.
        /// </summary>
        public override string TotalText => this.FormatSize(this.TotalValue);

        /// <summary>
        /// Spread rows never get a bar or text. A column with a side shows only rows of that side,
        /// and a combined column shows every bid and ask row.
        /// </summary>
        private bool Shows(ScalperDataItemType type)
        {
            if (type == ScalperDataItemType.Spread)
                return false;
            if (this.DataType == SizeColumnType.Bid)
                return type == ScalperDataItemType.Bid;
            if (this.DataType == SizeColumnType.Ask)
                return type == ScalperDataItemType.Ask;
            return true;
        }

        /// <summary>
        /// NaN and zero come out as an empty string, so empty levels and empty totals leave the
        /// cell blank. The renderer's own FormatQuantity is used when no symbol is set.
        /// </summary>
        private string FormatSize(double size)
        {
            if (double.IsNaN(size) || size == 0)
                return string.Empty;
            return this.CurrentSymbol != null ? this.CurrentSymbol.FormatQuantity(size, DisplayQuantityInLots, this.AbbreviateVolumes) : this.FormatQuantity(size);
        }

        protected override string GetLevelText(MDDataItem item) => this.FormatSize(item.Size);

        /// <summary>
        /// Worked example: a 100 px cell, a size of 30 and a MaxSize of 120 give a 25 px bar. With
        /// right alignment the bar starts at cell.Right - 25. Math.Min caps the bar at the full
        /// cell width. The MaxSize check keeps the division safe, and the text is drawn even when
        /// there is no bar.
        /// </summary>
        protected override void DrawCell(Graphics gr, int index, ScalperDataItemBase item, Rectangle cell)
        {
            if (this.Shows(item.Type) && item.Size > 0)
            {
                if (this.model.MaxSize > 0)
                {
                    int width = (int)(cell.Width * Math.Min(1, item.Size / this.model.MaxSize));
                    int x = this.HistogramAlignment == VolumeColumnAlignment.Left ? cell.X : cell.Right - width;
                    gr.FillRectangle(item.Type == ScalperDataItemType.Ask ? this.askHistogramColor.Brush : this.bidHistogramColor.Brush, x, cell.Y + 1, width, cell.Height - 2);
                }

                this.DrawText(gr, this.FormatSize(item.Size), this.textColor.Brush, cell);
            }

            // The trade-object outline uses the full cell and is drawn on any row, even an empty
            // one. It asks for the list of prices again for every cell and matches on exact price.
            if (this.tradeObjects != null && this.tradeObjects.GetTradeObjectsPrices().Contains(item.Price))
                gr.DrawRectangle(this.tradeObjectColor.Pen, cell.X, cell.Y, cell.Width - 1, cell.Height - 1);

            // The hover outline sits 1 px inside the trade-object outline, so both stay visible on
            // the same row. MouseOnPrice comes from the same Items list, so an exact comparison is
            // enough.
            if (item.Price == this.MouseOnPrice)
                gr.DrawRectangle(this.NewOrderRectanglePen, cell.X + 1, cell.Y + 1, cell.Width - 3, cell.Height - 3);
        }

        /// <summary>
        /// Side an order placed on the row takes: the column's side, or the row's side in a
        /// combined column (spread rows above the mid price sell, below it buy).
        /// </summary>
        private Side GetSide(ScalperDataItemBase item)
        {
            // A column with a fixed side always uses that side, whatever the row type.
            if (this.DataType == SizeColumnType.Bid)
                return Side.Buy;
            if (this.DataType == SizeColumnType.Ask)
                return Side.Sell;
            // Worked example: with a bid of 99.5 and an ask of 100.5 the mid price is 100. A
            // spread row at 100 sells, and one at 99.75 buys, because a row exactly at the mid
            // price counts as a sell.
            if (item.Type == ScalperDataItemType.Spread)
                return item.Price >= (this.model.CurrentBid + this.model.CurrentAsk) / 2 ? Side.Sell : Side.Buy;
            return item.Type == ScalperDataItemType.Ask ? Side.Sell : Side.Buy;
        }

        /// <summary>
        /// The base gets the event first, and when it handles the event this method does no more.
        /// </summary>
        public override bool ProcessMouseMove(ScalperMouseNativeEventArgs e)
        {
            if (base.ProcessMouseMove(e))
                return true;

            double price;
            // The lock keeps the row index and Items in step, so the index stays valid while the
            // row is read.
            lock (this.model.ObjectSynchronizer)
            {
                int index = this.GetRowIndex(e.Location);
                price = index < 0 ? double.NaN : this.model.Items[index].Price;
                if (index >= 0)
                    this.hoveredType = this.GetSide(this.model.Items[index]) == Side.Sell ? ScalperDataItemType.Ask : ScalperDataItemType.Bid;
            }

            // Equals is used here and not ==, because NaN.Equals(NaN) is true. So repeated moves
            // outside the rows don't ask for a redraw.
            if (price.Equals(this.MouseOnPrice))
                return false;

            this.MouseOnPrice = price;
            e.NeedRedraw = true;
            return true;
        }

        /// <summary>
        /// The single | makes the base handler run even when this column has already changed.
        /// </summary>
        public override bool ProcessMouseLeave(EventArgs e)
        {
            // This reports a change only when a row was hovered before, so that its outline gets
            // cleared.
            bool changed = !double.IsNaN(this.MouseOnPrice);
            this.MouseOnPrice = double.NaN;
            return changed | base.ProcessMouseLeave(e);
        }

        /// <summary>
        /// Right clicks, other buttons and every click on a market depth column go to the base
        /// handler. The same is true for clicks outside the rows and in the resize zone, so column
        /// resizing still works.
        /// </summary>
        public override bool ProcessMouseClick(ScalperMouseNativeEventArgs e)
        {
            if (this.orderParameters == null || e.Button != TradingPlatform.BusinessLayer.Native.NativeMouseButtons.Left)
                return base.ProcessMouseClick(e);

            // The row is copied while the lock is held and used after it is released.
            ScalperDataItemBase item = null;
            lock (this.model.ObjectSynchronizer)
            {
                int index = this.GetRowIndex(e.Location);
                if (index >= 0)
                    item = this.model.Items[index];
            }
            if (item == null || this.IsOverResizeZone(e.X))
                return base.ProcessMouseClick(e);

            // When mouse trading is locked, the click returns false and nothing else happens.
            if (this.model is DOMDataModelBase dom && dom.IsMouseTradingLocked)
                return false;

            var orderType = this.orderTypeProvider?.OrderType;
            // With no order type, or with trading not allowed, the user gets a notification
            // centred on the parent window. The click still counts as handled.
            if (orderType == null || !this.model.IsTradingAllowed)
            {
                Application.Instance.Notifications.ShowNotification(loc._("Trading"), loc._("Trading is not allowed for this symbol or account"), "Information", NativeWindowDefaultPositionType.ManualWithCorrectingScreenBorders_CenterByPoint, this.parentWindow?.Bounds);
                return true;
            }

            // A null request ends the click as handled, and no order is sent.
            var request = this.orderParameters.CurrentPlaceOrderParameters(orderType);
            if (request == null)
                return true;

            request.Side = this.GetSide(item);
            // Stop-type orders take the row price as their trigger price, and all others take it
            // as their limit price.
            if (orderType.Behavior == OrderTypeBehavior.Stop)
                request.TriggerPrice = item.Price;
            else
                request.Price = item.Price;
            request.SendingSource = this.orderParameters.SendingSource;

            // The click counts as handled once the request is sent, whatever TryPlaceOrder does
            // with it.
            this.orderParameters.TryPlaceOrder(request);
            return true;
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            var theme = ThemeManager.Instance.CurrentTheme;
            // An alpha of 80 out of 255 keeps the histogram see-through, so the size text stays
            // readable over it. The outline pens use the full theme colours.
            this.bidHistogramColor.Color = Color.FromArgb(80, theme.BuyColor);
            this.askHistogramColor.Color = Color.FromArgb(80, theme.SellColor);
            this.bidOrderPenColor.Color = theme.BuyColor;
            this.askOrderPenColor.Color = theme.SellColor;
            this.tradeObjectColor.Color = theme.AccentColor;
        }

        public override void Localize()
        {
            base.Localize();
            // The header follows DataType, so it only changes on the next Localize call after
            // DataType is set.
            if (this.DataType == SizeColumnType.Bid)
                this.HeaderText = loc._("Bid size");
            else if (this.DataType == SizeColumnType.Ask)
                this.HeaderText = loc._("Ask size");
            else
                this.HeaderText = loc._("Size");
        }

        /// <summary>
        /// The owned colour resources are released before the base disposes.
        /// </summary>
        public override void Dispose()
        {
            this.bidHistogramColor.Dispose();
            this.askHistogramColor.Dispose();
            this.bidOrderPenColor.Dispose();
            this.askOrderPenColor.Dispose();
            this.tradeObjectColor.Dispose();
            base.Dispose();
        }
    }
}
