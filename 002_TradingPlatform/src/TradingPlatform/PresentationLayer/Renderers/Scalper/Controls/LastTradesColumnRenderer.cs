/*
 * Fixes the trades column to one side, chosen at construction. It shows and places only orders of
 * that side, takes only that side's part of the traded volume, and sets its header to Buy or Sell.
 */
using System;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.LadderView;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    /// <summary>
    /// Trades column of one side: the volume bought (or sold) at each price and the user's buy
    /// (or sell) orders.
    /// </summary>
    internal class LastTradesColumnRenderer : LastTradesColumnRendererBase
    {
        private readonly Side side;

        public LastTradesColumnRenderer(ScalperGeneralSettings generalSettings, DOMDataModelBase scalperData, Side side, IGetOrderParameters orderParameters, NewOrderSizesRenderer newOrderSizes, IRenderingNativeControl nativeControl, Action redraw)
            : base(generalSettings, scalperData, orderParameters, newOrderSizes, nativeControl, redraw)
        {
            this.side = side;
        }

        protected override Side? OrderSide => this.side;

        /// <summary>
        /// Example: with 30 bought and 10 sold at a price, the buy column shows 30 and the sell
        /// column shows 10.
        /// </summary>
        protected override double GetVolume(double buyVolume, double sellVolume) => this.side == Side.Buy ? buyVolume : sellVolume;

        public override void Localize()
        {
            base.Localize();
            this.HeaderText = this.side == Side.Buy ? loc._("Buy") : loc._("Sell");
        }
    }
}
