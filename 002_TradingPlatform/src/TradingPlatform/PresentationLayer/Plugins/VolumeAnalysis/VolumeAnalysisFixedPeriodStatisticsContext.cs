/*
 * Keeps per-field minimum and maximum volume-analysis values for fixed periods such as days, weeks
 * or trading sessions, and answers queries by a bar's time in ticks. Each field owns a
 * FieldStatistics object that holds one PeriodStatistics per period and a map from time ticks to
 * that period's list index. Update passes a bar to every field that has statistics. When a
 * sessions container is set, only bars whose left time falls inside a session are counted. Lookups
 * for an unknown field or time give NaN, and Dispose empties every field's data.
 */
using System;
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Plugins.VolumeAnalysis
{
    internal partial class VolumeAnalysisFixedPeriodStatisticsContext : IVolumeAnalysisStatistics, IDisposable
    {
        /// <summary>
        /// Running extremes for one period; Index is its position in the owning field's list, which
        /// is what the time map points at.
        /// </summary>
        private class PeriodStatistics
        {
            public int Index { get; private set; }
            public Interval<DateTime> Range { get; private set; }
            public double MaxValue { get; private set; }
            public double MinValue { get; private set; }

            public PeriodStatistics(int index, Interval<DateTime> range)
            {
                Index = index;
                Range = range;
                // Seeding Max with double.MinValue and Min with double.MaxValue makes the first
                // Update set both, so Update(5) then Update(3) leaves Min 3 and Max 5. Until the
                // first update, Max is below Min.
                MaxValue = double.MinValue;
                MinValue = double.MaxValue;
            }

            internal void Update(double newValue)
            {
                if (MinValue > newValue)
                {
                    MinValue = newValue;
                }

                if (MaxValue < newValue)
                {
                    MaxValue = newValue;
                }
            }
        }

        private partial class FieldStatistics : IDisposable
        {
            private readonly List<PeriodStatistics> periods;
            /// <summary>
            /// Maps a time in ticks to an index into periods; both lookup methods index the list
            /// with it directly.
            /// </summary>
            private readonly IDictionary<long, int> periodIndexByTime;
            private readonly VolumeAnalysisField field;
            private readonly VolumeAnalysisCalculationMode calculationMode;
            private readonly Period collectionPeriod;
            private PeriodStatistics currentPeriod;

            public FieldStatistics(VolumeAnalysisField field, VolumeAnalysisCalculationMode mode, Period collectionPeriod)
            {
                this.field = field;
                calculationMode = mode;
                this.collectionPeriod = collectionPeriod;
                periods = new List<PeriodStatistics>();
                periodIndexByTime = new Dictionary<long, int>();
            }

            /// <summary>
            /// Appends one period per session in the given order. The first gets index 0, and each
            /// later one gets the list count before it is added, which is its own position.
            /// currentPeriod ends on the last session and stays unchanged when the list is empty.
            /// </summary>
            internal void InitializePeriods(IList<Interval<DateTime>> sessions)
            {
                int index = 0;
                foreach (Interval<DateTime> session in sessions)
                {
                    PeriodStatistics period = new PeriodStatistics(index, session);
                    periods.Add(period);
                    index = periods.Count;
                    currentPeriod = period;
                }
            }

            /// <summary>
            /// NaN rather than zero lets callers tell a time with no period apart from a real
            /// value.
            /// </summary>
            internal double GetMaxValue(long timeLeft)
            {
                if (periodIndexByTime.TryGetValue(timeLeft, out var value))
                {
                    return periods[value].MaxValue;
                }

                return double.NaN;
            }

            internal double GetMinValue(long timeLeft)
            {
                if (periodIndexByTime.TryGetValue(timeLeft, out var value))
                {
                    return periods[value].MinValue;
                }

                return double.NaN;
            }

            public void Dispose()
            {
                periods.Clear();
                periodIndexByTime.Clear();
                currentPeriod = null;
            }

            /// <summary>
            /// The defaults give a half-open test [From, To): with From 10:00 and To 11:00, 10:00
            /// is inside, but 11:00 is inside only when includeMax is true.
            /// </summary>
            private bool IsInInterval(Interval<DateTime> interval, DateTime value, bool includeMin = true, bool includeMax = false)
            {
                return (interval.From < value || (includeMin && interval.From == value)) && (interval.To > value || (includeMax && interval.To == value));
            }
        }

        private readonly VolumeAnalysisField[] fields;
        private readonly ISessionsContainer sessionsContainer;
        private readonly Period collectionPeriod;
        private readonly TradingPlatform.BusinessLayer.TimeZone timeZone;
        private readonly IDictionary<VolumeAnalysisField, FieldStatistics> statisticsByField;
        private readonly VolumeAnalysisCalculationMode calculationMode;

        public VolumeAnalysisFixedPeriodStatisticsContext(VolumeAnalysisField[] fields, VolumeAnalysisCalculationMode vack, ISessionsContainer sessionsContainer, Period collectionPeriod, TradingPlatform.BusinessLayer.TimeZone tz)
        {
            this.fields = fields;
            calculationMode = vack;
            this.sessionsContainer = sessionsContainer;
            this.collectionPeriod = collectionPeriod;
            timeZone = tz;
            statisticsByField = new Dictionary<VolumeAnalysisField, FieldStatistics>();
        }

        public double GetMaxValue(VolumeAnalysisField field, long timeTicks)
        {
            if (statisticsByField.TryGetValue(field, out var value))
            {
                return value.GetMaxValue(timeTicks);
            }

            return double.NaN;
        }

        public double GetMinValue(VolumeAnalysisField field, long timeTicks)
        {
            if (statisticsByField.TryGetValue(field, out var value))
            {
                return value.GetMinValue(timeTicks);
            }

            return double.NaN;
        }

        public void Update(IHistoryItem historyItem)
        {
            VolumeAnalysisField[] array = fields;
            foreach (VolumeAnalysisField item in array)
            {
                // Fields with no statistics entry are skipped. A null sessions container means no
                // session filter, as with the day and week ranges.
                if (statisticsByField.TryGetValue(item, out var value) && (sessionsContainer == null || sessionsContainer.ContainsDate(historyItem.TimeLeft)))
                {
                    value.Update(historyItem);
                }
            }
        }

        public void Dispose()
        {
            // Each field's data is cleared before the map itself, after which both query methods
            // return NaN for every field.
            foreach (FieldStatistics value in statisticsByField.Values)
            {
                value.Dispose();
            }

            statisticsByField.Clear();
        }
    }
}
