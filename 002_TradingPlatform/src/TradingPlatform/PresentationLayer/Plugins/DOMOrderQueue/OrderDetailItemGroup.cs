using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Scalper;

namespace TradingPlatform.PresentationLayer.Plugins.DOMOrderQueue
{
    /// <summary>
    /// The orders of one price of an order queue column, shown as one cell with their count and
    /// summed quantity; the details popup lists them one per row.
    /// </summary>
    internal class OrderDetailItemGroup : OrderDetailItem
    {
        private readonly List<OrderDetailItem> items = new List<OrderDetailItem>();

        public OrderDetailItemGroup(IEnumerable<OrderDetailItem> items)
            : base(null, null)
        {
            this.items.AddRange(items);
        }

        /// <summary>
        /// Raised when the group's orders change; an open popup of the group closes then.
        /// </summary>
        public event Action Changed;

        /// <summary>
        /// Cell the group was last drawn in.
        /// </summary>
        public Rectangle Bounds { get; private set; }

        public int Count => this.items.Count;

        public override string Id => string.Join(",", this.items.Select(i => i.Id));

        public override bool AllowDrag => false;

        public override double Price => this.items.FirstOrDefault()?.Price ?? double.NaN;

        protected override string Text
        {
            get
            {
                var first = this.items.FirstOrDefault()?.Order;
                double quantity = this.items.Sum(i => i.Order?.RemainingQuantity ?? 0);
                string total = first != null ? first.Symbol.FormatQuantity(quantity, ScalperRendererBase.DisplayQuantityInLots) : quantity.ToString();
                return this.items.Count + ": " + total;
            }
        }

        public OrderDetailItem GetItem(int index) => this.items[index];

        /// <summary>
        /// Replaces the group's orders and tells the listeners when they differ.
        /// </summary>
        public void Update(IEnumerable<OrderDetailItem> newItems)
        {
            var list = newItems.ToList();
            if (list.Select(i => i.Id).SequenceEqual(this.items.Select(i => i.Id)))
                return;

            this.items.Clear();
            this.items.AddRange(list);
            this.Changed?.Invoke();
        }

        public override void Draw(Graphics graphics, Rectangle bounds, OrderItemDrawOptions options)
        {
            this.Bounds = bounds;
            base.Draw(graphics, bounds, options);
        }

        public void DrawItems(Graphics graphics, Rectangle bounds, int itemHeight, OrderItemDrawOptions options, Font font)
        {
            int top = bounds.Top;
            foreach (var item in this.items)
            {
                item.DrawFont = font;
                item.Draw(graphics, new Rectangle(bounds.Left, top, bounds.Width, itemHeight), options);
                top += itemHeight;
            }
        }

        public override void ProcessMiddleClick()
        {
            foreach (var item in this.items.ToList())
                item.ProcessMiddleClick();
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            if (this.items == null)
                return;
            foreach (var item in this.items)
                item.OnThemeChanged();
        }
    }
}
