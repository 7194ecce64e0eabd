/*
 * Fills the column that shows both sides of the trades. It passes the sum of bought and sold
 * volume to the base column, which uses it to scale the bars. It then draws each row as one bar
 * split between the buy colour and the sell colour, with both volumes written as text.
 */
using System;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.LadderView;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    /// <summary>
    /// Trades column of both sides: at each price the bought and the sold volume share one bar,
    /// split in proportion; the user's orders of both sides are shown.
    /// </summary>
    internal class BuySellTradesColumnRenderer : LastTradesColumnRendererBase
    {
        public BuySellTradesColumnRenderer(ScalperGeneralSettings generalSettings, DOMDataModelBase scalperData, IGetOrderParameters orderParameters, NewOrderSizesRenderer newOrderSizes, IRenderingNativeControl nativeControl, Action redraw)
            : base(generalSettings, scalperData, orderParameters, newOrderSizes, nativeControl, redraw)
        {
        }

        /// <summary>
        /// Null makes the base column show and cancel the orders of both sides. For a clicked order
        /// it chooses the side by comparing the price with the current ask.
        /// </summary>
        protected override Side? OrderSide => null;

        protected override double GetVolume(double buyVolume, double sellVolume) => buyVolume + sellVolume;

        protected override void DrawVolume(Graphics gr, double buyVolume, double sellVolume, double maxVolume, Rectangle cell)
        {
            double volume = buyVolume + sellVolume;
            if (volume <= 0)
                return;

            if (maxVolume > 0)
            {
                int width = (int)(cell.Width * Math.Min(1, volume / maxVolume));
                // Example: a 100-pixel cell with buy 30, sell 10 and maxVolume 80 gives volume 40
                // and width 50. buyWidth is then (int)37.5 = 37, so the sell part gets the
                // remaining 13 pixels. Because of the truncation, the sell part always takes the
                // rounding remainder.
                int buyWidth = (int)(width * buyVolume / volume);
                gr.FillRectangle(this.buyColor.Brush, cell.X, cell.Y + 1, buyWidth, cell.Height - 2);
                gr.FillRectangle(this.sellColor.Brush, cell.X + buyWidth, cell.Y + 1, width - buyWidth, cell.Height - 2);
            }

            // Both volumes are written as "buy / sell", whether or not a bar was drawn.
            this.DrawText(gr, this.FormatQuantity(buyVolume) + " / " + this.FormatQuantity(sellVolume), this.textColor.Brush, cell);
        }

        public override void Localize()
        {
            base.Localize();
            this.HeaderText = loc._("Buy sell volume distribution");
        }
    }
}
