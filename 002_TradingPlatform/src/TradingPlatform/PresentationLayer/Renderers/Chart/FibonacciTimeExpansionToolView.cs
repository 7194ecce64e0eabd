/*
 * Extends the Fibonacci time extension tool so that time levels are measured from the third
 * anchor's X rather than the second's. It also draws a guide line from the second anchor to the
 * third.
 */
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;


namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class FibonacciTimeExpansionToolView : FibonacciTimeExtensionToolView
    {
        public override string Title
        {
            get
            {
                return EnumExtensions.GetDescription(DrawingType.FibonacciTimeExpansion);
            }
        }

        public FibonacciTimeExpansionToolView(DataCacheTool dcTool)
          : base(dcTool)
        {
        }

        /// <summary>
        /// The level spacing still comes from anchors 0 and 1; only the origin moves to anchor 2.
        /// </summary>
        protected override int StartScreenPointX => this.screenPoints[2][0];

        protected override void DrawGeneralLines(
          Graphics gr,
          ChartWindow ww)
        {
            // The base draws the anchor 0 to 1 line, and this adds the 1 to 2 segment.
            base.DrawGeneralLines(gr, ww);
            this.DrawGeneralLineWithRay(gr, ww, this.screenPoints[1][0], this.screenPoints[1][1], this.screenPoints[2][0], this.screenPoints[2][1], this.dataCacheTool.RayType);
        }
    }
}
