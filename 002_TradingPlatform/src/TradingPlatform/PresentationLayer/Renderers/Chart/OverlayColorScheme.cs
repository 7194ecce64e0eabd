/*
 * Holds the four colors that ChartOverlay.ColorScheme copies into its renderer's brushes and pens.
 */
using System.Drawing;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class OverlayColorScheme
    {
        #region Properties
        public Color BuyColor { get; set; }
        public Color SellColor { get; set; }
        public Color LineColor { get; set; }
        public Color DojiColor { get; set; }
        #endregion
    }
}
