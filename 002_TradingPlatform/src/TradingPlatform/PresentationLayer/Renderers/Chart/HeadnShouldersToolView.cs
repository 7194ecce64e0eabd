/*
 * Draws a head-and-shoulders pattern from its anchor points. A polyline runs through all of them.
 * Once every point is placed, a neckline through points 2 and 4 is extended to where it meets the
 * outer segments 0–1 and 5–6, with optional filled triangles for both shoulders and the head. Draw
 * stores those crossings in tl and dr, and IsSelectCheck tests the mouse against the neckline
 * between them, using points 2 and 4 where a crossing is missing.
 */
using System;
using System.Drawing;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class HeadnShouldersToolView : ToolView
    {
        #region Properties

        public override string Title => Resources.HeadsAndShoulders;
        #endregion Properties

        #region Fields

        /// <summary>
        /// Screen copies of the anchor points, resized in Draw whenever the point count changes.
        /// </summary>
        Point[] drawPoints;
        /// <summary>
        /// Left and right neckline crossings from the last full Draw; null when the segment misses
        /// the neckline or is parallel to it.
        /// </summary>
        Point? tl;
        Point? dr;
        #endregion Fields

        #region Constructors
        public HeadnShouldersToolView(DataCacheTool dataCacheTool) : base(dataCacheTool)
        {
            drawPoints = new Point[dataCacheTool.PointLevel];
        }
        #endregion Constructors

        #region Methods

        public override void Draw(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
        {
            try
            {
                if (drawPoints.Length != screenPoints.Length)
                    drawPoints = new Point[screenPoints.Length];

                for (int i = 0; i < screenPoints.Length; i++)
                    this.drawPoints[i] = new Point(screenPoints[i][0], screenPoints[i][1]);

                var fillable = dataCacheTool as FillableDataCacheTool;

                // The neckline and fills use indices up to 6, so they run only when the number of
                // initialized points equals the tool's point level.
                if (dataCacheTool.PointsInitialized == dataCacheTool.PointLevel)
                {
                    // Left shoulder: segment 0–1 is crossed with the line through points 2 and 4;
                    // triangle tl-1-2 is filled and the neckline is drawn from tl to point 4.
                    this.tl = LineIntersectLine(drawPoints[0], drawPoints[1], drawPoints[2], drawPoints[4]);

                    if (this.tl.HasValue)
                    {
                        if (fillable.fill)
                        {
                            var pts1 = new Point[] { this.tl.Value, this.drawPoints[1], this.drawPoints[2] };
                            Utils.DrawBackgroundPolygon(gr, fillable.FillBrush, pts1, ww.ClientRectangle);
                        }
                        Utils.DrawLine(gr, fillable.Pen, this.tl.Value, this.drawPoints[4], ww.ClientRectangle);
                    }

                    // Right shoulder: segment 5–6 is crossed with the same line; the neckline then
                    // runs from point 2 to dr.
                    this.dr = LineIntersectLine(drawPoints[5], drawPoints[6], drawPoints[2], drawPoints[4]);

                    if (this.dr.HasValue)
                    {
                        if (fillable.fill)
                        {
                            var pts1 = new Point[] { this.dr.Value, this.drawPoints[4], this.drawPoints[5] };
                            Utils.DrawBackgroundPolygon(gr, fillable.FillBrush, pts1, ww.ClientRectangle);
                        }

                        Utils.DrawLine(gr, fillable.Pen, this.drawPoints[2], this.dr.Value, ww.ClientRectangle);
                    }

                    // Head triangle 2-3-4 is filled regardless of whether the crossings were
                    // found.
                    if (fillable.fill)
                    {
                        var pts = new Point[] { this.drawPoints[2], this.drawPoints[3], this.drawPoints[4] };
                        Utils.DrawBackgroundPolygon(gr, fillable.FillBrush, pts, ww.ClientRectangle);
                    }
                }

                // The outline is drawn after the fills, over them, and also while points are still
                // being placed.
                for (int i = 0; i < this.drawPoints.Length - 1; i++)
                    Utils.DrawLine(gr, dataCacheTool.Pen, this.drawPoints[i], this.drawPoints[i + 1], ww.ClientRectangle);

                base.Draw(gr, ww, param);
            }
            catch (Exception e)
            {
            }
        }

        public override bool IsSelectCheck(int x, int y, Rectangle screenRect)
        {
            // Without a stored crossing, the ends of the hit line fall back to points 2 and 4.
            var start = this.tl != null ? tl.GetValueOrDefault() : new Point(screenPoints[2][0], screenPoints[2][1]);
            var end = this.dr != null ? this.dr.GetValueOrDefault() : new Point(screenPoints[4][0], screenPoints[4][1]);
            if (IsSelectedLineWithRay(start, end, screenRect, x, y))
                return true;

            return base.IsSelectCheck(x, y, screenRect);
        }

        protected override void DrawSelection(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
        {
            // The halo is painted along every segment only when no anchor is selected and the tool
            // is not selected as a whole.
            if (this.movement.SelectedPointIndex == -1 && !this.movement.IsSelected)
                for (int i = 0; i < this.drawPoints.Length - 1; i++)
                    ToolView.HighlightLineWithRay(gr, ww, drawPoints[i].X, drawPoints[i].Y, drawPoints[i + 1].X, drawPoints[i + 1].Y, dataCacheTool.RayType, dataCacheTool.PenHalo);
            DrawAllPoints(gr, ww);
        }

        /// <summary>
        /// Writes each line as A·x + B·y = C and solves both by Cramer's rule; det 0 means parallel
        /// lines and gives null. Only the x range of the first segment is checked, so the second
        /// pair acts as an infinite line. Example: (0,0)-(10,10) against (0,5)-(10,5) gives det
        /// -100 and the point (5, 5). Coordinates are truncated to int.
        /// </summary>
        private Point? LineIntersectLine(PointF p1, PointF p2, PointF p3, PointF p4)
        {
            float A1 = p2.Y - p1.Y;
            float B1 = p1.X - p2.X;
            float C1 = A1 * p1.X + B1 * p1.Y;

            float A2 = p4.Y - p3.Y;
            float B2 = p3.X - p4.X;
            float C2 = A2 * p3.X + B2 * p3.Y;

            float det = A1 * B2 - A2 * B1;
            if (det != 0)
            {
                float x = (float)((B2 * C1 - B1 * C2) / det);

                if (x >= p1.X && x <= p2.X || x <= p1.X && x >= p2.X)
                {
                    float y = (float)((A1 * C2 - A2 * C1) / det);

                    return new Point((int)x, (int)y);
                }
            }

            return null;
        }

        #endregion Methods
    }
}
