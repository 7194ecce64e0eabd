/*
 * Counts traded volume per price from the symbol's NewLast events into a concurrent dictionary. On
 * each Draw it fixes a bar scale shared with the opposite column and sums the remaining quantity
 * of the column's working orders per price, then the base draws the rows. Subclasses choose the
 * volume shown through GetVolume and the orders taken through OrderSide. RecalculateData
 * subscribes to the current symbol; ResetData unsubscribes and clears, and Dispose calls it. Left
 * clicks place limit orders and middle clicks cancel.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.LadderView;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    /// <summary>
    /// A trades column of the DOM ladder: the volume bought and sold at each price since the data
    /// was last reset, and the user's working orders at their prices. A click on a row places an
    /// order at that price, a click with the wheel button cancels the orders standing there.
    /// </summary>
    internal abstract class LastTradesColumnRendererBase : DOMRendererBase, IShowInSpread
    {
        protected readonly DOMDataModelBase scalperData;
        private readonly IGetOrderParameters orderParameters;
        private readonly NewOrderSizesRenderer newOrderSizes;
        private readonly IRenderingNativeControl nativeControl;
        private readonly Action redraw;

        /// <summary>
        /// Volume bought (Item1) and sold (Item2) at each price.
        /// </summary>
        private readonly ConcurrentDictionary<double, Tuple<double, double>> volumes = new ConcurrentDictionary<double, Tuple<double, double>>();
        /// <summary>
        /// The symbol whose NewLast event is handled here. Null while not subscribed.
        /// </summary>
        private Symbol subscribedSymbol;
        /// <summary>
        /// Price of the previous accepted trade, used to classify trades that carry no aggressor
        /// flag. NaN means no trade has been seen since the last reset.
        /// </summary>
        private double lastPrice = double.NaN;
        /// <summary>
        /// Side of the previous trade. ResetData does not change it, and it starts as buy.
        /// </summary>
        private bool lastWasBuy = true;

        protected readonly ColorResource buyColor = new ColorResource();
        protected readonly ColorResource sellColor = new ColorResource();
        private readonly ColorResource orderBackColor = new ColorResource();

        protected LastTradesColumnRendererBase(ScalperGeneralSettings generalSettings, DOMDataModelBase scalperData, IGetOrderParameters orderParameters, NewOrderSizesRenderer newOrderSizes, IRenderingNativeControl nativeControl, Action redraw)
            : base(generalSettings, scalperData)
        {
            this.scalperData = scalperData;
            this.orderParameters = orderParameters;
            this.newOrderSizes = newOrderSizes;
            this.nativeControl = nativeControl;
            this.redraw = redraw;
        }

        /// <summary>
        /// The column of the other side, which shares the scale of the histogram.
        /// </summary>
        public LastTradesColumnRendererBase OppositeSideRenderer { get; set; }

        /// <summary>
        /// Side of the orders the column places and shows; null shows both sides.
        /// </summary>
        protected abstract Side? OrderSide { get; }

        /// <summary>
        /// Volume the column shows at a price.
        /// </summary>
        protected abstract double GetVolume(double buyVolume, double sellVolume);

        /// <summary>
        /// A price with no trades returns false with both volumes zero.
        /// </summary>
        protected bool TryGetVolumes(double price, out double buyVolume, out double sellVolume)
        {
            if (this.volumes.TryGetValue(price, out var v))
            {
                buyVolume = v.Item1;
                sellVolume = v.Item2;
                return true;
            }

            buyVolume = sellVolume = 0;
            return false;
        }

        /// <summary>
        /// Largest volume the column shows, for the histogram's scale.
        /// </summary>
        internal double MaxVolume => this.volumes.Values.Select(v => this.GetVolume(v.Item1, v.Item2)).DefaultIfEmpty(0).Max();

        /// <summary>
        /// Forgets the traded volumes and stops listening to the symbol's trades.
        /// </summary>
        public void ResetData()
        {
            // Detaching the handler stops the symbol from calling into this column before the
            // counts are cleared.
            if (this.subscribedSymbol != null)
                this.subscribedSymbol.NewLast -= this.OnNewLast;
            this.subscribedSymbol = null;
            this.volumes.Clear();
            this.lastPrice = double.NaN;
        }

        /// <summary>
        /// Starts counting the trades of the model's current symbol.
        /// </summary>
        public void RecalculateData()
        {
            var symbol = this.scalperData?.Symbol;
            // Calling again for the same symbol does nothing, so the handler is never attached
            // twice. A change of symbol keeps the counts already collected until ResetData clears
            // them.
            if (symbol == null || symbol == this.subscribedSymbol)
                return;

            if (this.subscribedSymbol != null)
                this.subscribedSymbol.NewLast -= this.OnNewLast;
            this.subscribedSymbol = symbol;
            symbol.NewLast += this.OnNewLast;
        }

        private void OnNewLast(Symbol symbol, Last last)
        {
            // Trades without a price, or with a size of zero or less, are ignored.
            if (double.IsNaN(last.Price) || last.Size <= 0)
                return;

            bool isBuy;
            // Without an aggressor flag the side is inferred from the price. A price above the
            // previous trade is a buy and one below is a sell; an equal price, or the first trade
            // after a reset, repeats the previous side. Example: 10.00 flagged sell, then
            // unflagged trades at 10.01, 10.01 and 10.00 count as buy, buy, sell.
            if (last.AggressorFlag == AggressorFlag.Buy)
                isBuy = true;
            else if (last.AggressorFlag == AggressorFlag.Sell)
                isBuy = false;
            else
                isBuy = double.IsNaN(this.lastPrice) || last.Price == this.lastPrice ? this.lastWasBuy : last.Price > this.lastPrice;

            // Stored for every accepted trade, flagged or not, so the next unflagged trade is
            // compared with this one.
            this.lastPrice = last.Price;
            this.lastWasBuy = isBuy;

            // Rounding to the tick size puts each trade on a ladder row, so DrawCell can find it
            // by the row's price.
            double price = symbol.RoundPriceToTickSize(last.Price);
            // A new price starts with the size in one slot and zero in the other. An existing
            // price gets a new tuple with the size added: 5 bought and then 3 sold gives (5, 3).
            this.volumes.AddOrUpdate(price,
                p => Tuple.Create(isBuy ? last.Size : 0, isBuy ? 0 : last.Size),
                (p, v) => Tuple.Create(v.Item1 + (isBuy ? last.Size : 0), v.Item2 + (isBuy ? 0 : last.Size)));
        }

        /// <summary>
        /// Working orders of the account in the symbol that the column shows.
        /// </summary>
        protected IEnumerable<Order> GetOrders()
        {
            var symbol = this.scalperData?.Symbol;
            var account = this.scalperData?.Account;
            if (symbol == null || account == null)
                return Enumerable.Empty<Order>();

            // The filter requires both symbol and account to match. A null OrderSide keeps orders
            // of both sides.
            return Core.Instance.Orders.Where(o => o.Symbol == symbol && o.Account == account && (this.OrderSide == null || o.Side == this.OrderSide));
        }

        /// <summary>
        /// Orders with stop behaviour are placed at their trigger price and all others at their
        /// price. This single rule drives grouping, drawing and cancelling by price.
        /// </summary>
        private static double GetOrderPrice(Order order) => order.OrderType != null && order.OrderType.Behavior == OrderTypeBehavior.Stop ? order.TriggerPrice : order.Price;

        /// <summary>
        /// One entry per order, so two orders at the same price give that price twice.
        /// </summary>
        public ICollection<double> GetTradeObjectsPrices() => this.GetOrders().Select(GetOrderPrice).ToList();

        /// <summary>
        /// Cancels the column's orders standing at the price.
        /// </summary>
        public void Close(double price)
        {
            // ToList makes a snapshot before the cancel requests are sent. Every column order at
            // exactly that price is cancelled.
            foreach (var order in this.GetOrders().Where(o => GetOrderPrice(o) == price).ToList())
                Core.Instance.CancelOrder(new CancelOrderRequestParameters { Order = order, SendingSource = this.orderParameters?.SendingSource });
            this.redraw?.Invoke();
        }

        public override void Draw(Graphics gr)
        {
            if (!this.Visible)
                return;

            // Taking the larger of both columns' maxima keeps the buy and sell bars comparable. If
            // the most bought at one price is 400 and the most sold is 250, both columns scale to
            // 400.
            double max = this.MaxVolume;
            if (this.OppositeSideRenderer != null)
                max = Math.Max(max, this.OppositeSideRenderer.MaxVolume);
            this.scale = max;

            // Quantities at the same price are summed: buy orders of 2 and 3 at 100.25 show 5
            // there. The dictionary is rebuilt on every Draw, so filled or cancelled orders
            // disappear at the next redraw.
            var orders = this.GetOrders().GroupBy(GetOrderPrice).ToDictionary(g => g.Key, g => g.Sum(o => o.RemainingQuantity));
            this.ordersByPrice = orders;

            base.Draw(gr);
        }

        /// <summary>
        /// Both fields are set in Draw before the base draws the rows, and DrawCell reads them
        /// while it does.
        /// </summary>
        private double scale;
        private Dictionary<double, double> ordersByPrice = new Dictionary<double, double>();

        protected override void DrawCell(Graphics gr, int index, ScalperDataItemBase item, Rectangle cell)
        {
            if (this.TryGetVolumes(item.Price, out double buy, out double sell))
                this.DrawVolume(gr, buy, sell, this.scale, cell);

            if (this.ordersByPrice.TryGetValue(item.Price, out double quantity))
            {
                // The order box is inset by one pixel and drawn after the volume, so it covers
                // that row's bar and volume text.
                var orderRect = new Rectangle(cell.X + 1, cell.Y + 1, cell.Width - 3, cell.Height - 3);
                gr.FillRectangle(this.orderBackColor.Brush, orderRect);
                // The outline uses the sell colour only in the sell column; the column showing
                // both sides outlines every order in the buy colour.
                gr.DrawRectangle(this.OrderSide == Side.Sell ? this.sellColor.Pen : this.buyColor.Pen, orderRect);
                this.DrawText(gr, this.FormatQuantity(quantity), this.textColor.Brush, cell);
            }
        }

        /// <summary>
        /// Draws the traded volume of one price.
        /// </summary>
        protected virtual void DrawVolume(Graphics gr, double buyVolume, double sellVolume, double maxVolume, Rectangle cell)
        {
            double volume = this.GetVolume(buyVolume, sellVolume);
            if (volume <= 0)
                return;

            if (maxVolume > 0)
            {
                // Volumes above the maximum are clipped to the full width. Example: a 100-pixel
                // cell with volume 60 and maximum 240 gives a 25-pixel bar.
                int width = (int)(cell.Width * Math.Min(1, volume / maxVolume));
                gr.FillRectangle(this.OrderSide == Side.Sell ? this.sellColor.Brush : this.buyColor.Brush, cell.X, cell.Y + 1, width, cell.Height - 2);
            }

            this.DrawText(gr, this.FormatQuantity(volume), this.textColor.Brush, cell);
        }

        public override bool ProcessMouseClick(ScalperMouseNativeEventArgs e)
        {
            // Price of the clicked row, or NaN outside the ladder.
            double price = this.GetPrice(e.Location);
            if (double.IsNaN(price) || this.IsOverResizeZone(e.X))
                return base.ProcessMouseClick(e);

            // A middle click cancels orders before any of the checks below, so it works even when
            // mouse trading is locked.
            if (e.Button == TradingPlatform.BusinessLayer.Native.NativeMouseButtons.Middle)
            {
                this.Close(price);
                return true;
            }

            // Placing an order needs the left button, order parameters, unlocked mouse trading,
            // and trading allowed by the model.
            if (e.Button != TradingPlatform.BusinessLayer.Native.NativeMouseButtons.Left || this.orderParameters == null || this.scalperData.IsMouseTradingLocked || !this.model.IsTradingAllowed)
                return base.ProcessMouseClick(e);

            // The column showing both sides picks the side from the price. With the ask at 100.50,
            // a click at 100.50 places a sell and a click at 100.25 places a buy.
            var side = this.OrderSide ?? (price >= this.model.CurrentAsk ? Side.Sell : Side.Buy);
            // Takes the first limit order type of the symbol's connection. If there is none, the
            // click is consumed and no order is sent.
            var orderType = Core.Instance.OrderTypes.FirstOrDefault(ot => ot.Behavior == OrderTypeBehavior.Limit && ot.ConnectionId == this.model.Symbol.ConnectionId);
            if (orderType == null)
                return true;

            var request = this.orderParameters.CurrentPlaceOrderParameters(orderType);
            if (request == null)
                return true;

            request.Side = side;
            request.Price = price;
            request.SendingSource = this.orderParameters.SendingSource;
            // The size is added to the new-order sizes display only when the order was placed.
            if (this.orderParameters.TryPlaceOrder(request, this.redraw))
                this.newOrderSizes?.Add(price, side, request.Quantity);
            return true;
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            var theme = ThemeManager.Instance.CurrentTheme;
            // Alpha 96 keeps the bars and order outlines translucent.
            this.buyColor.Color = Color.FromArgb(96, theme.BuyColor);
            this.sellColor.Color = Color.FromArgb(96, theme.SellColor);
            this.orderBackColor.Color = theme.SecondaryBackColor;
        }

        public override void Dispose()
        {
            // ResetData runs first so the symbol's event handler is detached before the colour
            // resources are released.
            this.ResetData();
            this.buyColor.Dispose();
            this.sellColor.Dispose();
            this.orderBackColor.Dispose();
            base.Dispose();
        }
    }
}
