/*
 * Draws a Gann line: one 45-degree line from the first anchor to the top edge of the window, or to
 * the bottom edge when the tool is mirrored. DrawLong computes the end point on each paint and
 * keeps it in pointEnd. IsSelectCheck reuses that point, so selection follows the last drawn line.
 */
using System;
using System.Drawing;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class GannLineToolView : ToolView
    {
        #region Properties

        public override string Title => Resources.GannLine;

        #endregion Properties

        #region Fields

        /// <summary>
        /// Screen endpoints from the last DrawLong; pointEnd stays (0, 0) until the first draw.
        /// </summary>
        Point pointStart;
        Point pointEnd;

        #endregion Fields

        #region Constructors
        public GannLineToolView(DataCacheTool dcTool) : base(dcTool)
        {

        }

        #endregion Constructors

        #region Methods

        public override bool IsSelectCheck(int x, int y, Rectangle screenRect)
        {

            return IsSelectedLineWithRay(new Point(screenPoints[0][0], screenPoints[0][1]), this.pointEnd, screenRect, x, y);
        }

        void DrawLong(Graphics gr, ChartWindow ww, bool isSelected)
        {
            var gl = dataCacheTool as GannLineDataCacheTool;
            bool mirrored = gl.mirrored;

            var pen = isSelected ? gl.PenHighlight : gl.Pen;
            var cw = ww.ClientRectangle;

            this.pointStart = new Point(screenPoints[0][0], screenPoints[0][1]);
            // Tan(Atan(1)) is 1, so the horizontal run equals the vertical distance to the edge.
            // An anchor at (100, 50) ends at (150, 0) unmirrored, or at (100 + height - 50,
            // height) when mirrored.
            if (mirrored)
            {
                this.pointEnd = new Point(screenPoints[0][0] + (int)((cw.Height - screenPoints[0][1]) / Math.Tan(Math.Atan(1))), cw.Height);
            }
            else
            {
                this.pointEnd = new Point(screenPoints[0][0] + (int)(screenPoints[0][1] / Math.Tan(Math.Atan(1))), 0);
            }

            // The tool's ray type, ray pen and halo pen apply here, so the line can be extended
            // beyond the computed end point.
            DrawLineWithRay(gr, ww, this.pointStart.X, this.pointStart.Y, this.pointEnd.X, this.pointEnd.Y, gl.RayType, pen, gl.PenRay, isSelected, gl.PenHalo);
        }

        public override void Draw(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
        {
            DrawLong(gr, ww, false);

            base.Draw(gr, ww, param);
        }

        protected override void DrawSelection(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
        {
            if (AllowSelection())
                DrawLong(gr, ww, true);
            base.DrawSelection(gr, ww, param);
        }

        #endregion Methods
    }
}
