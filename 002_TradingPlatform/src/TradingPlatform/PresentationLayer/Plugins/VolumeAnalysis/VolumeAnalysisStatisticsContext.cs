/*
 * Owns the volume-analysis min/max statistics for one HistoricalData and keeps them current. It
 * subscribes to the data's events, and their handlers only raise flags. A caller then invokes
 * Refresh, which, at most once per one-second interval after the previous calculation, either
 * rebuilds the statistics from all history or feeds in only the newest bar. CreateStatistics picks
 * the implementation from the range mode: a whole-history context, or a fixed-period one for days,
 * weeks or sessions. The range mode is exposed as one selector setting, and min/max queries go to
 * the current statistics or give NaN when there are none.
 */
using System;
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Plugins.VolumeAnalysis
{
    internal class VolumeAnalysisStatisticsContext : ICustomizable, IDisposable
    {
        /// <summary>
        /// True only while ExecuteCalculation runs; Refresh returns early while it is set, so
        /// calculations do not overlap.
        /// </summary>
        private bool isCalculating;
        private bool needRecalculate;
        private bool needUpdateLastItem;
        /// <summary>
        /// Stamped after every calculation, whether it succeeded or failed, and compared with
        /// updateInterval by IsDataOutDate.
        /// </summary>
        private DateTime lastCalculationTime;
        private TimeSpan updateInterval;
        private IVolumeAnalysisStatistics statistics;
        /// <summary>
        /// Nullable, so the constructor's first assignment always counts as a change. The getter
        /// reads Value and relies on that assignment having happened.
        /// </summary>
        private VolumeAnalysisRangeMode? rangeMode;
        private VolumeAnalysisField[] dataSources;
        private HistoricalData historicalData;
        private ISessionsContainer sessionContainer;
        private TradingPlatform.BusinessLayer.TimeZone timeZone;
        private VolumeAnalysisCalculationMode calculationMode;

        internal VolumeAnalysisRangeMode RangeMode
        {
            get => rangeMode.Value;
            set
            {
                if (rangeMode != value)
                {
                    rangeMode = value;
                    this.Recalculate();
                }
            }
        }

        /// <summary>
        /// Any assignment triggers a full rebuild, even when the same array is assigned again.
        /// </summary>
        internal VolumeAnalysisField[] DataSources
        {
            get => dataSources;
            set
            {
                dataSources = value;
                this.Recalculate();
            }
        }

        /// <summary>
        /// The old data is unsubscribed before the new one is stored. Assigning null only
        /// unsubscribes and leaves the current statistics in place.
        /// </summary>
        internal HistoricalData HistoricalData
        {
            get => historicalData;
            set
            {
                if (historicalData != null)
                {
                    this.Unsubscribe(historicalData);
                }

                historicalData = value;
                if (historicalData != null)
                {
                    this.Subscribe(value);
                    this.Recalculate();
                }
            }
        }

        /// <summary>
        /// This setter, and those of TimeZone and CalculationMode, trigger no rebuild, so a new
        /// value takes effect only at the next full recalculation.
        /// </summary>
        internal ISessionsContainer SessionContainer
        {
            get => sessionContainer;
            set => sessionContainer = value;
        }

        internal TradingPlatform.BusinessLayer.TimeZone TimeZone
        {
            get => timeZone;
            set => timeZone = value;
        }

        internal VolumeAnalysisCalculationMode CalculationMode
        {
            get => calculationMode;
            set => calculationMode = value;
        }

        /// <summary>
        /// Uses &gt;=: with the last calculation at 12:00:00.000 and a one-second interval,
        /// 12:00:00.999 is not out of date and 12:00:01.000 is.
        /// </summary>
        protected bool IsDataOutDate => Core.Instance.TimeUtils.DateTimeUtcNow.Ticks - lastCalculationTime.Ticks >= updateInterval.Ticks;

        protected bool HasHistoricalItems => HistoricalData != null && HistoricalData.Count > 0;

        public VolumeAnalysisStatisticsContext()
        {
            // No history is set yet, so the recalculation this assignment triggers returns at
            // once.
            RangeMode = VolumeAnalysisRangeMode.WholeHistory;
            CalculationMode = VolumeAnalysisCalculationMode.ByBar;
            updateInterval = TimeSpan.FromSeconds(1);
        }

        private void Subscribe(HistoricalData data)
        {
            if (data == null) return;
            data.HistoryItemVolumeAnalysisUpdated += OnHistoryItemVolumeAnalysisUpdated;
            // Progress events are hooked only when the data exposes a progress object; Unsubscribe
            // follows the same rule.
            if (historicalData.VolumeAnalysisCalculationProgress != null)
            {
                data.VolumeAnalysisCalculationProgress.ProgressChanged += OnVolumeAnalysisProgressChanged;
                data.VolumeAnalysisCalculationProgress.StateChanged += OnVolumeAnalysisStateChanged;
            }
        }

        private void Unsubscribe(HistoricalData data)
        {
            if (data == null) return;
            data.HistoryItemVolumeAnalysisUpdated -= OnHistoryItemVolumeAnalysisUpdated;
            if (historicalData.VolumeAnalysisCalculationProgress != null)
            {
                data.VolumeAnalysisCalculationProgress.ProgressChanged -= OnVolumeAnalysisProgressChanged;
                data.VolumeAnalysisCalculationProgress.StateChanged -= OnVolumeAnalysisStateChanged;
            }
        }

        /// <summary>
        /// The handlers set flags and do no work, so a burst of events collapses into one Refresh.
        /// </summary>
        private void OnVolumeAnalysisStateChanged(object sender, VolumeAnalysisTaskEventArgs e)
        {
            if (e.CalculationState == VolumeAnalysisCalculationState.Finished)
            {
                needRecalculate = true;
            }
        }

        private void OnVolumeAnalysisProgressChanged(object sender, VolumeAnalysisTaskEventArgs e)
        {
            needRecalculate = true;
        }

        private void OnHistoryItemVolumeAnalysisUpdated()
        {
            needUpdateLastItem = true;
        }

        internal double GetMaxValue(VolumeAnalysisField field, long timeTicks)
        {
            if (statistics != null)
            {
                return statistics.GetMaxValue(field, timeTicks);
            }

            return double.NaN;
        }

        internal double GetMinValue(VolumeAnalysisField field, long timeTicks)
        {
            if (statistics != null)
            {
                return statistics.GetMinValue(field, timeTicks);
            }

            return double.NaN;
        }

        internal void Recalculate()
        {
            if (!HasHistoricalItems) return;
            this.ExecuteCalculation(RecalculateAll);
        }

        private void UpdateLast()
        {
            if (!HasHistoricalItems) return;
            this.ExecuteCalculation(UpdateLastItem);
        }

        /// <summary>
        /// A full recalculation takes priority over a last-item update. If both flags are set, the
        /// rebuild runs and needUpdateLastItem stays set, so a Refresh one interval later performs
        /// the last-item update too. Each flag is cleared before its work runs, so an event raised
        /// during the work sets it again for the next Refresh.
        /// </summary>
        internal void Refresh()
        {
            if (isCalculating)
            {
                return;
            }

            if (needRecalculate && IsDataOutDate)
            {
                needRecalculate = false;
                this.Recalculate();
            }
            else if (needUpdateLastItem && IsDataOutDate)
            {
                needUpdateLastItem = false;
                this.UpdateLast();
            }
        }

        /// <summary>
        /// Setting HistoricalData to null unsubscribes from events. Clearing the flags stops a
        /// later Refresh from acting for the old data.
        /// </summary>
        internal void Reset()
        {
            HistoricalData = null;
            statistics?.Dispose();
            needRecalculate = false;
            needUpdateLastItem = false;
        }

        public IList<SettingItem> Settings
        {
            get => this.CreateSettings();
            set
            {
                // Finds the selector by the same name CreateSettings gives it. The option values 0
                // to 3 built there are cast straight to the range mode here.
                if (value.TryGetItemByName(j.ll.걼겡(), out var settingItem))
                {
                    if (settingItem.Value is SelectItem selectItem)
                    {
                        RangeMode = (VolumeAnalysisRangeMode)selectItem.Value;
                    }
                }
            }
        }

        internal IList<SettingItem> CreateSettings(SettingItemRelationVisibility relation = null, SettingItemSeparatorGroup separatorGroup = null)
        {
            List<SettingItem> list = new List<SettingItem>();
            // The current value is the range mode cast to int. The options are listed as whole
            // history, day, week and session, with values 0 to 3.
            list.Add(new SettingItemSelectorLocalized(j.ll.걼겡(), new SelectItem(j.ll.걁(), (int)RangeMode), new List<SelectItem>
            {
                new SelectItem(loc._(VolumeAnalysisRangeMode.WholeHistory.GetDescription(), null, j.ll.걼걸()), 0),
                new SelectItem(loc._(VolumeAnalysisRangeMode.Day.GetDescription(), null, j.ll.걼걸()), 1),
                new SelectItem(loc._(VolumeAnalysisRangeMode.Week.GetDescription(), null, j.ll.걼걸()), 2),
                new SelectItem(loc._(VolumeAnalysisRangeMode.Session.GetDescription(), null, j.ll.걼걸()), 3)
            }, 0)
            {
                Text = loc._(j.ll.걼걜(), null, j.ll.걼걸()),
                Relation = relation,
                SeparatorGroup = separatorGroup
            });
            return list;
        }

        public void Dispose()
        {
            Reset();
        }

        /// <summary>
        /// Returns null for null sources, which leaves queries answering NaN. Volume is replaced by
        /// Buy and Sell, so [Volume] becomes [Buy, Sell], and other fields pass unchanged. The
        /// method is virtual so subclasses can supply other statistics.
        /// </summary>
        protected virtual IVolumeAnalysisStatistics CreateStatistics(VolumeAnalysisRangeMode rangeMode, VolumeAnalysisCalculationMode calculationMode, VolumeAnalysisField[] sources, ISessionsContainer sessionsContainer, HistoricalData historicalData, TradingPlatform.BusinessLayer.TimeZone tz)
        {
            if (sources == null)
            {
                return null;
            }

            List<VolumeAnalysisField> list = new List<VolumeAnalysisField>();
            foreach (VolumeAnalysisField volumeAnalysisField in sources)
            {
                if (volumeAnalysisField == VolumeAnalysisField.Volume)
                {
                    list.Add(VolumeAnalysisField.Buy);
                    list.Add(VolumeAnalysisField.Sell);
                }
                else
                {
                    list.Add(volumeAnalysisField);
                }
            }

            switch (rangeMode)
            {
                case VolumeAnalysisRangeMode.WholeHistory:
                    return new VolumeAnalysisWholeSessionStatisticsContext(calculationMode, list.ToArray());
                case VolumeAnalysisRangeMode.Day:
                    // Day and week ranges get no sessions container, so every bar counts. The
                    // session range uses day periods filtered by the container.
                    return new VolumeAnalysisFixedPeriodStatisticsContext(list.ToArray(), calculationMode, null, Period.DAY1, tz);
                case VolumeAnalysisRangeMode.Week:
                    return new VolumeAnalysisFixedPeriodStatisticsContext(list.ToArray(), calculationMode, null, Period.WEEK1, tz);
                case VolumeAnalysisRangeMode.Session:
                    return new VolumeAnalysisFixedPeriodStatisticsContext(list.ToArray(), calculationMode, sessionsContainer, Period.DAY1, tz);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Exceptions are logged and not rethrown. The finally block stamps the time and clears
        /// isCalculating even after a failure.
        /// </summary>
        private void ExecuteCalculation(Action action)
        {
            try
            {
                isCalculating = true;
                action?.Invoke();
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex, j.ll.걼걊());
            }
            finally
            {
                lastCalculationTime = Core.Instance.TimeUtils.DateTimeUtcNow;
                isCalculating = false;
            }
        }

        /// <summary>
        /// The previous statistics are disposed before a new instance is built from the current
        /// settings and calculated over the whole history.
        /// </summary>
        private void RecalculateAll()
        {
            statistics?.Dispose();
            statistics = this.CreateStatistics(RangeMode, CalculationMode, DataSources, SessionContainer, HistoricalData, TimeZone);
            if (statistics != null)
                statistics.Calculate(HistoricalData);
        }

        private void UpdateLastItem()
        {
            // Index 0 counted from End is the newest bar, the one whose analysis just changed.
            if (statistics != null)
                statistics.Update(HistoricalData[0, SeekOriginHistory.End]);
        }
    }
}
