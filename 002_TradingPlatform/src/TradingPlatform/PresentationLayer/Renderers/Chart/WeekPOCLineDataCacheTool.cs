namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using System;
    using System.Collections.Generic;
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.BusinessLayer.Chart;
    using TradingPlatform.BusinessLayer.Utils;
    using TimeZone = TradingPlatform.BusinessLayer.TimeZone;

    /// <summary>
    /// Indicator for current week and previous week POC calculation.
    /// </summary>
    public class WeekPOCLineDataCacheTool: POCLineDataCacheTool
    {
        /// <summary>
        /// List of all items.
        /// </summary>
        public List<WeekPOCLineDataCacheToolItem> AllItems { get; private set; } = new();

        /// <summary>
        /// Gets parameter type.
        /// </summary>
        public override DrawingType Type => DrawingType.WeekPOC;

        /// <summary>
        /// Gets or sets chart calculation field.
        /// </summary>
        public override VolumeAnalysisField Field
        {
            get
            {
                return base.Field;
            }
            set
            {
                base.Field = value;
                // The null check matters because the base constructor can set Field before the
                // AllItems initializer runs; each item gets the value read back through the
                // getter, not the raw assignment.
                AllItems?.ForEach(x => x.Field = this.Field);
            }
        }

        /// <summary>
        /// Gets or sets the previous week item.
        /// </summary>
        public WeekPOCLineDataCacheToolItem PrevWeekItem { get; protected set; }

        /// <summary>
        /// Gets or sets the previous Monday item.
        /// </summary>
        public WeekPOCLineDataCacheToolItem PrevMondayItem { get; protected set; }

        /// <summary>
        /// Gets or sets the previous Tuesday item.
        /// </summary>
        public WeekPOCLineDataCacheToolItem PrevTuesdayItem { get; protected set; }

        /// <summary>
        /// Gets or sets the previous Wednesday item.
        /// </summary>
        public WeekPOCLineDataCacheToolItem PrevWednesdayItem { get; protected set; }

        /// <summary>
        /// Gets or sets the previous Thursday item.
        /// </summary>
        public WeekPOCLineDataCacheToolItem PrevThursdayItem { get; protected set; }

        /// <summary>
        /// Gets or sets the previous Friday item.
        /// </summary>
        public WeekPOCLineDataCacheToolItem PrevFridayItem { get; protected set; }

        /// <summary>
        /// Gets or sets the previous Saturday item.
        /// </summary>
        public WeekPOCLineDataCacheToolItem PrevSaturdayItem { get; protected set; }

        /// <summary>
        /// Gets or sets the previous Sunday item.
        /// </summary>
        public WeekPOCLineDataCacheToolItem PrevSundayItem { get; protected set; }

        /// <summary>
        /// Gets or sets the current Monday item.
        /// </summary>
        public WeekPOCLineDataCacheToolItem CurrentMondayItem { get; protected set; }

        /// <summary>
        /// Gets or sets the current Tuesday item.
        /// </summary>
        public WeekPOCLineDataCacheToolItem CurrentTuesdayItem { get; protected set; }

        /// <summary>
        /// Gets or sets the current Wednesday item.
        /// </summary>
        public WeekPOCLineDataCacheToolItem CurrentWednesdayItem { get; protected set; }

        /// <summary>
        /// Gets or sets the current Thursday item.
        /// </summary>
        public WeekPOCLineDataCacheToolItem CurrentThursdayItem { get; protected set; }

        /// <summary>
        /// Gets or sets the current Friday item.
        /// </summary>
        public WeekPOCLineDataCacheToolItem CurrentFridayItem { get; protected set; }

        /// <summary>
        /// Gets or sets the current Saturday item.
        /// </summary>
        public WeekPOCLineDataCacheToolItem CurrentSaturdayItem { get; protected set; }

        /// <summary>
        /// Gets or sets the current Sunday item.
        /// </summary>
        public WeekPOCLineDataCacheToolItem CurrentSundayItem { get; protected set; }

        /// <summary>
        /// Initializes a new object for <see cref="WeekPOCLineDataCacheTool"/> class.
        /// </summary>
        public WeekPOCLineDataCacheTool()
            : base()
        {
            // The range is the current one-week period; ReloadData derives every day window from
            // its start.
            this.Range.SetRange(Period.WEEK1, DateTimeRangeType.Current);

            this.Width = 2;

            this.CurrentMondayItem = new WeekPOCLineDataCacheToolItem(
                "CurrentMondayItem",
                "Current Monday POC item".Localize(),
                "Mon");
            this.CurrentMondayItem.ShowLine = true;
            this.AllItems.Add(this.CurrentMondayItem);

            this.CurrentTuesdayItem = new WeekPOCLineDataCacheToolItem(
                "CurrentTuesdayItem",
                "Current Tuesday POC item".Localize(),
                "Tue");
            this.CurrentTuesdayItem.ShowLine = true;
            this.AllItems.Add(this.CurrentTuesdayItem);

            this.CurrentWednesdayItem = new WeekPOCLineDataCacheToolItem(
                "CurrentWednesdayItem",
                "Current Wednesday POC item".Localize(),
                "Wed");
            this.CurrentWednesdayItem.ShowLine = true;
            this.AllItems.Add(this.CurrentWednesdayItem);

            this.CurrentThursdayItem = new WeekPOCLineDataCacheToolItem(
                "CurrentThursdayItem",
                "Current Thursday POC item".Localize(),
                "Thu");
                this.CurrentThursdayItem.ShowLine = true;
                this.AllItems.Add(this.CurrentThursdayItem);

            this.CurrentFridayItem = new WeekPOCLineDataCacheToolItem(
                "CurrentFridayItem",
                "Current Friday POC item".Localize(),
                "Fri");
            this.CurrentFridayItem.ShowLine = true;
            this.AllItems.Add(this.CurrentFridayItem);

            this.CurrentSaturdayItem = new WeekPOCLineDataCacheToolItem(
                "CurrentSaturdayItem",
                "Current Saturday POC item".Localize(),
                "Sat");
            this.CurrentSaturdayItem.ShowLine = false;
            this.AllItems.Add(this.CurrentSaturdayItem);

            this.CurrentSundayItem = new WeekPOCLineDataCacheToolItem(
                "CurrentSundayItem",
                "Current Sunday POC item".Localize(),
                "Sun");
            this.CurrentSundayItem.ShowLine = false;
            this.AllItems.Add(this.CurrentSundayItem);

            this.PrevWeekItem = new WeekPOCLineDataCacheToolItem(
                "PrevWeekItem",
                "Previous Week POC item".Localize(),
                "Week");
            this.PrevWeekItem.ShowLine = true;
            this.PrevWeekItem.Style = LineStyle.Dash;
            this.AllItems.Add(this.PrevWeekItem);

            this.PrevMondayItem = new WeekPOCLineDataCacheToolItem(
                "PrevMondayItem",
                "Previous Monday POC item".Localize(),
                "Mon");
            this.PrevMondayItem.ShowLine = true;
            this.PrevMondayItem.Style = LineStyle.Dash;
            this.AllItems.Add(this.PrevMondayItem);

            this.PrevTuesdayItem = new WeekPOCLineDataCacheToolItem(
                "PrevTuesdayItem",
                "Previous Tuesday POC item".Localize(),
                "Tue");
            this.PrevTuesdayItem.ShowLine = true;
            this.PrevTuesdayItem.Style = LineStyle.Dash;
            this.AllItems.Add(this.PrevTuesdayItem);

            this.PrevWednesdayItem = new WeekPOCLineDataCacheToolItem(
                "PrevWednesdayItem",
                "Previous Wednesday POC item".Localize(),
                "Wed");
            this.PrevWednesdayItem.ShowLine = true;
            this.PrevWednesdayItem.Style = LineStyle.Dash;
            this.AllItems.Add(this.PrevWednesdayItem);

            this.PrevThursdayItem = new WeekPOCLineDataCacheToolItem(
                "PrevThursdayItem",
                "Previous Thursday POC item".Localize(),
                "Thu");
            this.PrevThursdayItem.Style = LineStyle.Dash;
            this.PrevThursdayItem.ShowLine = true;
            this.AllItems.Add(this.PrevThursdayItem);

            this.PrevFridayItem = new WeekPOCLineDataCacheToolItem(
                "PrevFridayItem",
                "Previous Friday POC item".Localize(),
                "Fri");
            this.PrevFridayItem.ShowLine = true;
            this.PrevFridayItem.Style = LineStyle.Dash;
            this.AllItems.Add(this.PrevFridayItem);

            this.PrevSaturdayItem = new WeekPOCLineDataCacheToolItem(
                "PrevSaturdayItem",
                "Previous Saturday POC item".Localize(),
                "Sat");
            this.PrevSaturdayItem.ShowLine = false;
            this.PrevSaturdayItem.Style = LineStyle.Dash;
            this.AllItems.Add(this.PrevSaturdayItem);

            this.PrevSundayItem = new WeekPOCLineDataCacheToolItem(
                "PrevSundayItem",
                "Previous Sunday POC item".Localize(),
                "Sun");
            this.PrevSundayItem.ShowLine = false;
            this.PrevSundayItem.Style = LineStyle.Dash;
            this.AllItems.Add(this.PrevSundayItem);

            // The secondary POC configuration is turned off because each item here supplies its
            // own settings.
            this.AllowSecondaryPOCConfiguration = false;

            // Colours are applied here explicitly because the call from the base constructor
            // returned early while the items were still null.
            this.ThemeChanged(true);
        }

        /// <summary>
        /// Method invokes when <see cref="BusinessLayer.Core.CurrentTime"/> property is changed.
        /// </summary>
        /// <param name="sessionsContainer">Current universe sessions container.</param>
        /// <param name="reload">Determines whether reload is needed.</param>
        /// <param name="forceReload">Determines whether cache should be reloaded.</param>
        /// <param name="timeZone">Chart time zone.</param>
        public override void ReloadData(
            ISessionsContainer sessionsContainer,
            bool reload,
            bool forceReload,
            TimeZone timeZone)
        {
            base.ReloadData(sessionsContainer, reload, forceReload, timeZone);

            // Pending calculations are cancelled and their results cleared before the early
            // return, so a symbol that is not fully loaded leaves every item empty rather than
            // showing stale levels from an earlier range.
            foreach (var item in this.AllItems)
            {
                item.AbortTask();
            }

            if (this.Symbol == null || this.Symbol.State != BusinessObjectState.Fully_Loaded)
                return;

            DateTime from = this.Range.From;

            var t = Core.Instance.TimeUtils.DateTimeUtcNow;
            DateTime nextWeek = from.AddDays(7);

            long offset = sessionsContainer.GetSessionOffset(timeZone, ignoreActualOffset: false, adoptOffsetOnChartTimeZone: true);
            // The range start is a UTC week boundary; adding the session offset moves it to where
            // the chart's trading day begins.
            from = from.AddTicks(offset);
            // A negative offset shifts the week start back into the previous day; once now passes
            // the next week boundary plus that offset, the shifted start is moved forward one week
            // so the day windows line up with the sessions. Example: offset of minus 2 hours and now
            // at 23:00 on Sunday means the next trading week has begun, so from gains seven days.
            if (offset < 0 && t >= (nextWeek.AddTicks(offset)))
            {
                from = from.AddDays(7);
            }

            // Each current-week day covers one day from the adjusted week start, Monday at offset
            // 0 through Sunday at offset 6; items whose start lies in the future skip starting a
            // task.
            this.CurrentMondayItem.ReloadData(this.Symbol, from.AddDays(0), from.AddDays(1), this.Field, sessionsContainer, forceReload);
            this.CurrentTuesdayItem.ReloadData(this.Symbol, from.AddDays(1), from.AddDays(2), this.Field, sessionsContainer, forceReload);
            this.CurrentWednesdayItem.ReloadData(this.Symbol, from.AddDays(2), from.AddDays(3), this.Field, sessionsContainer, forceReload);
            this.CurrentThursdayItem.ReloadData(this.Symbol, from.AddDays(3), from.AddDays(4), this.Field, sessionsContainer, forceReload);
            this.CurrentFridayItem.ReloadData(this.Symbol, from.AddDays(4), from.AddDays(5), this.Field, sessionsContainer, forceReload);
            this.CurrentSaturdayItem.ReloadData(this.Symbol, from.AddDays(5), from.AddDays(6), this.Field, sessionsContainer, forceReload);
            this.CurrentSundayItem.ReloadData(this.Symbol, from.AddDays(6), from.AddDays(7), this.Field, sessionsContainer, forceReload);


            // The whole previous week spans the seven days ending exactly at the current week
            // start, so it shares both boundaries with the previous Monday start and the previous
            // Sunday end.
            this.PrevWeekItem.ReloadData(this.Symbol, from.AddDays(-7), from, this.Field, sessionsContainer, forceReload);
            // Previous days mirror the current ones shifted back seven days; the order of these
            // calls does not matter because each item owns its own task.
            this.PrevMondayItem.ReloadData(this.Symbol, from.AddDays(-7), from.AddDays(-6), this.Field, sessionsContainer, forceReload);
            this.PrevTuesdayItem.ReloadData(this.Symbol, from.AddDays(-6), from.AddDays(-5), this.Field, sessionsContainer, forceReload);
            this.PrevWednesdayItem.ReloadData(this.Symbol, from.AddDays(-5), from.AddDays(-4), this.Field, sessionsContainer, forceReload);
            this.PrevThursdayItem.ReloadData(this.Symbol, from.AddDays(-4), from.AddDays(-3), this.Field, sessionsContainer, forceReload);
            this.PrevFridayItem.ReloadData(this.Symbol, from.AddDays(-3), from.AddDays(-2), this.Field, sessionsContainer, forceReload);
            this.PrevSaturdayItem.ReloadData(this.Symbol, from.AddDays(-2), from.AddDays(-1), this.Field, sessionsContainer, forceReload);
            this.PrevSundayItem.ReloadData(this.Symbol, from.AddDays(-1), from.AddDays(0), this.Field, sessionsContainer, forceReload);
        }

        /// <summary>
        /// Method invokes before plugin destruction.
        /// </summary>
        public override void Dispose()
        {
            // Items are disposed after the base so each one detaches its event handlers and
            // releases its calculation task.
            base.Dispose();

            foreach (var item in this.AllItems)
            {
                item.Dispose();
            }
        }

        /// <summary>
        /// Gets or sets indicator settings.
        /// </summary>
        public override IList<SettingItem> Settings
        {
            get
            {
                var settings = base.Settings;
                for (int i = 0; i < this.AllItems.Count; i++)
                {
                    // Separator groups are ordered by item position, 10, 20, 30 and so on, so the
                    // panel follows the order items were added to AllItems.
                    var separatorGroup = new SettingItemSeparatorGroup(this.AllItems[i].Text, (i + 1) * 10);
                    var items = this.AllItems[i].Settings;
                    for (int j = 0; j < items.Count; j++)
                    {
                        // Sort indexes are spaced by 1000 per item, so item 0 uses 1000 upward and
                        // item 1 uses 2000 upward; an item with more than 1000 settings would
                        // overlap the next.
                        items[j].SortIndex = (i + 1) * 1000 + j;
                        items[j].SeparatorGroup = separatorGroup;
                    }
                    settings.AddRange(items);
                }
                return settings;
            }
            set
            {
                // The whole list is passed to every item; each item picks out only the names that
                // end with its own ID.
                base.Settings = value;
                foreach (var item in this.AllItems)
                {
                    item.Settings = value;
                }
            }
        }

        /// <summary>
        /// Method invokes when color theme is changed.
        /// </summary>
        /// <param name="applyToTable">Determines whether necessary to apply theme to table.</param>
        public override void ThemeChanged(bool applyToTable)
        {
            base.ThemeChanged(applyToTable);
            // ThemeChanged is called from the base constructor before the items exist, so it
            // returns until they have been created.
            if (this.PrevWeekItem == null)
                return;
            this.PrevWeekItem.Color = ThemeManager.Instance.CurrentTheme.WarningColor;
            this.PrevMondayItem.Color = ThemeManager.Instance.CurrentTheme.Link1Color;
            this.PrevTuesdayItem.Color = ThemeManager.Instance.CurrentTheme.Link2Color;
            this.PrevWednesdayItem.Color = ThemeManager.Instance.CurrentTheme.Link3Color;
            this.PrevThursdayItem.Color = System.Drawing.Color.Orange;
            this.PrevFridayItem.Color = ThemeManager.Instance.CurrentTheme.Link5Color;
            this.PrevSaturdayItem.Color = System.Drawing.Color.FromArgb(130, 119, 23);
            this.PrevSundayItem.Color = System.Drawing.Color.FromArgb(36, 218, 218);

            this.CurrentMondayItem.Color = ThemeManager.Instance.CurrentTheme.Link1Color;
            this.CurrentTuesdayItem.Color = ThemeManager.Instance.CurrentTheme.Link2Color;
            this.CurrentWednesdayItem.Color = ThemeManager.Instance.CurrentTheme.Link3Color;
            this.CurrentThursdayItem.Color = System.Drawing.Color.Orange;
            this.CurrentFridayItem.Color = ThemeManager.Instance.CurrentTheme.Link5Color;
            this.CurrentSaturdayItem.Color = System.Drawing.Color.FromArgb(130, 119, 23);
            this.CurrentSundayItem.Color = System.Drawing.Color.FromArgb(36, 218, 218);
        }

        /// <summary>
        /// Method invokes each 50, 100, 150, etc ms.
        /// </summary>
        public override void TickAsync()
        {
            base.TickAsync();
            // Recalculation runs on this periodic tick rather than inside the task events, so
            // several updates in one interval lead to a single recalculation per item.
            this.AllItems?.ForEach(x => x.TickAsync());
        }
    }
}
