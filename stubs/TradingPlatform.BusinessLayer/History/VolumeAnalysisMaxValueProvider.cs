// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// The largest values of the data-source fields in the bar totals of a history's volume analysis,
    /// per range (the whole history, a day, a week or a session day, as its setting says), so that a
    /// bar's value can be scaled against the largest of its range.
    /// </summary>
    public class VolumeAnalysisMaxValueProvider
    {
        private const string RangeModeSettingName = "MaxValueRangeMode";

        private readonly Dictionary<long, Dictionary<VolumeAnalysisField, Extremes>> closedBars = new Dictionary<long, Dictionary<VolumeAnalysisField, Extremes>>();
        private Dictionary<VolumeAnalysisField, Extremes> newestBar = new Dictionary<VolumeAnalysisField, Extremes>();
        private long newestBarRange;
        private int closedCount;
        private VolumeAnalysisRangeMode rangeMode = VolumeAnalysisRangeMode.WholeHistory;

        public VolumeAnalysisField[] DataSources { get; set; } = new VolumeAnalysisField[0];

        public HistoricalData HistoricalData { get; set; }

        public ISessionsContainer SessionContainer { get; set; }

        public TimeZone TimeZone { get; set; }

        public IList<SettingItem> Settings
        {
            get => new List<SettingItem>
            {
                new SettingItemSelectorLocalized(RangeModeSettingName, new SelectItem(this.rangeMode.ToString(), (int)this.rangeMode),
                    Enum.GetValues(typeof(VolumeAnalysisRangeMode)).Cast<VolumeAnalysisRangeMode>().Select(m => new SelectItem(m.ToString(), (int)m)).ToList())
                {
                    Text = "Maximum over"
                }
            };
            set
            {
                var item = value?.FirstOrDefault(s => s.Name == RangeModeSettingName);
                if (item?.Value is SelectItem selected && (VolumeAnalysisRangeMode)(int)selected.Value != this.rangeMode)
                {
                    this.rangeMode = (VolumeAnalysisRangeMode)(int)selected.Value;
                    this.RecalculateMaxValues();
                }
            }
        }

        /// <summary>Takes every bar of the history again.</summary>
        public void RecalculateMaxValues()
        {
            lock (this.closedBars)
            {
                this.closedBars.Clear();
                this.closedCount = 0;
            }
            this.CheckIfUpdateRequired();
        }

        /// <summary>Adds the bars closed since the last call and takes the newest bar's values again.</summary>
        public void CheckIfUpdateRequired()
        {
            var data = this.HistoricalData;
            if (data == null)
                return;
            lock (this.closedBars)
            {
                int count = data.Count;
                for (; this.closedCount < count - 1; this.closedCount++)
                {
                    var bar = data[this.closedCount, SeekOriginHistory.Begin];
                    if (bar?.VolumeAnalysisData == null)
                        break;
                    long range = this.RangeOf(bar.TicksLeft);
                    if (!this.closedBars.TryGetValue(range, out var fields))
                        this.closedBars[range] = fields = new Dictionary<VolumeAnalysisField, Extremes>();
                    this.Add(fields, bar.VolumeAnalysisData.Total);
                }
                var newest = count > 0 ? data[count - 1, SeekOriginHistory.Begin] : null;
                this.newestBar = new Dictionary<VolumeAnalysisField, Extremes>();
                if (newest?.VolumeAnalysisData != null)
                {
                    this.newestBarRange = this.RangeOf(newest.TicksLeft);
                    this.Add(this.newestBar, newest.VolumeAnalysisData.Total);
                }
            }
        }

        /// <summary>The largest absolute value of the field in the range that holds the time; NaN when none is known.</summary>
        public double GetMaxValue(VolumeAnalysisField field, long timeTicks) => this.Get(field, timeTicks, e => e.MaxAbsolute);

        /// <summary>The largest positive value of the field in the time's range.</summary>
        public double GetDeltaPositiveFieldValue(VolumeAnalysisField field, long timeTicks) => this.Get(field, timeTicks, e => e.MaxPositive);

        /// <summary>The size of the most negative value of the field in the time's range.</summary>
        public double GetDeltaNegativeFieldValue(VolumeAnalysisField field, long timeTicks) => this.Get(field, timeTicks, e => e.MaxNegative);

        private double Get(VolumeAnalysisField field, long timeTicks, Func<Extremes, double> pick)
        {
            lock (this.closedBars)
            {
                long range = this.RangeOf(timeTicks);
                bool known = false;
                var extremes = new Extremes();
                if (this.closedBars.TryGetValue(range, out var fields) && fields.TryGetValue(field, out var closed))
                {
                    extremes = closed;
                    known = true;
                }
                if (range == this.newestBarRange && this.newestBar.TryGetValue(field, out var newest))
                {
                    extremes = extremes.With(newest);
                    known = true;
                }
                return known ? pick(extremes) : double.NaN;
            }
        }

        private void Add(Dictionary<VolumeAnalysisField, Extremes> fields, VolumeAnalysisItem total)
        {
            foreach (var field in this.DataSources ?? new VolumeAnalysisField[0])
            {
                double value = total.GetValue(field);
                if (double.IsNaN(value))
                    continue;
                fields.TryGetValue(field, out var extremes);
                fields[field] = extremes.With(new Extremes { MaxAbsolute = Math.Abs(value), MaxPositive = Math.Max(0, value), MaxNegative = Math.Max(0, -value) });
            }
        }

        /// <summary>Which range a time is in: one for the whole history, else the day, week or session day in the time zone.</summary>
        private long RangeOf(long ticks)
        {
            if (this.rangeMode == VolumeAnalysisRangeMode.WholeHistory)
                return 0;
            long zone = this.TimeZone?.TimeZoneInfo?.GetUtcOffset(new DateTime(ticks, DateTimeKind.Utc)).Ticks ?? 0;
            if (this.rangeMode == VolumeAnalysisRangeMode.Session && this.SessionContainer != null)
                zone -= this.SessionContainer.GetSessionOffset(this.TimeZone, false, true);
            long day = (ticks + zone) / TimeSpan.TicksPerDay;
            // Day 0 (1 Jan 0001) was a Monday, so weeks counted from it begin on Mondays.
            return this.rangeMode == VolumeAnalysisRangeMode.Week ? day / 7 : day;
        }

        private struct Extremes
        {
            public double MaxAbsolute;
            public double MaxPositive;
            public double MaxNegative;

            public Extremes With(Extremes other) => new Extremes
            {
                MaxAbsolute = Math.Max(this.MaxAbsolute, other.MaxAbsolute),
                MaxPositive = Math.Max(this.MaxPositive, other.MaxPositive),
                MaxNegative = Math.Max(this.MaxNegative, other.MaxNegative)
            };
        }
    }
}
