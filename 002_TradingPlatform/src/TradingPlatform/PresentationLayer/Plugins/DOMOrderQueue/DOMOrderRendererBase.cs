using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins.Model.Columns;
using TradingPlatform.PresentationLayer.Renderers.LadderView;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace TradingPlatform.PresentationLayer.Plugins.DOMOrderQueue
{
    /// <summary>
    /// Base of the order queue columns: in each price row of the ladder it draws the working
    /// orders of the ladder's symbol and account that suit the column. One order shows as its own
    /// cell; several orders at one price show as a group cell whose click opens the details popup.
    /// An order taken out of the popup onto the column is locked to the column and follows the
    /// mouse until released over a row, where it is moved to that row's price.
    /// </summary>
    internal abstract class DOMOrderRendererBase : ScalperColumnBase
    {
        protected OrderColorScheme buyColors;
        protected OrderColorScheme sellColors;
        protected OrderColorScheme accentColors;

        /// <summary>
        /// Orders dragged out of the popup onto this column, by order id.
        /// </summary>
        protected readonly Dictionary<string, OrderDetailItem> lockedOrders = new Dictionary<string, OrderDetailItem>();

        private readonly Dictionary<double, OrderDetailItem> itemsByPrice = new Dictionary<double, OrderDetailItem>();
        private readonly Dictionary<string, OrderDetailItem> singleItems = new Dictionary<string, OrderDetailItem>();
        private readonly Action hideSelection;
        private OrderDetailItem hoveredItem;
        private OrderDetailItem draggedItem;
        private Point mouseLocation;

        protected DOMOrderRendererBase(ScalperGeneralSettings generalSettings, DOMDataModelBase dataModel, IGetOrderParameters orderParameters, DOMOrderDetailsManager orderDetailsManager, IModifierKeys modifierKeys, Action hideSelection)
            : base(generalSettings, dataModel, modifierKeys)
        {
            this.DataModel = dataModel;
            this.OrderParameters = orderParameters;
            this.OrderDetailsManager = orderDetailsManager;
            this.hideSelection = hideSelection;
        }

        protected DOMDataModelBase DataModel { get; }

        protected IGetOrderParameters OrderParameters { get; }

        protected DOMOrderDetailsManager OrderDetailsManager { get; }

        /// <summary>
        /// Whether the column shows the trading object (for example, only one side).
        /// </summary>
        protected abstract bool IsSuitable(ITradingObject tradingObject);

        /// <summary>
        /// Locks the order to this column: it is drawn at the mouse and moved to the price of the
        /// row it is released over.
        /// </summary>
        public void LockOrder(OrderDetailItem item)
        {
            if (item == null || item.Order == null)
                return;

            this.lockedOrders[item.Id] = item;
            this.draggedItem = item;
            this.hideSelection?.Invoke();
        }

        /// <summary>
        /// Working orders of the ladder's symbol (and account, when set) that suit the column.
        /// </summary>
        protected virtual IEnumerable<IOrder> GetOrders()
        {
            var symbol = this.model?.Symbol;
            if (symbol == null)
                return Enumerable.Empty<IOrder>();

            var account = this.model.Account;
            return Core.Instance.Orders.Where(o => o.Symbol == symbol && (account == null || o.Account == account) && this.IsSuitable(o));
        }

        /// <summary>
        /// Colors of the column for the item: its side's scheme (accent for locked orders),
        /// primary when idle and secondary while hovered.
        /// </summary>
        protected virtual OrderItemDrawOptions GetDrawOptions(OrderDetailItem item)
        {
            var options = new OrderItemDrawOptions { State = OrderItemDrawState.Normal };
            OrderColorScheme scheme;
            if (item.Order != null && this.lockedOrders.ContainsKey(item.Id))
                scheme = this.accentColors;
            else
            {
                var side = item.Order?.Side ?? (item as OrderDetailItemGroup)?.GetItem(0).Order?.Side;
                scheme = side == Side.Buy ? this.buyColors : side == Side.Sell ? this.sellColors : this.accentColors;
            }

            if (scheme != null)
            {
                options.BackColor = item.IsHover ? scheme.SecondaryBackColor : scheme.BackColor;
                options.ForeColor = item.IsHover ? scheme.SecondaryForeColor : scheme.ForeColor;
            }

            return options;
        }

        public override void Draw(Graphics gr)
        {
            base.Draw(gr);
            if (!this.Visible || this.model == null)
                return;

            this.UpdateItems();

            var font = this.Font ?? this.GeneralSettings.MainTextFont;
            int rowHeight = this.model.Tick_HeightPixel;
            for (int i = 0; i < this.model.Items.Count; i++)
            {
                if (!this.itemsByPrice.TryGetValue(this.RoundPrice(this.model.Items[i].Price), out var item))
                    continue;

                var cell = new Rectangle(this.Rectangle.X + 1, this.Rectangle.Y + i * rowHeight + 1, this.Rectangle.Width - 2, rowHeight - 2);
                item.DrawFont = font;
                item.Draw(gr, cell, this.GetDrawOptions(item));
            }

            if (this.draggedItem != null)
            {
                var cell = new Rectangle(this.Rectangle.X + 1, this.mouseLocation.Y - rowHeight / 2, this.Rectangle.Width - 2, rowHeight - 2);
                this.draggedItem.DrawFont = font;
                this.draggedItem.Draw(gr, cell, this.GetDrawOptions(this.draggedItem));
            }
        }

        /// <summary>
        /// Rebuilds the cells by price: locked orders are left out, and an existing group of a
        /// price is updated in place so an open popup of it stays bound to it.
        /// </summary>
        private void UpdateItems()
        {
            var orders = this.GetOrders().ToList();

            // Locked orders that are gone (filled or cancelled) are released.
            foreach (var id in this.lockedOrders.Keys.Where(id => orders.All(o => o.Id != id)).ToList())
            {
                if (this.draggedItem == this.lockedOrders[id])
                    this.draggedItem = null;
                this.lockedOrders.Remove(id);
            }

            var byPrice = orders
                .Where(o => !this.lockedOrders.ContainsKey(o.Id))
                .Select(o => this.singleItems.TryGetValue(o.Id, out var existing) ? existing : new OrderDetailItem(o, this.OrderParameters?.SendingSource))
                .GroupBy(i => this.RoundPrice(i.Price))
                .ToDictionary(g => g.Key, g => g.ToList());

            this.singleItems.Clear();
            foreach (var item in byPrice.Values.SelectMany(l => l))
                this.singleItems[item.Id] = item;

            var old = new Dictionary<double, OrderDetailItem>(this.itemsByPrice);
            this.itemsByPrice.Clear();
            foreach (var pair in byPrice)
            {
                if (pair.Value.Count == 1)
                {
                    this.itemsByPrice[pair.Key] = pair.Value[0];
                    continue;
                }

                if (old.TryGetValue(pair.Key, out var previous) && previous is OrderDetailItemGroup group)
                    group.Update(pair.Value);
                else
                    group = new OrderDetailItemGroup(pair.Value);
                this.itemsByPrice[pair.Key] = group;
            }
        }

        private double RoundPrice(double price)
        {
            var symbol = this.model?.Symbol;
            return symbol != null && !double.IsNaN(price) ? symbol.RoundPriceToTickSize(price) : price;
        }

        /// <summary>
        /// Row under the point, or -1.
        /// </summary>
        protected int GetRowIndex(Point location)
        {
            if (this.model == null || this.model.Tick_HeightPixel <= 0 || location.Y < this.Rectangle.Y)
                return -1;

            int index = (location.Y - this.Rectangle.Y) / this.model.Tick_HeightPixel;
            return index < this.model.Items.Count ? index : -1;
        }

        private OrderDetailItem GetItemAt(Point location, out Rectangle cell)
        {
            cell = Rectangle.Empty;
            int index = this.GetRowIndex(location);
            if (index < 0 || !this.Rectangle.Contains(location))
                return null;

            cell = new Rectangle(this.Rectangle.X, this.Rectangle.Y + index * this.model.Tick_HeightPixel, this.Rectangle.Width, this.model.Tick_HeightPixel);
            return this.itemsByPrice.TryGetValue(this.RoundPrice(this.model.Items[index].Price), out var item) ? item : null;
        }

        public override bool ProcessMouseMove(ScalperMouseNativeEventArgs e)
        {
            this.mouseLocation = e.Location;
            if (this.draggedItem != null)
                return true;

            var item = this.GetItemAt(e.Location, out _);
            if (item != this.hoveredItem)
            {
                if (this.hoveredItem != null)
                {
                    this.hoveredItem.IsHover = false;
                    this.hoveredItem.UpdateHoverPoint(Point.Empty);
                }

                this.hoveredItem = item;
                if (item != null)
                    item.IsHover = true;
            }

            item?.UpdateHoverPoint(e.Location);
            return base.ProcessMouseMove(e) || item != null;
        }

        public override bool ProcessMouseUp(ScalperMouseNativeEventArgs e)
        {
            if (this.draggedItem == null)
                return base.ProcessMouseUp(e);

            var item = this.draggedItem;
            this.draggedItem = null;
            this.lockedOrders.Remove(item.Id);

            int index = this.GetRowIndex(e.Location);
            if (index >= 0 && this.Rectangle.Contains(e.Location))
            {
                double price = this.model.Items[index].Price;
                if (this.RoundPrice(price) != this.RoundPrice(item.Price))
                    this.OrderParameters?.ChartVisualTrading(item.Order, ChartTradingOperation.MoveOrder, new ChartTradingOperationValues { price = price });
            }

            return true;
        }

        public override bool ProcessMouseClick(ScalperMouseNativeEventArgs e)
        {
            var item = this.GetItemAt(e.Location, out var cell);
            if (item == null)
                return base.ProcessMouseClick(e);

            if (e.Button == TradingPlatform.BusinessLayer.Native.NativeMouseButtons.Middle)
                item.ProcessMiddleClick();
            else if (item is OrderDetailItemGroup group)
                this.OrderDetailsManager?.Show(this, group, cell);
            else if (e.Button == TradingPlatform.BusinessLayer.Native.NativeMouseButtons.Right)
                item.ProcessRightClick();
            else
                item.ProcessClick(e.Location, cell.Width);

            return true;
        }

        public override bool ProcessMouseLeave(EventArgs e)
        {
            if (this.hoveredItem != null)
            {
                this.hoveredItem.IsHover = false;
                this.hoveredItem = null;
            }

            return base.ProcessMouseLeave(e);
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            foreach (var item in this.itemsByPrice.Values.Concat(this.lockedOrders.Values))
                item.OnThemeChanged();
        }
    }
}
