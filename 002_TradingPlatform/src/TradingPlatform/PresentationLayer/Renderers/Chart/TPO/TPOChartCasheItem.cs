/*
 * Builds and keeps a list of TPO profiles over the loaded history, each one covering a run of bars
 * that falls in one time step. RecalculateProfiles cuts the history into steps with
 * HistoryStepsCalculator, can first retune the custom price step, and then creates one
 * TPOChartItem for each step that holds bars. Live bar events then either refresh the last profile
 * or append new ones. Users can merge neighbouring profiles or split one at a bar, and both
 * actions set HasMergeModifications. The layout is saved through Settings and parked in drawInfo,
 * and OnApplyHistoricalData replays it with ImportDrawInfo after a rebuild, or else splits daily
 * profiles at session changes; changes to the profile list are made under locker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using static TradingPlatform.BusinessLayer.Utils.StringConstants.BuildActions;
using static TradingPlatform.BusinessLayer.Utils.StringConstants.ChartRenderersCacheItems;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.TPO
{
    /// <summary>
    /// Holds the per-chart TPO profile cache and exposes the profile layout as hidden settings, so
    /// a merged or split layout survives a reload.
    /// </summary>
    public class TPOChartCasheItem : CashItem, ICustomizable
    {
        /// <summary>
        /// Supplies the profile period and multiplier, the custom price step, the value area
        /// percent, the sessions, the time zone and the initial balance range used by every
        /// recalculation below.
        /// </summary>
        private TPOChartSettings tpoChartSettings;

        public TPOChartSettings TPOChartSettings
        {
            get { return tpoChartSettings; }
            set { tpoChartSettings = value; }
        }

        private VolumeAnalysisRenderersGeneralSettings volumeAnalysisGeneralSettings;

        public VolumeAnalysisRenderersGeneralSettings VolumeAnalysisGeneralSettings
        {
            get { return volumeAnalysisGeneralSettings; }
            set { volumeAnalysisGeneralSettings = value; }
        }


        /// <summary>
        /// Ordered by time, and the last entry is the profile that still grows with live data.
        /// RecalculateProfiles may replace the whole list, so avoid keeping a reference to it
        /// across calls.
        /// </summary>
        public List<TPOChartItem> Profiles;
        /// <summary>
        /// Set to true by Merge and SplitByBar. RecalculateProfiles and ApplySessions reset it, so
        /// automatic splits do not count as user changes.
        /// </summary>
        private bool hasMergeModifications;

        public bool HasMergeModifications
        {
            get { return hasMergeModifications; }
            private set { hasMergeModifications = value; }
        }


        /// <summary>
        /// Layout parsed by the Settings setter and waiting to be replayed. OnApplyHistoricalData
        /// consumes it once and then sets it back to null.
        /// </summary>
        private List<TPOChartDrawInfo> drawInfo;
        /// <summary>
        /// Period and multiplier recorded at the last historical apply. OnBeforeReload compares
        /// them with the current settings to tell whether the saved layout still fits.
        /// </summary>
        private int lastProfileKoeficient;
        private BasePeriod lastProfilePeriod;
        /// <summary>
        /// Set by ClearState. While it is true, the next OnBeforeReload skips taking a snapshot of
        /// the layout, and that call then clears it.
        /// </summary>
        private bool operationRangeImported;
        /// <summary>
        /// Guards changes to Profiles. Monitor locks are re-entrant, so ImportDrawInfo can call
        /// SplitByBar and Merge, which lock again, on the same thread.
        /// </summary>
        private readonly object locker = new object();

        /// <summary>
        /// Null when there are no profiles, and every caller checks for that.
        /// </summary>
        private TPOChartItem CurrentProfile => Profiles.LastOrDefault();

        public TPOChartCasheItem() : base()
        {
            Profiles = new List<TPOChartItem>();
        }

        /// <summary>
        /// Always rebuilds the profiles from scratch, with step tuning allowed, before any saved
        /// layout or session split is applied on top.
        /// </summary>
        protected override void OnApplyHistoricalData()
        {
            base.OnApplyHistoricalData();

            this.RecalculateProfiles(true, 0);

            // The saved layout is only replayed for a real symbol. drawInfo is cleared before the
            // import, so it runs once and a later OnBeforeReload can snapshot again.
            if (drawInfo != null && historicalData != null && historicalData.Symbol != null && historicalData.Symbol.State == BusinessObjectState.Real)
            {
                var info = drawInfo;
                drawInfo = null;

                this.ImportDrawInfo(info);
            }
            else
            {
                this.ApplySessions();
            }

            // Recording the values here lets the next reload detect a change of period or
            // multiplier, after which the old boundaries no longer line up.
            lastProfileKoeficient = this.TPOChartSettings.ProfileKoeficient;
            lastProfilePeriod = this.TPOChartSettings.ProfilePeriod;
        }

        /// <summary>
        /// Before reloading the same symbol with the same bar period, this saves the current layout
        /// so it can be restored afterwards. Assigning Settings to itself runs the getter, which
        /// lists every profile, and then the setter, which parses that list into drawInfo. If there
        /// are no profiles, the setter returns early and drawInfo stays null.
        /// </summary>
        protected override void OnBeforeReload(HistoryRequestParameters request)
        {
            base.OnBeforeReload(request);

            try
            {
                if (historicalData != null
                    && historicalData.Symbol == request.Symbol
                    && drawInfo == null
                    && historicalData.Aggregation.Period == request.Aggregation.Period)
                {
                    // The && operators bind before ||, so a snapshot is taken only when the period
                    // and multiplier are unchanged and ClearState was not called since the last
                    // reload.
                    if ((historicalData == null
                        || lastProfileKoeficient == this.TPOChartSettings.ProfileKoeficient
                        && lastProfilePeriod == this.TPOChartSettings.ProfilePeriod)
                        && !operationRangeImported)
                    {
                        this.Settings = this.Settings;
                    }
                }

                // Reset on every reload, so a ClearState call affects only one reload.
                operationRangeImported = false;
            }
            catch (Exception exp)
            {
                Core.Instance.Loggers.Log(exp);
            }
        }

        /// <summary>
        /// When resetIndex is 0, the bars are rebuilt into a fresh list. Any other value appends
        /// profiles for the bars from resetIndex onward to the existing list. Step tuning is turned
        /// off whenever the user has fixed a custom step.
        /// </summary>
        public void RecalculateProfiles(bool allowCustomStepCorrection, int resetIndex = 0)
        {
            lock (locker)
            {
                if (allowCustomStepCorrection && this.TPOChartSettings.UseCustomStep)
                {
                    allowCustomStepCorrection = false;
                }

                // When resetIndex is not 0, newProfiles is the same list object as Profiles, so
                // the new profiles are appended in place and the assignment at the end changes
                // nothing.
                var newProfiles = resetIndex == 0 ? new List<TPOChartItem>() : Profiles;

                try
                {
                    if (historicalData != null && historicalData.Count > 0)
                    {
                        // Covers the whole loaded history. The right edge comes from TicksRight of
                        // the last bar, so the last step includes that bar.
                        var leftTime = historicalData[0, SeekOriginHistory.Begin].TimeLeft;
                        var rightTime = new DateTime(historicalData[0, SeekOriginHistory.End].TicksRight, DateTimeKind.Utc);

                        long lastIndex = -1;
                        TPOChartItem currentProfile = null;
                        int currentLeft = -1;

                        var steps = HistoryStepsCalculator.GetSteps(leftTime, rightTime, this.TPOChartSettings.ProfilePeriod, this.TPOChartSettings.ProfileKoeficient, this.TPOChartSettings.Model.SessionsContainer, this.TPOChartSettings.Model.CurrentTimeZone);

                        if (allowCustomStepCorrection)
                        {
                            try
                            {
                                // Keyed by step index, each entry holds the [high, low] of the
                                // bars in that step.
                                var profileHighLow = new Dictionary<long, double[]>();

                                var customStep = this.TPOChartSettings.CustomStep;

                                for (int i = resetIndex; i < historicalData.Count; i++)
                                {
                                    var item = historicalData[i, SeekOriginHistory.Begin];

                                    int stepIndex = steps.FindIndex(step => item.TimeLeft >= step.From && item.TimeLeft < step.To);

                                    if (stepIndex != -1)
                                    {
                                        if (!profileHighLow.TryGetValue(stepIndex, out var data))
                                            profileHighLow[stepIndex] = data = new[] { double.MinValue, double.MaxValue };

                                        data[0] = Math.Max(data[0], item[PriceType.High]);
                                        data[1] = Math.Min(data[1], item[PriceType.Low]);
                                    }
                                }

                                double average = 0;

                                foreach (var d in profileHighLow.Values)
                                {
                                    // Counts the rows each step would draw at the current step.
                                    // For example, a range of 10.0 with a tick size of 0.25 and a
                                    // step of 1 gives 40 rows.
                                    average += (d[0] - d[1]) / (historicalData.Symbol.TickSize * this.TPOChartSettings.CustomStep);
                                }

                                // If no bar falls in any step, the count is 0 and this gives NaN.
                                // Both tests below are then false, so the step stays as it is.
                                average /= profileHighLow.Count;

                                // Aims for roughly 50 to 150 rows per profile. For example, 20
                                // rows at step 5 becomes 100 rows at step 1 and stays there. An
                                // average of 2000 rows at step 1 becomes 200 rows at step 10, then
                                // 20 rows at step 100.
                                if (average < 50 && customStep > 1)
                                {
                                    average *= customStep;
                                    customStep = 1;
                                }

                                while (average > 150)
                                {
                                    customStep *= 10;
                                    average /= 10;
                                }

                                // Written back into the settings, so every later Recalculate call,
                                // live updates included, uses the tuned step.
                                this.TPOChartSettings.CustomStep = customStep;
                            }
                            catch (Exception exp)
                            {
                                Core.Instance.Loggers.Log(exp);
                            }
                        }

                        // When a bar enters a new step, the previous profile is closed over the
                        // bars from currentLeft to i-1 and a new one is started. Bars that match
                        // no step stay inside the preceding profile's range, and steps with no
                        // bars produce no profile.
                        for (int i = resetIndex; i < historicalData.Count; i++)
                        {
                            var item = historicalData[i, SeekOriginHistory.Begin];

                            var timeLeft = item.TimeLeft;

                            int index = steps.FindIndex(step => timeLeft >= step.From && timeLeft < step.To);

                            if (index != -1 && index != lastIndex)
                            {
                                currentProfile?.Recalculate(historicalData, currentLeft, i - 1, this.TPOChartSettings.CustomStep, this.TPOChartSettings.ValueAreaPercent, this.TPOChartSettings.Model.SessionsContainer, this.TPOChartSettings.InitialBalanceRange);

                                currentProfile = new TPOChartItem(steps[index].From, steps[index].To);

                                newProfiles.Add(currentProfile);

                                lastIndex = index;
                                currentLeft = i;
                            }
                        }

                        // The last profile is left open at the final bar, which makes it
                        // CurrentProfile for live updates.
                        currentProfile?.Recalculate(historicalData, currentLeft, historicalData.Count - 1, this.TPOChartSettings.CustomStep, this.TPOChartSettings.ValueAreaPercent, this.TPOChartSettings.Model.SessionsContainer, this.TPOChartSettings.InitialBalanceRange);
                    }
                }
                catch (Exception exp)
                {
                    Core.Instance.Loggers.Log(exp);
                }

                // Assigned even after a caught exception, so a partly built list can replace the
                // old one.
                Profiles = newProfiles;
                HasMergeModifications = false;
            }
        }

        /// <summary>
        /// Keeps every profile's bar boundaries, including merges and splits, but recomputes its
        /// contents, for example after the step or value area percent changes.
        /// </summary>
        public void RecalculateExistingProfiles()
        {
            lock (locker)
            {
                foreach (var profile in Profiles)
                {
                    profile.Clear();
                    profile.Recalculate(historicalData, profile.LeftIndex, profile.RightIndex, this.TPOChartSettings.CustomStep, this.TPOChartSettings.ValueAreaPercent, this.TPOChartSettings.Model.SessionsContainer, this.TPOChartSettings.InitialBalanceRange);
                }
            }
        }

        /// <summary>
        /// A change to the last bar affects only the last profile, so only that profile is updated
        /// in part. Bars outside the configured sessions are ignored.
        /// </summary>
        protected override void HistoricalData_HistoryItemUpdated(object sender, HistoryEventArgs e)
        {
            base.HistoricalData_HistoryItemUpdated(sender, e);

            if (this.TPOChartSettings.Model.SessionsContainer != null && !this.TPOChartSettings.Model.SessionsContainer.ContainsDate(e.HistoryItem.TicksLeft))
            {
                return;
            }

            lock (locker)
            {
                var profile = this.CurrentProfile;
                if (profile == null)
                {
                    return;
                }
                profile.RecalculatePartial(historicalData, false, this.TPOChartSettings.CustomStep, this.TPOChartSettings.ValueAreaPercent, this.TPOChartSettings.Model.SessionsContainer, this.TPOChartSettings.InitialBalanceRange);
            }
        }

        /// <summary>
        /// On a new bar, the profiles are built if none exist. A bar at or after the current
        /// profile's right edge starts new profiles. Otherwise the bar is added to the current
        /// profile in part.
        /// </summary>
        protected override void HistoricalData_NewHistoryItem(object sender, HistoryEventArgs e)
        {
            base.HistoricalData_NewHistoryItem(sender, e);

            if (this.TPOChartSettings.Model.SessionsContainer != null && !this.TPOChartSettings.Model.SessionsContainer.ContainsDate(e.HistoryItem.TicksLeft))
            {
                return;
            }

            try
            {
                if (this.CurrentProfile == null)
                    this.RecalculateProfiles(true, 0);
            }
            catch (Exception exp)
            {
                Core.Instance.Loggers.Log(exp);
            }

            // RecalculateProfiles is called with resetIndex set to the last bar, so only the new
            // bar is walked and a profile for its step is appended. With a single bar, resetIndex
            // is 0 and the whole list is rebuilt.
            if (this.CurrentProfile != null && e.HistoryItem.TimeLeft >= this.CurrentProfile.RightTime)
            {
                this.RecalculateProfiles(false, historicalData.Count - 1);
                return;
            }

            lock (locker)
            {
                var profile = this.CurrentProfile;

                if (profile == null)
                {
                    return;
                }

                profile.RecalculatePartial(historicalData, true, this.TPOChartSettings.CustomStep, this.TPOChartSettings.ValueAreaPercent, this.TPOChartSettings.Model.SessionsContainer, this.TPOChartSettings.InitialBalanceRange);
            }
        }

        public void ClearVolumeInfoCache()
        {
            try
            {
                foreach (var profile in Profiles)
                    profile.ClearVolumeCache();
            }
            catch (Exception e)
            {
                Core.Instance.Loggers.Log(e);
            }
        }

        /// <summary>
        /// Merges a profile with the profile after it (next) or before it and returns the merged
        /// profile. If there is no such neighbour, AllowMerge gives -1, the indexer throws, and the
        /// catch logs the error and returns null.
        /// </summary>
        public TPOChartItem Merge(TPOChartItem item, bool next = true)
        {
            if (item == null)
            {
                return null;
            }

            try
            {
                int index = Profiles.IndexOf(item);

                var allowedIndex = AllowMerge(item, next);

                // For example, item at 3 with next gives 3 and 4, and item at 3 without next gives
                // 2 and 3. The flags are taken from the item passed in, not from its neighbour.
                int actualLeftIndex = Math.Min(index, allowedIndex);
                int actualRightIndex = Math.Max(index, allowedIndex);

                var item1 = Profiles[actualLeftIndex];
                var item2 = Profiles[actualRightIndex];

                var newProfile = new TPOChartItem(item1.LeftTime, item2.RightTime)
                {
                    Splitted = item.Splitted,
                    POCRay = item.POCRay
                };
                // The costly recalculation runs outside the lock, and only the swap in the list is
                // locked.
                newProfile.Recalculate(historicalData, item1.LeftIndex, item2.RightIndex, this.TPOChartSettings.CustomStep, this.TPOChartSettings.ValueAreaPercent, this.TPOChartSettings.Model.SessionsContainer, this.TPOChartSettings.InitialBalanceRange);

                lock (locker)
                {
                    // Removing both items and then inserting at the left index keeps the list in
                    // time order.
                    Profiles.Remove(item1);
                    Profiles.Remove(item2);
                    Profiles.Insert(actualLeftIndex, newProfile);
                }
                HasMergeModifications = true;
                return newProfile;
            }
            catch (Exception exp)
            {
                Core.Instance.Loggers.Log(exp, "Merge error", LoggingLevel.System);
                return null;
            }
        }

        /// <summary>
        /// Treats items as a run of neighbouring profiles that starts where items[0] sits.
        /// RemoveRange drops items.Count entries from that position, so for items at 2, 3 and 4 it
        /// removes three entries at index 2 and inserts the merged profile there.
        /// </summary>
        public void Merge(List<TPOChartItem> items)
        {
            if (items == null)
            {
                return;
            }
            if (items.Any() == false)
            {
                return;
            }
            try
            {
                int index = Profiles.IndexOf(items[0]);

                if (index == -1)
                {
                    return;
                }

                var firstItem = items[0];
                var secondItem = items[items.Count - 1];

                var newProfile = new TPOChartItem(firstItem.LeftTime, secondItem.RightTime)
                {
                    Splitted = firstItem.Splitted,
                    POCRay = firstItem.POCRay
                };
                newProfile.Recalculate(historicalData, firstItem.LeftIndex, secondItem.RightIndex, this.TPOChartSettings.CustomStep, this.TPOChartSettings.ValueAreaPercent, this.TPOChartSettings.Model.SessionsContainer, this.TPOChartSettings.InitialBalanceRange);

                lock (locker)
                {
                    Profiles.RemoveRange(index, items.Count);
                    Profiles.Insert(index, newProfile);
                }
                HasMergeModifications = true;
            }
            catch (Exception exp)
            {
                Core.Instance.Loggers.Log(exp, "Merge error", LoggingLevel.System);
            }
        }

        /// <summary>
        /// Returns the neighbour's index, or -1 when the item is null, is not in the list, is the
        /// last item (next) or is the first item (previous).
        /// </summary>
        public int AllowMerge(TPOChartItem item, bool next = true)
        {
            if (item == null)
            {
                return -1;
            }
            int index = Profiles.IndexOf(item);

            if (index == -1)
            {
                return -1;
            }
            if (next)
            {
                if (index >= Profiles.Count - 1)
                {
                    return -1;
                }
                return index + 1;
            }
            if (index == 0)
            {
                return -1;
            }

            return index - 1;
        }


        /// <summary>
        /// Splits the profile that contains barIndex into bars from LeftIndex to barIndex-1 and
        /// bars from barIndex to RightIndex, and returns the right half. Given originalTime in
        /// ticks, the left half ends one tick before it and the right half starts at it. Without
        /// it, the bar edges are used.
        /// </summary>
        public TPOChartItem SplitByBar(int barIndex, long originalTime = -1)
        {
            try
            {
                var item = AllowSplitByBar(barIndex);

                if (item == null)
                {
                    return null;
                }

                var index = Profiles.IndexOf(item);

                // AllowSplitByBar ensures that barIndex is greater than the profile's LeftIndex,
                // so the left half holds at least one bar.
                var leftItem = (HistoryItem)historicalData[barIndex - 1, SeekOriginHistory.Begin];
                var rightItem = (HistoryItem)historicalData[barIndex, SeekOriginHistory.Begin];

                var newItem1 = new TPOChartItem(item.LeftTime, new DateTime(originalTime == -1 ? leftItem.TicksRight : originalTime - 1, DateTimeKind.Utc))
                {
                    Splitted = item.Splitted,
                    POCRay = item.POCRay,
                };
                newItem1.Recalculate(historicalData, item.LeftIndex, barIndex - 1, this.TPOChartSettings.CustomStep, this.TPOChartSettings.ValueAreaPercent, this.TPOChartSettings.Model.SessionsContainer, this.TPOChartSettings.InitialBalanceRange);

                var newItem2 = new TPOChartItem(new DateTime(originalTime == -1 ? rightItem.TicksLeft : originalTime, DateTimeKind.Utc), item.RightTime)
                {
                    Splitted = item.Splitted,
                    POCRay = item.POCRay,
                };
                newItem2.Recalculate(historicalData, barIndex, item.RightIndex, this.TPOChartSettings.CustomStep, this.TPOChartSettings.ValueAreaPercent, this.TPOChartSettings.Model.SessionsContainer, this.TPOChartSettings.InitialBalanceRange);

                lock (locker)
                {
                    // newItem2 and newItem1 are inserted at the same index in that order, which
                    // leaves newItem1 before newItem2.
                    Profiles.Remove(item);
                    Profiles.Insert(index, newItem2);
                    Profiles.Insert(index, newItem1);
                }
                HasMergeModifications = true;

                return newItem2;
            }
            catch (Exception exp)
            {
                Core.Instance.Loggers.Log(exp, SplitByBarError, LoggingLevel.System);
                return null;
            }
        }

        /// <summary>
        /// Returns the profile holding barIndex only when it spans at least two bars and barIndex
        /// is not its first bar. For example, with a profile over bars 10 to 15, bar 10 gives null
        /// and bar 12 gives the profile. A profile over bar 7 alone always gives null.
        /// </summary>
        public TPOChartItem AllowSplitByBar(int barIndex)
        {
            if (barIndex < 0)
            {
                return null;
            }
            var item = Profiles.FirstOrDefault(a => barIndex >= a.LeftIndex && barIndex <= a.RightIndex);

            if (item == null)
            {
                return null;
            }

            if (((item.RightIndex - item.LeftIndex) < 1))
            {
                return null;
            }

            if (item.LeftIndex == barIndex)
            {
                return null;
            }

            return item;
        }
        #region ICustomizable


        /// <summary>
        /// Emits one hidden group per profile, holding its left and right time and the Splitted and
        /// POCRay flags, all wrapped in one hidden outer group. The setter reads this shape.
        /// </summary>
        public IList<SettingItem> Settings
        {
            get
            {
                var id = new List<SettingItem>();
                for (int i = 0; i < this.Profiles.Count; i++)
                {
                    var item = this.Profiles[i];

                    id.Add(new SettingItemGroup(TPOChartProfiles, new List<SettingItem>
                    {
	                    new SettingItemDateTime(LeftTime, item.LeftTime),
	                    new SettingItemDateTime(RightTime, item.RightTime),
	                    new SettingItemBoolean(Splitted, item.Splitted),
	                    new SettingItemBoolean(POCRay, item.POCRay),
                    })
                    {
                        VisibilityMode = VisibilityMode.Hidden
                    });
                }

                return new List<SettingItem>
                {
                    new SettingItemGroup(TPOChartProfiles,id, 0)
                    {
                        VisibilityMode = VisibilityMode.Hidden
                    },
                };
            }
            // Does not touch Profiles. It only stores the parsed layout for the next historical
            // apply. An empty layout keeps any earlier drawInfo, and a missing or mistyped entry
            // makes a cast throw, which is logged while drawInfo stays as it was.
            set
            {
                try
                {
                    var profiles = new List<TPOChartDrawInfo>();

                    if ((value.GetItemByPath(TPOChartProfiles) is SettingItemGroup profilesGroup))
                    {
                        if (profilesGroup.Value is List<SettingItem> settingItems)
                        {
                            foreach (var item in settingItems)
                            {
                                if (item is SettingItemGroup group)
                                {
                                    if (group.Value is List<SettingItem> items)
                                    {
                                        profiles.Add(new TPOChartDrawInfo
                                        {
                                            LeftDateTime = (DateTime)items.GetItemByPath(LeftTime).Value,
                                            RightDateTime = (DateTime)items.GetItemByPath(RightTime).Value,
                                            Splitted = (bool)items.GetItemByPath(Splitted).Value,
                                            POCray = (bool)items.GetItemByPath(POCRay).Value,
                                        });
                                    }
                                }
                            }
                        }
                    }

                    if (!profiles.Any())
                    {
                        return;
                    }

                    drawInfo = profiles;
                }
                catch (Exception exp)
                {
                    Core.Instance.Loggers.Log(exp);
                }
            }
        }

        /// <summary>
        /// Restores a saved layout onto freshly built profiles. It gives up if the saved range lies
        /// wholly outside the history. Otherwise it splits at the start and end of that range,
        /// merges every profile inside it into one, and then splits again at each saved left time
        /// and copies the saved flags.
        /// </summary>
        private void ImportDrawInfo(List<TPOChartDrawInfo> items)
        {
            try
            {
                lock (locker)
                {
                    if (items == null)
                    {
                        return;
                    }

                    var firstItemTime = items.Min(a => a.LeftDateTime);
                    var lastItemTime = items.Max(a => a.RightDateTime);

                    if (historicalData.Count > 0)
                    {
                        if (lastItemTime < historicalData[0, SeekOriginHistory.Begin].TimeLeft
                            || firstItemTime > historicalData[0, SeekOriginHistory.End].TimeLeft)
                        {
                            return;
                        }
                    }

                    // GetIndexByTime gives a fractional index, which is rounded. endIndex is
                    // checked for -1 below.
                    var startIndex = (int)Math.Round(this.historicalData.GetIndexByTime(firstItemTime.Ticks, SeekOriginHistory.Begin));
                    if (this.AllowSplitByBar(startIndex) != null)
                        this.SplitByBar(startIndex);
                    var endIndex = (int)Math.Round(this.historicalData.GetIndexByTime(lastItemTime.Ticks, SeekOriginHistory.Begin));
                    if (this.AllowSplitByBar(endIndex) != null)
                        this.SplitByBar(endIndex);

                    // When the saved layout reaches past the last bar, endIndex is set to Count,
                    // so the trailing profiles are still merged.
                    if (endIndex == -1 && historicalData.Count > 0 && lastItemTime > historicalData[0, SeekOriginHistory.End].TimeLeft)
                    {
                        endIndex = historicalData.Count;
                    }
                    var merged = new List<TPOChartItem>();

                    for (int i = 0; i < Profiles.Count; i++)
                    {
                        // Only profiles that lie wholly inside the saved range are merged. They
                        // are collected in list order, which the list overload of Merge needs.
                        if (Profiles[i].LeftIndex >= startIndex && Profiles[i].RightIndex <= endIndex)
                        {
                            merged.Add(Profiles[i]);
                        }
                    }

                    if (merged.Count == 0)
                    {
                        return;
                    }

                    Merge(merged);

                    for (int i = 0; i < items.Count; i++)
                    {
                        // If the rounded bar starts before the saved time, the index moves to the
                        // next bar, so the split falls on the first bar at or after that time.
                        var index = (int)Math.Round(this.historicalData.GetIndexByTime(items[i].LeftDateTime.Ticks, SeekOriginHistory.Begin));

                        if (index >= 0 && index < historicalData.Count - 2 && historicalData[index, SeekOriginHistory.Begin].TimeLeft < items[i].LeftDateTime)
                            index ++;

                        if (AllowSplitByBar(index) != null)
                        {
                            // Passing the saved ticks restores the exact boundary time instead of
                            // the bar edge.
                            var item = this.SplitByBar(index, items[i].LeftDateTime.Ticks);
                            if (item != null)
                            {
                                item.Splitted = items[i].Splitted;
                                item.POCRay = items[i].POCray;
                            }
                        }
                        else if (Profiles.FirstOrDefault(a => a.LeftIndex == index) is TPOChartItem existing)
                        {
                            existing.Splitted = items[i].Splitted;
                            existing.POCRay = items[i].POCray;
                        }
                    }
                }

            }
            catch (Exception exp)
            {
	            Core.Instance.Loggers.Log(exp);
            }
        }

        /// <summary>
        /// One saved profile entry, parsed from Settings and used only by ImportDrawInfo.
        /// </summary>
        private class TPOChartDrawInfo
        {
            private DateTime leftDateTime;
            private DateTime rightDateTime;
            private bool splitted;
            private bool pocRay;

            public DateTime LeftDateTime
            {
                get { return leftDateTime; }
                set { leftDateTime = value; }
            }

            public DateTime RightDateTime
            {
                get { return rightDateTime; }
                set { rightDateTime = value; }
            }

            public bool Splitted
            {
                get { return splitted; }
                set { splitted = value; }
            }

            public bool POCray
            {
                get { return pocRay; }
                set { pocRay = value; }
            }
        }

        #endregion

        /// <summary>
        /// Makes the next OnBeforeReload skip saving the current layout.
        /// </summary>
        public void ClearState()
        {
            this.operationRangeImported = true;
        }

        /// <summary>
        /// Acts only on one-day profiles with at least two active sessions. For example, if bars 0
        /// to 9 are in session A and bars 10 to 19 in session B within one day, the profile is
        /// split at bar 10. The first bar is a profile's start, so no split happens there, and bars
        /// with no session do not reset lastSession.
        /// </summary>
        public void ApplySessions()
        {
            try
            {
                if (this.TPOChartSettings.ProfilePeriod != BasePeriod.Day || this.TPOChartSettings.ProfileKoeficient != 1)
                    return;

                if (this.TPOChartSettings.Model.SessionsContainer == null
                    || this.TPOChartSettings.Model.SessionsContainer.ActiveSessions.Length < 2)
                {
                    return;
                }

                ISession lastSession = null;

                for (int i = 0; i < historicalData.Count; i++)
                {
                    var item = historicalData[i, SeekOriginHistory.Begin];

                    var currentSession = this.TPOChartSettings.Model.SessionsContainer.GetSessionForDate(item.TimeLeft);

                    if (currentSession != null && currentSession != lastSession)
                    {
                        if (AllowSplitByBar(i) != null)
                            SplitByBar(i);

                        lastSession = currentSession;
                    }
                }

                // These splits are automatic, so the modification flag is cleared and they are not
                // treated as user merges or splits.
                this.hasMergeModifications = false;
            }
            catch (Exception exp)
            {
                Core.Instance.Loggers.Log(exp);
            }
        }
    }
}
