/*
 * Draws Fibonacci arcs as circles centred on anchor 1, one per level, with radius equal to that
 * level's percentage of the anchor distance. Each is drawn either as the half on anchor 0's side
 * or as a full circle, with a caption per level. CalcArcPoints samples every level's circle in
 * screen pixels, and UpdateAdditionalPoints stores the samples in data coordinates after the two
 * anchors. CalcAndDraw then draws them from lastCurvePoints at a stride of 40 per level. While a
 * point is dragged and the anchor distance has drifted from prevRadius, DrawArc also draws the
 * arcs directly with GDI+ as a preview. GetBilletPoint moves floating captions of full circles to
 * where the circle meets a window edge.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.Serialization;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// This class represents the Fib arc tool.
    /// </summary>
    /// <seealso cref="T:TradingPlatform.PresentationLayer.Renderers.Chart.CurveToolView" />
    [DataContract(Name = "ChartFibonacciArc")]
    public class FibonacciArcToolView : CurveToolView
    {
        #region ToolView Members

        /// <summary>
        /// Returns tool title.
        /// </summary>
        /// <value>The title.</value>
        public override string Title
        {
            get
            {
                return j.ll.걥겪();
            }
        }
        #endregion

        #region Private fields
        /// <summary>
        /// Anchor distance in pixels when CalcArcPoints last sampled the arcs. CalcAndDraw compares
        /// the current distance with it to spot stale samples.
        /// </summary>
        private double prevRadius = 0;
        private Point[] prevPoints = new Point[3];
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FibonacciArcToolView"/> class.
        /// </summary>
        /// <param name="dcTool">The data cache tool.</param>
        public FibonacciArcToolView(DataCacheTool dcTool)
            : base(dcTool)
        { }

        /// <summary>
        /// Draws each level as a GDI+ arc straight from the current screen points, independent of
        /// the stored samples. Levels under 1 are skipped.
        /// </summary>
        private void DrawArc(Graphics gr, ChartWindow ww, bool highlight)
        {
            FibonacciArcDataCacheTool tool = this.dataCacheTool as FibonacciArcDataCacheTool;
            FibonacciLevelOptions[] levels = tool.levelsOptions;

            Pen pen = highlight ? this.dataCacheTool.PenHighlight : this.dataCacheTool.Pen;
            bool showFullArc = tool.showFullArc;

            int HEIGHT = this.screenPoints[1][1] - this.screenPoints[0][1];
            int WIDTH = this.screenPoints[1][0] - this.screenPoints[0][0];

            for (int i = 0; i < levels.Length; i++)
            {
                if (levels[i].Level >= 1)
                {
                    // Radius is the anchor distance; each level scales it by Level/100.
                    double radius = Math.Sqrt(HEIGHT * HEIGHT + WIDTH * WIDTH);

                    if (radius > 0)
                    {
                        // GDI+ angles run clockwise from the positive x axis with y down, so 180°
                        // sweeping 180° is the upper half. With anchor 0 below anchor 1, the start
                        // becomes 0° for the lower half, keeping the arc on anchor 0's side.
                        var startAngle = 180f;
                        var sweepAngle = 180f;
                        if (showFullArc == true)
                        {
                            sweepAngle = 360f;
                        }

                        if (this.screenPoints[0][1] > this.screenPoints[1][1])
                        {
                            startAngle = 0;
                        }

                        // Bounding square centred on anchor 1, each value truncated to int. A 100
                        // pixel distance at level 61.8 gives side 123, from 123.6.
                        gr.DrawArc(pen,
                        (float)(int)(this.screenPoints[1][0] - radius * levels[i].Level / 100),
                        (float)(int)(this.screenPoints[1][1] - radius * levels[i].Level / 100),
                        (float)(int)(2 * radius * levels[i].Level / 100),
                        (float)(int)(2 * radius * levels[i].Level / 100),
                        startAngle,
                        sweepAngle);
                    }
                }
            }
        }

        /// <summary>
        /// Selected state draws the highlighted arcs and captions through CalcAndDraw, then the
        /// point markers over them.
        /// </summary>
        protected override void DrawSelection(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
        {
            if (this.AllowSelection())
            {
                this.CalcAndDraw(gr, ww, true);
            }

            this.DrawAllPoints(gr, ww);
        }

        /// <summary>
        /// Normal pass draws arcs and captions, then the base drawing.
        /// </summary>
        public override void Draw(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
        {
            this.CalcAndDraw(gr, ww, false);
            base.Draw(gr, ww, param);
        }

        /// <summary>
        /// Draws the stored arc samples and a caption for each level, with a halo under each arc
        /// when highlight is set. It returns early when samples or screen points are missing, and
        /// logs any exception.
        /// </summary>
        private void CalcAndDraw(Graphics gr, ChartWindow ww, bool highlight)
        {
            try
            {
                if (this.lastCurvePoints == null || this.screenPoints == null || this.screenPoints.Length == 0)
                {
                    return;
                }

                var distance = ChartMath.CalcDistanceFromPointToPoint(new Point(this.screenPoints[1][0], this.screenPoints[1][1]), new Point(this.screenPoints[0][0], this.screenPoints[0][1]));

                // During a drag the stored samples lag behind. A change of 0.2 pixels or more from
                // prevRadius triggers the direct preview, always with the highlight pen.
                if (this.movement.SelectedPointIndex >= 0 && Math.Abs(distance - this.prevRadius) >= 0.2)
                {
                    DrawArc(gr, ww, highlight: true);
                }

                FibonacciArcDataCacheTool tool = this.dataCacheTool as FibonacciArcDataCacheTool;
                FibonacciLevelOptions[] levels = tool.levelsOptions;
                double[][] levelsValues = tool.Points;

                bool showFullArc = tool.showFullArc;

                this.BilletsCount = levels.Length;

                // Nothing is drawn while the first stored sample lies outside ±1e9 pixels.
                if (this.lastCurvePoints[0].X < 9.999999999999999E+08
                && this.lastCurvePoints[0].Y < 9.999999999999999E+08
                && this.lastCurvePoints[0].X > -9.999999999999999E+08
                && this.lastCurvePoints[0].Y > -9.999999999999999E+08)
                {
                    for (int i = 0; i < levels.Length; i++)
                    {
                        if (levels[i].Level >= 1)
                        {
                            // Samples are level-major, 40 per level (6.28 / 0.157). A half arc
                            // takes the first 21, angles 0 to about 3.14, which CalcArcPoints puts
                            // on anchor 0's side. Levels under 1 keep their slots but aren't
                            // drawn.
                            var points = this.lastCurvePoints.GetRange(i * 40, showFullArc == true ? 40 : 21).ToArray();

                            // Style depends on whether the tool is in any non-default selection
                            // state.
                            var fibLine = tool.GetFibLineStyle(this.selection.CurrentState != default(SelectionState), levels, i);
                            if (showFullArc)
                            {
                                if (highlight)
                                {
                                    // The halo goes first so the level's own pen is drawn over it.
                                    gr.DrawClosedCurve(this.dataCacheTool.PenHalo, points);
                                }

                                gr.DrawClosedCurve(fibLine.LinePen, points);
                            }
                            else
                            {
                                if (highlight)
                                {
                                    gr.DrawCurve(this.dataCacheTool.PenHalo, points);
                                }

                                gr.DrawCurve(fibLine.LinePen, points);
                            }

                            // Captions appear only once the anchors are more than 10 pixels apart.
                            if (distance > 10)
                            {
                                using (var captionColor = new SolidBrush(fibLine.CaptionFontColor))
                                {
                                    var text = ToolView.FormatFibonacciText(levels[i].Level, levelsValues, this.dataCacheTool.Symbol.Name);
                                    var textSize = gr.MeasureString(text, tool.Font);

                                    Rectangle rect;
                                    using (var path = new GraphicsPath())
                                    {
                                        // Bounds of the whole 40-sample circle, even for a half
                                        // arc, give the top and bottom caption spots.
                                        path.AddCurve(this.lastCurvePoints.GetRange(i * 40, 40).ToArray());
                                        rect = Rectangle.Round(path.GetBounds());
                                    }

                                    // Candidate spots: just inside the circle's bottom, at its
                                    // top, and at the left and right ends of the horizontal
                                    // diameter, each offset by the caption font height. onArcRight
                                    // also leaves room for the text width plus 8.
                                    var bottomEdge = new Point(this.screenPoints[1][0] - fibLine.CaptionFont.Height, rect.Bottom - (int)textSize.Height - 4);
                                    var onArcTop = new Point(this.screenPoints[1][0] - fibLine.CaptionFont.Height, rect.Top);
                                    var onArchLeft = new Point(this.screenPoints[1][0] - (int)(distance * levels[i].Level / 100), this.screenPoints[1][1] - fibLine.CaptionFont.Height);
                                    var onArcRight = new Point(this.screenPoints[1][0] + (int)(distance * levels[i].Level / 100) - (int)textSize.Width - 8, this.screenPoints[1][1] - fibLine.CaptionFont.Height);
                                    // True when anchor 0 is above anchor 1 on screen, i.e. the
                                    // half arc bulges upward.
                                    bool isAboveX = this.screenPoints[0][1] < this.screenPoints[1][1];
                                    Point point = new Point();

                                    switch (tool.billetLocation)
                                    {
                                        // Bottom placements use the top of an upward half arc and
                                        // otherwise the bottom edge. The floating variant on a
                                        // full circle is then refined by GetBilletPoint.
                                        case ArcBilletlocation.fixedBot:
                                        case ArcBilletlocation.floationgBot:
                                            if (isAboveX && !tool.showFullArc)
                                            {
                                                point = onArcTop;
                                            }
                                            else
                                            {
                                                point = bottomEdge;
                                            }

                                            if (tool.billetLocation == ArcBilletlocation.floationgBot && tool.showFullArc)
                                            {
                                                point = this.GetBilletPoint(ww, onArcTop, bottomEdge, onArchLeft, onArcRight, point, this.billetRects[i], isAboveX, rect, tool.billetLocation, showFullArc);
                                            }

                                            break;
                                        // Top placements use the top edge for an upward half arc
                                        // or a full circle, and the bottom edge for a downward
                                        // half arc.
                                        case ArcBilletlocation.fixedTop:
                                        case ArcBilletlocation.floatingTop:
                                            if (isAboveX || tool.showFullArc)
                                            {
                                                point = onArcTop;
                                            }
                                            else
                                            {
                                                point = bottomEdge;
                                            }

                                            if (tool.billetLocation == ArcBilletlocation.floatingTop && tool.showFullArc)
                                            {
                                                point = this.GetBilletPoint(ww, onArcTop, bottomEdge, onArchLeft, onArcRight, point, this.billetRects[i], isAboveX, rect, tool.billetLocation, showFullArc);
                                            }

                                            break;
                                    }

                                    // Captions are drawn only for the Percent format. The returned
                                    // rectangle is kept per level, and its size serves as prevRect
                                    // in GetBilletPoint on the next draw.
                                    if (tool.dataFormat == DataFormat.Percent)
                                    {
                                        this.billetRects[i] = this.DrawBilletWithText(gr, text, fibLine.CaptionFont, point, fibLine.CaptionFontColor);
                                    }
                                }
                            }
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
        /// Tests where the ellipse bounded by addJustRectangle, as ChartMath computes it, crosses
        /// four window lines: right, bottom, top and left, in that order. Each later match
        /// overrides earlier ones. Work is done with y relative to the window, and y is shifted
        /// back only when a crossing was used.
        /// </summary>
        private Point GetBilletPoint(ChartWindow ww, Point topEdge, Point bottomEdge, Point onArchLeft, Point onArcRight, Point point, Rectangle prevRect, bool isAboveX, Rectangle addJustRectangle, ArcBilletlocation billetLoc, bool showFulArc)
        {
            // Rectangle is a struct, so this shift to window-relative y changes only the local
            // copy.
            addJustRectangle.Y -= ww.ClientRectangle.Y;
            var tool = this.dataCacheTool as FibonacciArcDataCacheTool;
            // A full circle is handled as if above the axis.
            if (tool.showFullArc == true)
            {
                isAboveX = true;
            }

            if (isAboveX == false)
            {
                point = bottomEdge;
            }

            // Segment endpoints: a vertical line prevRect.Width in from the right side; the bottom
            // edge (rectBorderT to rectBorderTR); the top edge (rectBorderTRAllWidth to
            // rectBorderTRAllWidth2); and the left edge (rectBorderB2 to rectBorderT2).
            var rectBorder = new PointF(ww.ClientRectangle.Width - prevRect.Width, 0);
            var rectBorderB = new PointF(ww.ClientRectangle.Width - prevRect.Width, ww.ClientRectangle.Height);
            var rectBorderT = new PointF(0, ww.ClientRectangle.Height);
            var rectBorderTR = new PointF(ww.ClientRectangle.Width, ww.ClientRectangle.Height);
            var rectBorderTRAllWidth = new PointF(0, 0);
            var rectBorderTRAllWidth2 = new PointF(ww.ClientRectangle.Width, 0);
            var rectBorderB2 = new PointF(ww.ClientRectangle.Left, 0);
            var rectBorderT2 = new PointF(ww.ClientRectangle.Left, ww.ClientRectangle.Height);
            bool wasUsed = false;

            var points = ChartMath.FindEllipseSegmentIntersections(addJustRectangle, rectBorder, rectBorderB, true);

            if (points.Length > 0)
            {
                if ((billetLoc == ArcBilletlocation.floatingTop || (billetLoc == ArcBilletlocation.floationgBot && showFulArc == false)) && isAboveX)
                {
                    // Only a caption that would run past the right edge is moved; with two
                    // crossings the second is taken.
                    if (point.X + prevRect.Width >= ww.ClientRectangle.Right)
                    {
                        if (points.Length > 1)
                        {
                            point = Point.Round(points[1]);
                        }
                        else
                        {
                            point = Point.Round(points[0]);
                        }

                        wasUsed = true;
                    }
                }
                else if (billetLoc == ArcBilletlocation.floationgBot || isAboveX == false)
                {
                    if (point.X + prevRect.Width >= ww.ClientRectangle.Right)
                    {
                        // Below-axis captions take the first crossing and are lifted by the
                        // caption height so they sit above it.
                        point = Point.Round(points[0]);
                        point.Y -= prevRect.Height;
                        wasUsed = true;
                    }
                }
            }
            else if (points.Length == 0)
            {
                // With no right-side crossing, an overflowing floatingTop caption falls back to
                // the left end of the diameter.
                if (point.X + prevRect.Width >= ww.ClientRectangle.Right)
                {
                    if (billetLoc == ArcBilletlocation.floatingTop)
                    {
                        point = onArchLeft;
                    }
                }
            }

            points = ChartMath.FindEllipseSegmentIntersections(addJustRectangle, rectBorderT, rectBorderTR, true);
            if (points.Length > 0)
            {
                if (billetLoc == ArcBilletlocation.floatingTop && isAboveX)
                {
                    // Moved only when the caption's top would still be below the window bottom.
                    if (point.Y - prevRect.Height >= ww.ClientRectangle.Bottom)
                    {
                        if (points.Length > 1)
                        {
                            point = Point.Round(points[1]);
                        }
                        else
                        {
                            point = Point.Round(points[0]);
                        }

                        point.Y -= prevRect.Height;
                        wasUsed = true;
                    }
                }
                else if (billetLoc == ArcBilletlocation.floationgBot || billetLoc == ArcBilletlocation.floatingTop)
                {
                    // No overflow test here: any bottom crossing is used, picked by which half of
                    // the window the caption lies in, then lifted by the caption height.
                    if (isAboveX == false || showFulArc)
                    {
                        if (points.Length > 1)
                        {
                            if (point.X > ww.ClientRectangle.Width / 2)
                            {
                                point = Point.Round(points[1]);
                            }
                            else
                            {
                                point = Point.Round(points[0]);
                            }
                        }
                        else
                        {
                            point = Point.Round(points[0]);
                        }

                        point.Y -= prevRect.Height;
                        wasUsed = true;
                    }
                }
            }

            points = ChartMath.FindEllipseSegmentIntersections(addJustRectangle, rectBorderTRAllWidth, rectBorderTRAllWidth2, true);
            // Top-edge crossings use the same half-of-window choice, without a lift.
            if (points.Length > 0 && ((billetLoc == ArcBilletlocation.floatingTop && (isAboveX || showFulArc)) || (billetLoc == ArcBilletlocation.floationgBot && isAboveX && showFulArc == false)))
            {
                if (points.Length > 1)
                {
                    if (point.X > ww.ClientRectangle.Width / 2)
                    {
                        point = Point.Round(points[1]);
                    }
                    else
                    {
                        point = Point.Round(points[0]);
                    }
                }
                else
                {
                    point = Point.Round(points[0]);
                }

                wasUsed = true;
            }

            points = ChartMath.FindEllipseSegmentIntersections(addJustRectangle, rectBorderB2, rectBorderT2, true);
            if (points.Length > 0)
            {
                // Left-edge crossings apply only once the caption is at or left of the window's
                // left edge.
                if (point.X <= ww.ClientRectangle.Left)
                {
                    if ((billetLoc == ArcBilletlocation.floatingTop || (billetLoc == ArcBilletlocation.floationgBot && showFulArc == false)) && isAboveX)
                    {
                        if (points.Length > 1)
                        {
                            point = Point.Round(points[1]);
                        }
                        else
                        {
                            point = Point.Round(points[0]);
                        }

                        wasUsed = true;
                    }
                    else if (billetLoc == ArcBilletlocation.floationgBot || isAboveX == false)
                    {
                        point = Point.Round(points[0]);
                        point.Y -= prevRect.Height;
                        wasUsed = true;
                    }
                }
            }

            if (wasUsed)
            {
                // Returns intersection-based positions to screen y. Fallbacks such as onArchLeft
                // were built from screen points already.
                point.Y += ww.ClientRectangle.Y;
            }

            return point;
        }

        /// <summary>
        /// After the base refresh, a pending ForceUpdateAdditionalPoints request is cleared and
        /// served by a rebuild with flags -1.
        /// </summary>
        public override void UpdateScreenPoints(ChartWindow ww, ChartCashItemSeries cashItemSeries = null)
        {
            base.UpdateScreenPoints(ww, cashItemSeries);
            if (dataCacheTool.ForceUpdateAdditionalPoints == true)
            {
                dataCacheTool.ForceUpdateAdditionalPoints = false;
                this.UpdateAdditionalPoints(ww, -1, cashItemSeries);
            }
        }

        /// <summary>
        /// Rewrites every slot after the two anchors: slot 2 + i gets sample i, and samples beyond
        /// the array are dropped. Leftover slots copy slot 2, which by then holds the first sample
        /// if any exist. The second screen refresh runs after Points is reassigned, so screen
        /// coordinates follow the new samples.
        /// </summary>
        internal override void UpdateAdditionalPoints(ChartWindow ww, int flags, ChartCashItemSeries cashItemSeries = null)
        {
            this.UpdateScreenPointsALL(ww, cashItemSeries);
            List<double[]> points = this.CalcArcPoints(ww, cashItemSeries);

            double[][] pts = dataCacheTool.CopyPoints();

            for (int i = 0; i < pts.Length - 2; i++)
            {
                if (i < points.Count)
                {
                    pts[2 + i] = points[i];
                }
                else
                {
                    pts[2 + i] = new[] { pts[2][0], pts[2][1] };
                }
            }

            dataCacheTool.Points = pts;
            this.UpdateScreenPointsALL(ww, cashItemSeries, false);
        }

        /// <summary>
        /// Samples each level's circle around anchor 1 in screen pixels and converts the samples to
        /// data coordinates, one level after another. As a side effect it stores the anchor
        /// distance in prevRadius, which CalcAndDraw compares against.
        /// </summary>
        private List<double[]> CalcArcPoints(ChartWindow ww, ChartCashItemSeries cashItemSeries)
        {
            List<double[]> list = new List<double[]>();
            int x0 = this.screenPoints[1][0];
            int y0 = this.screenPoints[1][1];
            double ang0 = 0;
            double ang1 = 0;

            this.prevRadius = ChartMath.CalcDistanceFromPointToPoint(new Point(this.screenPoints[1][0], this.screenPoints[1][1]), new Point(this.screenPoints[0][0], this.screenPoints[0][1]));
            // 0.157 radians per step, about 40 samples per level over 6.28.
            const double ANG_STEP = 0.157;
            var tool = this.dataCacheTool as FibonacciArcDataCacheTool;
            for (int i = 0; i < tool.levelsOptions.Length; i++)
            {
                double a = this.prevRadius * tool.levelsOptions[i].Level / 100;
                // The sign of b puts samples with angles 0..π on anchor 0's side. A 200 pixel
                // distance at level 50 gives a 100 and b ±100, a circle of radius 100.
                double b = this.prevRadius * (this.screenPoints[1][1] > this.screenPoints[0][1] ? -1 : 1) * tool.levelsOptions[i].Level / 100;
                // A zero level or coincident anchors give a zero radius. The samples for that level
                // then all sit on anchor 1, so every level keeps the same number of samples.
                if (a == 0 || b == 0)
                {
                    a = 0;
                    b = 0;
                }

                ang1 = 0;
                while (ang1 < 6.28)
                {
                    // ang0 stays 0, so these reduce to a·cos and b·sin: an unrotated circle.
                    double dx1 = a * Math.Cos(ang1) * Math.Cos(ang0) - b * Math.Sin(ang1) * Math.Sin(ang0);
                    double dy1 = b * Math.Cos(ang0) * Math.Sin(ang1) + a * Math.Cos(ang1) * Math.Sin(ang0);
                    // Relative and Log series pass the chart y through their converter's Revert
                    // before storing.
                    if (cashItemSeries != null && cashItemSeries.settings.DataType == ChartCashItemSeriesDataType.Relative)
                    {
                        list.Add(new[] { ww.PointsConverter.GetDataX(dx1 + x0), cashItemSeries.settings.relativeDataConverter.Revert(ww.PointsConverter.GetDataY(y0 + dy1)) });
                    }
                    else if (cashItemSeries != null && cashItemSeries.settings.DataType == ChartCashItemSeriesDataType.Log)
                    {
                        list.Add(new[] { ww.PointsConverter.GetDataX(dx1 + x0), cashItemSeries.settings.logDataConverter.Revert(ww.PointsConverter.GetDataY(y0 + dy1)) });
                    }
                    else
                    {
                        list.Add(new[] { ww.PointsConverter.GetDataX(dx1 + x0), ww.PointsConverter.GetDataY(y0 + dy1) });
                    }

                    ang1 += ANG_STEP;
                }
            }

            return list;
        }

        /// <summary>
        /// Draws only the segment between the anchors, without rays, and skips it when no screen
        /// points exist yet.
        /// </summary>
        protected override void DrawGeneralLines(Graphics gr, ChartWindow ww)
        {
            if (this.screenPoints == null || this.screenPoints.Length == 0)
            {
                return;
            }

            this.DrawGeneralLineWithRay(gr, ww, this.screenPoints[0][0], this.screenPoints[0][1], this.screenPoints[1][0], this.screenPoints[1][1], DrawingRayType.NoRay);
        }

        #endregion
    }
}
