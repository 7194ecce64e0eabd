/*
 * Tracks one minimum and one maximum per field across all bars of a history, for the whole-history
 * range. Calculate walks every bar from oldest to newest through Update and records the covered
 * time span. Update can later extend that span with new bars. Queries answer only for times inside
 * the span and return double.MaxValue otherwise.
 */
using System;
using System.Collections.Concurrent;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Plugins.VolumeAnalysis
{
    internal class VolumeAnalysisWholeSessionStatisticsContext : IVolumeAnalysisStatistics, IDisposable
    {
        private readonly VolumeAnalysisField[] fields;
        private readonly VolumeAnalysisCalculationMode calculationMode;
        private readonly ConcurrentDictionary<VolumeAnalysisField, double> maxValues;
        private readonly ConcurrentDictionary<VolumeAnalysisField, double> minValues;
        /// <summary>
        /// Bounds of the covered span, in bar left times; both query methods test them inclusively.
        /// </summary>
        private DateTime fromTime;
        private DateTime toTime;

        public VolumeAnalysisWholeSessionStatisticsContext(VolumeAnalysisCalculationMode calculationMode, params VolumeAnalysisField[] sources)
        {
            fields = sources;
            this.calculationMode = calculationMode;
            maxValues = new ConcurrentDictionary<VolumeAnalysisField, double>();
            minValues = new ConcurrentDictionary<VolumeAnalysisField, double>();
        }

        public double GetMaxValue(VolumeAnalysisField field, long timeTicks)
        {
            if (fromTime.Ticks <= timeTicks && toTime.Ticks >= timeTicks && maxValues.TryGetValue(field, out var value))
            {
                return value;
            }

            return double.MaxValue;
        }

        public double GetMinValue(VolumeAnalysisField field, long timeTicks)
        {
            if (fromTime.Ticks <= timeTicks && toTime.Ticks >= timeTicks && minValues.TryGetValue(field, out var value))
            {
                return value;
            }

            return double.MaxValue;
        }

        /// <summary>
        /// Needs at least one bar, which Recalculate in the statistics context checks before this
        /// runs. fromTime is the oldest bar's time, and toTime is set after the loop to the newest
        /// bar's time.
        /// </summary>
        public void Calculate(HistoricalData historicalData)
        {
            fromTime = historicalData[0, SeekOriginHistory.Begin].TimeLeft;
            for (int i = 0; i < historicalData.Count; i++)
            {
                var historyItem = historicalData[i, SeekOriginHistory.Begin];
                this.Update(historyItem);
            }

            toTime = historicalData[0, SeekOriginHistory.End].TimeLeft;
        }

        public void Update(IHistoryItem historyItem)
        {
            // Bars without volume-analysis data add nothing and do not extend toTime.
            if (historyItem.VolumeAnalysisData == null)
            {
                return;
            }

            DateTime timeLeft = historyItem.TimeLeft;
            foreach (VolumeAnalysisField sources in fields)
            {
                // ByBar takes the bar's total for the field. ByPriceLevel takes every price level,
                // so the extremes are per level, and a bar with no levels is skipped. Any other
                // mode adds nothing.
                switch (calculationMode)
                {
                    case VolumeAnalysisCalculationMode.ByBar:
                        {
                            double value2 = historyItem.VolumeAnalysisData.Total.GetValue(sources);
                            this.UpdateValue(sources, value2);
                            break;
                        }
                    case VolumeAnalysisCalculationMode.ByPriceLevel when historyItem.VolumeAnalysisData.PriceLevels != null:
                        {
                            foreach (VolumeAnalysisItem value in historyItem.VolumeAnalysisData.PriceLevels.Values)
                            {
                                this.UpdateValue(sources, value.GetValue(sources));
                            }

                            break;
                        }
                }
            }

            if (toTime < timeLeft)
            {
                toTime = timeLeft;
            }
        }

        public void Dispose()
        {
            maxValues.Clear();
            minValues.Clear();
        }

        /// <summary>
        /// The first value for a field seeds both maps; later values replace a stored extreme only
        /// when they go beyond it, so 4, 9 and 2 give max 9 and min 2. TryUpdate writes only if the
        /// stored value still equals the one just read.
        /// </summary>
        private void UpdateValue(VolumeAnalysisField field, double newValue)
        {
            if (maxValues.TryGetValue(field, out var maxValue))
            {
                if (newValue > maxValue)
                {
                    maxValues.TryUpdate(field, newValue, maxValue);
                }
            }
            else
                maxValues.TryAdd(field, newValue);

            if (minValues.TryGetValue(field, out var minValue))
            {
                if (newValue < minValue)
                {
                    minValues.TryUpdate(field, newValue, minValue);
                }
            }
            else
                minValues.TryAdd(field, newValue);
        }
    }
}
