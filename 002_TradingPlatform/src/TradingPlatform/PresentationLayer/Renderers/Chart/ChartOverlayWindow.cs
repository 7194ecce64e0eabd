/*
 * Window holding an overlay's renderers. After the base layout it shows the left price scale only
 * for the chart's active overlay with SeparateScale on, sized to the preferred left width and to
 * the client height plus top padding. Otherwise it hides the scale.
 */
using System.Drawing;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class ChartOverlayWindow : ChartWindow
    {
        #region Constructor
        public ChartOverlayWindow(ChartPriceScaleRenderer PriceScaleRenderer, ChartPriceScaleRenderer leftPriceScaleRenderer) : base(PriceScaleRenderer, leftPriceScaleRenderer)
        {}
        #endregion

        public ChartOverlay Overlay { get; set; }

        public override void Dispose()
        {
            // The back-reference is cleared before the base disposes.
            Overlay = null;
            base.Dispose();
        }

        public override void OnLayout(ChartPriceScaleLayoutInfo info = null)
        {
            base.OnLayout(info);

            // The scale is left as is when there is no left renderer or no layout info.
            if (LeftPriceScaleRenderer is not null && info is not null)
            {
                if (ReferenceEquals(Overlay.Chart.ActiveOverlay, Overlay) && Overlay.SeparateScale)
                {
                    var rec = this.ClientRectangle;
                    LeftPriceScaleRenderer.Visible = true;
                    // Starts at x 0 and extends upward by PaddingTop, so the scale also covers the
                    // top padding.
                    LeftPriceScaleRenderer.Rectangle = new(0, rec.Y - PaddingTop, info.PreferredWidthScalesLeft, rec.Height + PaddingTop);
                }
                else
                {
                    LeftPriceScaleRenderer.Visible = false;
                }
            }
        }
    }
}
