/*
 * A chart window with a 12 px header that it forces visible on every layout. It also places the
 * left scale renderer that AccountPerformanceChart assigns to priceScaleRenderer.
 */
using System.Drawing;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.AccountPerformanceChart
{
    sealed class EvnorixChartWindow : ChartWindow
    {
        public ChartNumberVerticalScaleRenderer priceScaleRenderer;

        // construction
        public EvnorixChartWindow(ChartPriceScaleRenderer leftScaleRenderer, ChartPriceScaleRenderer rightScaleRenderer) : base(leftScaleRenderer, rightScaleRenderer)
        {
            HeaderHeight = 12;
        }

        public override void OnLayout(ChartPriceScaleLayoutInfo info = null)
        {
            base.OnLayout(info);
            this.HeaderVisible = true;

            if (this.priceScaleRenderer != null)
            {
                var cr = this.ClientRectangle;
                // The width comes from the shared layout info, or 50 px when none is passed. The
                // scale starts PaddingTop above the client area and is 2 px taller than it.
                var size = info != null ? info.PreferredWidthScalesLeft : 50;
                this.priceScaleRenderer.Rectangle = new Rectangle(0, cr.Y - this.PaddingTop, size, cr.Height + 2);
            }
        }
    }
}
