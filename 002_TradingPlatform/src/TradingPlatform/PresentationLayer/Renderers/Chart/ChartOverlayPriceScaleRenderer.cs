/*
 * Left price scale of an overlay window. It reports the overlay's symbol as its related symbol and
 * draws only when the overlay has a Real symbol and Allowed is set.
 */
using System.Drawing;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class ChartOverlayPriceScaleRenderer : ChartPriceScaleRenderer
    {
        #region field(s)
        private readonly ChartOverlay _overlay;
        #endregion


        #region Properties
        /// <summary>
        /// Null when no overlay was supplied.
        /// </summary>
        protected override BusinessLayer.Symbol RelatedSymbol => _overlay?.Symbol;
        #endregion
        #region Constructor
        public ChartOverlayPriceScaleRenderer(
            Chart chart,
            ChartOverlay overlay,
            ChartPriceScaleRendererWindowType windowType = ChartPriceScaleRendererWindowType.Main,
            ChartCashItemSeriesSettings assignedCashItemSeriesSettings = null
        ) : base(chart, windowType, assignedCashItemSeriesSettings)
        {
            // ChartOverlay passes itself here and sets Window on this renderer after building the
            // window.
            _overlay = overlay;
        }
        #endregion

        public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
            if (!_overlay.IsValid || !_overlay.Allowed)
                return;

            base.Draw(gr, window, windowsContainer, advParams);
        }
    }
}
