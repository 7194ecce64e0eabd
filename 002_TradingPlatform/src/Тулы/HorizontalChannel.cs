/*
 * Draws a horizontal channel tool on the chart from its anchor points, which it reads as screen
 * coordinates. Each Draw copies the anchors, places a text plate (billet) near each one and
 * intersects the line through points 0 and 2 with the line through points 1 and 3. When the lines
 * meet, it builds a triangle from three points: the intersection, the outer anchor farther from
 * the intersection, and the point on the other line straight above or below that anchor. The
 * triangle is filled or outlined, then a polyline through all anchors is drawn. The hit test
 * reuses the triangle vertices left by the last Draw, so it depends on Draw having run first.
 */
using System;
using System.Drawing;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace Тулы
{
    internal class HorizontalChannel : ToolView
    {
        /// <summary>
        /// Offset used to find the point before the current one when choosing the label side; the
        /// first point compares against index 1.
        /// </summary>
        private const int PreviousPointStep = 1;
        /// <summary>
        /// All three arrays are allocated once in the constructor and overwritten on every Draw, so
        /// drawing allocates no new arrays.
        /// </summary>
        private readonly Point[] screenPointsHorChannel;
        private readonly Point[] pointsDrawHorChannel;
        private readonly Point[] parallelLinesPoints;
        private Point _pointLine;
        /// <summary>
        /// Draw calls GetText, fill, FillBrush and Pen on this field, so the cache tool passed in
        /// must be a HorizontalChannelDataCacheTool.
        /// </summary>
        private HorizontalChannelDataCacheTool _myChannel;

        public override string Title => "Горизонтальный канал";

        internal HorizontalChannel(DataCacheTool cacheTool) : base(cacheTool)
        {
            // Sized by PointLevel; Draw reads indices 0 to 3, so at least four points are needed.
            screenPointsHorChannel = new Point[cacheTool.PointLevel];
            pointsDrawHorChannel = new Point[cacheTool.PointLevel];
            parallelLinesPoints = new Point[3];

            _myChannel = cacheTool as HorizontalChannelDataCacheTool;
            BilletsCount = cacheTool.PointLevel;
        }

        public override void Draw(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
        {
            int pointNumMinX = 0;
            int pointNumMaxX = 0;
            PointF intersecPoint;
            int intersectionSectionFlag;
            for (int i = 0; i < dataCacheTool.PointLevel; i++)
            {
                screenPointsHorChannel[i].X = screenPoints[i][0];
                screenPointsHorChannel[i].Y = screenPoints[i][1];

                // Tracks the indices of the leftmost and rightmost anchors while copying them.
                if (screenPointsHorChannel[pointNumMinX].X > screenPointsHorChannel[i].X) pointNumMinX = i;
                if (screenPointsHorChannel[pointNumMaxX].X < screenPointsHorChannel[i].X) pointNumMaxX = i;

                string text = _myChannel.GetText(i);

                SizeF sizeDraw = gr.MeasureString(text, dataCacheTool.Font);
                // Compares the earlier point with the current one. For the first point, index 1 is
                // compared with index 0.
                int previous = i == 0 ? PreviousPointStep : i - PreviousPointStep;
                int next = i == 0 ? 0 : i;
                // When the earlier point is lower on screen (larger Y), the label goes above the
                // current point: text height plus 10 pixels up. Otherwise it goes 8 pixels below.
                // Until a point is initialized, the label always goes below.
                int paddingHeight = screenPointsHorChannel[previous].Y > screenPointsHorChannel[next].Y && dataCacheTool.PointsInitialized != 0
                                    ? -(int)sizeDraw.Height - 10 : 8;
                // Centers the plate on the point using last frame's plate width. Before a plate
                // exists (width 0), it uses text width divided by 1.3; for text 65 wide the left
                // edge is 50 pixels left of the point.
                pointsDrawHorChannel[i].X = screenPointsHorChannel[i].X - (billetRects[i].Width != 0 ? billetRects[i].Width / 2 : (int)(sizeDraw.Width / 1.3));
                pointsDrawHorChannel[i].Y = screenPointsHorChannel[i].Y + paddingHeight;

                // Only points up to PointsInitialized get a plate; the returned rectangle is kept
                // for the next frame's centering.
                if (dataCacheTool.PointsInitialized >= i)
                { billetRects[i] = DrawBilletWithText(gr, text, dataCacheTool.Font, pointsDrawHorChannel[i], dataCacheTool.FontColor); }

            }
            intersecPoint = CalcIntersection(screenPointsHorChannel[0], screenPointsHorChannel[2], screenPointsHorChannel[1],
                screenPointsHorChannel[3], out intersectionSectionFlag);

            if (intersectionSectionFlag == 1)
            {
                // Uses whichever outer anchor, leftmost or rightmost, is farther in X from the
                // intersection as the triangle's base vertex.
                int ptLeft = Math.Abs(intersecPoint.X - screenPointsHorChannel[pointNumMinX].X) > Math.Abs(intersecPoint.X - screenPointsHorChannel[pointNumMaxX].X)
                    ? pointNumMinX : pointNumMaxX;
                int ptRight = ptLeft == 0 || ptLeft == 2 ? 1 : 0;
                int ptTop = ptLeft == 0 || ptLeft == 2 ? 3 : 2;

                // A vertical line from the base vertex up to Y = 0; crossing it with the other
                // line gives the point straight above or below the base vertex.
                _pointLine.X = screenPointsHorChannel[ptLeft].X;
                _pointLine.Y = 0;
                PointF _pointLineMin = CalcIntersection(screenPointsHorChannel[ptLeft], _pointLine, screenPointsHorChannel[ptRight], screenPointsHorChannel[ptTop],
                    out int intersectionMinSectionFlag);

                // The triangle arrays are only updated when this succeeds. Otherwise they keep
                // last frame's vertices, which IsSelectCheck still tests.
                if (intersectionMinSectionFlag == 1)
                {
                    parallelLinesPoints[0].X = (int)intersecPoint.X;
                    parallelLinesPoints[0].Y = (int)intersecPoint.Y;

                    parallelLinesPoints[1].X = screenPointsHorChannel[ptLeft].X;
                    parallelLinesPoints[1].Y = screenPointsHorChannel[ptLeft].Y;

                    parallelLinesPoints[2].X = (int)_pointLineMin.X;
                    parallelLinesPoints[2].Y = (int)_pointLineMin.Y;

                    if (_myChannel.fill)
                    { ChartGraphicsExtensions.FillPolygon(gr, _myChannel.FillBrush, parallelLinesPoints, ww.ClientRectangle); }

                    ChartGraphicsExtensions.DrawPolygon(gr, _myChannel.Pen, parallelLinesPoints, ww.ClientRectangle);
                }
            }
            // Draws the anchors as one polyline in index order, whether or not a triangle was
            // found.
            ChartGraphicsExtensions.DrawLine(gr, dataCacheTool.Pen, screenPointsHorChannel, ww.ClientRectangle);
            base.Draw(gr, ww, param);
        }
        public override bool IsSelectCheck(int x, int y, Rectangle screenRect) => base.IsSelectCheck(x, y, screenRect) ||
            IsSelectedLineWithRay(parallelLinesPoints[0], parallelLinesPoints[1], screenRect, x, y) ||
            IsSelectedLineWithRay(parallelLinesPoints[1], parallelLinesPoints[2], screenRect, x, y) ||
            IsSelectedLineWithRay(parallelLinesPoints[2], parallelLinesPoints[0], screenRect, x, y) ||
            IsSelectedLineWithRay(screenPointsHorChannel[0], screenPointsHorChannel[2], screenRect, x, y) ||
            IsSelectedLineWithRay(screenPointsHorChannel[1], screenPointsHorChannel[3], screenRect, x, y);

        /// <summary>
        /// Intersects the infinite lines A and B. It returns -1 for parallel lines and 0 for the
        /// same line, and in both cases gives the default point (0,0). Otherwise it sets 1 and
        /// returns the point on A at parameter ta. Example: A from (0,0) to (10,10) and B from
        /// (0,10) to (10,0) give denominatorA -100 and denominator -200, so ta is 0.5 and the
        /// result is (5,5).
        /// </summary>
        public static PointF CalcIntersection(PointF lineA_1, PointF lineA_2, PointF lineB_1, PointF lineB_2, out int intersectionFlag)
        {
            intersectionFlag = -2;
            PointF newPoint = new();

            float denominatorA = (lineB_2.X - lineB_1.X) * (lineA_1.Y - lineB_1.Y) - (lineB_2.Y - lineB_1.Y) * (lineA_1.X - lineB_1.X);
            float denominator = (lineB_2.Y - lineB_1.Y) * (lineA_2.X - lineA_1.X) - (lineB_2.X - lineB_1.X) * (lineA_2.Y - lineA_1.Y);
            // Computed before the zero checks. Float division by zero gives infinity or NaN
            // instead of throwing, and ta is only used in the branch where denominator is nonzero.
            float ta = denominatorA / denominator;

            if (denominator == 0 && denominatorA != 0) { intersectionFlag = -1; } //прямые || no intersection
            else if (denominatorA == 0 && denominator == 0) { intersectionFlag = 0; } //прямые совпадают , бесчисленное множество пересечений
            else
            {
                newPoint.X = lineA_1.X + ta * (lineA_2.X - lineA_1.X);
                newPoint.Y = lineA_1.Y + ta * (lineA_2.Y - lineA_1.Y);

                bool LineAxGoeP11x = newPoint.X >= lineA_1.X;
                bool LineAxLoeP11X = newPoint.X <= lineA_1.X;
                bool LineAxGoeP21x = newPoint.X >= lineB_1.X;
                bool LineAxLoeP21X = newPoint.X <= lineB_1.X;

                bool LineAyGoeP11y = newPoint.Y >= lineA_1.Y;
                bool LineAyLoeP11y = newPoint.Y <= lineA_1.Y;
                bool LineAyGoeP21y = newPoint.Y >= lineB_1.Y;
                bool LineAyLoeP21y = newPoint.Y <= lineB_1.Y;

                if ((LineAxGoeP11x || LineAxLoeP11X) && (LineAxGoeP21x || LineAxLoeP21X) &&
                    (LineAyGoeP11y || LineAyLoeP11y) && (LineAyGoeP21y || LineAyLoeP21y))
                {
                    intersectionFlag = 1;
                }
            }
            return newPoint;
        }
    }
}
