/*
 * Draws an arrow line and hides the arrowhead while the end point is above the window. It switches
 * the tool pen's end cap to flat and restores the custom cap captured when the view was built.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class LineArrowToolView : LineToolView
    {
        #region Properties
        public override string Title => Resources.LineArrow;
        #endregion Properties

        #region Fields
        LineArrowDataCacheTool lineArrowDataCacheTool;
        CustomLineCap defEndCap;

        #endregion Fields

        #region Constructors

        public LineArrowToolView(DataCacheTool tool) : base(tool)
        {
            // For other tool types the typed reference stays null and Draw changes nothing.
            if (!(dataCacheTool is LineArrowDataCacheTool)) return;
            lineArrowDataCacheTool = (dataCacheTool as LineArrowDataCacheTool);
            if (lineArrowDataCacheTool.Pen.EndCap == LineCap.Custom)
                this.defEndCap = lineArrowDataCacheTool.Pen.CustomEndCap;

        }

        #endregion Constructors

        #region Methods

        public override void Draw(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
        {
            if (lineArrowDataCacheTool != null)
            {
                // The cap is set on the tool's own pen, so it stays changed until the next Draw
                // resets it.
                if (this.screenPoints[1][1] < 0)
                {
                    lineArrowDataCacheTool.Pen.EndCap = LineCap.Flat;
                }
                else
                {
                    lineArrowDataCacheTool.Pen.CustomEndCap = this.defEndCap;
                }
            }
            base.Draw(gr, ww, param);
        }

        #endregion Methods
    }
}
