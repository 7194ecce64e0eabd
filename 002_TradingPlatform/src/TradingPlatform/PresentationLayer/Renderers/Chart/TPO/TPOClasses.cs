/*
 * Aggregates volume-analysis data over a range of chart bars for a TPO profile, numbers the TPO
 * letters with a wrap-around counter, and maps a letter's position to a gradient colour.
 * TPOChartItemVolumeInfo does all its work in its constructor: it totals the qualifying bars,
 * builds per-price dictionaries, and then derives per-price extremes from those finished totals.
 * TPOChartLetter pairs a static letter alphabet with a static colour table, which GetGradientColor
 * reads in adjacent pairs. TpoChartMvcModel replaces the base range-relation update with an empty
 * one.
 */
using System;
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.TPO
{
    public class TPOChartItemVolumeInfo
    {
        /// <summary>
        /// Sums of the per-bar totals over every bar that passed the session and null-data filters.
        /// </summary>
        public double TotalVolume { get; private set; }
        public double TotalDelta { get; private set; }
        public double TotalTrades { get; private set; }
        /// <summary>
        /// Volume only from price levels inside the inclusive range vaDown..vaUpper.
        /// </summary>
        public double TotalVolumeVA { get; private set; }

        public MinMax VolumeByBarMinMax { get; private set; }
        public MinMax DeltaByBarMinMax { get; private set; }
        public MinMax TradesByBarMinMax { get; private set; }

        public MinMax VolumeByPriceMinMax { get; private set; }
        public MinMax DeltaByPriceMinMax { get; private set; }
        public MinMax TradesByPriceMinMax { get; private set; }

        /// <summary>
        /// Keyed by price level, summed across all counted bars; the same price key from different
        /// bars accumulates into one entry.
        /// </summary>
        public Dictionary<double, double> TotalVolumeByPrice { get; private set; }
        public Dictionary<double, double> TotalDeltaByPrice { get; private set; }
        public Dictionary<double, double> TotalTradesByPrice { get; private set; }

        public VolumeAnalysisData VolumeAnalysisData { get; private set; }

        /// <summary>
        /// Set once at least one bar passes both filters; stays false for an empty range or when
        /// every bar is filtered out.
        /// </summary>
        internal bool HaveAnyData { get; private set; }

        /// <summary>
        /// leftIndex and rightIndex are both inclusive. A null sessionsContainer disables the
        /// session filter, so every bar in the range is considered.
        /// </summary>
        public TPOChartItemVolumeInfo(HistoricalData data, int leftIndex, int rightIndex, ISessionsContainer sessionsContainer, double vaUpper, double vaDown)
        {
            VolumeByBarMinMax = new MinMax();
            DeltaByBarMinMax = new MinMax();
            DeltaByBarMinMax = new MinMax();
            TradesByBarMinMax = new MinMax();

            VolumeByPriceMinMax = new MinMax();
            DeltaByPriceMinMax = new MinMax();
            TradesByPriceMinMax = new MinMax();

            TotalVolumeByPrice = new Dictionary<double, double>();
            TotalDeltaByPrice = new Dictionary<double, double>();
            TotalTradesByPrice = new Dictionary<double, double>();

            VolumeAnalysisData = new VolumeAnalysisData();

            try
            {
                for (int i = leftIndex; i <= rightIndex; ++i)
                {
                    // Bars whose left time falls outside the sessions are skipped entirely and
                    // contribute to no total.
                    if (sessionsContainer != null && sessionsContainer.ContainsDate(data[i].TicksLeft) == false)
                    {
                        continue;
                    }

                    var bar = data[i].VolumeAnalysisData;
                    if (bar == null)
                    {
                        continue;
                    }

                    HaveAnyData = true;
                    VolumeByBarMinMax.Min = Math.Min(bar.Total.Volume, VolumeByBarMinMax.Min);
                    VolumeByBarMinMax.Max = Math.Max(bar.Total.Volume, VolumeByBarMinMax.Max);

                    // Delta and trade extremes are tracked on absolute values, so a bar with delta
                    // -50 and one with +50 count the same; volume extremes use raw values.
                    DeltaByBarMinMax.Min = Math.Min(Math.Abs(bar.Total.Delta), DeltaByBarMinMax.Min);
                    DeltaByBarMinMax.Max = Math.Max(Math.Abs(bar.Total.Delta), DeltaByBarMinMax.Max);

                    TradesByBarMinMax.Min = Math.Min(Math.Abs(bar.Total.Trades), TradesByBarMinMax.Min);
                    TradesByBarMinMax.Max = Math.Max(Math.Abs(bar.Total.Trades), TradesByBarMinMax.Max);

                    TotalVolume += bar.Total.Volume;
                    TotalDelta += bar.Total.Delta;
                    TotalTrades += bar.Total.Trades;

                    // A failure while walking one bar's price levels is logged and the loop moves
                    // on; that bar's totals above and the Combine call below still apply, though
                    // its per-price sums may be partial.
                    try
                    {
                        foreach (var kvp in bar.PriceLevels)
                        {
                            if (!TotalVolumeByPrice.ContainsKey(kvp.Key))
                                TotalVolumeByPrice[kvp.Key] = 0.0;

                            TotalVolumeByPrice[kvp.Key] += kvp.Value.Volume;

                            if (!TotalDeltaByPrice.ContainsKey(kvp.Key))
                                TotalDeltaByPrice[kvp.Key] = 0.0;

                            TotalDeltaByPrice[kvp.Key] += kvp.Value.Delta;

                            if (!TotalTradesByPrice.ContainsKey(kvp.Key))
                                TotalTradesByPrice[kvp.Key] = 0.0;

                            TotalTradesByPrice[kvp.Key] += kvp.Value.Trades;

                            // Levels outside the value area still feed the per-price dictionaries
                            // above and are excluded only from TotalVolumeVA.
                            if (kvp.Key < vaDown || kvp.Key > vaUpper)
                            {
                                continue;
                            }

                            TotalVolumeVA += kvp.Value.Volume;
                        }
                    }
                    catch (Exception exception)
                    {
                        Core.Instance.Loggers.Log(exception);
                    }

                    VolumeAnalysisData.Combine(bar);
                }

                // Per-price extremes run after the bar loop because each dictionary entry is
                // complete only once all bars are added.
                foreach (var kvp in TotalVolumeByPrice)
                {
                    VolumeByPriceMinMax.Min = Math.Min(kvp.Value, VolumeByPriceMinMax.Min);
                    VolumeByPriceMinMax.Max = Math.Max(kvp.Value, VolumeByPriceMinMax.Max);
                }

                foreach (var kvp in TotalDeltaByPrice)
                {
                    DeltaByPriceMinMax.Min = Math.Min(Math.Abs(kvp.Value), DeltaByPriceMinMax.Min);
                    DeltaByPriceMinMax.Max = Math.Max(Math.Abs(kvp.Value), DeltaByPriceMinMax.Max);
                }

                foreach (var kvp in TotalTradesByPrice)
                {
                    TradesByPriceMinMax.Min = Math.Min(Math.Abs(kvp.Value), TradesByPriceMinMax.Min);
                    TradesByPriceMinMax.Max = Math.Max(Math.Abs(kvp.Value), TradesByPriceMinMax.Max);
                }
            }
            catch (Exception exception)
            {
                Core.Instance.Loggers.Log(exception);
            }
        }
    }

    public class TPOChartLetter
    {
        /// <summary>
        /// 52 symbols; their positions are the values that MoveBarCount cycles through.
        /// </summary>
        public const string LETTERS = "ABCDEFGHIJKLMNOPQRSTUVWXYZ" + "abcdefghijklmnopqrstuvwxyz";
        private static readonly int[][] allValues;

        static TPOChartLetter()
        {
            allValues = new int[][]
            {
                new int[] {255, 255, 2, 0},
                new int[] {255, 254, 203, 0},
                new int[] {255, 217, 254, 0},
                new int[] {255, 108, 255, 61},
                new int[] {255, 0, 224, 199},
                new int[] {255, 0, 3, 255}
            };
        }

        public string Identifier { get; set; }
        public int BarCount = 0;

        public int BarIndex { get; set; }
        public bool MigratinPOC { get; set; }
        public TPOChartLetterDirection Direction { get; set; }
        public TPOChartLetterType LetterType { get; set; }

        private const int colorsCount = 5;

        public TPOChartLetter()
        {
            Direction = TPOChartLetterDirection.None;
            LetterType = TPOChartLetterType.None;
        }

        public override string ToString()
        {
            return Identifier;
        }

        /// <summary>
        /// Steps the index one letter forward or back with wrap-around: forward from 51 gives 0,
        /// and back from 0 gives 51.
        /// </summary>
        public static int MoveBarCount(bool forward, int barCount)
        {
            if (forward)
            {
                barCount++;
                if (barCount >= LETTERS.Length)
                {
                    barCount = 0;
                }
            }
            else
            {
                barCount--;
                if (barCount < 0)
                {
                    barCount = LETTERS.Length - 1;
                }
            }

            return barCount;
        }

        /// <summary>
        /// Returns null when totalCount is zero or letterIndex is not below it, so callers must
        /// handle a null brush.
        /// </summary>
        public static System.Drawing.SolidBrush GetGradientColor(int letterIndex, int totalCount)
        {
            if (totalCount == 0)
            {
                return null;
            }
            if (letterIndex >= totalCount)
            {
                return null;
            }

            // letterIndex / totalCount lies in [0, 1), and dividing by 0.2 splits it into fifths,
            // so colorIndex is 0..4 and colorIndex + 1 stays within the six-entry table.
            var colorIndex = (int)(letterIndex / (double)totalCount / 0.2);
            var count = (totalCount / (double)colorsCount);
            // Position within the fifth, as 0..100. For letterIndex 7 and totalCount 20,
            // colorIndex is (int)1.75 = 1 and count is 4, so percent = (7 - 4) / 4 * 100 = 75, and
            // entries 1 and 2 of the table are passed along with it.
            var percent = (letterIndex - colorIndex * count) / (double)count * 100;

            return ChartUtils.GetGradientColor(allValues[colorIndex], allValues[colorIndex + 1], percent, 255);
        }
    }

    public class TpoChartMvcModel : ChartMvcModel
    {
        /// <summary>
        /// The body is empty, so calling this on a TPO model does nothing.
        /// </summary>
        public override void UpdateRangeRelation()
        {
        }
    }

}
