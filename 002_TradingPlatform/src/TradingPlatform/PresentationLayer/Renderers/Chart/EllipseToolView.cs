/*
 * Draws a rotated ellipse from two anchors at the ends of its major axis and a control point whose
 * offset from that axis sets the minor half-axis. CalcFirstRotationPoint does the geometry in
 * screen pixels. It returns outline samples and both minor-axis ends in data coordinates.
 * UpdateAdditionalPoints writes the ends into slots 2 and 3 of the tool's points and the outline
 * from PointLevel onward. Draw renders the stored outline from lastCurvePoints, plus a live
 * outline while a point is dragged. ProcessMoveStart raises lastMoveAnchorPointEnabled when an
 * anchor is grabbed, and the next UpdateAdditionalPoints consumes it to choose between a fresh
 * half-axis and lastScreenB.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using 걼;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// This class represents the Ellipse tool.
    /// </summary>
    /// <seealso cref="T:TradingPlatform.PresentationLayer.Renderers.Chart.CurveToolView" />
    [DataContract(Name = "ChartEllipse")]
    public class EllipseToolView : CurveToolView
    {
        #region Private fields
        /// <summary>
        /// Set when anchor 0 or 1 is grabbed. The next UpdateAdditionalPoints treats the update as
        /// highlighted, takes the minor-axis ends from the fresh half-axis instead of lastScreenB,
        /// and then clears it.
        /// </summary>
        private bool lastMoveAnchorPointEnabled;
        /// <summary>
        /// Last non-zero minor half-axis, signed, in screen pixels, saved during highlighted
        /// updates. It is used for the minor-axis ends whenever recalcLast is true.
        /// </summary>
        private double lastScreenB;
        #endregion

        #region ToolView Members

        /// <summary>
        /// Returns tool title.
        /// </summary>
        /// <value>The title.</value>
        public override string Title
        {
            get
            {
                return j.ll.걥겜();
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EllipseToolView"/> class.
        /// </summary>
        /// <param name="tool">The tool.</param>
        public EllipseToolView(DataCacheTool tool)
            : base(tool)
        { }
        #endregion

        #region Public methods
        /// <summary>
        /// Draws the specified graphics.
        /// </summary>
        /// <param name="gr">The graphics.</param>
        /// <param name="ww">The chart window.</param>
        /// <param name="param">The params.</param>
        public override void Draw(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
        {
            // Distance, as ChartMath measures it, between the control point (screen point 2) and
            // the line through the two anchors. Under one pixel the ellipse has collapsed onto its
            // major axis.
            var distance = ChartMath.CalcDistanceFromPointToLine(this.screenPoints[0], this.screenPoints[1], this.screenPoints[2][0], screenPoints[2][1]);
            if (distance < 1)
            {
                // A flat ellipse is drawn as the straight segment between the anchors.
                gr.DrawLine(this.dataCacheTool.Pen, this.screenPoints[0][0], this.screenPoints[0][1], this.screenPoints[1][0], this.screenPoints[1][1]);
            }
            else
            {
                this.DrawEllipce(gr, ww);
            }

            // Base drawing runs after the outline, so whatever it paints lands over it.
            base.Draw(gr, ww, param);
        }

        /// <summary>
        /// Draws the outline and optional fill. While a point is dragged on a fillable tool, it
        /// first recomputes the outline from the current screen points and draws it as a live
        /// preview. It then draws the stored samples in lastCurvePoints. Any exception is logged,
        /// not propagated.
        /// </summary>
        private void DrawEllipce(Graphics gr, ChartWindow ww)
        {
            try
            {
                PointF[] pointsF;
                if (this.movement.SelectedPointIndex >= 0)
                {
                    if (this.dataCacheTool is FillableDataCacheTool)
                    {
                        double[] xx, xy;
                        // Geometry is recomputed with the dragged point's index as flags, with
                        // highlight false so lastScreenB is untouched, and with the fresh
                        // half-axis for the ends.
                        List<double[]> points = CalcFirstRotationPoint(ww, out xx, out xy, this.movement.SelectedPointIndex, false, false, null);
                        Point p00 = new Point((int)(ww.PointsConverter.GetScreenX(xx[0])), (int)ww.PointsConverter.GetScreenY(xx[1]));
                        Point p01 = new Point((int)(ww.PointsConverter.GetScreenX(xy[0])), (int)ww.PointsConverter.GetScreenY(xy[1]));
                        // The preview is drawn only when either recomputed minor-axis end is more
                        // than 2 pixels from stored point 2 on either axis, i.e. when the stored
                        // outline no longer matches the drag.
                        if (Math.Abs(p00.X - this.screenPoints[2][0]) > 2 ||
                            Math.Abs(p00.Y - this.screenPoints[2][1]) > 2 ||
                            Math.Abs(p01.Y - this.screenPoints[2][1]) > 2 ||
                            Math.Abs(p01.X - this.screenPoints[2][0]) > 2)
                        {
                            var pp = new List<Point>();
                            for (int i = 0; i < points.Count; i++)
                            {
                                pp.Add(new Point((int)(ww.PointsConverter.GetScreenX(points[i][0])), (int)ww.PointsConverter.GetScreenY(points[i][1])));
                            }

                            // Markers at both recomputed minor-axis ends show where the control
                            // points now fall.
                            DrawPoint(gr, ww, p00.X, p00.Y, false);
                            DrawPoint(gr, ww, p01.X, p01.Y, false);

                            Pen pen = this.dataCacheTool.Pen;
                            // A closed curve needs more than four samples. With
                            // AdditionalPointsCount at 0 the list is empty and nothing is drawn
                            // here.
                            if (pp.Count > 4)
                            {
                                // The first stored screen sample must lie within ±1e9 on both
                                // axes, otherwise no curve is drawn.
                                if (this.lastCurvePoints[0].X < 9.999999999999999E+08
                                && this.lastCurvePoints[0].Y < 9.999999999999999E+08
                                && this.lastCurvePoints[0].X > -9.999999999999999E+08
                                && this.lastCurvePoints[0].Y > -9.999999999999999E+08)
                                {
#pragma warning disable CS0618
                                    gr.ForceDrawClosedCurve(pen, pp.ToArray(), ww.Rectangle);
#pragma warning restore CS0618
                                    var tool = this.dataCacheTool as FillableDataCacheTool;
                                    if (tool?.fill == true)
                                    {
                                        var brush = tool.FillBrush;
                                        gr.ForceFillClosedCurve(brush, pp.ToArray(), ww.Rectangle);
                                    }
                                }
                            }
                        }
                    }
                }

                // Stored samples are already in screen coordinates. At least three are needed for
                // a closed curve.
                pointsF = this.lastCurvePoints.ToArray();
                if (pointsF.Length > 2)
                {
                    if (this.lastCurvePoints[0].X < 9.999999999999999E+08
                        && this.lastCurvePoints[0].Y < 9.999999999999999E+08
                        && this.lastCurvePoints[0].X > -9.999999999999999E+08
                        && this.lastCurvePoints[0].Y > -9.999999999999999E+08)
                    {
#pragma warning disable CS0618
                        gr.ForceDrawClosedCurve(this.dataCacheTool.Pen, pointsF, ww.Rectangle);
#pragma warning restore CS0618
                        var tool = this.dataCacheTool as FillableDataCacheTool;
                        if (tool.fill)
                        {
                            gr.ForceFillClosedCurve(tool.FillBrush, pointsF, ww.Rectangle);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }
        }

        /// <summary>
        /// Processes the move start. 
        /// </summary>
        /// <param name="x">X.</param>
        /// <param name="y">Y.</param>
        public override void ProcessMoveStart(double x, double y)
        {
            base.ProcessMoveStart(x, y);
            // Only grabbing an anchor (index 0 or 1) raises the flag; dragging a minor-axis end
            // leaves it clear.
            if (this.movement.SelectedPointIndex == 0 || this.movement.SelectedPointIndex == 1)
            {
                this.lastMoveAnchorPointEnabled = true;
            }
        }

        /// <summary>
        /// Rebuilds the stored points after an edit. flags 2, 3 and -1, or a pending anchor move,
        /// count as highlighted and may update lastScreenB. recalcLast is the inverse of the anchor
        /// flag. An exception is logged and leaves Points unassigned.
        /// </summary>
        internal override void UpdateAdditionalPoints(ChartWindow ww, int flags, ChartCashItemSeries cashItemSeries = null)
        {
            try
            {
                this.UpdateScreenPointsALL(ww, cashItemSeries);
                double[] xx, xy;
                bool highlight = (flags == 3 || flags == 2 || flags == -1) || this.lastMoveAnchorPointEnabled;
                List<double[]> points = this.CalcFirstRotationPoint(ww, out xx, out xy, flags, highlight, !this.lastMoveAnchorPointEnabled, cashItemSeries);
                var pts = dataCacheTool.CopyPoints();
                pts[2] = xx;
                pts[3] = xy;
                // Outline samples go from index PointLevel upward. The pts.Length bound drops any
                // samples beyond the array.
                for (int i = 0; i < points.Count && pts.Length > (dataCacheTool.PointLevel + i); i++)
                {
                    pts[dataCacheTool.PointLevel + i] = points[i];
                }

                dataCacheTool.Points = pts;
                // Cleared only after the points are written, so a failed update keeps the
                // anchor-move state for the next call.
                this.lastMoveAnchorPointEnabled = false;
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }
        }

        /// <summary>
        /// Works in screen pixels from anchors 0 and 1 (major-axis ends) and a control point. It
        /// returns outline samples in data coordinates, and through xx and xy the two minor-axis
        /// ends in data coordinates. Coinciding anchors return an empty list with both ends left at
        /// zero.
        /// </summary>
        private List<double[]> CalcFirstRotationPoint(ChartWindow ww, out double[] xx, out double[] xy, int flags, bool highlight, bool recalcLast, ChartCashItemSeries cashItemSeries = null)
        {
            xx = new double[2];
            xy = new double[2];
            List<double[]> points = new List<double[]>();
            var p1 = new Point(screenPoints[0][0], screenPoints[0][1]);
            var p2 = new Point(screenPoints[1][0], screenPoints[1][1]);

            // Anchors are ordered left to right, so deltaX is never negative and ang0 stays within
            // -π/2..π/2.
            if (screenPoints[1][0] < screenPoints[0][0])
            {
                p1.X = screenPoints[1][0];
                p1.Y = screenPoints[1][1];
                p2.X = screenPoints[0][0];
                p2.Y = screenPoints[0][1];
            }

            double deltaY = p2.Y - p1.Y;
            double deltaX = p2.X - p1.X;
            if (deltaY == 0 && deltaX == 0)
            {
                return points;
            }

            // Centre of the major axis. The sums are ints, so halves are truncated: anchors at x 3
            // and 6 give x0 4.
            double x0 = (p2.X + p1.X) / 2;
            double y0 = (p2.Y + p1.Y) / 2;
            // Rotation of the major axis. For a vertical axis deltaX is 0, the division gives
            // ±Infinity and Atan returns ±π/2.
            double ang0 = Math.Atan(deltaY / Math.Abs(deltaX));
            if (deltaX < 0)
            {
                ang0 += Math.PI / 2;
            }

            // Semi-major axis is half the anchor distance: anchors (0,0) and (100,0) give x0 50,
            // ang0 0 and a 50.
            double a = Math.Sqrt(deltaX * deltaX + deltaY * deltaY) / 2;
            double ang1 = 0;
            double b = 0;

            double x, y;
            // The control point is point 2, or point 3 (the opposite minor-axis end) when flags is
            // 3.
            if (flags != 3)
            {
                x = this.screenPoints[2][0] - x0;
                // Screen y grows downward, so y is flipped to make upward offsets positive.
                y = y0 - this.screenPoints[2][1];
            }
            else
            {
                x = this.screenPoints[3][0] - x0;
                y = y0 - this.screenPoints[3][1];
            }

            if (x != 0 || y != 0)
            {
                ang1 = Math.Atan(y / Math.Abs(x));
                // b is the control point's signed offset across the rotated axis. With ang0 0 it
                // equals y: a control point 30 pixels above the centre gives x 0, ang1 π/2 and b
                // 30.
                b = Math.Sqrt(x * x + y * y) * Math.Sin(x > 0 ? ang1 + ang0 : ang1 - ang0);
            }
            else
            {
                b = 0;
            }

            if (this.dataCacheTool.AdditionalPointsCount != 0)
            {
                // The step yields about AdditionalPointsCount samples over one turn of 6.28
                // radians. A count of 0 produces no samples.
                double step = 6.28 / this.dataCacheTool.AdditionalPointsCount;
                ang1 = 0;
                while (ang1 < 6.28)
                {
                    // Parametric point of an ellipse with half-axes a and b, rotated by ang0,
                    // relative to the centre.
                    double dx1 = a * Math.Cos(ang1) * Math.Cos(ang0) - b * Math.Sin(ang1) * Math.Sin(ang0);
                    double dy1 = b * Math.Cos(ang0) * Math.Sin(ang1) + a * Math.Cos(ang1) * Math.Sin(ang0);
                    // For Relative and Log series, the y read back from the chart is passed
                    // through that series' converter Revert before it is stored.
                    if (cashItemSeries != null && cashItemSeries.settings.DataType == ChartCashItemSeriesDataType.Relative)
                    {
                        points.Add(new[] { ww.PointsConverter.GetDataX(dx1 + x0), cashItemSeries.settings.relativeDataConverter.Revert(ww.PointsConverter.GetDataY(y0 + dy1)) });
                    }
                    else if (cashItemSeries != null && cashItemSeries.settings.DataType == ChartCashItemSeriesDataType.Log)
                    {
                        points.Add(new[] { ww.PointsConverter.GetDataX(dx1 + x0), cashItemSeries.settings.logDataConverter.Revert(ww.PointsConverter.GetDataY(y0 + dy1)) });
                    }
                    else
                    {
                        points.Add(new[] { ww.PointsConverter.GetDataX(dx1 + x0), ww.PointsConverter.GetDataY(y0 + dy1) });
                    }

                    ang1 += step;
                }
            }

            // Only highlighted updates save b, and only when it is non-zero, so a control point
            // lying on the axis doesn't wipe the remembered half-axis.
            if (highlight == true)
            {
                if (b != 0)
                {
                    this.lastScreenB = b;
                }
            }

            var bb = recalcLast ? this.lastScreenB : b;
            // At ang1 -π/2 the formula gives one minor-axis end. xy is its mirror through the
            // centre, computed as end + 2·(centre − end).
            ang1 = -Math.PI / 2;
            var dx2 = x0 + a * Math.Cos(ang1) * Math.Cos(ang0) - bb * Math.Sin(ang1) * Math.Sin(ang0);
            var dy2 = y0 + bb * Math.Cos(ang0) * Math.Sin(ang1) + a * Math.Cos(ang1) * Math.Sin(ang0);

            xx[0] = ww.PointsConverter.GetDataX(dx2);
            xy[0] = ww.PointsConverter.GetDataX(dx2 + (x0 - dx2) * 2);
            if (cashItemSeries != null && cashItemSeries.settings.DataType == ChartCashItemSeriesDataType.Relative)
            {
                xx[1] = cashItemSeries.settings.relativeDataConverter.Revert(ww.PointsConverter.GetDataY(dy2));
                xy[1] = cashItemSeries.settings.relativeDataConverter.Revert(ww.PointsConverter.GetDataY(dy2 + (y0 - dy2) * 2));
            }
            else if (cashItemSeries != null && cashItemSeries.settings.DataType == ChartCashItemSeriesDataType.Log)
            {
                xx[1] = cashItemSeries.settings.logDataConverter.Revert(ww.PointsConverter.GetDataY(dy2));
                xy[1] = cashItemSeries.settings.logDataConverter.Revert(ww.PointsConverter.GetDataY(dy2 + (y0 - dy2) * 2));
            }
            else
            {
                xx[1] = ww.PointsConverter.GetDataY(dy2);
                xy[1] = ww.PointsConverter.GetDataY(dy2 + (y0 - dy2) * 2);
            }

            return points;
        }

        /// <summary>
        /// Draws the markers first, then, if selection is allowed, traces the halo pen over the
        /// stored outline.
        /// </summary>
        protected override void DrawSelection(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
        {
            this.DrawAllPoints(gr, ww);

            if (this.AllowSelection())
            {
                var pointsF = this.lastCurvePoints.ToArray();
#pragma warning disable CS0618
                gr.ForceDrawClosedCurve(this.dataCacheTool.PenHalo, pointsF, ww.Rectangle);
#pragma warning restore CS0618
            }
        }

        /// <summary>
        /// Adds the major-axis segment between the anchors, without rays, to the base guide lines.
        /// </summary>
        protected override void DrawGeneralLines(Graphics gr, ChartWindow ww)
        {
            base.DrawGeneralLines(gr, ww);

            this.DrawGeneralLineWithRay(gr, ww, screenPoints[0][0], screenPoints[0][1], screenPoints[1][0], screenPoints[1][1], DrawingRayType.NoRay);
        }
        #endregion
    }
}
