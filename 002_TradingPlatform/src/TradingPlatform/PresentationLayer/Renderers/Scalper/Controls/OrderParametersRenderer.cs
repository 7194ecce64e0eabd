/*
 * Draws a narrow coloured bar at the left edge of each ladder row whose price matches a working
 * order of the model's account and symbol. The orders are read from Core.Instance.Orders on every
 * draw. Buy orders get the buy colour, and all other orders get the sell colour.
 */
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    /// <summary>
    /// Marks, at the left edge of the price column, the prices where the account has working
    /// orders in the symbol, in the colour of the orders' side.
    /// </summary>
    internal class OrderParametersRenderer : ScalperRendererBase
    {
        private const int MarkWidth = 3;

        private readonly Level2ModelBase model;
        private readonly ColorResource buyColor = new ColorResource();
        private readonly ColorResource sellColor = new ColorResource();

        public OrderParametersRenderer(Level2ModelBase model)
        {
            this.model = model;
        }

        public override void Draw(Graphics gr)
        {
            if (!this.Visible || this.model?.Symbol == null || this.model.Account == null || this.model.Tick_HeightPixel <= 0)
                return;

            // The orders are filtered once per draw and then checked against every row.
            var orders = Core.Instance.Orders.Where(o => o.Symbol == this.model.Symbol && o.Account == this.model.Account).ToList();
            if (orders.Count == 0)
                return;

            for (int i = 0; i < this.model.Items.Count; i++)
            {
                double price = this.model.Items[i].Price;
                foreach (var order in orders)
                {
                    // Orders with stop behaviour are placed at their trigger price; all others are
                    // placed at their Price.
                    double orderPrice = order.OrderType != null && order.OrderType.Behavior == OrderTypeBehavior.Stop ? order.TriggerPrice : order.Price;
                    if (orderPrice != price)
                        continue;

                    int y = this.Rectangle.Y + i * this.model.Tick_HeightPixel;
                    // The bar is MarkWidth pixels wide and two pixels shorter than the row,
                    // leaving one pixel above and below it. With 20-pixel rows, it spans y + 1 to
                    // y + 18.
                    gr.FillRectangle(order.Side == Side.Buy ? this.buyColor.Brush : this.sellColor.Brush, this.Rectangle.X, y + 1, MarkWidth, this.model.Tick_HeightPixel - 2);
                    // Only the first matching order colours a row. A price with both buy and sell
                    // orders takes the side of whichever order comes first in the list.
                    break;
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
