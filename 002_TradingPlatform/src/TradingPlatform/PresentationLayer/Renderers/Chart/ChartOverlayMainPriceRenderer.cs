/*
 * Main price renderer for an overlay. It draws only when its overlay's Allowed flag is set. Each
 * assignment of BarsLineColorPen also rebuilds the marker and value-plate brushes in the same
 * color.
 */
using System.Drawing;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class ChartOverlayMainPriceRenderer : ChartMainPriceRenderer
    {
        #region field(s)
        private readonly ChartOverlay _overlay;
        #endregion


        #region Properties
        public SolidBrush MarkerBrush { get; private set; }
        public SolidBrush PlateValueBrush { get; private set; }
        public override Pen BarsLineColorPen
        {
            get => base.BarsLineColorPen;
            set
            {
                base.BarsLineColorPen = value;
                MarkerBrush = new(value.Color);
                PlateValueBrush = new(value.Color);
            }
        }
        #endregion


        #region Constructor
        /// <summary>
        /// The base is built from overlay.Chart, so the overlay must have Chart set before creating
        /// this renderer.
        /// </summary>
        public ChartOverlayMainPriceRenderer(ChartOverlay overlay) : base(overlay.Chart)
        {
            _overlay = overlay;
        }
        #endregion


        /// <summary>
        /// A drawing type change is applied by assigning it to this renderer's own
        /// ChartDrawingType.
        /// </summary>
        protected override void OnChartDrawingTypeChanged(ChartDrawingType chartDrawingType)
        {
            this.ChartDrawingType = chartDrawingType;
        }

        public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
            if (!_overlay.Allowed)
                return;

            base.Draw(gr, window, windowsContainer, advParams);
        }
    }
}
