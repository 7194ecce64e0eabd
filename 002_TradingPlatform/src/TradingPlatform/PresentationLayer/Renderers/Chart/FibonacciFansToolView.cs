/*
 * Draws a Fibonacci fan: rays from the first anchor through points that divide the price range
 * between the anchors by (100 - Level)/100, with a caption billet where each ray leaves the
 * visible area. Each ray's far end is computed as a price and then converted to screen Y. In the
 * main window that conversion follows the chart's absolute, relative or log series type; other
 * windows always treat it as absolute. The converted Y is stored in the level's screenPoints, and
 * IsSelectCheck reuses the stored values, so hit testing reflects the most recent draw.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using System;
    using System.Drawing;
    using TradingPlatform.BusinessLayer.Utils;

    public class FibonacciFansToolView : ToolView
    {
        public override string Title => j.ll.겍걂();

        private StringFormat stringFormat = new StringFormat();

        public FibonacciFansToolView(DataCacheTool dcTool)
            : base(dcTool)
        {
            stringFormat.LineAlignment = StringAlignment.Far;
            stringFormat.Alignment = StringAlignment.Far;
            stringFormat.FormatFlags |= StringFormatFlags.NoWrap;
        }

        /// <summary>
        /// For each enabled level, draws the ray, records its far Y and, in the unselected pass
        /// only, places billets at the top or bottom edge and at the right or left edge.
        /// </summary>
        private void DrawFans(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param, bool selected)
        {
            FibonacciFansDataCacheTool fibonacciFansDataCacheTool = dataCacheTool as FibonacciFansDataCacheTool;
            FibonacciLevelOptions[] levelsOptions = fibonacciFansDataCacheTool.levelsOptions;
            double[][] points = fibonacciFansDataCacheTool.Points;
            Rectangle clientRectangle = ww.ClientRectangle;
            Pen defaultLinePen = (!selected) ? fibonacciFansDataCacheTool.Pen : fibonacciFansDataCacheTool.PenHighlight;
            Font font = fibonacciFansDataCacheTool.Font;
            Color fontColor = fibonacciFansDataCacheTool.FontColor;
            string name = fibonacciFansDataCacheTool.Symbol.Name;
            BilletsCount = levelsOptions.Length;
            // Windows other than the main one always convert prices as absolute values.
            ChartCashItemSeriesDataType dataType = (!ww.IsMainWindow) ? ChartCashItemSeriesDataType.Absolute : param.EvnorixChart.cashItemSeriesSettings.DataType;
            for (int i = 0; i < levelsOptions.Length; i++)
            {
                FibonacciLevelOptions fibonacciFansLevelOptions = levelsOptions[i];
                // A disabled level gets no ray and no billet, and its stored screenPoints are not
                // refreshed.
                if (!fibonacciFansLevelOptions.IsEnabled)
                {
                    continue;
                }
                BaseFibonacciDataCacheTool.FibLineStyle fibLineStyle = fibonacciFansDataCacheTool.GetFibLineStyle(selected, levelsOptions, i);
                // Screen Y where the level's ray crosses the second anchor's X. The factor is (100
                // - Level)/100, so level 100 lands on the first anchor's Y and level 0 on the
                // second's.
                double num = (double)screenPoints[0][1] + (double)(screenPoints[1][1] - screenPoints[0][1]) * (100.0 - fibonacciFansLevelOptions.Level) / 100.0;
                // Same split done in prices. num3 extends it to 21 times the offset from anchor 0,
                // which matches the screen X extension below. Example: prices 100 and 110 at level
                // 38.2 give num2 = 106.18 and num3 = 100 + 6.18 × 21 = 229.78.
                double num2 = points[0][1] + (points[1][1] - points[0][1]) * (100.0 - fibonacciFansLevelOptions.Level) / 100.0;
                double num3 = num2 + (num2 - points[0][1]) * 20.0;
                switch (dataType)
                {
                    case ChartCashItemSeriesDataType.Absolute:
                        num3 = ww.PointsConverter.GetScreenY(num3);
                        break;
                    case ChartCashItemSeriesDataType.Relative:
                        num3 = ww.PointsConverter.GetScreenY(param.EvnorixChart.cashItemSeriesSettings.relativeDataConverter.Calculate(num3));
                        break;
                    case ChartCashItemSeriesDataType.Log:
                        num3 = ww.PointsConverter.GetScreenY(param.EvnorixChart.cashItemSeriesSettings.logDataConverter.Calculate(num3));
                        break;
                }
                // The far X is x1 + 20 × (x1 - x0), so the endpoint lies on the same ray as the
                // point at anchor 1.
                ToolView.DrawLineWithRay(gr, ww, screenPoints[0][0], screenPoints[0][1], screenPoints[1][0] + 20 * (screenPoints[1][0] - screenPoints[0][0]), num3, DrawingRayType.Ray, fibLineStyle.LinePen, dataCacheTool.PenRay, selected, dataCacheTool.PenHalo);
                fibonacciFansLevelOptions.screenPoints = new int[1]
                {
                    (int)num3
                };
                // The selection pass only redraws rays with the halo.
                if (selected)
                {
                    continue;
                }
                int num4 = clientRectangle.Right;
                string text = ToolView.FormatFibonacciText(levelsOptions[i].Level, points, name);
                SizeF sizeF = gr.MeasureString(text, fibLineStyle.CaptionFont);
                // In Degree format the text is emptied after it has been measured, so sizeF still
                // holds the full label's size.
                if (fibonacciFansDataCacheTool.dataFormat == FibonacciFansDataCacheTool.DataFormat.Degree)
                {
                    text = string.Empty;
                }
                // If the level's point at anchor 1 is lower on screen than anchor 0, the ray heads
                // down and the billet goes at the bottom edge; otherwise it goes at the top edge.
                if (screenPoints[0][1] < num)
                {
                    // Solves the ray for X at the bottom edge: x1 + (bottom - num)/(num - y0) ×
                    // (x1 - x0). Example: y0 100, num 200, x0 50, x1 150 and bottom 400 give 350.
                    // 0/0 yields NaN and is skipped; an infinite result fails the range check.
                    double num5 = (double)(clientRectangle.Height + clientRectangle.Y) - num;
                    num5 /= num - (double)screenPoints[0][1];
                    num5 *= screenPoints[1][0] - screenPoints[0][0];
                    num5 += (double)screenPoints[1][0];
                    if (double.IsNaN(num5))
                    {
                        continue;
                    }
                    if (num5 > 0.0 && num5 < (double)clientRectangle.Width && screenPoints[0][1] < clientRectangle.Height + clientRectangle.Y)
                    {
                        billetRects[i] = ToolView.DrawFibonacciText(gr, ww, (int)num5, clientRectangle.Height + clientRectangle.Y - (font.Height - 4) / 2, text, fibLineStyle.CaptionFont, fibLineStyle.CaptionFontColor);
                    }
                }
                else
                {
                    // Same solve for the top edge, at y = ClientRectangle.Y.
                    double num6 = (double)clientRectangle.Y - num;
                    num6 /= num - (double)screenPoints[0][1];
                    num6 *= screenPoints[1][0] - screenPoints[0][0];
                    num6 += (double)screenPoints[1][0];
                    if (double.IsNaN(num6))
                    {
                        continue;
                    }
                    if (num6 > (double)clientRectangle.Left && num6 < (double)clientRectangle.Width && screenPoints[0][1] - clientRectangle.Y > 0)
                    {
                        billetRects[i] = ToolView.DrawFibonacciText(gr, ww, (int)num6, (int)fibLineStyle.CaptionFont.Height + 2 + clientRectangle.Y, text, fibLineStyle.CaptionFont, fibLineStyle.CaptionFontColor);
                    }
                }
                // A fan pointing right gets its side billet at the right edge, and one pointing
                // left gets it at the left edge.
                if (screenPoints[1][0] > screenPoints[0][0])
                {
                    // Y where the ray reaches the right edge: num + (right - x1)(num - y0)/(x1 -
                    // x0). Example: right 800, x1 150, x0 50, num 200 and y0 100 give 850, which
                    // is then rejected if it lies below Bottom.
                    double num7 = (double)((float)num4 - (float)screenPoints[1][0]) * (num - (float)screenPoints[0][1]);
                    num7 /= (float)(screenPoints[1][0] - screenPoints[0][0]);
                    num7 += num;
                    if (!double.IsNaN(num7) && !(num7 > (double)clientRectangle.Bottom) && !(num7 < 0.0) && screenPoints[0][0] <= num4)
                    {
                        using (SolidBrush solidBrush = new SolidBrush(fibLineStyle.CaptionFontColor))
                        {
                            // Shifted left by the text width plus 8 px so the billet ends at the
                            // right edge.
                            billetRects[i] = DrawBilletWithText(gr, text, fibLineStyle.CaptionFont, new Point(num4 - (int)sizeF.Width - 8, Convert.ToInt32(num7)), default(Color));
                        }
                    }
                }
                else
                {
                    // Y where the ray reaches the left edge. Equal anchor X values also land here:
                    // the float division by zero gives NaN or infinity, which the checks below
                    // reject.
                    double num8 = (float)clientRectangle.Left - (float)screenPoints[1][0];
                    num8 *= num - (float)screenPoints[0][1];
                    num8 /= (float)(screenPoints[1][0] - screenPoints[0][0]);
                    num8 += num;
                    if (!double.IsNaN(num8) && !(num8 > (double)clientRectangle.Bottom) && !(num8 < 0.0) && screenPoints[0][0] >= 0)
                    {
                        billetRects[i] = ToolView.DrawFibonacciText(gr, ww, clientRectangle.Left + 1, Convert.ToInt32(num8) + 4, text, fibLineStyle.CaptionFont, fibLineStyle.CaptionFontColor);
                    }
                }
            }
        }

        public override void Draw(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
        {
            DrawFans(gr, ww, param, selected: false);
            base.Draw(gr, ww, param);
        }

        protected override void DrawSelection(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
        {
            if (AllowSelection())
            {
                DrawFans(gr, ww, param, selected: true);
            }
            DrawAllPoints(gr, ww);
        }

        public override bool IsSelectCheck(int x, int y, Rectangle screenRect)
        {
            // Each level that has a stored far Y is tested as a ray from anchor 0, and the base
            // check runs if none of them is hit.
            FibonacciLevelOptions[] levelsOptions = (dataCacheTool as FibonacciFansDataCacheTool).levelsOptions;
            foreach (FibonacciLevelOptions fibonacciFansLevelOptions in levelsOptions)
            {
                // A level not drawn yet (a disabled one loaded from a template) has no screenPoints
                // and is skipped.
                if (fibonacciFansLevelOptions?.screenPoints != null)
                {
                    Point point = new Point(screenPoints[0][0], screenPoints[0][1]);
                    // Rebuilds the same far endpoint used in drawing; disabled levels keep their
                    // last stored value.
                    Point point2 = new Point(screenPoints[1][0] + 20 * (screenPoints[1][0] - screenPoints[0][0]), fibonacciFansLevelOptions.screenPoints[0]);
                    if (IsSelectedLineWithRay(point, point2, screenRect, x, y))
                    {
                        return true;
                    }
                }
            }
            return base.IsSelectCheck(x, y, screenRect);
        }

        protected override void DrawGeneralLines(Graphics gr, ChartWindow ww)
        {
            // Connects the two anchors using the tool's ray setting.
            DrawGeneralLineWithRay(gr, ww, screenPoints[0][0], screenPoints[0][1], screenPoints[1][0], screenPoints[1][1], dataCacheTool.RayType);
        }
    }
}
