/*
 * Draws a Fibonacci price expansion from three anchor points as horizontal level lines, one per
 * visible level, each at the price the data cache tool computes for that level. DrawLevels serves
 * both normal and selected drawing. It converts each price to a screen Y using the main window's
 * series data type, draws the line between X bounds derived from the anchors, and places a text
 * billet on the chosen side. The screen points it stores per level are what IsSelectCheck tests
 * later. IsLevelVisible and DrawFibLevelAdditionalInfo are virtual hooks for subclasses.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
	/// <summary>
	/// Фибоначчи Ценовое расширение - отображение инструмента на графике
	/// </summary>
    public class FibonacciPriceExpansionToolView : ToolView
    {
        /// <summary>
        /// Отображаемое название инструмента на панели
        /// </summary>
        public override string Title
		{
            get
            {
                return DrawingType.FibonacciPriceExpansion.GetDescription();
            }
		}

        /// <summary>
        /// конструктор Фибоначчи Ценовое расширение
        /// </summary>
        public FibonacciPriceExpansionToolView(DataCacheTool dcTool)
			: base(dcTool)
		{
		}

        /// <summary>
        /// Метод отрисовки элемента
        /// </summary>
        /// <param name="gr">Графический контекст</param>
        /// <param name="ww">Окно, в котором происходит отрисовка</param>
        /// <param name="param">параметры отрисовки</param>
        /// <param name="isSelected">Выделен элемент или нет</param>
        private void DrawLevels(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param, bool isSelected)
        {
            FibonacciPriceExpansionDataCacheTool fibPhiTool = dataCacheTool as FibonacciPriceExpansionDataCacheTool;

            FibonacciLevelOptions[] v = fibPhiTool.levelsOptions;
            double[][] points = dataCacheTool.Points;
            Rectangle ded = ww.ClientRectangle;
            // sn reserves 30 pixels at the left edge for left billets while the trading tools
            // renderer's trading zone is visible.
            int sn = 0;
            if (param.EvnorixChart != null && param.EvnorixChart.EvnorixChartTradingToolsRenderer != null &&
                param.EvnorixChart.EvnorixChartTradingToolsRenderer.TradingZoneVisible)
            {
                sn = 30;
            }

            DrawingRayType sb = dataCacheTool.RayType;

            // Counts all levels, enabled or not, so billetRects is indexed by the level index.
            BilletsCount = fibPhiTool.levelsOptions.Length;
            
            // Prices are computed up front for every level, in level order, whether the level is
            // visible or not.
            List<double> prices = new List<double>(v.Length);
            for (int f = 0; f < v.Length; f++)
            {
                prices.Add(fibPhiTool.CalculatePriceByLevel(v[f].Level, false));
            }

            // Lines run from the leftmost of the first two anchors to five times the gap between
            // the second and third anchors beyond it, capped at the window's right edge. Example:
            // anchor X values 100, 140 and 180 give width 40, miX 100 and maX 300 when the window
            // reaches past 300.
            int width = Math.Abs(screenPoints[2][0] - screenPoints[1][0]);
            int miX = Math.Min(screenPoints[0][0], screenPoints[1][0]);
            int maX = Math.Min(width * 5 + miX, ded.Right);

            // Only the main window uses the chart's series data type; other windows cast 0 to the
            // enum. A type matching none of the three cases leaves scrPrice at 0.
            ChartCashItemSeriesDataType dataType = (ChartCashItemSeriesDataType)(ww.IsMainWindow ?
                                               (int)param.EvnorixChart.cashItemSeriesSettings.DataType : 0);

            for (int i = 0; i < v.Length; i++)
            {
                if (IsLevelVisible(v[i]))
                {
                    double price = 0;

                    price = prices[i];

                    int scrPrice = 0;
                    switch (dataType)
                    {
                        case ChartCashItemSeriesDataType.Absolute:
                            scrPrice = (int)ww.PointsConverter.GetScreenY(price);
                            break;
                        case ChartCashItemSeriesDataType.Relative:
                            // Relative and log series first pass the price through the chart's
                            // converter, then map it to screen Y.
                            scrPrice = (int)ww.PointsConverter.GetScreenY(param.EvnorixChart.cashItemSeriesSettings.relativeDataConverter.Calculate(price));
                            break;
                        case ChartCashItemSeriesDataType.Log:
                            scrPrice = (int)ww.PointsConverter.GetScreenY(param.EvnorixChart.cashItemSeriesSettings.logDataConverter.Calculate(price));
                            break;
                    }

                    var fibLineStyle = fibPhiTool.GetFibLineStyle(isSelected, v, i);

                    // Only levels strictly inside the window vertically are drawn and get new
                    // screenPoints (min X, Y, max X). For any other level, the earlier
                    // screenPoints stay as they were.
                    if (scrPrice > ded.Y && scrPrice < ded.Bottom)
                    {
                        v[i].screenPoints = new int[3] { miX, scrPrice, maX };

                        DrawLineWithRay(gr, ww, miX, scrPrice, maX, scrPrice, sb, fibLineStyle.LinePen, fibLineStyle.RayPen, isSelected, dataCacheTool.PenHalo);
                    }

                    // startX clamps the line's left end into the window. It is kept if right of
                    // the left edge; otherwise it becomes the left edge, or maX when maX lies
                    // further left.
                    int startX = Math.Min(screenPoints[0][0], screenPoints[1][0]);
                    startX = (startX > ded.X ? startX : ((ded.X < maX) ? ded.X : maX));
                    // Labels are drawn only in the unselected pass, and only when the first two
                    // anchors differ in screen Y.
                    if (!isSelected && screenPoints[0][1] != screenPoints[1][1])
                    {
                        string s2 = dataCacheTool.Symbol.FormatPrice(price);
                        // The label is skipped when the line starts past the right edge, unless
                        // the ray type is anything other than the enum's zero value.
                        if (startX < ded.Right || sb != 0)
                        {

                            string text;
                            switch ((dataCacheTool as FibonacciPriceExpansionDataCacheTool).displayVariants)
                            {
                                case DataDisplayVariants.Price:
                                    text = s2;
                                    break;
                                case DataDisplayVariants.Percent:
                                    text = ToolView.FormatFibonacciText(v[i].Level, points, dataCacheTool.Symbol.Name) + "%";
                                    break;
                                case DataDisplayVariants.PricePercent:
                                    text = ToolView.FormatFibonacciText(v[i].Level, points, dataCacheTool.Symbol.Name) + " (" + s2 + ")";
                                    break;
                                default:
                                    text = string.Empty;
                                    break;
                            }
                            var billetCoords = Point.Empty;

                        Size textSize = Size.Round(gr.MeasureString(text, fibLineStyle.CaptionFont));
                            switch (fibPhiTool.BilletPosition)
                            {
                                case DrawingBilletPosition.FixedLeft:
                                case DrawingBilletPosition.FloatingLeft:
                                    // The left billet starts text width plus 14 left of the line,
                                    // 5 pixels above the level. Because && binds tighter than ||,
                                    // it is pinned 4 pixels inside the left edge (plus sn) in two
                                    // cases: a floating billet would cross that edge, or a left or
                                    // double ray is set. Example: text width 60 and miX 100 give X
                                    // 26; with sn 30 and the window starting at 0, a floating
                                    // billet moves to 34.
                                    billetCoords = new Point(miX - textSize.Width - 14, scrPrice - (5));
                                    if (billetCoords.X < ww.ClientRectangle.Left + sn &&
                                        fibPhiTool.BilletPosition == DrawingBilletPosition.FloatingLeft || (sb == DrawingRayType.LeftRay || sb == DrawingRayType.DoubleRay))
                                    {
                                        billetCoords.X = ww.ClientRectangle.Left + 4 + sn;
                                    }
                                    else
                                    {
                                        // When not pinned, with a zero ray value or a right ray,
                                        // the billet drops by half the text height plus 4.
                                        if (sb == 0 || sb == DrawingRayType.RightRay)
                                        {
                                            billetCoords.Y += textSize.Height / 2 + 4;
                                        }
                                    }
                                    // When the whole line lies left of the screen with the zero
                                    // ray value, the billet gets empty text.
                                    if (maX < 0 && sb == 0)
                                    {
                                        text = string.Empty;
                                    }
                                    break;
                                case DrawingBilletPosition.FixedRight:
                                case DrawingBilletPosition.FloatingRight:
                                    // The right billet starts 6 pixels past the line's end. It is
                                    // pinned so that its text plus 14 ends at the client width in
                                    // two cases: a floating billet would pass that width, or a
                                    // right or double ray is set.
                                    billetCoords = new Point(maX + 6, scrPrice - (5));
                                    if (billetCoords.X + textSize.Width + 14 > ww.ClientRectangle.Width && fibPhiTool.BilletPosition == DrawingBilletPosition.FloatingRight || (sb == DrawingRayType.RightRay || sb == DrawingRayType.DoubleRay))
                                    {
                                        billetCoords.X = ww.ClientRectangle.Width - textSize.Width - 14;
                                    }
                                    else if (sb == DrawingRayType.NoRay || sb == DrawingRayType.LeftRay)
                                    {
                                        billetCoords.Y += textSize.Height / 2 + 4;
                                    }
                                    // Text is blanked when the line starts past the client width
                                    // and no ray is set.
                                    if (miX > ww.ClientRectangle.Width && sb == DrawingRayType.NoRay)
                                    {
                                        text = string.Empty;
                                    }
                                    break;
                            }

                            // The drawn rectangle is stored in billetRects under the level's
                            // index.
                            this.billetRects[i] = DrawFibonacciText(gr, ww, billetCoords.X, billetCoords.Y, text, fibLineStyle.CaptionFont, fibLineStyle.CaptionFontColor);
                        }
                    }
                }

                // Called for every level, visible or not, after that level's own drawing; here it
                // does nothing.
                DrawFibLevelAdditionalInfo(gr, ww, param, v[i]);
            }
        }

        /// <summary>
        /// By default a level is visible exactly when it is enabled.
        /// </summary>
        protected virtual bool IsLevelVisible(FibonacciLevelOptions level)
        {
            return level.IsEnabled;
        }

        public override void Draw(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
        {
            this.DrawLevels(gr, ww, param, false);
            // Levels are painted first, so anything base.Draw paints lands over them.
            base.Draw(gr, ww, param);
        }

        protected virtual void DrawFibLevelAdditionalInfo(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param, FibonacciLevelOptions level)
        {
            
        }

        /// <summary>
        /// выделение уровней для Ценового расширения
        /// </summary>
        protected override void DrawSelection(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
        {
            // DrawAllPoints runs even when selection is not allowed; only the selected-style
            // levels depend on AllowSelection.
            if (AllowSelection())
                this.DrawLevels(gr, ww, param, true);
            DrawAllPoints(gr, ww);
        }

        protected override void DrawGeneralLines(Graphics gr, ChartWindow ww)
        {
            // Two plain segments join the anchors in order, first to second and second to third,
            // with no rays.
            DrawGeneralLineWithRay(gr, ww, this.screenPoints[0][0], this.screenPoints[0][1], this.screenPoints[1][0], this.screenPoints[1][1], DrawingRayType.NoRay);
            DrawGeneralLineWithRay(gr, ww, this.screenPoints[1][0], this.screenPoints[1][1], this.screenPoints[2][0], this.screenPoints[2][1], DrawingRayType.NoRay);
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
            foreach (FibonacciLevelOptions fibLevelOption in (dataCacheTool as FibonacciPriceExpansionDataCacheTool).levelsOptions)
            {
                // A level never drawn on screen has null screenPoints and is skipped. Index 1 is
                // the Y of the horizontal level line.
                if (fibLevelOption.screenPoints != null && IsSelectedLineWithRay(new Point(fibLevelOption.screenPoints[0], fibLevelOption.screenPoints[1]), new Point(fibLevelOption.screenPoints[2], fibLevelOption.screenPoints[1]), screenRect, x, y) == true)
                    return true;
            }

            // The base class test is used only when no stored level line was hit.
            if (base.IsSelectCheck(x, y, screenRect))
                return true;

            return false;
        }
    }
}
