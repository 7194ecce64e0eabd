/*
 * Draws a line defined by a start point plus an angle in degrees and a length, both stored on the
 * angled line tool. The end point is derived with trigonometry on each draw, and the angle is
 * marked with a dashed arc and a degree label. While movement is allowed, UpdateScreenPoints
 * recomputes angle and length from the two screen points. A click on the end-point handle sets
 * angleChanging, after which ProcessNewPosition re-aims the line at the cursor instead of moving
 * points, until ProcessMoveFinish clears the flag. Hit testing and handle drawing use the start
 * and end points saved by the last Draw.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Native;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class AngledLineToolView : ToolView
    {
        /// <summary>
        /// Side of the arc's bounding square; its 25 px radius matches the reference line in
        /// GetAngleTextPoint, so that line ends on the arc.
        /// </summary>
        private const int ArcSize = 50;
        private Point startPoint;
        private Point endPoint;
        private const string GradusText = "°";
        private AngledLineDataCacheTool TradingPlatformAngledLine;
        private bool angleChanging = false;

      
        #region Properties

        public override string Title { get { return Strings.AngleTextAngledLine; } }

        #endregion Properties

        #region Constructor
        public AngledLineToolView(DataCacheTool dataCacheTool) : base(dataCacheTool)
        {
            TradingPlatformAngledLine = (AngledLineDataCacheTool)dataCacheTool;
        }
        #endregion Constructor

        #region Mandatory implementations
        public override bool IsSelectCheck(int x, int y, Rectangle screenRect)
        {
            return IsSelectedLineWithRay(
                startPoint, endPoint, TradingPlatformAngledLine.RayType, screenRect, x, y);

        }
        /// <summary>
        /// Angles count counter-clockwise while screen Y grows downward, hence the negation. An
        /// angle of 45 with distance 100 gives deltaX 70 and deltaY -70, which is up and to the
        /// right; the int cast truncates.
        /// </summary>
        private Point CalculateEndPoint()
        {
            int deltaX = (int)(TradingPlatformAngledLine.Distance * Math.Cos(-TradingPlatformAngledLine.Angle * Math.PI / 180));
            int deltaY = (int)(TradingPlatformAngledLine.Distance * Math.Sin(-TradingPlatformAngledLine.Angle * Math.PI / 180));
            return new Point(startPoint.X + deltaX, startPoint.Y + deltaY);
        }
        public override void Draw(Graphics gr, ChartWindow ww,
                                  ChartRendererDrawingAdvancedParams param)
        {
            startPoint = new Point(screenPoints[0][0], screenPoints[0][1]);
            endPoint = CalculateEndPoint();
            DrawLine(gr, ww, startPoint, endPoint);
            // A zero-length line has no angle to mark.
            if (startPoint != endPoint)
            {
                DrawAngle(gr, startPoint, endPoint, -TradingPlatformAngledLine.Angle);
                DrawAngleText(gr, startPoint, TradingPlatformAngledLine.Angle + Strings.TextDegree);
            }
            
            base.Draw(gr, ww, param);
            
        }
       
        public override void UpdateScreenPoints(ChartWindow ww, ChartCashItemSeries cashItemSeries = null)
        {
            base.UpdateScreenPoints(ww, cashItemSeries);
            // Angle and distance follow the dragged points only while movement is allowed.
            if (movement.Allowed)
            {
                startPoint = new Point(screenPoints[0][0], screenPoints[0][1]);
                endPoint = new Point(screenPoints[1][0], screenPoints[1][1]);
                TradingPlatformAngledLine.Angle = CalculateAngle(startPoint, endPoint);
                double deltaX = endPoint.X - startPoint.X;
                double deltaY = endPoint.Y - startPoint.Y;
                TradingPlatformAngledLine.Distance = (int)Math.Sqrt(Math.Pow(deltaX, 2) + Math.Pow(deltaY, 2));
            }

        }
        protected override void DrawAllPoints(Graphics gr, ChartWindow ww)
        {
            // When movement is not allowed, the handles go on the computed start and end points,
            // because the end point comes from angle and distance rather than from the second
            // screen point.
            if (!movement.Allowed)
            {
                DrawPoint(gr, ww, startPoint.X, startPoint.Y);
                DrawPoint(gr, ww, endPoint.X, endPoint.Y);
            }
            else
                base.DrawAllPoints(gr, ww);
        }
        #endregion Mandatory implementations

        #region Additional subtools
        internal override void ProcessMouseClick(ChartMouseNativeEventArgs e)
        {
            base.ProcessMouseClick(e);
            // A 6 x 6 box around the end point, that is within 3 px of it, starts angle editing.
            Rectangle endPointRectangle = new Rectangle(endPoint.X - 3, endPoint.Y - 3, 6, 6);
            if (endPointRectangle.Contains(e.Location))
            {
                angleChanging = true;
            }
        }

        public override void ProcessNewPosition(ChartWindow window, double x, double y, ChartCashItemSeries cashItemSeries = null)
        {
            // While the angle is being edited the start point stays fixed, and only angle and
            // distance follow the cursor.
            if (angleChanging)
            {
                TradingPlatformAngledLine.Angle = CalculateAngle(startPoint, new PointF((float)x, (float)y));
                double deltaX = x - startPoint.X;
                double deltaY = y - startPoint.Y;
                TradingPlatformAngledLine.Distance = (int)Math.Sqrt(Math.Pow(deltaX, 2) + Math.Pow(deltaY, 2));
            }
            else
            {
                base.ProcessNewPosition(window, x, y, cashItemSeries);
            }
        }

        public override void ProcessMoveFinish()
        {
            base.ProcessMoveFinish();
            angleChanging = false;
        }

        private void DrawLine(Graphics gr, ChartWindow window, Point start, Point end)
        {
            if (TradingPlatformAngledLine.Ray)
            {
                var rayType = TradingPlatformAngledLine.RayType;

                DrawLineWithRay(gr, window, start.X, start.Y,
                    end.X, end.Y, rayType, dataCacheTool.Pen, dataCacheTool.PenRay);
            }
            else
            {
                DrawLineWithRay(gr, window, start.X, start.Y,
                    end.X, end.Y, DrawingRayType.NoRay, dataCacheTool.Pen);
            }
        }

        /// <summary>
        /// Returns degrees in [-180, 180) with up as positive. For a point straight above, atan2
        /// gives -90, normalised to 270; values above 180 become d - 360, here -90, and the final
        /// negation returns 90.
        /// </summary>
        private int CalculateAngle(PointF pt1, PointF pt2)
        {
            float yOffset = pt2.X - pt1.X;
            int degrees = Convert.ToInt32(Math.Atan2(pt2.Y - pt1.Y, yOffset) * (180 / Math.PI));

            if (degrees < 0)
                degrees += 360;
            if (degrees > 180)
            {
                int trueAngle = Math.Abs(180 - degrees);
                degrees = -(180 - trueAngle);
            }

            return -degrees;
        }

        private void DrawAngle(Graphics gr, Point startPt, Point endPt, int angle)
        {
            Pen angleMarkPen = new Pen(dataCacheTool.Pen.Color);
            angleMarkPen.DashStyle = DashStyle.Dash;

            Rectangle arcRect = new Rectangle(new Point(startPt.X - ArcSize / 2, startPt.Y - ArcSize / 2),
                new Size(ArcSize, ArcSize));
            // GDI+ sweeps positive angles clockwise on screen, so Draw passes the negated angle to
            // sweep the arc toward the line.
            gr.DrawArc(angleMarkPen, arcRect, 0, angle);
            // Dashed horizontal reference from the start point to the arc's edge, forming the
            // zero-degree side of the angle.
            gr.DrawLine(angleMarkPen, startPt, GetAngleTextPoint(startPt));
        }

        private void DrawAngleText(Graphics gr, Point startPt, string text)
        {
            Point textPoint = GetAngleTextPoint(startPt);
            // The label sits 10 px right of and 7 px above the end of the reference line.
            textPoint.Y -= 7;
            textPoint.X += 10;
            DrawBilletWithText(gr, text, dataCacheTool.Font, textPoint);
        }

        private Point GetAngleTextPoint(Point startPt)
        {
            return new Point(startPt.X + 25, startPt.Y);
        }
        #endregion Additional subtools
    }
}
