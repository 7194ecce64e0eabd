/*
 * Draws a Fibonacci channel from three anchor points. The first two anchors form a base line, and
 * the third sets the channel width, measured perpendicular to that line. DrawLevels runs on every
 * Draw and DrawSelection call. It recomputes the directions and slope angle, draws one line
 * parallel to the base for each enabled level, and writes back each level's screen endpoints,
 * billet rectangle and billet anchor. IsSelectCheck and BilletIsSelectCheck read those stored
 * values, so their answers follow the latest draw. For floating billets,
 * CalculateBilletFloatingPosition moves a billet to where its level line crosses a strip inside
 * the window edge.
 */
using System;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Фибоначчи Фи канал – отображение инструмента на графике
    /// </summary>
    public class FibonacciPhiChannelToolView : ToolView
    {
        /// <summary>
        /// Set from whether the first anchor lies left of the second. It decides which end of a
        /// level line gets the billet and which candidate position is used.
        /// </summary>
        private enum HorizontalDirection
        {
            LeftToRight,
            RightToLeft,
        }
        /// <summary>
        /// Upward means the third anchor has a smaller screen Y than the first. Billet placement
        /// uses this only for right-to-left channels, to shift billets sideways.
        /// </summary>
        private enum VerticalDirection
        {
            Upward,
            Downward,
        }

        private HorizontalDirection horizontalDirection;
        private VerticalDirection verticalDirection;
        /// <summary>
        /// Slope of the base line in degrees, recomputed by each DrawLevels call. Billets are drawn
        /// rotated by it and BilletIsSelectCheck tests with it, so a hit test uses the angle from
        /// the latest draw.
        /// </summary>
        private double angle;

        /// <summary>
        /// Отображаемое название инструмента на панели 
        /// </summary>
        public override string Title
        {
            get
            {
                return "Fibonacci Phi Channel";
            }
        }

        /// <summary>
        /// Rotation anchor for each level's billet, indexed like billetRects. DrawLevels replaces
        /// this array with one sized to the level count on every call, so the initial seven slots
        /// matter only before the first draw.
        /// </summary>
        private Point[] billetAnchorPoints = new Point[7];

        /// <summary>
        /// конструктор Фибоначчи Фи канал
        /// </summary>
        public FibonacciPhiChannelToolView(DataCacheTool dcTool)
            : base(dcTool)
        {
            this.angle = 0;
        }
        /// <summary>
        /// Проверка попадания в область выделения
        /// </summary>
        /// <param name="x">X-координата точки</param>
        /// <param name="y">Y-координата точки</param>
        /// <param name="screenRect">Размер графической области</param>
        /// <returns>true - точка попала в область выделения</returns>
        public override bool IsSelectCheck(int x, int y, Rectangle screenRect)
        {
            // Level lines are tested first, using the x1, y1, x2, y2 screen points that DrawLevels
            // stored for each level; a level not drawn yet has none and is skipped.
            foreach (FibonacciLevelOptions fibLevelOption in (dataCacheTool as FibonacciPhiChannelDataCacheTool).levelsOptions)
            {
                if (fibLevelOption.screenPoints != null && IsSelectedLineWithRay(new Point(fibLevelOption.screenPoints[0], fibLevelOption.screenPoints[1]), new Point(fibLevelOption.screenPoints[2], fibLevelOption.screenPoints[3]), screenRect, x, y) == true)
                    return true;
            }

            // The width line, from the first anchor to the third, is also tested; anything else
            // falls through to the base class check.
            if (IsSelectedLineWithRay(new Point(this.screenPoints[0][0], this.screenPoints[0][1]), new Point(this.screenPoints[2][0], this.screenPoints[2][1]), screenRect, x, y))
                return true;

            return base.IsSelectCheck(x, y, screenRect);
        }

        /// <summary>
        /// Метод отрисовки элемента
        /// </summary>
        /// <param name="gr">Графический контекст</param>
        /// <param name="ww">Окно, в котором происходит отрисовка</param>
        /// <param name="isSelected">Выделен элемент или нет</param>
        private void DrawLevels(Graphics gr, ChartWindow ww, bool isSelected)
        {
            FibonacciPhiChannelDataCacheTool phiTool = dataCacheTool as FibonacciPhiChannelDataCacheTool;
            FibonacciLevelOptions[] v = phiTool.levelsOptions;

            DrawingRayType r = phiTool.RayType;

            // Counts every level, disabled ones included, so the level index i also indexes
            // billetRects and billetAnchorPoints.
            this.BilletsCount = v.Length;
            // A fresh array holds Point.Empty in every slot, so disabled levels end each draw with
            // an empty anchor.
            this.billetAnchorPoints = new Point[v.Length];

            double firstX = screenPoints[0][0];
            double firstY = screenPoints[0][1];
            double secondX = screenPoints[1][0];
            double secondY = screenPoints[1][1];
            double thirdX = screenPoints[2][0];
            double thirdY = screenPoints[2][1];

            // When both anchors share an X, the channel counts as right-to-left.
            if (firstX < secondX)
            {
                this.horizontalDirection = HorizontalDirection.LeftToRight;
            }
            else
            {
                this.horizontalDirection = HorizontalDirection.RightToLeft;
            }

            if (firstY > thirdY)
            {
                this.verticalDirection = VerticalDirection.Upward;
            }
            else
            {
                this.verticalDirection = VerticalDirection.Downward;
            }

            // Angle of the base line against the horizontal, from -90 to 90 degrees. Acos of |dx|
            // over the length gives 0..90, and the sign is positive when the second anchor has the
            // larger screen Y. Example: first (0,0) and second (100,100) give acos(100/141.42) =
            // 45, positive, so 45.
            this.angle = (Math.Acos(Math.Abs((secondX - firstX) / Math.Sqrt(Math.Pow(secondX - firstX, 2) + Math.Pow(secondY - firstY, 2)))) * 180 / Math.PI) * (firstY < secondY ? 1 : -1);

            // построим перпендикуляр A – точка пересечения со сторонами А2 и B2

            var tX = Math.Sqrt((thirdY - firstY) * (thirdY - firstY) + (thirdX - firstX) * (thirdX - firstX));
            // tX, bX and cX are the distances third–first, third–second and first–second. By the
            // law of cosines, K is how far along the base, from the first anchor, the
            // perpendicular from the third anchor lands, and L is the rest of the base.
            var bX = Math.Sqrt((thirdY - secondY) * (thirdY - secondY) + (thirdX - secondX) * (thirdX - secondX));
            var cX = Math.Sqrt((firstY - secondY) * (firstY - secondY) + (firstX - secondX) * (firstX - secondX));
            var K = (cX * cX + tX * tX - bX * bX) / (2 * cX);
            var L = cX - K;
            // A is the foot of that perpendicular, found by splitting the base in the ratio K:L. B
            // is the first anchor moved by the vector from A to the third anchor, so B lies on the
            // line through the third anchor parallel to the base. Example: first (0,100), second
            // (100,100) and third (50,80) give K = 50, L = 50, A = (50,100) and B = (0,80).
            var AX = (K * secondX + L * firstX) / (K + L);
            var AY = (K * secondY + L * firstY) / (K + L);
            var BX = firstX - (AX - thirdX);
            var BY = firstY - (AY - thirdY);

            // Levels are drawn only when the third anchor lies off the base line. If it sits on
            // the line within 0.000001 on both axes, the channel has no width and only the general
            // lines appear.
            if (Math.Abs(AX - thirdX) > 0.000001 || Math.Abs(AY - thirdY) > 0.000001)
            {
                // P is the channel width, the distance of the third anchor from the base line; 20
                // in the example above.
                var P = Math.Sqrt((BX - firstX) * (BX - firstX) + (BY - firstY) * (BY - firstY));

                for (var i = 0; i < v.Length; i++)
                {
                    FibonacciLevelOptions fibLevelOption = v[i];

                    // Disabled levels get no new screenPoints, billet or anchor in this pass.
                    if (!fibLevelOption.IsEnabled)
                        continue;

                    BaseFibonacciDataCacheTool.FibLineStyle fibLineStyle = phiTool.GetFibLineStyle(isSelected, v, i);

                    // With K = P·Level and L = P − K, K + L equals P. So (M, M1) is the first
                    // anchor moved Level times the way towards B.
                    K = P * fibLevelOption.Level;
                    L = P - K;
                    double M = 0;
                    if (K + L != 0)
                    {
                        M = (K * BX + L * firstX) / (K + L);
                    }

                    double M1 = 0;
                    if (K + L != 0)
                    {
                        M1 = (K * BY + L * firstY) / (K + L);
                    }

                    // (aBX, aBY) is (M, M1) moved by the base vector, so every level line has the
                    // base's length and slope. The Y is found through the slope dy/dx; when the
                    // base is vertical, it stays 0.
                    var aBX = M + (secondX - firstX);
                    double aBY = 0;
                    if (secondX - firstX != 0)
                    {
                        aBY = M1 + (aBX - M) * (secondY - firstY) / (secondX - firstX);
                    }

                    // Subtracting (dX, dY) moves both ends by B minus the first anchor. Level 0
                    // therefore runs through B and the third anchor, and level 1 lies one channel
                    // width beyond. In the example, level 0.5 gives M1 = 90 and dY = 20, so the
                    // line runs from (0,70) to (100,70).
                    var dY = firstY - BY;
                    var dX = firstX - BX;

                    // Stored truncated to int as x1, y1, x2, y2; IsSelectCheck tests exactly these
                    // four values.
                    fibLevelOption.screenPoints = new int[4] { (int)(M - dX), (int)(M1 - dY), (int)(aBX - dX), (int)(aBY - dY)
                };

                    ToolView.DrawLineWithRay(gr, ww, M - dX, M1 - dY, aBX - dX, aBY - dY, r, fibLineStyle.LinePen, fibLineStyle.RayPen, isSelected, dataCacheTool.PenHalo);
                    string text;
                    // Only the Percent display variant produces text; every other variant draws
                    // the billet with an empty string.
                    if ((dataCacheTool as FibonacciPhiChannelDataCacheTool).displayVariants == DataDisplayVariants.Percent)
                    {
                        text = ToolView.FormatFibonacciText(v[i].Level, dataCacheTool.Points, dataCacheTool.Symbol.Name);
                    }
                    else
                    {
                        text = string.Empty;
                    }
                    SizeF textSize = gr.MeasureString(text, fibLineStyle.CaptionFont);

                    var billetCoords = Point.Empty;

                    // Point.Empty marks that no floating intersection was found, and the checks
                    // below compare against it.
                    PointF out_intersectionPoint = (PointF)Point.Empty;
                    var pont1 = new Point((int)(M - dX), (int)(M1 - dY));
                    var pont2 = new Point((int)(aBX - dX), (int)(aBY - dY));

                    // Four candidate billet positions, worked out from the text size. da11 and
                    // da12 sit left of the start point; da13 and da14 sit right of the end point.
                    // da11 and da13 are roughly centred on the line's height, while da12 and da14
                    // are raised above it.
                    var da11 = new Point(pont1.X - (int)textSize.Width - 14, pont1.Y - (int)((textSize.Height / 2) + 2));
                    var da12 = new Point(pont1.X - (int)textSize.Width - 5, pont1.Y - (int)textSize.Height - 6);
                    var da13 = new Point(pont2.X + 5, pont2.Y - (int)textSize.Height / 2 - 2);
                    var da14 = new Point(pont2.X + 5, pont2.Y - (int)textSize.Height - 6);

                    Point newPoint;

                    switch (dataCacheTool.BilletPosition)
                    {
                        // Left billets go to the left end of the line as drawn: pont1 for
                        // left-to-right channels, pont2 otherwise. The raised candidate is chosen
                        // when a left or double ray extends past that end.
                        case DrawingBilletPosition.FixedLeft:
                        case DrawingBilletPosition.FloatingLeft:

                            if (r == DrawingRayType.LeftRay || r == DrawingRayType.DoubleRay)
                            {
                                billetCoords = this.horizontalDirection == HorizontalDirection.LeftToRight ? da12 : da14;
                            }
                            else
                            {
                                billetCoords = this.horizontalDirection == HorizontalDirection.LeftToRight ? da11 : da13;
                            }

                            newPoint = this.horizontalDirection == HorizontalDirection.LeftToRight ? pont1 : pont2;
                            this.billetAnchorPoints[i] = newPoint;

                            if (dataCacheTool.BilletPosition == DrawingBilletPosition.FloatingLeft)
                            {
                                // The level's end points are made relative to the client area by
                                // subtracting its top. The returned intersection is shifted back
                                // by the same amount before it becomes the rotation anchor.
                                // billetRects[i] here still holds the rectangle from the previous
                                // draw.
                                billetCoords = CalculateBilletFloatingPosition(billetCoords, new Point((int)(M - dX), (int)(M1 - dY) - ww.ClientRectangle.Y), new Point((int)(aBX - dX), (int)(aBY - dY) - ww.ClientRectangle.Y),
                                    billetRects[i],ww.ClientRectangle, dataCacheTool.BilletPosition, this.angle, out out_intersectionPoint);
                                if (out_intersectionPoint != (PointF)Point.Empty)
                                {
                                    out_intersectionPoint.Y = out_intersectionPoint.Y + ww.ClientRectangle.Y;
                                    this.billetAnchorPoints[i] = Point.Round(out_intersectionPoint);
                                }
                            }

                            // For a right-to-left channel with no floating intersection, the
                            // billet moves left by its width plus 10. The two checks split on
                            // firstY against thirdY (Downward is firstY <= thirdY, the next check
                            // is firstY > thirdY), so exactly one applies and the shift happens
                            // once.
                            if (verticalDirection == VerticalDirection.Downward && this.horizontalDirection == HorizontalDirection.RightToLeft && out_intersectionPoint == (PointF)Point.Empty)
                            {
                                billetCoords.X -= (billetRects[i].Width + 10);
                            }

                            if (this.horizontalDirection == HorizontalDirection.RightToLeft && firstY > thirdY && out_intersectionPoint == (PointF)Point.Empty)
                            {
                                billetCoords.X -= (billetRects[i].Width + 10);
                            }

                            // The returned rectangle is kept for the next draw's floating
                            // calculation and for BilletIsSelectCheck.
                            billetRects[i] = DrawBilletWithText(gr, text, fibLineStyle.CaptionFont, billetCoords, (int)this.angle, this.billetAnchorPoints[i], fibLineStyle.CaptionFontColor);

                            break;
                        case DrawingBilletPosition.FixedRight:
                        case DrawingBilletPosition.FloatingRight:
                            // Mirror of the left case: the right end of the line as drawn, raised
                            // when a right or double ray extends past it.
                            if (r == DrawingRayType.RightRay || r == DrawingRayType.DoubleRay)
                            {
                                billetCoords = this.horizontalDirection == HorizontalDirection.LeftToRight ? da14 : da12;
                            }
                            else
                            {
                                billetCoords = this.horizontalDirection == HorizontalDirection.LeftToRight ? da13 : da11;
                            }

                            newPoint = this.horizontalDirection == HorizontalDirection.LeftToRight ? pont2 : pont1;
                            this.billetAnchorPoints[i] = newPoint;

                            if (dataCacheTool.BilletPosition == DrawingBilletPosition.FloatingRight)
                            {
                                billetCoords = CalculateBilletFloatingPosition(billetCoords, new Point((int)(M - dX), (int)(M1 - dY) - ww.ClientRectangle.Y), new Point((int)(aBX - dX), (int)(aBY - dY) - ww.ClientRectangle.Y),
                                    billetRects[i], ww.ClientRectangle, dataCacheTool.BilletPosition, this.angle, out out_intersectionPoint);
                                if (out_intersectionPoint != (PointF)Point.Empty)
                                {
                                    out_intersectionPoint.Y = out_intersectionPoint.Y + ww.ClientRectangle.Y;
                                    this.billetAnchorPoints[i] = Point.Round(out_intersectionPoint);
                                }
                            }

                            // Same single width-plus-10 shift as on the left side, here to the
                            // right; again exactly one of the two checks applies.
                            if (this.horizontalDirection == HorizontalDirection.RightToLeft && firstY > thirdY && out_intersectionPoint == (PointF)Point.Empty)
                            {
                                billetCoords.X += (billetRects[i].Width + 10);
                            }
                            if (this.horizontalDirection == HorizontalDirection.RightToLeft && this.verticalDirection == VerticalDirection.Downward && out_intersectionPoint == (PointF)Point.Empty)
                            {
                                billetCoords.X += (billetRects[i].Width + 10);
                            }

                            billetRects[i] = DrawBilletWithText(gr, text, fibLineStyle.CaptionFont, billetCoords, (int)this.angle, this.billetAnchorPoints[i], fibLineStyle.CaptionFontColor);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Топ-функция расчета позиции выноски, при условии ее "плавания" (для плавающих позиций выноски)
        /// </summary>
        /// <param name="billetCoords">неизменяемые координаты выноски</param>
        /// <param name="left">a значение линии уровня Фибо (левое) в экранных точках</param>
        /// <param name="right">b значение линии уровня Фибо (правое) в экранных точках</param>
        /// <param name="billetrect">габариты прямоуголника выноски</param>
        /// <param name="clientRect">размер графического пространства</param>
        /// <param name="alfa">угол поворота выноски</param>
        /// <param name="out_intersectionPoint">точка пересечения выноски</param>
        /// <returns>Точка привязки выноски</returns>
        protected Point CalculateBilletFloatingPosition(Point billetCoords, Point left, Point right, Rectangle billetrect, Rectangle clientRect,  DrawingBilletPosition billetPosition, double alfa, out PointF out_intersectionPoint)
        { 
            //левый столбец выносок
            var left1 = new PointF(clientRect.Left + billetrect.Width, 0);
            // The four guide lines lie one billet width inside each edge, with Y measured from 0
            // at the top of the client area. This is why the caller passes level points already
            // shifted to client-relative Y. The top and bottom rows are also offset by the
            // billet's Width.
            var left2 = new PointF(clientRect.Left + billetrect.Width, clientRect.Height);
            //верхняя строка выносок
            var top1 = new PointF(0, billetrect.Width);
            var top2 = new PointF(clientRect.Width, billetrect.Width);
            //нижняя строка выносок
            var bottom1 = new PointF(0, clientRect.Height - billetrect.Width);
            var bottom2 = new PointF(clientRect.Width, clientRect.Height - billetrect.Width);
            //правый столбец выносок
            var right1 = new PointF(clientRect.Width - billetrect.Width, 0); //правый ряд выносок
            var right2 = new PointF(clientRect.Width - billetrect.Width, clientRect.Height);

            PointF p;

            // Each guide line is tried in turn and a later match overwrites an earlier one. So a
            // bottom-row crossing wins over the top row, and the top row wins over the columns.
            out_intersectionPoint = (PointF)Point.Empty;

            //столбец выносок влевой
            if (ChartMath.FindLinesIntersection(left1, left2, left, right, out p))
                if (billetPosition == DrawingBilletPosition.FloatingLeft && billetrect.Left <= clientRect.Left)
                {
                    // The left column applies only to FloatingLeft, and only when the previous
                    // billet rectangle already reaches the left edge. The billet is then placed to
                    // end at the crossing and sit its height above it.
                    out_intersectionPoint = p;
                    billetCoords = Point.Round(p);
                    billetCoords.X -= billetrect.Width;
                    billetCoords.Y = ((int)p.Y - (billetrect.Height));
                }

            //столбец выносок справа
            if (ChartMath.FindLinesIntersection(right1, right2, left, right, out p))
            {
                // The right column applies only to FloatingRight, and only when the previous
                // rectangle already reaches the right edge. The billet then starts at the
                // crossing.
                if (billetPosition == DrawingBilletPosition.FloatingRight && billetrect.Right >= clientRect.Right)
                {
                    out_intersectionPoint = p;
                    billetCoords = Point.Round(p);
                    billetCoords.Y -= (billetrect.Height);
                }
            }
            
            //строка выносок сверху
            if (ChartMath.FindLinesIntersection(top1, top2, left, right, out p))
            {
                // The top row applies on either side when the billet, as placed so far, would
                // reach the top edge. A left billet again ends at the crossing.
                if (billetCoords.Y - billetrect.Height <= clientRect.Top)
                {
                        out_intersectionPoint = p;
                        billetCoords = Point.Round(p);
                        billetCoords.Y -= billetrect.Height;
                        if (billetPosition == DrawingBilletPosition.FloatingLeft)
                        {
                            billetCoords.X -= billetrect.Width;
                        }
                }                
                
            }

            //строка выносок внизу
            if (ChartMath.FindLinesIntersection(bottom1, bottom2, left, right, out p))
            {
                // The bottom row applies when the billet would reach the bottom edge, with the
                // same placement as the top row.
                if (billetCoords.Y + billetrect.Height >= clientRect.Bottom)
                {
                        out_intersectionPoint = p;
                        billetCoords = Point.Round(p);
                        billetCoords.Y -= billetrect.Height;
                        if (billetPosition == DrawingBilletPosition.FloatingLeft)
                        {
                            billetCoords.X -= billetrect.Width;
                        }
                }

            }
            

            // Only a billet moved onto a crossing is shifted back to window Y. Otherwise the
            // incoming coordinates are returned unchanged.
            if (out_intersectionPoint != (PointF)Point.Empty)
            {
                
                    billetCoords.Y += clientRect.Y;
                
            }

            return billetCoords;
        }

        public override void Draw(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
        {
            // Levels are painted before base.Draw, so whatever the base class paints lands on top
            // of them.
            this.DrawLevels(gr, ww, false);
            base.Draw(gr, ww, param);
        }

        protected override void DrawSelection(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
        {
            // The selected pass redraws levels in the selection style, and DrawAllPoints runs even
            // when selection is not allowed.
            if (AllowSelection())
                this.DrawLevels(gr, ww, true);
            DrawAllPoints(gr, ww);
        }

        protected override void DrawGeneralLines(Graphics gr, ChartWindow ww)
        {
            // The base line, from the first anchor to the second, carries the tool's ray setting.
            // The width line, from the first anchor to the third, never has a ray.
            DrawGeneralLineWithRay(gr, ww, this.screenPoints[0][0], this.screenPoints[0][1], this.screenPoints[1][0], this.screenPoints[1][1], dataCacheTool.RayType);
            DrawGeneralLineWithRay(gr, ww, this.screenPoints[0][0], this.screenPoints[0][1], this.screenPoints[2][0], this.screenPoints[2][1], DrawingRayType.NoRay);
        }

        /// <summary>
        /// Метод выполняет проверку попадания координат (x,y) в рамку выноски.
        /// Это необходимо для того, чтобы понимать, нужно ли открывать редактор выноски при отдельном нажатии на неё.
        /// </summary>
        /// <param name="x">Координата по оси x</param>
        /// <param name="y">Координата по оси y</param>
        /// <returns>bool индикатор попадания</returns>
        public override bool BilletIsSelectCheck(int x, int y)
        {
            // Each stored billet rectangle is tested rotated by the last drawn angle around its
            // anchor; the first hit returns true.
            for (int i = 0; i < this.billetRects.Count(); i++)
            {
                if (ToolView.HitTestRotatedRectangle(this.billetRects[i], (int)this.angle, new Point(x, y), this.billetAnchorPoints[i]))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
