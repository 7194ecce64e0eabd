/*
 * Draws a line between the tool's two anchors, with the tool's ray type, and a billet that can
 * show the line's angle in degrees. Draw orders the anchors by x according to the billet side and
 * stores the ends, client-relative, in startPoint and endPoint. For floating billets it then calls
 * CalculateBilletFloatingPosition, which uses those fields to move the billet onto the line where
 * the line meets a window edge. The last floating position is kept in rayRightBorder between calls
 * and reused near a side edge.
 */
using System;
using System.Drawing;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Represents line drawing tool view.
    /// </summary>
    public class LineToolView : ToolView
    {
        private LineDataCacheTool _lineDataCacheTool;
        private Point rayRightBorder, startPoint, endPoint;
        /// <inheritdoc />
        public override string Title => "Line";
        /// <summary>
        /// One billet is used, held in billetRects[0].
        /// </summary>
        public LineToolView(DataCacheTool tool) : base(tool) => BilletsCount = 1;

        /// <inheritdoc />
        public override void Draw(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
        {
            // Any exception thrown while drawing is caught and ignored, which skips the rest of
            // this tool's drawing for that call.
            try
            {

                _lineDataCacheTool = dataCacheTool as LineDataCacheTool;
                if (_lineDataCacheTool == null) return;

                // When both anchors share a screen point, no angle or billet is computed and only
                // the line is drawn.
                if (screenPoints[0][0] != screenPoints[1][0] || screenPoints[0][1] != screenPoints[1][1])
                {
                    // Screen y grows downward, so the sign flip makes a rising line positive:
                    // anchors (100,200) and (200,100) give -(100)/(-100) = 1, which is 45°. A
                    // vertical line divides by zero in double, giving ±infinity and ±90°.
                    var angle = (int)Math.Round(Math.Atan(-(screenPoints[0][1] - screenPoints[1][1]) / (double)(screenPoints[0][0] - screenPoints[1][0])) * (180 / Math.PI));
                    string dataText = _lineDataCacheTool.dataFormat == LineDataCacheTool.DataFormat.Degree ? angle + "°" : string.Empty;
                    Point position;

                    int xLeft, yLeft, xRight, yRight;
                    // For right-side billets, xRight/yRight take the anchor with the larger x. The
                    // billet is placed from that end, offset by the text width and half the halo
                    // width.
                    if (_lineDataCacheTool.BilletPosition == DrawingBilletPosition.FloatingRight || _lineDataCacheTool.BilletPosition == DrawingBilletPosition.FixedRight)
                    {
                        xLeft = screenPoints[0][0] < screenPoints[1][0] ? screenPoints[0][0] : screenPoints[1][0];
                        yLeft = screenPoints[0][0] < screenPoints[1][0] ? screenPoints[0][1] : screenPoints[1][1];
                        xRight = screenPoints[0][0] > screenPoints[1][0] ? screenPoints[0][0] : screenPoints[1][0];
                        yRight = screenPoints[0][0] > screenPoints[1][0] ? screenPoints[0][1] : screenPoints[1][1];

                        position = new Point(xRight - (int)(dataCacheTool.PenHalo.Width / 2f) - 2 + (int)gr.MeasureString(dataText, _lineDataCacheTool.Font).Width - 10, yRight + (int)(dataCacheTool.PenHalo.Width / 2f));
                    }
                    else
                    {
                        // For left-side billets the roles swap: xRight/yRight take the anchor with
                        // the smaller x. The billet is moved left of that end by the text width.
                        xLeft = screenPoints[0][0] > screenPoints[1][0] ? screenPoints[0][0] : screenPoints[1][0];
                        yLeft = screenPoints[0][0] > screenPoints[1][0] ? screenPoints[0][1] : screenPoints[1][1];
                        xRight = screenPoints[0][0] < screenPoints[1][0] ? screenPoints[0][0] : screenPoints[1][0];
                        yRight = screenPoints[0][0] < screenPoints[1][0] ? screenPoints[0][1] : screenPoints[1][1];

                        position = new Point(xRight - (int)(dataCacheTool.PenHalo.Width / 2f) - 2 - (int)gr.MeasureString(dataText, _lineDataCacheTool.Font).Width - 10, yRight - (int)(dataCacheTool.PenHalo.Width / 2f));
                    }


                    // Subtracting the window's top makes these points client-relative, matching
                    // the edge lines built in CalculateBilletFloatingPosition.
                    startPoint = new Point(xLeft, yLeft - ww.ClientRectangle.Y);
                    endPoint = new Point(xRight, yRight - ww.ClientRectangle.Y);
                    if (_lineDataCacheTool.BilletPosition == DrawingBilletPosition.FloatingLeft || _lineDataCacheTool.BilletPosition == DrawingBilletPosition.FloatingRight)
                    {
                        // The billet rect from the previous draw supplies the size used for the
                        // edge checks.
                        position = CalculateBilletFloatingPosition(position, billetRects[0], ww.ClientRectangle, angle, _lineDataCacheTool.BilletPosition);
                    }
                    // The billet is drawn, and its rect stored, only while at least one anchor is
                    // inside the window.
                    if (ww.ClientRectangle.Contains(new Point(screenPoints[0][0], screenPoints[0][1])) || ww.ClientRectangle.Contains(screenPoints[1][0], screenPoints[1][1]))
                    {
                        billetRects[0] = DrawBilletWithText(gr, dataText, dataCacheTool.Font, position, default);
                    }
                }
                DrawLineWithRay(gr, ww, screenPoints[0][0], screenPoints[0][1], screenPoints[1][0], screenPoints[1][1], dataCacheTool.RayType, dataCacheTool.Pen, dataCacheTool.PenRay, false);
                base.Draw(gr, ww, param);
            }
            catch { }
        }

        /// <summary>
        /// Moves the billet onto the line where the line crosses a window edge. The checks run top,
        /// bottom, left, right, so a later side check overrides an earlier one.
        /// </summary>
        protected Point CalculateBilletFloatingPosition(Point billetCoords, Rectangle billetrect, Rectangle clientRect, int angle, DrawingBilletPosition billetPosition)
        {
            // The edge lines are client-relative: a vertical line one billet width in from the
            // left, the top and bottom edges, and a vertical line one billet width plus 8 pixels
            // in from the right. With width 800 and a 60-pixel billet, that last line is at x =
            // 732.
            var lineP1 = new PointF(clientRect.Left + billetrect.Width, 0);
            var lineP2 = new PointF(clientRect.Left + billetrect.Width, clientRect.Height);
            var lineP3 = new PointF(0, 0);
            var lineP4 = new PointF(clientRect.Width, 0);
            var lineP5 = new PointF(0, clientRect.Height);
            var lineP6 = new PointF(clientRect.Width, clientRect.Height);
            var lineP7 = new PointF(clientRect.Width - billetrect.Width - 2 * 4, 0);
            var lineP8 = new PointF(clientRect.Width - billetrect.Width - 2 * 4, clientRect.Height);

            bool changed = false;

            // top
            if (ChartMath.FindLinesIntersection(lineP3, lineP4, startPoint, endPoint, out var intersection))
            {
                // This applies only when the billet is at or above the window top. It then puts
                // the billet at the line's crossing with the top edge.
                if (billetCoords.Y <= clientRect.Top)
                {
                    if (angle < 0 && billetPosition == DrawingBilletPosition.FloatingLeft)
                    {
                        billetCoords.X = (int)intersection.X - billetrect.Width;
                        billetCoords.Y = (int)intersection.Y;
                    }
                    else if (billetPosition == DrawingBilletPosition.FloatingRight)
                    {
                        if (angle > 0) billetCoords.X = (int)intersection.X;
                        else billetCoords.X = (int)intersection.X - billetrect.Width;

                        billetCoords.Y = (int)intersection.Y;
                    }
                    rayRightBorder = billetCoords;
                    changed = true;
                }
            }

            // bottom
            if (billetCoords.Y + billetrect.Height >= clientRect.Bottom)
            {
                // The billet is first clamped to the bottom in window coordinates. If the line
                // crosses the bottom edge, the billet is instead placed just above that crossing
                // and changed is set.
                billetCoords.Y = clientRect.Bottom - billetrect.Height;
                if (ChartMath.FindLinesIntersection(lineP5, lineP6, startPoint, endPoint, out intersection))
                {
                    billetCoords.Y = (int)intersection.Y - billetrect.Height;
                    if (billetPosition == DrawingBilletPosition.FloatingLeft && angle > 0)
                    {
                        billetCoords.X = (int)intersection.X - billetrect.Width;
                    }
                    else if (billetPosition == DrawingBilletPosition.FloatingRight && angle < 0)
                    {
                        billetCoords.X = (int)intersection.X;
                    }
                    rayRightBorder = billetCoords;
                    changed = true;
                }
            }

            // left
            if (ChartMath.FindLinesIntersection(lineP1, lineP2, startPoint, endPoint, out intersection) && billetPosition == DrawingBilletPosition.FloatingLeft)
            {
                billetCoords.X = (int)intersection.X - billetrect.Width;
                if (angle > 0) billetCoords.Y = (int)intersection.Y - billetrect.Height;
                else billetCoords.Y = (int)intersection.Y;

                rayRightBorder = billetCoords;
                changed = true;
            }
            else if (startPoint.X < billetrect.Width && billetPosition == DrawingBilletPosition.FloatingLeft)
            {
                // If no crossing is found but the line's start is within a billet width of the
                // left edge, the position saved by an earlier call is reused.
                billetCoords = rayRightBorder;
                changed = true;
            }

            // right
            if (ChartMath.FindLinesIntersection(lineP7, lineP8, startPoint, endPoint, out intersection) && billetPosition == DrawingBilletPosition.FloatingRight)
            {
                // The billet sits 7 pixels right of the crossing, below it for a positive angle
                // and above it otherwise.
                if (angle > 0)
                {
                    billetCoords.X = (int)intersection.X + 7;
                    billetCoords.Y = (int)intersection.Y;
                }
                else
                {
                    billetCoords.X = (int)intersection.X + 7;
                    billetCoords.Y = (int)intersection.Y - billetrect.Height;
                }
                rayRightBorder = billetCoords;
                changed = true;
            }
            else if (clientRect.Width - endPoint.X < billetrect.Width && billetPosition == DrawingBilletPosition.FloatingRight)
            {
                billetCoords = rayRightBorder;
                changed = true;
            }

            // Crossings and rayRightBorder are client-relative, so the window's top is added back
            // only when one of them was used.
            if (changed) billetCoords.Y += clientRect.Y;

            return billetCoords;
        }
    }
}
