/*
 * Marks two bars with full-height vertical lines at the X of the first two screen points, and
 * hit-tests them by horizontal distance alone. Selection redraws each control point as a
 * highlighted vertical line across the window. Mouse hold and click handling are switched off,
 * while ProcessActivate picks a line to drag or selects the tool from its billet. FindExtremums is
 * a separate helper: it scans a cache series for local maxima and minima over a window of bars and
 * returns them as Extremum objects, with prices converted back to absolute values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    // Инструмент, отмечающий бары вертикальными линиями
    public class BarBasedToolView : ToolView
    {
        #region Init & destroy
        public BarBasedToolView(DataCacheTool tool) :
            base(tool)
        {
        }
        #endregion Init & destroy
     
        #region Hit & dirty
        public override void Draw(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
        {
            try
            {
                // The lines span the graphics clip bounds, from top to bottom of the area being
                // painted.
                gr.DrawLine(dataCacheTool.PenRay, screenPoints[0][0], gr.ClipBounds.Top, screenPoints[0][0], gr.ClipBounds.Bottom);
                gr.DrawLine(dataCacheTool.PenRay, screenPoints[1][0], gr.ClipBounds.Top, screenPoints[1][0], gr.ClipBounds.Bottom);
                base.Draw(gr, ww, param);
            }
            catch { };
        }

        // Проверяет, выбрана ли мышью линия графика
        public override bool IsSelectCheck(int x, int y, Rectangle screenRect)
        {
            // Only X is tested: a point within 9 px on either side of any line, inclusive, is a
            // hit, so a line at x = 100 covers 91 to 109.
            for (int i = 0; i < dataCacheTool.PointLevel; i++)
            {

                float X1 = screenPoints[i][0] - 9;
                float X2 = screenPoints[i][0] + 9;

                if (x >= X1 && x <= X2)
                    return true;
            }
            return false;
        }
        public override bool ProcessActivate(int x, int y, Rectangle windowRect)
        {
            // A line near the cursor becomes the dragged point, and activation succeeds.
            int lineIndex = FindSelectedPoint(x, y);

            if (lineIndex > -1)
            {
                movement.SelectedPointIndex = lineIndex;
                return true;
            }

            // On the billet, the press position is recorded, PrevScreenPoints is cleared and the
            // tool is marked selected, yet false is still returned.
            if(BilletIsSelectCheck(x, y))
            {
                movement.PrevX = x;
                movement.PrevY = y;
                movement.PrevScreenPoints = null;
                selection.CurrentState = SelectionState.Selected;
            }
            return false;
        }
        #endregion Hit & dirty
        #region Drawing
        protected override void DrawSelection(Graphics gr, ChartWindow ww,
                                              ChartRendererDrawingAdvancedParams param)
        {
            if (AllowSelection())
            {
                for (int i = 0; i < dataCacheTool.PointLevel; i++)
                {
                    DrawPoint(gr, ww, screenPoints[i][0], screenPoints[i][1]);
                }
            }
        }
        /// <summary>
        /// Ignores y and highlight: each point is shown as a selected vertical line across the
        /// window's client area.
        /// </summary>
        protected override void DrawPoint(Graphics gr, ChartWindow ww, int x, int y, bool highlight = false)
        {
            Rectangle windowRect = ww.ClientRectangle;
            DrawSelectedLine(gr, ww, x, windowRect.Top, x, windowRect.Bottom);
        }
        #endregion Drawing
     
        #region Tool hit for editing
        protected override int FindSelectedPoint(int x, int y)
        {//Определяем выбранную точку (линию)
            for (int i = 0; i < dataCacheTool.PointLevel; i++)
            {
                int[] pt = screenPoints[i];
                // The bounds are strict, so the band here is 8 px on each side (92 to 108 for a
                // line at 100), narrower than in IsSelectCheck; the lowest matching index wins.
                if ((pt[0] - x) < 9 && (pt[0] - x) > (-9))
                {
                    return i;
                }
            }
            return -1;
        }
        #endregion Tool hit for editing

        /// <summary>
        /// Scans indexes from indexBegin plus half the dimension up to indexEnd, skipping any index
        /// without an exact cache entry. Each candidate is compared outward with pairs of
        /// neighbours up to half the dimension away. It counts as a maximum when values fall
        /// strictly on both sides at every step, and as a minimum when they rise. Matches are
        /// returned in ascending index order.
        /// </summary>
        public List<Extremum> FindExtremums(int indexBegin, int indexEnd, int factorialDimension,
            ChartCashItemSeries mainCashItemSeries, int priceIndex, ChartRendererDrawingAdvancedParams param)
        {
            ChartCashItemSeriesDataType cashItemSeriesDataType = param.EvnorixChart.cashItemSeriesSettings.DataType;
            List<Extremum> rez = new List<Extremum>();

            // Объявляем, что не следует рассматривать периоды меньше Dimension, как то запрашивает 
            // алгоритм определения экстремумов метода Вильямса
            for (int index = (indexBegin + (int)Math.Floor(factorialDimension / 2.0)); index < indexEnd; index++)
            {

                // эта проверка для того, чтобы не учитывалось отсутствие тиков для объема в данное время (например дни недели)
                if (mainCashItemSeries.GetIndex(index, ChartCashItemSeriesGetIndexType.Exactly) >= 0)
                {

                    // Both flags start true; the inner loop clears them and stops early once both
                    // are false. With a dimension below 2 the loop never runs, so every bar is
                    // returned with Direction true.
                    bool maximum = true;
                    bool minimum = true;

                    // Для каждой точки последовательности справа и слева от нее нужно отсчитать N точек.
                    int index1 = index - 1;
                    int index2 = index + 1;
                    //Задаем первоначальные значения максимума и минимума - нормализованная цена для индекса
                    double max = (double)mainCashItemSeries.GetValue(index, priceIndex);
                    double min = (double)mainCashItemSeries.GetValue(index, priceIndex);

                    for (; index1 >= (index - (int)Math.Floor(factorialDimension / 2.0)) &&
                        (index2 <= (index + (int)Math.Floor(factorialDimension / 2.0)))
                        && (maximum || minimum); index1--, index2++)
                    {
                        // Увеличиваем область поиска экстремумов
                        //Определяем экстремум, смежный правый 2-й, смежный
                        //левый 2-й после точек, являющихся потенциальными максимумом и минимумом 

                        // В случае успеха, аналогично процедуре 2.1 для минимума. Если обе процедуры
                        // и минимума, и максимума были выполнены успешно, то данная точка не является
                        // экстремумом, ни потенциальным максимумом, ни потенциальным минимумом для 
                        //разобранной последовательности точек              

                        double curValue1 = (double)mainCashItemSeries.GetValue(index1, priceIndex);
                        double curValue2 = (double)mainCashItemSeries.GetValue(index2, priceIndex);
                        // Example with dimension 5 and values 3, 5, 9, 6, 4 centred on 9. At step
                        // one, 5 < 9 and 6 < 9 keep the maximum flag. At step two, 3 < 5 and 4 < 6
                        // keep it, so 9 is a maximum.
                        if (curValue1 < max && curValue2 < min && maximum != false)
                        {
                            maximum = true;
                            minimum = false;
                        }
                        else if (curValue1 > max && curValue2 > min && minimum != false)
                        {
                            minimum = true;
                            maximum = false;
                        }
                        else
                        {
                            maximum = false;
                            minimum = false;
                        }
                        // max and min now hold the latest left and right values, so the next step
                        // compares each side with its inner neighbour rather than with the centre.
                        max = curValue1;
                        min = curValue2;
                    }

                    // Если выполнено условие определения экстремума, то экстремум добавляем в список
                    if (maximum || minimum)
                    {
                        double value = 0;

                        // Relative and log series are reverted to absolute prices; any other data
                        // type leaves the value at 0.
                        switch (cashItemSeriesDataType)
                        {
                            case ChartCashItemSeriesDataType.Absolute:
                                value = (double)mainCashItemSeries.GetValue(index, priceIndex);
                                break;
                            case ChartCashItemSeriesDataType.Relative:
                                value = mainCashItemSeries.settings.relativeDataConverter.Revert(mainCashItemSeries.GetValue(index, priceIndex));
                                break;
                            case ChartCashItemSeriesDataType.Log:
                                value = mainCashItemSeries.settings.logDataConverter.Revert(mainCashItemSeries.GetValue(index, priceIndex));
                                break;
                        }

                        long time1 = 0;
                        long time2 = 0;
                        // Only the first of the two times is stored as the extremum's time.
                        mainCashItemSeries.GetTime(index, ref time1, ref time2);

                        // Direction is the minimum flag: true for a minimum, false for a maximum.
                        rez.Add(new Extremum(index, value, time1, minimum));
                    }
                }
            }
            return rez;
        }

        /// <summary>
        /// These empty overrides stop the base class from handling mouse hold and click for this
        /// tool.
        /// </summary>
        internal override void ProcessMouseHold(ChartMouseNativeEventArgs e)
        {
            return;
        }

        internal override void ProcessMouseClick(ChartMouseNativeEventArgs e)
        {
        }
    }
}
