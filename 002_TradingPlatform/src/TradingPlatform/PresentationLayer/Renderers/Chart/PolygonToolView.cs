/*
 * Draws a closed polygon through the tool's anchor points and fills it first when the fillable
 * tool's fill flag is set. Draw copies the anchor points into a reusable Point array, and
 * DrawSelection outlines that same array with the highlight pen. Hit testing checks every edge,
 * including the one from the last point back to the first. Exceptions raised while drawing are
 * swallowed.
 */
using System;
using System.Drawing;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class PolygonToolView : ToolView
    {
        /// <summary>
        /// Reused between frames and reallocated only when the number of anchor points changes.
        /// </summary>
        private Point[] _screenPoints;

        public override string Title
        {
            get
            {
                // The triangle test comes first; any other tool type gets an empty title.
                if (this.dataCacheTool is TriangleDataCacheTool)
                {
                    return DataCacheStrings.Triangle();
                }
                if (this.dataCacheTool is PolygonDataCacheTool)
                {
                    return DataCacheStrings.Polygon();
                }
                return string.Empty;
            }
        }

        public PolygonToolView(DataCacheTool tool)
            : base(tool)
        {
            _screenPoints = new Point[tool.PointLevel];
        }

        public override void Draw(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
        {
            try
            {
                if (_screenPoints.Length != this.screenPoints.Length)
                {
                    _screenPoints = new Point[this.screenPoints.Length];
                }

                for (int i = 0; i < this.screenPoints.Length; i++)
                {
                    _screenPoints[i] = new Point(this.screenPoints[i][0], this.screenPoints[i][1]);
                }

                var fillable = dataCacheTool as FillableDataCacheTool;

                // The fill is drawn before the outline, so the border stays on top.
                if (fillable.fill)
                    gr.FillPolygon(fillable.FillBrush, this._screenPoints, ww.ClientRectangle);
                gr.DrawPolygon(this.dataCacheTool.Pen, this._screenPoints, ww.ClientRectangle);
                base.Draw(gr, ww, param);
            }
            catch (Exception)
            {
            }
        }

        protected override void DrawSelection(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
        {
            try
            {
                // This uses the _screenPoints array filled by the most recent Draw call.
                if (this.AllowSelection())
                    gr.DrawPolygon(this.dataCacheTool.PenHighlight, this._screenPoints, ww.ClientRectangle);
                base.DrawSelection(gr, ww, param);
            }
            catch
            {
            }
        }
        public override bool IsSelectCheck(int x, int y, Rectangle screenRect)
        {
            for (int i = 0; i < screenPoints.Length; i++)
            {
                // j wraps to 0 on the last point to close the polygon: with 3 points the edges
                // tested are 0-1, 1-2 and 2-0.
                int j = i + 1 < screenPoints.Length ? i + 1 : 0;
                // The squared distance to the edge is compared directly with HitTestSize.
                if (ChartMath.CalcDistanceSqrFromPointToSection(screenPoints[i], screenPoints[j], x, y) <= this.dataCacheTool.HitTestSize)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
