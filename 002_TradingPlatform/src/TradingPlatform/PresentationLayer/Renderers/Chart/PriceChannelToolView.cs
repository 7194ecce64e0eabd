/*
 * Draws a price channel from three screen points: points 0 and 1 define the main line, point 2
 * fixes a parallel line of the same slope, and a middle line runs halfway between them. Draw
 * renders the lines and an optional fill, and it caches the six endpoints that IsSelectCheck later
 * hit-tests. UpdateAdditionalPoints recomputes the third data point after an edit through
 * CalculateThirdPoint. That method keeps the channel width in channelOffset, so dragging a
 * main-line endpoint moves the parallel line with it. GetIntersectionPointOfTwoLines finds where a
 * line meets a window edge, so the fill can follow the rays.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using ToolHelpers;
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.PresentationLayer.Plugins;
    using Localization = TradingPlatform.BusinessLayer.Localization;

    /// <summary>
    /// Represents the PriceChannel tool container view.
    /// </summary>
    public class PriceChannelToolView : CurveToolView
    {
        /// <summary>
        /// The first point of the main line.
        /// </summary>
        private Point firstPoint;

        /// <summary>
        /// The second point of the main line.
        /// </summary>
        private Point secondPoint;

        /// <summary>
        /// The first point of the parallel line.
        /// </summary>
        private Point firstParallelPoint;

        /// <summary>
        /// The second point of the parallel line.
        /// </summary>
        private Point secondParallelPoint;

        /// <summary>
        /// The first point of the middle line.
        /// </summary>
        private Point firstMiddlePoint;

        /// <summary>
        /// The second point of the middle line.
        /// </summary>
        private Point secondMiddlePoint;

        /// <summary>
        /// Gets or sets a value indicating whether on Create.
        /// </summary>
        private bool isCreating = false;

        /// <summary>
        /// The offset between the main line and the parallel line.
        /// </summary>
        private double channelOffset = 0;

        /// <summary>
        /// The data cache.
        /// </summary>
        private readonly PriceChannelDataCacheTool priceChannelTool;

        /// <summary>
        /// Gets the title of the view.
        /// </summary>
        /// <value>The view title.</value>
        public override string Title
        {
            get
            {
                return Localization.StringTable.PriceChannelTitle();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PriceChannelToolView"/> class.
        /// </summary>
        /// <param name="tool">The tool.</param>
        public PriceChannelToolView(DataCacheTool tool)
            : base(tool)
        {
            // The as-cast leaves priceChannelTool null for any other tool type. DrawChannel then
            // draws only the main and parallel lines, with no middle line or fill.
            this.priceChannelTool = tool as PriceChannelDataCacheTool;
        }

        /// <summary>
        /// Draws the specified graphics.
        /// </summary>
        /// <param name="gr">The gr.</param>
        /// <param name="ww">The ww.</param>
        /// <param name="param">The param.</param>
        public override void Draw(
            Graphics gr,
            ChartWindow ww,
            ChartRendererDrawingAdvancedParams param)
        {
            // The channel is drawn before the base view, so anything the base draws is painted
            // over it.
            this.DrawChannel(gr, ww, false);
            base.Draw(gr, ww, param);
        }

        private void DrawChannel(Graphics g, ChartWindow ww, bool isHover)
        {
            double f = this.screenPoints[0][0];
            double f1 = this.screenPoints[0][1];
            double f2 = this.screenPoints[1][0];
            double f3 = this.screenPoints[1][1];
            double f4 = this.screenPoints[2][0];
            double f5 = this.screenPoints[2][1];

            ToolView.DrawLineWithRay(
                g,
                ww,
                f,
                f1,
                f2,
                f3,
                this.dataCacheTool.RayType,
                this.dataCacheTool.Pen,
                this.dataCacheTool.PenRay, isHover,
                this.dataCacheTool.PenHalo);

            // A vertical main line has no slope, so only the main line is drawn. The cached points
            // used by IsSelectCheck keep their values from the last non-vertical draw.
            if (f2 != f)
            {
                var p = ww.ClientRectangle;
                // Slope k comes from the main line, and intercept m places a line of that slope
                // through point 2. Example: main (0,100)-(100,200) and point 2 at (50,50) give
                // k=1, m=0, a parallel line (0,0)-(100,100) and a middle line (0,50)-(100,150).
                double k = (f3 - f1) / (f2 - f);
                double m = f5 - k * f4;

                this.firstPoint = new Point((int)f, (int)f1);
                this.secondPoint = new Point((int)f2, (int)f3);

                // Parallel and middle endpoints reuse the main endpoints' X values, so all three
                // segments span the same columns.
                this.firstParallelPoint = new Point(this.firstPoint.X, (int)(f * k + m));
                this.secondParallelPoint = new Point(this.secondPoint.X, (int)(f2 * k + m));

                this.firstMiddlePoint = new Point(this.firstPoint.X, (int)((this.firstParallelPoint.Y + f1) / 2));
                this.secondMiddlePoint = new Point(this.secondPoint.X, (int)((this.secondParallelPoint.Y + f3) / 2));

                ToolView.DrawLineWithRay(
                    g,
                    ww,
                    this.firstParallelPoint.X,
                    this.firstParallelPoint.Y,
                    this.secondParallelPoint.X,
                    this.secondParallelPoint.Y,
                    this.dataCacheTool.RayType,
                    this.dataCacheTool.Pen,
                    this.dataCacheTool.PenRay,
                    isHover,
                    this.dataCacheTool.PenHalo);

                if (this.priceChannelTool != null)
                {
                    // The middle line takes its ray type from the price-channel tool and passes
                    // MiddleRayPen as both the ray pen and the halo pen.
                    ToolView.DrawLineWithRay(
                        g,
                        ww,
                        this.firstMiddlePoint.X,
                        this.firstMiddlePoint.Y,
                        this.secondMiddlePoint.X,
                        this.secondMiddlePoint.Y,
                        this.priceChannelTool.RayType,
                        this.priceChannelTool.MiddlePen,
                        this.priceChannelTool.MiddleRayPen,
                        isHover,
                        this.priceChannelTool.MiddleRayPen);

                    if (this.priceChannelTool.fill)
                    {
                        Brush fillBrush = this.priceChannelTool.FillBrush;
                        // The quadrilateral between the main and parallel segments is filled
                        // first. The ray branches below extend the fill past the segment ends to
                        // the window edges.
                        g.FillPolygon(fillBrush, new[] { this.firstParallelPoint, this.secondParallelPoint, this.secondPoint, this.firstPoint });

                        if (this.dataCacheTool.RayType == DrawingRayType.LeftRay || this.dataCacheTool.RayType == DrawingRayType.DoubleRay)
                        {
                            // Both lines are intersected with the left edge of the client
                            // rectangle. The extra area runs from the leftmost endpoint of each
                            // segment to those edge points and is filled only when both
                            // intersections report state 1.
                            var plane1_3 = PriceChannelToolView.GetIntersectionPointOfTwoLines(p.Left, p.Top, p.Left, p.Bottom, this.firstPoint.X, this.firstPoint.Y, this.secondPoint.X, this.secondPoint.Y, out var stateOne);
                            var plane1_4 = PriceChannelToolView.GetIntersectionPointOfTwoLines(p.Left, p.Top, p.Left, p.Bottom, this.firstParallelPoint.X, this.firstParallelPoint.Y, this.secondParallelPoint.X, this.secondParallelPoint.Y, out var stateTwo);

                            if (stateOne == 1 && stateTwo == 1)
                            {
                                PolygonFillHelper.Fill(g, fillBrush, new[] { this.firstParallelPoint.X < this.secondParallelPoint.X ? this.firstParallelPoint : this.secondParallelPoint, this.firstPoint.X < this.secondPoint.X ? this.firstPoint : this.secondPoint, plane1_3, plane1_4 }, p);
                            }
                        }

                        if (this.dataCacheTool.RayType == DrawingRayType.RightRay || this.dataCacheTool.RayType == DrawingRayType.DoubleRay)
                        {
                            // Same as the left case, but uses the right edge and the rightmost
                            // endpoint of each segment.
                            var plane2_3 = PriceChannelToolView.GetIntersectionPointOfTwoLines(p.Right, p.Top, p.Right, p.Bottom, this.firstPoint.X, this.firstPoint.Y, this.secondPoint.X, this.secondPoint.Y, out var stateOne);
                            var plane2_4 =
                                PriceChannelToolView.GetIntersectionPointOfTwoLines(p.Right, p.Top, p.Right, p.Bottom, this.firstParallelPoint.X, this.firstParallelPoint.Y, this.secondParallelPoint.X, this.secondParallelPoint.Y, out var stateTwo);

                            if (stateOne == 1 && stateTwo == 1)
                            {
                                PolygonFillHelper.Fill(g, fillBrush, new[] { this.firstParallelPoint.X > this.secondParallelPoint.X ? this.firstParallelPoint : this.secondParallelPoint, this.firstPoint.X > this.secondPoint.X ? this.firstPoint : this.secondPoint, plane2_3, plane2_4 }, p);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the screen points.
        /// </summary>
        /// <param name="ww">The ww.</param>
        /// <param name="cashItemSeries">The cash item series.</param>
        public override void UpdateScreenPoints(
            ChartWindow ww,
            ChartCashItemSeries cashItemSeries = null)
        {
            base.UpdateScreenPoints(ww, cashItemSeries);

            // The flag is cleared before the recompute, so the extra pass runs once per request.
            // pointNo -1 counts as hover in UpdateAdditionalPoints, which re-derives the channel
            // offset.
            if (this.dataCacheTool.ForceUpdateAdditionalPoints)
            {
                this.dataCacheTool.ForceUpdateAdditionalPoints = false;
                this.UpdateAdditionalPoints(ww, -1, null);
            }
        }

        internal override void UpdateAdditionalPoints(
            ChartWindow ww,
            int pointNo,
            ChartCashItemSeries cashItemSeries = null)
        {
            try
            {
                // Screen points are refreshed first because CalculateThirdPoint reads them.
                this.UpdateScreenPointsALL(ww, cashItemSeries, true);

                // Dragging point 2, a forced update (-1) or creation re-derives the channel offset
                // from point 2. Dragging point 0 or 1 keeps the stored offset.
                var isHover = pointNo == 2 || pointNo == -1 || this.isCreating;

                // Only index 2 of a copy is replaced, and the copy is then assigned back. If
                // anything throws, the error is logged and Points keeps its previous value.
                double[][] newPoints = this.dataCacheTool.CopyPoints();
                newPoints[2] = this.CalculateThirdPoint(ww, pointNo, isHover, !this.isCreating, cashItemSeries);

                this.dataCacheTool.Points = newPoints;
                this.isCreating = false;
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }
        }

        private double[] CalculateThirdPoint(
            ChartWindow ww,
            int pointNo,
            bool isHover,
            bool onCreate,
            ChartCashItemSeries cashItemSeries = null)
        {
            // If points 0 and 1 coincide, the slope is undefined and the zero-filled array is
            // returned unchanged.
            var res = new double[2];

            var pt1 = new Point(this.screenPoints[0][0], this.screenPoints[0][1]);
            var pt2 = new Point(this.screenPoints[1][0], this.screenPoints[1][1]);
            var pt3 = new Point(this.screenPoints[2][0], this.screenPoints[2][1]);

            double deltaYScreen, deltaXScreen;
            deltaYScreen = pt2.Y - pt1.Y;
            deltaXScreen = pt2.X - pt1.X;

            if (deltaYScreen == 0 && deltaXScreen == 0)
            {
                return res;
            }

            double pointXScreen = this.screenPoints[2][0];
            double pointYScreen = this.screenPoints[2][1];
            // v1 and v2 are the Y intercepts of the main line and of a same-slope line through
            // point 3, so their difference is the channel's vertical width in pixels. Example: pt1
            // (0,100), pt2 (100,200) and pt3 (30,50) give v1=100, v2=20 and an offset of -80. The
            // point then moves to X 50, Y 70, the middle of the parallel line.
            if (isHover && deltaXScreen != 0)
            {
                double v1 = pt1.Y - (deltaYScreen / deltaXScreen) * pt1.X;
                double v2 = pt3.Y - (deltaYScreen / deltaXScreen) * pt3.X;
                this.channelOffset = v2 - v1;
                pointXScreen = (pt1.X + pt2.X) / 2;
                pointYScreen = pointXScreen * deltaYScreen / deltaXScreen + v2;
            }

            // While a main-line endpoint is dragged, point 2 is placed at the midpoint X, offset
            // from the main line's mid Y by the stored width, so the channel keeps its width. The
            // offset is derived afresh only while it is still 0.
            if (pointNo == 0 || pointNo == 1)
            {
                pointXScreen = (pt1.X + pt2.X) / 2;
                if (this.channelOffset == 0 && deltaXScreen != 0)
                {
                    double v1 = pt1.Y - (deltaYScreen / deltaXScreen) * pt1.X;
                    double v2 = pt3.Y - (deltaYScreen / deltaXScreen) * pt3.X;
                    this.channelOffset = v2 - v1;
                }

                pointYScreen = (this.screenPoints[0][1] + this.screenPoints[1][1]) / 2 + this.channelOffset;
            }

            // The screen position is converted back to data coordinates. For relative or
            // logarithmic series, the Y value is also reverted from the series scale.
            res[0] = ww.PointsConverter.GetDataX(pointXScreen);

            if (cashItemSeries != null && cashItemSeries.settings.DataType == ChartCashItemSeriesDataType.Relative)
            {
                res[1] = cashItemSeries.settings.relativeDataConverter.Revert(ww.PointsConverter.GetDataY(pointYScreen));
            }
            else if (cashItemSeries != null && cashItemSeries.settings.DataType == ChartCashItemSeriesDataType.Log)
            {
                res[1] = cashItemSeries.settings.logDataConverter.Revert(ww.PointsConverter.GetDataY(pointYScreen));
            }
            else
            {
                res[1] = ww.PointsConverter.GetDataY(pointYScreen);
            }

            return res;
        }

        /// <summary>
        /// Finds the selected point.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns>the point index (0 to 2), if the specified point in selected tool click area; negative otherwise.</returns>
        protected override int FindSelectedPoint(
            int x,
            int y)
        {
            // Points are tested in order 0, 1, 2, and the first one within 8 pixels on both axes
            // wins; -1 means nothing was hit.
            for (int i = 0; i < 3; i++)
            {
                var screenPoint = this.screenPoints[i];
                if (screenPoint[0] - x < 9 && screenPoint[0] - x > -9
                    && screenPoint[1] - y < 9
                    && screenPoint[1] - y > -9)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Identify that point located in tool line.
        /// </summary>
        /// <param name="x">mouse x.</param>
        /// <param name="y">mouse y.</param>
        /// <param name="screenRect">The screen rectangle.</param>
        /// <returns>true if point located in tool line; otherwise, false.</returns>
        public override bool IsSelectCheck(int x, int y, Rectangle screenRect)
        {
            // Uses the endpoints cached by the last DrawChannel, so hit-testing follows what was
            // last drawn.
            return this.IsSelectedLineWithRay(this.firstPoint, this.secondPoint, screenRect, x, y) ||
                this.IsSelectedLineWithRay(this.firstParallelPoint, this.secondParallelPoint, screenRect, x, y) ||
                this.IsSelectedLineWithRay(this.firstMiddlePoint, this.secondMiddlePoint, screenRect, x, y);
        }

        /// <summary>
        /// Draws the specified graphics.
        /// </summary>
        /// <param name="gr">The graphics.</param>
        /// <param name="ww">The ww.</param>
        protected override void DrawGeneralLines(Graphics gr, ChartWindow ww)
        {
            // do nothing
        }

        /// <summary>
        /// Intersects the infinite line through p1_1 and p1_2 with the line through p2_1 and p2_2.
        /// state is -1 for parallel lines and 0 for coincident ones, and both cases return (0,0).
        /// It is 1 when the lines cross, with the crossing point truncated to integers.
        /// </summary>
        public static Point GetIntersectionPointOfTwoLines(
            float p1_1X,
            float p1_1Y,
            float p1_2X,
            float p1_2Y,
            float p2_1X,
            float p2_1Y,
            float p2_2X,
            float p2_2Y,
            out int state)
        {
            state = -2;

            Point intersection = new Point();
            var Axis = (p2_2X - p2_1X) * (p1_1Y - p2_1Y) - (p2_2Y - p2_1Y) * (p1_1X - p2_1X);
            var UYX = (p2_2Y - p2_1Y) * (p1_2X - p1_1X) - (p2_2X - p2_1X) * (p1_2Y - p1_1Y);

            // ACo is the position of the crossing along the first line: 0 at p1_1, 1 at p1_2.
            // Float division by zero does not throw, and the result is used only when UYX is
            // non-zero. Example: first line (0,0)-(0,500) and second line (10,20)-(30,40) give
            // Axis=-200, UYX=-10000, ACo=0.02 and a crossing at (0,10).
            var ACo = Axis / UYX;
            if (UYX == 0 && Axis != 0)
            {
                state = -1;
            }
            else if (Axis == 0 && UYX == 0)
            {
                state = 0;
            }
            else
            {
                intersection.X = (int)(p1_1X + ACo * (p1_2X - p1_1X));
                intersection.Y = (int)(p1_1Y + ACo * (p1_2Y - p1_1Y));
                var isXBelongFirstLineSegment =
                    intersection.X >= p1_1X || intersection.X <= p1_1X;
                var isXBelongSecontLineSegment =
                    intersection.X >= p2_1X || intersection.X <= p2_1X;
                var isYBelongFirstLineSegment =
                    intersection.Y >= p1_1Y || intersection.Y <= p1_1Y;
                var isYBelongSecontLineSegment =
                    intersection.Y >= p2_1Y || intersection.Y <= p2_1Y;
                if (isXBelongFirstLineSegment && isXBelongSecontLineSegment &&
                    isYBelongFirstLineSegment && isYBelongSecontLineSegment)
                {
                    state = 1;
                }
            }

            return intersection;
        }
    }
}
