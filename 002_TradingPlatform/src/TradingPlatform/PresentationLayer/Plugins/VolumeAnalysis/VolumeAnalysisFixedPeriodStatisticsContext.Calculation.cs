using System;
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Plugins.VolumeAnalysis
{
    /// <summary>
    /// The calculating half of the fixed-period statistics: the history is cut into ranges of the
    /// collection period (days or weeks, aligned in the time zone and, with a sessions container,
    /// to the sessions' day), and every bar updates the min and max of the range it falls in.
    /// </summary>
    internal partial class VolumeAnalysisFixedPeriodStatisticsContext
    {
        public void Calculate(HistoricalData historicalData)
        {
            foreach (FieldStatistics old in statisticsByField.Values)
                old.Dispose();
            statisticsByField.Clear();

            if (historicalData == null || historicalData.Count == 0)
                return;

            DateTime from = historicalData[0, SeekOriginHistory.Begin].TimeLeft;
            DateTime to = historicalData[0, SeekOriginHistory.End].TimeLeft;
            // The step list runs past the newest bar so that bar has a range too.
            List<Interval<DateTime>> ranges = HistoryStepsCalculator.GetSteps(from, to.AddTicks(1), collectionPeriod.BasePeriod,
                collectionPeriod.PeriodMultiplier, sessionsContainer, timeZone);

            foreach (VolumeAnalysisField field in fields)
            {
                var statistics = new FieldStatistics(field, calculationMode, collectionPeriod);
                statistics.InitializePeriods(ranges);
                statisticsByField[field] = statistics;
            }

            for (int i = 0; i < historicalData.Count; i++)
                this.Update(historicalData[i, SeekOriginHistory.Begin]);
        }

        private partial class FieldStatistics
        {
            /// <summary>
            /// Puts the bar into its range (a bar past the last range opens the next one, of the
            /// same length) and widens that range's min and max by the bar's value, or by every
            /// price level's value in ByPriceLevel mode; other modes add nothing, as in the
            /// whole-session statistics.
            /// </summary>
            internal void Update(IHistoryItem historyItem)
            {
                var data = historyItem?.VolumeAnalysisData;
                if (data == null)
                    return;

                PeriodStatistics period = this.FindPeriod(historyItem.TimeLeft);
                if (period == null)
                    return;

                periodIndexByTime[historyItem.TimeLeft.Ticks] = period.Index;

                switch (calculationMode)
                {
                    case VolumeAnalysisCalculationMode.ByBar:
                        period.Update(data.Total.GetValue(field));
                        break;
                    case VolumeAnalysisCalculationMode.ByPriceLevel when data.PriceLevels != null:
                        foreach (VolumeAnalysisItem level in data.PriceLevels.Values)
                            period.Update(level.GetValue(field));
                        break;
                }
            }

            private PeriodStatistics FindPeriod(DateTime time)
            {
                if (currentPeriod != null && IsInInterval(currentPeriod.Range, time))
                    return currentPeriod;

                for (int i = periods.Count - 1; i >= 0; i--)
                {
                    if (IsInInterval(periods[i].Range, time))
                        return periods[i];
                }

                // New bars after the last range open ranges of the same length until one holds them.
                PeriodStatistics last = periods.Count > 0 ? periods[periods.Count - 1] : null;
                if (last == null || time < last.Range.To)
                    return null;

                TimeSpan length = last.Range.To - last.Range.From;
                if (length <= TimeSpan.Zero)
                    length = collectionPeriod.Duration;
                while (!IsInInterval(last.Range, time))
                {
                    last = new PeriodStatistics(periods.Count, new Interval<DateTime>(last.Range.To, last.Range.To + length));
                    periods.Add(last);
                }

                currentPeriod = last;
                return last;
            }
        }
    }
}
