/*
 * Draws a Fibonacci retracement between two anchor points as horizontal level lines, one per
 * visible level, at the prices the data cache tool computes, with optional text billets on the
 * left or right. DrawLevels serves both normal and selected drawing. It maps each price to screen
 * Y through the main window's series data type and stores each drawn line's screen points.
 * IsSelectCheck then tests those points together with the segment between the anchors.
 * IsLevelVisible and DrawFibLevelAdditionalInfo are virtual hooks; FibonacciPriceExtensionToolView
 * derives from this class and changes only the title.
 */
using System;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
	/// <summary>
	/// Фибоначчи Ценовое коррекция– отображение инструмента на графике
	/// </summary>
    public class FibonacciRetracementToolView : ToolView
    {
        /// <summary>
        /// Отображаемое название инструмента на панели
        /// </summary>
        public override string Title
		{
            get
            {
                return DrawingType.FibonacciRetracement.GetDescription();
            }
		}

        /// <summary>
        /// конструктор Фибоначчи Ценовое коррекция
        /// </summary>
        public FibonacciRetracementToolView(DataCacheTool dataCacheTool)
			: base(dataCacheTool)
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
            FibonacciRetracementDataCacheTool fibTool = dataCacheTool as FibonacciRetracementDataCacheTool;

            FibonacciLevelOptions[] v = fibTool.levelsOptions;
            double[][] points = dataCacheTool.Points;
            Rectangle ded = ww.ClientRectangle;
            int sn = 0;
            if (param.EvnorixChart != null && param.EvnorixChart.EvnorixChartTradingToolsRenderer != null &&
                param.EvnorixChart.EvnorixChartTradingToolsRenderer.TradingZoneVisible)
            {
                // While the trading zone is visible, left billets are kept 30 pixels further from
                // the left edge.
                sn = 30;
            }

            DrawingRayType sb = dataCacheTool.RayType;

            // Counts all levels, so billetRects is indexed by the level index, disabled levels
            // included.
            BilletsCount = fibTool.levelsOptions.Length;

            // Width is the horizontal gap between the two anchors. Lines run from the leftmost
            // anchor to five widths beyond it, capped at the window's right edge. Example: anchors
            // at X 200 and 250 give width 50, miX 200 and maX 450.
            int width = Math.Abs(screenPoints[1][0] - screenPoints[0][0]);
            int miX = Math.Min(screenPoints[0][0], screenPoints[1][0]);
            int maX = Math.Min(width * 5 + miX, ded.Right);

            // Only the main window uses the chart's series data type; other windows cast 0 to the
            // enum. An unmatched type leaves scrPrice at 0.
            ChartCashItemSeriesDataType dataType = (ChartCashItemSeriesDataType)(ww.IsMainWindow ?
                                               (int)param.EvnorixChart.cashItemSeriesSettings.DataType : 0);

            for (int i = 0; i < v.Length; i++)
            {
                if (IsLevelVisible(v[i]))
                {
                    // The price is computed only for levels that pass IsLevelVisible.
                    double price = fibTool.CalculatePriceByLevel(v[i].Level, false);

                    int scrPrice = 0;
                    switch (dataType)
                    {
                        case ChartCashItemSeriesDataType.Absolute:
                            scrPrice = (int)ww.PointsConverter.GetScreenY(price);
                            break;
                        case ChartCashItemSeriesDataType.Relative:
                            scrPrice = (int)ww.PointsConverter.GetScreenY(param.EvnorixChart.cashItemSeriesSettings.relativeDataConverter.Calculate(price));
                            break;
                        case ChartCashItemSeriesDataType.Log:
                            scrPrice = (int)ww.PointsConverter.GetScreenY(param.EvnorixChart.cashItemSeriesSettings.logDataConverter.Calculate(price));
                            break;
                    }

                    var fibLineStyle = fibTool.GetFibLineStyle(isSelected, v, i);

                    // A line is drawn and its screenPoints (min X, Y, max X) replaced only when
                    // the level's Y lies strictly inside the window. Otherwise the earlier
                    // screenPoints remain.
                    if (scrPrice > ded.Y && scrPrice < (ded.Y + ded.Height))
                    {
                        v[i].screenPoints = new int[3] { miX, scrPrice, maX };

                        DrawLineWithRay(gr, ww, miX, scrPrice, maX, scrPrice, sb, fibLineStyle.LinePen, fibLineStyle.RayPen, isSelected, dataCacheTool.PenHalo);
                    }

                    int startX = Math.Min(screenPoints[0][0], screenPoints[1][0]);
                    // startX clamps the line's left end into the window. It is kept if right of
                    // the left edge; otherwise it becomes the left edge, or maX when maX lies
                    // further left.
                    startX = (startX > ded.X ? startX : ((ded.X < maX) ? ded.X : maX));
                    // No labels in the selected pass, and none when both anchors share a screen Y.
                    if (!isSelected && screenPoints[0][1] != screenPoints[1][1])
                    {
                        string s2 = dataCacheTool.Symbol.FormatPrice(price);
                        // The label is skipped when the line starts past the right edge, unless
                        // the ray type is not the enum's zero value.
                        if (startX < ded.Right || sb != 0)
                        {

                            string text;
                            switch ((dataCacheTool as FibonacciRetracementDataCacheTool).displayVariants)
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
                            Point billetCoords = Point.Empty;
                            Size textSize = Size.Round(gr.MeasureString(text, fibLineStyle.CaptionFont));
                            switch (fibTool.BilletPosition)
                            {
                                case DrawingBilletPosition.FixedLeft:
                                case DrawingBilletPosition.FloatingLeft:
                                    // Since && binds tighter than ||, the left billet is pinned 4
                                    // pixels inside the left edge (plus sn) in two cases: a
                                    // floating billet would cross that edge, or a left or double
                                    // ray is set. Example: text width 60 and miX 100 give X 26,
                                    // which a floating billet with sn 30 moves to 34.
                                    billetCoords = new Point(miX - textSize.Width - 14, scrPrice - 5);
                                    if (billetCoords.X < ww.ClientRectangle.Left + sn &&
                                        fibTool.BilletPosition == DrawingBilletPosition.FloatingLeft || (sb == DrawingRayType.LeftRay || sb == DrawingRayType.DoubleRay))
                                    {
                                        billetCoords.X = ded.Left + 4 + sn;
                                    }
                                    else
                                    {
                                        // Otherwise, with the zero ray value or a right ray, the
                                        // billet drops by half the text height plus 4 so it sits
                                        // below the level.
                                        if (sb == 0 || sb == DrawingRayType.RightRay)
                                        {
                                            billetCoords.Y += textSize.Height / 2 + 4;
                                        }
                                    }
                                    // A line wholly left of the screen with the zero ray value
                                    // gets an empty label.
                                    if (maX < 0 && sb == 0)
                                    {
                                        text = string.Empty;
                                    }
                                    break;
                                case DrawingBilletPosition.FixedRight:
                                case DrawingBilletPosition.FloatingRight:
                                    // The right billet starts 6 pixels past the line's end. It is
                                    // pinned so its text plus 14 ends at the client width when a
                                    // floating billet would pass that width, or when a right or
                                    // double ray is set.
                                    billetCoords = new Point(maX + 6, scrPrice - 5);
                                    if (billetCoords.X + textSize.Width + 14 > ww.ClientRectangle.Width && fibTool.BilletPosition == DrawingBilletPosition.FloatingRight || (sb == DrawingRayType.RightRay || sb == DrawingRayType.DoubleRay))
                                    {
                                        billetCoords.X = ww.ClientRectangle.Width - textSize.Width - 14;
                                    }
                                    else if (sb == DrawingRayType.NoRay || sb == DrawingRayType.LeftRay)
                                    {
                                        billetCoords.Y += textSize.Height / 2 + 4;
                                    }
                                    // A line starting past the client width with the zero ray
                                    // value gets an empty label.
                                    if (miX > ww.ClientRectangle.Width && sb == 0)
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

                // Called for every level, visible or not; the base implementation does nothing.
                DrawFibLevelAdditionalInfo(gr, ww, param, v[i]);
            }
        }

        protected virtual bool IsLevelVisible(FibonacciLevelOptions level)
        {
            // в Ценовом коррекцие рисуем только отмеченные уровни
            return level.IsEnabled;
        }

        protected virtual void DrawFibLevelAdditionalInfo(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param, FibonacciLevelOptions level)
        {

        }

        public override void Draw(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
        {
            // Levels are painted first, so anything base.Draw paints lands over them.
            this.DrawLevels(gr, ww, param, false);
            base.Draw(gr, ww, param);
        }

        /// <summary>
        /// выделение уровней для Ценового коррекция
        /// </summary>
        protected override void DrawSelection(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
        {
            // With no braces, only the DrawLevels call depends on AllowSelection; DrawAllPoints
            // always runs.
            if (AllowSelection())

                this.DrawLevels(gr, ww, param, true);

            DrawAllPoints(gr, ww);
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
            foreach (FibonacciLevelOptions fibLevelOption in (dataCacheTool as FibonacciRetracementDataCacheTool).levelsOptions)
            {
                // Only levels drawn at least once have screenPoints. The tested line runs
                // horizontally at the stored Y from the stored min X to max X.
                if (fibLevelOption.screenPoints != null)
                    if (IsSelectedLineWithRay(new Point(fibLevelOption.screenPoints[0], fibLevelOption.screenPoints[1]), new Point(fibLevelOption.screenPoints[2], fibLevelOption.screenPoints[1]), screenRect, x, y) == true)
                        return true;
            }

            // Next, the segment between the two anchors counts as hit when ChartMath's value for
            // the click is within HitTestSize. The base class hit test is never consulted.
            if (ChartMath.CalcDistanceSqrFromPointToSection(screenPoints[0], screenPoints[1], x, y) <= dataCacheTool.HitTestSize)
                return true;

            return false;
        }

        protected override void DrawGeneralLines(Graphics gr, ChartWindow ww)
        {
            // Only the segment between the two anchors is drawn, with no ray.
            DrawGeneralLineWithRay(gr, ww, this.screenPoints[0][0], this.screenPoints[0][1], this.screenPoints[1][0], this.screenPoints[1][1], DrawingRayType.NoRay);
        }
    }
}
