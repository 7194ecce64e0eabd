/*
 * Fits a TPO chart window's vertical price scale and horizontal zoom to the loaded history.
 * AutoFit finds the lowest low and highest high, sets that as the price range, and converts the
 * range into a count of price steps. It then walks the ascending supported zoom levels to pick the
 * largest one whose step count times level stays under the window height, and applies it through
 * CheckAndSetXScale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.TPO
{
    /// <summary>
    /// Represents a chart window with the TPO representation mode
    /// </summary>
    public class TPOChartChartWindow : ChartWindow
    {
        /// <summary>
        /// Source of the history, symbol tick size and custom step that AutoFit reads; AutoFit does
        /// nothing while it is null.
        /// </summary>
        internal TPOChart TPOChart { get; set; }
        public TPOChartChartWindow(ChartPriceScaleRenderer priceScaleRender, ChartPriceScaleRenderer leftPriceScaleRender) : base(priceScaleRender, leftPriceScaleRender)
        {
        }

        /// <summary>
        /// Both zoom lists are ascending, which the search in AutoFit relies on.
        /// </summary>
        public override List<int> ActiveZoomLevels => SupportedZoomLevels;

        public override List<int> MainStepsZoomValues => MainZoomValues;

        static List<int> MainZoomValues = new List<int> { 1, 2, 4, 6, 8, 10, 12, 14, 16, 18, 20, 26, 50, 76, 100, 150, 200 };
        static List<int> SupportedZoomLevels = new List<int> {
            1,
            2,
            4,
            6,
            8,
            10,
            12,
            14,
            16,
            18,
            20,
            22,
            24,
            28,
            32,
            34,
            36,
            38,
            40,
            44,
            46,
            50,
            54,
            56,
            60,
            64,
            68,
            72,
            76,
            80,
            90,
            96,
            100,
            110,
            130,
            150,
            170,
            200
        };

        /// <summary>
        /// Any exception is logged at trace level and the current scales stay as they are.
        /// </summary>
        public override void AutoFit()
        {
            try
            {
                if (TPOChart == null || TPOChart.CashItem == null || TPOChart.CashItem.historicalData == null)
                    return;
                var minPrice = SCALE_LIMIT;
                var maxPrice = Double.MinValue;
                for (int i = 0; i < TPOChart.CashItem.historicalData.Count; i++)
                {
                    var historyItem = TPOChart.CashItem.historicalData[i, SeekOriginHistory.Begin];
                    minPrice = Math.Min(minPrice, historyItem[PriceType.Low]);
                    maxPrice = Math.Max(maxPrice, historyItem[PriceType.High]);
                }

                // Price scale is set before the zoom search, so it is still applied if a later
                // step throws.
                SetMinMaxScale(maxPrice, minPrice, null, false);

                var selectedModelMSRange = maxPrice - minPrice;

                var selectedModelMS = (TPOChart.Model.Symbol.TickSize * TPOChart.TPOChartSettings.CustomStep);
                // Price steps in the range: for a range of 10 with tick 0.25 and custom step 4, a
                // step is 1 and this gives 10.
                var selectedModelMSRange_selectedModelMS = (selectedModelMSRange) / selectedModelMS;

                var prefferedSelectedModelMSPixCount = ClientRectangle.Height;
                var deltaForVal = 0;
                int indForRange = 0;
                // Stops at the first level whose pixel span reaches the window height. With 10
                // steps and height 300, levels 28 and 32 give 280 and 320, so it stops at 32.
                while (indForRange < SupportedZoomLevels.Count)
                {
                    var selectedModelMSPixCount = SupportedZoomLevels[indForRange] * selectedModelMSRange_selectedModelMS;
                    if (selectedModelMSPixCount >= prefferedSelectedModelMSPixCount)
                        break;
                    indForRange++;
                }
                // Steps back one level so the data fits (32 becomes 28). If level 1 already fills
                // the height it stays at index 0, and if no level does, the search ends past the
                // list and the last level, 200, is chosen.
                var nextForSelectedModelMSPixCountIndex = indForRange <= 0 ? 0 : indForRange - 1 - deltaForVal;
                var nextForSelectedModelMSPixCountR = SupportedZoomLevels[nextForSelectedModelMSPixCountIndex];

                CheckAndSetXScale(nextForSelectedModelMSPixCountR);
            }
            catch (Exception exc)
            {
                TradingPlatform.BusinessLayer.Core.Instance.Loggers.Log(exc, loggingLevel: TradingPlatform.BusinessLayer.LoggingLevel.Trace);
            }
        }
    }
}
