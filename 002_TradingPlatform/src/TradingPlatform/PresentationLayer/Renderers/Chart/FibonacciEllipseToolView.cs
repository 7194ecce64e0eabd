/*
 * Draws a Fibonacci ellipse tool as a set of ellipses centred on the first anchor point, and
 * hit-tests the pointer against them. For each level, the ellipse's horizontal and vertical radii
 * are the anchor-to-anchor offsets scaled by Level/100. Draw and DrawSelection both go through
 * DrawEllipses, which also places one caption billet per level. For the floating billet locations,
 * GetFloatingBilletPosition moves a billet to where its ellipse crosses an edge of the window.
 * Drawing and hit testing both read the base class's screenPoints, and the billetRects written in
 * one pass give the billet size used for floating placement in the next pass.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using TradingPlatform.BusinessLayer.Utils;

    public class FibonacciEllipseToolView : ToolView
    {
        /// <summary>
        /// Set by the cast in the constructor; the levels, line width, pens and billet settings are
        /// all read from it.
        /// </summary>
        private readonly FibonacciEllipseDataCacheTool fibonacciEllipseTool;

        public override string Title => j.ll.겍걣();

        public FibonacciEllipseToolView(DataCacheTool dcTool)
            : base(dcTool)
        {
            fibonacciEllipseTool = dataCacheTool as FibonacciEllipseDataCacheTool;
        }

        /// <summary>
        /// Tests the levels from last to first, rebuilding each ellipse from the current
        /// screenPoints, and returns true on the first outline the point touches; otherwise it
        /// defers to the base check.
        /// </summary>
        public override bool IsSelectCheck(int x, int y, Rectangle screenRect)
        {
            for (int i = fibonacciEllipseTool.levelsOptions.Length - 1; i >= 0; i--)
            {
                FibonacciLevelOptions fibonacciEllipseLevelOptions = fibonacciEllipseTool.levelsOptions[i];
                GraphicsPath graphPath = new GraphicsPath();
                // Radii are made non-negative so the rectangle is valid whichever way the anchors
                // lie. Example: anchors (200,100) and (100,50) at level 61.8 give xRad = (int)61.8
                // = 61 and yRad = (int)30.9 = 30.
                int xRad = (int)((screenPoints[0][0] - screenPoints[1][0]) * fibonacciEllipseLevelOptions.Level / 100.0);
                if (xRad < 0)
                {
                    xRad *= -1;
                }
                int yRad = (int)((screenPoints[0][1] - screenPoints[1][1]) * fibonacciEllipseLevelOptions.Level / 100.0);
                if (yRad < 0)
                {
                    yRad *= -1;
                }
                // Grows the ellipse by the tool Width, half on each side, so the path follows the
                // stroke. With xRad 61 and Width 2, the left edge is x0 - 62 and the width is 124.
                Rectangle ellipseRect = new Rectangle(screenPoints[0][0] - xRad - fibonacciEllipseTool.Width / 2, screenPoints[0][1] - yRad - fibonacciEllipseTool.Width / 2, xRad * 2 + fibonacciEllipseTool.Width, yRad * 2 + fibonacciEllipseTool.Width);
                graphPath.AddEllipse(ellipseRect);
                // Only on the first pass, for the last level: if the point is not inside that
                // ellipse's area, no further level is tested and the method goes straight to the
                // base check.
                if (i == fibonacciEllipseTool.levelsOptions.Length - 1 && !graphPath.IsVisible(x, y))
                {
                    break;
                }
                // IsOutlineVisible widens the outline by TechicalPen, so that pen's width sets the
                // click tolerance.
                if (graphPath.IsOutlineVisible(x, y, fibonacciEllipseTool.TechicalPen))
                {
                    return true;
                }
                graphPath.Dispose();
            }
            return base.IsSelectCheck(x, y, screenRect);
        }

        /// <summary>
        /// Each ellipse is drawn with the halo pen first when selected, then with the level's line
        /// pen from GetFibLineStyle. Captions are placed only in the unselected pass.
        /// </summary>
        private void DrawEllipses(Graphics gr, ChartWindow ww, bool selected)
        {
            FibonacciLevelOptions[] levelsOptions = fibonacciEllipseTool.levelsOptions;
            // True when anchor 0 is lower on screen than anchor 1. The two branches below use it
            // so that point always ends up on the bottom of the ellipse and point2 on the top.
            bool flag = screenPoints[0][1] > screenPoints[1][1];
            string name = fibonacciEllipseTool.Symbol.Name;
            // billetRects is indexed by level, so the count is refreshed from the level array on
            // every draw.
            BilletsCount = levelsOptions.Length;
            for (int i = 0; i < levelsOptions.Length; i++)
            {
                BaseFibonacciDataCacheTool.FibLineStyle fibLineStyle = fibonacciEllipseTool.GetFibLineStyle(selected, levelsOptions, i);
                // Corner is anchor 0 minus the scaled offset, and size is twice that offset.
                // Example: anchors (200,100) and (100,50) at level 50 give corner (150,75) and
                // size 100×50.
                Rectangle rectangle = new Rectangle(screenPoints[0][0] - (int)((screenPoints[0][0] - screenPoints[1][0]) * levelsOptions[i].Level / 100.0), screenPoints[0][1] - (int)((screenPoints[0][1] - screenPoints[1][1]) * levelsOptions[i].Level / 100.0), (int)((screenPoints[0][0] - screenPoints[1][0]) * levelsOptions[i].Level / 100.0) * 2, (int)((screenPoints[0][1] - screenPoints[1][1]) * levelsOptions[i].Level / 100.0) * 2);
                if (selected)
                {
                    gr.DrawEllipse(dataCacheTool.PenHalo, rectangle);
                }
                gr.DrawEllipse(fibLineStyle.LinePen, rectangle);
                // No captions while selected, or while either anchor offset is 5 px or less, which
                // keeps labels off an ellipse that has nearly collapsed.
                if (!selected && Math.Abs(screenPoints[0][0] - screenPoints[1][0]) > 5 && Math.Abs(screenPoints[0][1] - screenPoints[1][1]) > 5)
                {
                    string text = ToolView.FormatFibonacciText(levelsOptions[i].Level, fibonacciEllipseTool.Points, name);
                    SizeF sizeF = gr.MeasureString(text, fibLineStyle.CaptionFont);
                    Point point;
                    Point point2;
                    if (flag)
                    {
                        // X centres the billet, which is the text width plus 9 px, on anchor 0. Y
                        // is the centre plus or minus the scaled vertical radius, with a 5 px gap
                        // and the text height added on the top side.
                        point = new Point(screenPoints[0][0] - (int)(sizeF.Width + 9f) / 2, screenPoints[0][1] + (int)((screenPoints[0][1] - screenPoints[1][1]) * levelsOptions[i].Level / 100.0) - 5);
                        point2 = new Point(screenPoints[0][0] - (int)(sizeF.Width + 9f) / 2, screenPoints[0][1] - (int)((screenPoints[0][1] - screenPoints[1][1]) * levelsOptions[i].Level / 100.0) + (int)sizeF.Height + 5);
                    }
                    else
                    {
                        point = new Point(screenPoints[0][0] - (int)(sizeF.Width + 9f) / 2, screenPoints[0][1] - (int)((screenPoints[0][1] - screenPoints[1][1]) * levelsOptions[i].Level / 100.0) - 5);
                        point2 = new Point(screenPoints[0][0] - (int)(sizeF.Width + 9f) / 2, screenPoints[0][1] + (int)((screenPoints[0][1] - screenPoints[1][1]) * levelsOptions[i].Level / 100.0) + (int)sizeF.Height + 5);
                    }
                    // Candidates beside the ellipse, right and left of its horizontal extent. p2
                    // is the fallback GetFloatingBilletPosition uses when the billet would overrun
                    // the right edge.
                    Point p = new Point(screenPoints[0][0] + rectangle.Width / 2 + 3, screenPoints[0][1] + (int)sizeF.Height + 2);
                    Point p2 = new Point(screenPoints[0][0] - rectangle.Width / 2 - (int)(sizeF.Width + 9f) - 3, screenPoints[0][1] + ((int)sizeF.Height + 5) / 2);
                    Point position = Point.Empty;
                    // Fixed locations take the top or bottom candidate as is. Floating ones start
                    // from it and let GetFloatingBilletPosition move it, using the billet
                    // rectangle stored for this level in an earlier pass.
                    switch (fibonacciEllipseTool.billetLocation)
                    {
                        case ArcBilletlocation.fixedTop:
                        case ArcBilletlocation.floatingTop:
                            position = point2;
                            if (fibonacciEllipseTool.billetLocation == ArcBilletlocation.floatingTop)
                            {
                                position = GetFloatingBilletPosition(ww, point, point2, p, p2, flag, position, rectangle, billetRects[i], fibonacciEllipseTool.billetLocation);
                            }
                            break;
                        case ArcBilletlocation.fixedBot:
                        case ArcBilletlocation.floationgBot:
                            position = point;
                            if (fibonacciEllipseTool.billetLocation == ArcBilletlocation.floationgBot)
                            {
                                position = GetFloatingBilletPosition(ww, point2, point, p, p2, flag, position, rectangle, billetRects[i], fibonacciEllipseTool.billetLocation);
                            }
                            break;
                    }
                    // The billet is drawn, and its rectangle stored, only when the data format is
                    // Degree.
                    if (fibonacciEllipseTool.dataFormat == FibonacciEllipseDataCacheTool.DataFormat.Degree)
                    {
                        billetRects[i] = ToolView.DrawFibonacciText(gr, ww, position.X, position.Y, text, fibLineStyle.CaptionFont, fibLineStyle.CaptionFontColor);
                    }
                }
            }
        }

        /// <summary>
        /// Intersects the ellipse with four window segments, in order: the left edge, the bottom
        /// edge, the top edge, and a vertical line one billet width in from the right edge. Each
        /// match that applies overwrites position, so the last applicable edge wins. The bottom
        /// edge is used only for floating-bottom, the top edge only for floating-top, and the left
        /// edge and right line only when position sits at or beyond them.
        /// </summary>
        private Point GetFloatingBilletPosition(ChartWindow ww, Point topBilletPosition, Point bottomBilletPosition, Point topLeftPoint2, Point topRightPoint2, bool isUp, Point position, Rectangle DrawRect, Rectangle billetRect, ArcBilletlocation location)
        {
            PointF leftBottomCorner2 = new PointF(ww.ClientRectangle.Width - billetRect.Width, 0f);
            PointF rightBottomCorner2 = new PointF(ww.ClientRectangle.Width - billetRect.Width, ww.ClientRectangle.Height);
            PointF rightBottomCorner = new PointF(0f, ww.ClientRectangle.Height);
            PointF rightUpperCorner = new PointF(ww.ClientRectangle.Width, ww.ClientRectangle.Height);
            PointF leftUpperCorner = new PointF(0f, 0f);
            PointF rightUpperCorner2 = new PointF(ww.ClientRectangle.Width, 0f);
            PointF pointF = new PointF(ww.ClientRectangle.Left, 0f);
            PointF pointF2 = new PointF(ww.ClientRectangle.Left, ww.ClientRectangle.Height);
            // Rectangle is a struct, so this shift to client-relative Y changes only the local
            // copy. The crossings come back relative to the client area, and the Y offset is added
            // back at the end if any crossing was used.
            DrawRect.Y -= ww.ClientRectangle.Y;
            bool wasIntersect = false;
            PointF[] array = ChartMath.FindEllipseSegmentIntersections(DrawRect, pointF, pointF2, true);
            if (array.Length != 0 && ww.ClientRectangle.Left >= position.X)
            {
                if (location == ArcBilletlocation.floationgBot)
                {
                    position = Point.Round(array[0]);
                }
                else if (location == ArcBilletlocation.floatingTop)
                {
                    if (array.Length > 1)
                    {
                        position = Point.Round(array[1]);
                    }
                    else
                    {
                        position = Point.Round(array[0]);
                    }
                    // A floating-top billet is moved down by its own height from the crossing.
                    position.Y += billetRect.Height;
                }
                wasIntersect = true;
            }
            array = ChartMath.FindEllipseSegmentIntersections(DrawRect, rightBottomCorner, rightUpperCorner, true);
            if (array.Length != 0 && location == ArcBilletlocation.floationgBot)
            {
                // With two crossings, the second one is taken when the billet is already right of
                // the window's midpoint, and the first one otherwise.
                if (array.Length > 1 && position.X > ww.ClientRectangle.Width / 2)
                {
                    position = Point.Round(array[1]);
                }
                else
                {
                    position = Point.Round(array[0]);
                }
                // Lifts the billet 3 px above the bottom crossing.
                position.Y -= 3;
                wasIntersect = true;
            }
            array = ChartMath.FindEllipseSegmentIntersections(DrawRect, leftUpperCorner, rightUpperCorner2, true);
            if (array.Length != 0 && location == ArcBilletlocation.floatingTop)
            {
                if (array.Length > 1 && position.X > ww.ClientRectangle.Width / 2)
                {
                    position = Point.Round(array[1]);
                }
                else
                {
                    position = Point.Round(array[0]);
                }
                position.Y += billetRect.Height;
                wasIntersect = true;
            }
            // This segment is the vertical line at Width minus the billet width, so a billet
            // placed on it ends at the right edge.
            array = ChartMath.FindEllipseSegmentIntersections(DrawRect, leftBottomCorner2, rightBottomCorner2, true);
            if (array.Length != 0)
            {
                if (position.X + billetRect.Width >= ww.ClientRectangle.Right)
                {
                    if (location == ArcBilletlocation.floationgBot)
                    {
                        position = Point.Round(array[0]);
                    }
                    else if (location == ArcBilletlocation.floatingTop)
                    {
                        if (array.Length > 1)
                        {
                            position = Point.Round(array[1]);
                        }
                        else
                        {
                            position = Point.Round(array[0]);
                        }
                        position.Y += billetRect.Height;
                    }
                    wasIntersect = true;
                }
            }
            else if (array.Length == 0 && position.X + billetRect.Width >= ww.ClientRectangle.Right)
            {
                // No crossing with the right line: the billet goes to the spot left of the
                // ellipse. That position is already in window coordinates, and wasIntersect stays
                // false, so no Y shift is applied.
                position = topLeftPoint2;
            }
            if (wasIntersect)
            {
                position.Y += ww.ClientRectangle.Y;
            }
            return position;
        }

        public override void Draw(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
        {
            // Ellipses are painted before the base drawing.
            DrawEllipses(gr, ww, selected: false);
            base.Draw(gr, ww, param);
        }

        protected override void DrawSelection(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
        {
            // The halo pass runs only when selection is allowed, but the anchor points are drawn
            // either way.
            if (AllowSelection())
            {
                DrawEllipses(gr, ww, selected: true);
            }
            DrawAllPoints(gr, ww);
        }

        protected override void DrawGeneralLines(Graphics gr, ChartWindow ww)
        {
            // Connects the two anchors using the tool's ray setting.
            DrawGeneralLineWithRay(gr, ww, screenPoints[0][0], screenPoints[0][1], screenPoints[1][0], screenPoints[1][1], dataCacheTool.RayType);
        }
    }
}
