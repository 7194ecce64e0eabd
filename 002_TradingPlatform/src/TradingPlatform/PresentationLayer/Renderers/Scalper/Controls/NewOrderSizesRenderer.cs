/*
 * Keeps a short-lived list of orders sent from the ladder and outlines their rows in the side's
 * colour, with the size as text. Add appends an entry stamped with the UTC time, TickAsync drops
 * entries older than ShowTime, and Draw works on a copy. All three touch the list only under a
 * lock on the list itself, which keeps adding, pruning and copying from interleaving.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    /// <summary>
    /// Marks the rows where orders were just sent from the ladder, with their side and size,
    /// until the order shows up among the working orders or a short time passes.
    /// </summary>
    internal class NewOrderSizesRenderer : ScalperRendererBase
    {
        private static readonly TimeSpan ShowTime = TimeSpan.FromSeconds(2);

        private readonly ScalperGeneralSettings generalSettings;
        private readonly Level2ModelBase model;
        /// <summary>
        /// The items are the price, the side, the quantity and the UTC time of the Add call.
        /// </summary>
        private readonly List<Tuple<double, Side, double, DateTime>> newOrders = new List<Tuple<double, Side, double, DateTime>>();
        private readonly ColorResource buyColor = new ColorResource();
        private readonly ColorResource sellColor = new ColorResource();
        private readonly StringFormat format = new StringFormat { Alignment = StringAlignment.Far, LineAlignment = StringAlignment.Center, FormatFlags = StringFormatFlags.NoWrap };

        public NewOrderSizesRenderer(ScalperGeneralSettings generalSettings, Level2ModelBase model)
        {
            this.generalSettings = generalSettings;
            this.model = model;
        }

        /// <summary>
        /// Marks an order just sent at the price.
        /// </summary>
        public void Add(double price, Side side, double quantity)
        {
            lock (this.newOrders)
                this.newOrders.Add(Tuple.Create(price, side, quantity, DateTime.UtcNow));
        }

        public override void TickAsync()
        {
            base.TickAsync();
            var now = DateTime.UtcNow;
            lock (this.newOrders)
                this.newOrders.RemoveAll(o => now - o.Item4 > ShowTime);
        }

        public override void Draw(Graphics gr)
        {
            if (!this.Visible || this.model == null)
                return;

            List<Tuple<double, Side, double, DateTime>> orders;
            lock (this.newOrders)
                orders = this.newOrders.ToList();

            // Rows are scanned from top to bottom and matched to orders by exact price equality.
            // The loop ends at once when no orders are pending.
            for (int i = 0; i < this.model.Items.Count && orders.Count > 0; i++)
            {
                var item = this.model.Items[i];
                foreach (var order in orders.Where(o => o.Item1 == item.Price))
                {
                    // One pixel less in width and height keeps the outline's right and bottom
                    // edges inside the row. Several orders at one price are drawn over each other
                    // in the same box.
                    var row = new Rectangle(this.Rectangle.X, this.Rectangle.Y + i * this.model.Tick_HeightPixel, this.Rectangle.Width - 1, this.model.Tick_HeightPixel - 1);
                    var color = order.Item2 == Side.Buy ? this.buyColor : this.sellColor;
                    gr.DrawRectangle(color.Pen, row);
                    // Without a symbol, the raw quantity is printed.
                    string size = this.model.Symbol != null ? this.model.Symbol.FormatQuantity(order.Item3, DisplayQuantityInLots) : order.Item3.ToString();
                    gr.DrawString(size, this.generalSettings.MainTextFont, color.Brush, row, this.format);
                }
            }
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            this.buyColor.Color = ThemeManager.Instance.CurrentTheme.BuyColor;
            this.sellColor.Color = ThemeManager.Instance.CurrentTheme.SellColor;
        }

        public override void Dispose()
        {
            this.buyColor.Dispose();
            this.sellColor.Dispose();
            base.Dispose();
        }
    }
}
