/*
 * Extends the weekly POC line cache with volume-analysis items for today, yesterday, the current
 * and earlier weeks, the current and previous month, and four roughly three-month contract windows
 * that end at the symbol's expiration. The constructor adds these items to the inherited AllItems
 * list next to the base weekday items. It then sets widths, line styles, localized text and theme
 * colors. ReloadData computes a UTC range for each item and hands it to ReloadUpdate, which shifts
 * the range by the session offset and decides whether that item's loading task is restarted,
 * refreshed or aborted. A single Visible flag, saved through Settings, gates all loading, and
 * contract items are shown only for symbols that POCLineDataCacheTool.IsSymbolContract accepts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;
using TimeZone = TradingPlatform.BusinessLayer.TimeZone;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// VIP analysis for the current day, yesterday, current week, week before, prev week, current month, prev month.
    /// </summary>
    public class VIPAnalysisDataCacheTool : WeekPOCLineDataCacheTool
    {
        #region Variables

        /// <summary>
        /// Period items created in the constructor and added to AllItems; ReloadData, ThemeChanged
        /// and Localize also reach each one directly to set its range, color and text.
        /// </summary>
        private WeekPOCLineDataCacheToolItem _todayItem;
        private WeekPOCLineDataCacheToolItem _yesterdayItem;
        private WeekPOCLineDataCacheToolItem _curWeekItem;
        private WeekPOCLineDataCacheToolItem _weekBeforePreviousItem;
        private WeekPOCLineDataCacheToolItem _lastWeekItem;
        private WeekPOCLineDataCacheToolItem _curMonthItem;
        private WeekPOCLineDataCacheToolItem _lastMonthItem;

        /// <summary>
        /// Contract windows, given real ranges only when the symbol counts as a contract; otherwise
        /// they are hidden and their tasks are aborted.
        /// </summary>
        private WeekPOCLineDataCacheToolItem _currentContractItem;
        private WeekPOCLineDataCacheToolItem _lastContractItem;
        private WeekPOCLineDataCacheToolItem _lastLastContractItem;
        private WeekPOCLineDataCacheToolItem _lastLastLastContractItem;

        /// <summary>
        /// Backing flag for Visible; it is false after construction, so no item loads until the
        /// property or Settings switches it on.
        /// </summary>
        private bool tool_visible;

        #endregion

        #region Properties

        /// <summary>
        /// VIP analysis for today.
        /// </summary>
        public WeekPOCLineDataCacheToolItem TodayItem
        {
            get
            {
                return _todayItem;
            }
            private set
            {
                _todayItem = value;
            }
        }

        /// <summary>
        /// VIP analysis for yesterday.
        /// </summary>
        public WeekPOCLineDataCacheToolItem YesterdayItem
        {
            get
            {
                return _yesterdayItem;
            }
            private set
            {
                _yesterdayItem = value;
            }
        }

        /// <summary>
        /// VIP analysis for current week.
        /// </summary>
        public WeekPOCLineDataCacheToolItem CurWeekItem
        {
            get
            {
                return _curWeekItem;
            }
            private set
            {
                _curWeekItem = value;
            }
        }

        /// <summary>
        /// VIP analysis for week before previous.
        /// </summary>
        public WeekPOCLineDataCacheToolItem WeekBeforePreviousItem
        {
            get
            {
                return _weekBeforePreviousItem;
            }
            private set
            {
                _weekBeforePreviousItem = value;
            }
        }

        /// <summary>
        /// VIP analysis for last week.
        /// </summary>
        public WeekPOCLineDataCacheToolItem LastWeekItem
        {
            get
            {
                return _lastWeekItem;
            }
            private set
            {
                _lastWeekItem = value;
            }
        }

        /// <summary>
        /// VIP analysis for current month.
        /// </summary>
        public WeekPOCLineDataCacheToolItem CurMonthItem
        {
            get
            {
                return _curMonthItem;
            }
            private set
            {
                _curMonthItem = value;
            }
        }

        /// <summary>
        /// VIP analysis for last month.
        /// </summary>
        public WeekPOCLineDataCacheToolItem LastMonthItem
        {
            get
            {
                return _lastMonthItem;
            }
            private set
            {
                _lastMonthItem = value;
            }
        }

        /// <summary>
        /// VIP analysis for current option/future contract.
        /// </summary>
        public WeekPOCLineDataCacheToolItem CurrentContractItem
        {
            get
            {
                return _currentContractItem;
            }
            private set
            {
                _currentContractItem = value;
            }
        }

        /// <summary>
        /// VIP analysis for last option/future contract.
        /// </summary>
        public WeekPOCLineDataCacheToolItem LastContractItem
        {
            get
            {
                return _lastContractItem;
            }
            private set
            {
                _lastContractItem = value;
            }
        }

        /// <summary>
        /// VIP analysis for last last option/future contract.
        /// </summary>
        public WeekPOCLineDataCacheToolItem LastLastContractItem
        {
            get
            {
                return _lastLastContractItem;
            }
            private set
            {
                _lastLastContractItem = value;
            }
        }

        /// <summary>
        /// VIP analysis for last last last option/future contract.
        /// </summary>
        public WeekPOCLineDataCacheToolItem LastLastLastContractItem
        {
            get
            {
                return _lastLastLastContractItem;
            }
            private set
            {
                _lastLastLastContractItem = value;
            }
        }

        /// <summary>
        /// Tool visibility.
        /// </summary>
        public bool Visible
        {
            get
            {
                return tool_visible;
            }
            set
            {
                tool_visible = value;
            }
        }

        /// <summary>
        /// Identifies this tool by its own DrawingType value instead of the one the base class
        /// reports.
        /// </summary>
        public override DrawingType Type { get { return DrawingType.VIP_ANALYSIS_DATA_CACHE_TOOL; } }

        #endregion

        #region Constructor

        /// <summary>
        /// Builds every extra item and places it in the inherited AllItems list, then sets a common
        /// width, per-item line styles, text and colors. Localize and ThemeChanged are called last,
        /// after all items exist, so their null guards pass and the colors given at creation are
        /// replaced.
        /// </summary>
        public VIPAnalysisDataCacheTool()
        {
            IsBackground = true;
            Visible = false;

            // The first three items go to the head of the list in this order and push the
            // inherited items down. ReloadUpdate loads only items whose ShowLine is true, so the
            // four items created with true load by default and the rest are aborted until ShowLine
            // is turned on. The color key passed here is overwritten by ThemeChanged at the end of
            // the constructor.
            TodayItem = new WeekPOCLineDataCacheToolItem(StringParameters.Today, "_Today".Localized(), ColorKeys.VolumeAnalysis_CurrentWeek_Item_Color) { ShowLine = true };
            AllItems.Insert(0, TodayItem);

            YesterdayItem = new WeekPOCLineDataCacheToolItem(StringParameters.Yesterday, "_Yesterday".Localized(), ColorKeys.VolumeAnalysis_PreviousWeek_Item_Color) { ShowLine = true };
            AllItems.Insert(1, YesterdayItem);

            CurWeekItem = new WeekPOCLineDataCacheToolItem(StringParameters.CurrentWeek, "_Current_Week".Localized(), ColorKeys.VolumeAnalysis_CurrentWeek_Item_Color) { ShowLine = true };
            AllItems.Insert(2, CurWeekItem);

            LastWeekItem = new WeekPOCLineDataCacheToolItem(StringParameters.LastWeek, "_Last_Week".Localized(), ColorKeys.VolumeAnalysis_LastWeek_Item_Color) { ShowLine = true };
            // Index 11 counts positions in the list as it stands after the three insertions above,
            // so the slot this item lands in depends on how many items the base class has already
            // added.
            AllItems.Insert(11, LastWeekItem);

            WeekBeforePreviousItem = new WeekPOCLineDataCacheToolItem(StringParameters.WeekBeforePrevious, "_Week_Before_Previous".Localized(), ColorKeys.VolumeAnalysis_WeekBeforePrev_Item_Color) { ShowLine = false };
            // The remaining items are appended after all inherited ones, in the order they are
            // created here.
            AllItems.Add(WeekBeforePreviousItem);

            CurMonthItem = new WeekPOCLineDataCacheToolItem(StringParameters.CurrentMonth, "_Current_Month".Localized(), ColorKeys.VolumeAnalysis_CurrentMonth_Item_Color) { ShowLine = false };
            AllItems.Add(CurMonthItem);

            LastMonthItem = new WeekPOCLineDataCacheToolItem(StringParameters.LastMonth, "_Last_Month".Localized(), ColorKeys.VolumeAnalysis_PrevMonth_Item_Color) { ShowLine = false };
            AllItems.Add(LastMonthItem);

            // The contract items start with ShowLine false, and UpdateAdditionalRangesVisibility
            // also marks them hidden for symbols that are not contracts.
            CurrentContractItem = new WeekPOCLineDataCacheToolItem(StringParameters.LastDay, "_Current_Contract".Localized(), ColorKeys.VolumeAnalysis_CurMonth_Item_Color) { ShowLine = false };
            AllItems.Add(CurrentContractItem);

            LastContractItem = new WeekPOCLineDataCacheToolItem(StringParameters.LastWeek, "_Last_Contract".Localized(), ColorKeys.VolumeAnalysis_LastContract_Item_Color) { ShowLine = false };
            AllItems.Add(LastContractItem);

            LastLastContractItem = new WeekPOCLineDataCacheToolItem(StringParameters.LastMonth, "_Last_Last_Contract".Localized(), ColorKeys.VolumeAnalysis_PrevMonth_Item_Color) { ShowLine = false };
            AllItems.Add(LastLastContractItem);

            LastLastLastContractItem = new WeekPOCLineDataCacheToolItem(StringParameters.LastMonth, "_Last_Last_Last_Contract".Localized(), ColorKeys.VolumeAnalysis_PrevMonth_Item_Color) { ShowLine = false };
            AllItems.Add(LastLastLastContractItem);

            // Applies to every entry, including those the base class added, so all lines share a
            // width of 5.
            foreach (var item in AllItems)
            {
                item.Width = 5;
            }

            // Current-period and current-weekday lines are solid, while LastWeekItem and the
            // previous-weekday lines are dashed, so the two weeks of day lines can be told apart.
            TodayItem.Style = LineStyle.Solid;
            YesterdayItem.Style = LineStyle.Solid;
            CurWeekItem.Style = LineStyle.Solid;
            CurrentMondayItem.Style = LineStyle.Solid;
            CurrentTuesdayItem.Style = LineStyle.Solid;
            CurrentWednesdayItem.Style = LineStyle.Solid;
            CurrentThursdayItem.Style = LineStyle.Solid;
            CurrentFridayItem.Style = LineStyle.Solid;
            CurrentSaturdayItem.Style = LineStyle.Solid;
            CurrentSundayItem.Style = LineStyle.Solid;
            PrevWeekItem.Style = LineStyle.Solid;
            LastWeekItem.Style = LineStyle.Dash;
            PrevMondayItem.Style = LineStyle.Dash;
            PrevTuesdayItem.Style = LineStyle.Dash;
            PrevWednesdayItem.Style = LineStyle.Dash;
            PrevThursdayItem.Style = LineStyle.Dash;
            PrevFridayItem.Style = LineStyle.Dash;
            PrevSaturdayItem.Style = LineStyle.Dash;
            PrevSundayItem.Style = LineStyle.Dash;
            WeekBeforePreviousItem.Style = LineStyle.Solid;
            CurMonthItem.Style = LineStyle.Solid;
            LastMonthItem.Style = LineStyle.Solid;
            CurrentContractItem.Style = LineStyle.Solid;
            LastContractItem.Style = LineStyle.Solid;
            LastLastContractItem.Style = LineStyle.Solid;
            LastLastLastContractItem.Style = LineStyle.Solid;

            Localize();
            ThemeChanged(true);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Maps each item to a color key and parses the key with ColorTranslator.FromHtml. It runs
        /// after the base implementation so that these colors override any the base sets on the
        /// shared weekday items.
        /// </summary>
        public override void ThemeChanged(bool applyToTable)
        {
            base.ThemeChanged(applyToTable);

            // The items are null until the constructor creates them, so a call that arrives before
            // that point only does the base work.
            if (CurMonthItem == null)
                return;

            TodayItem.Color = System.Drawing.ColorTranslator.FromHtml(ColorKeys.VolumeAnalysis_Current_Day_Item_Color);
            YesterdayItem.Color = System.Drawing.ColorTranslator.FromHtml(ColorKeys.VolumeAnalysis_Yesterday_Item_Color);
            CurWeekItem.Color = System.Drawing.ColorTranslator.FromHtml(ColorKeys.VolumeAnalysis_CurrentWeek_Item_Color);
            // All seven current-weekday items use one color key and all seven previous-weekday
            // items use another, so day lines are colored by week rather than by day.
            CurrentMondayItem.Color = System.Drawing.ColorTranslator.FromHtml(ColorKeys.VolumeAnalysis_CurrentWeekDays_Item_Color);
            CurrentTuesdayItem.Color = System.Drawing.ColorTranslator.FromHtml(ColorKeys.VolumeAnalysis_CurrentWeekDays_Item_Color);
            CurrentWednesdayItem.Color = System.Drawing.ColorTranslator.FromHtml(ColorKeys.VolumeAnalysis_CurrentWeekDays_Item_Color);
            CurrentThursdayItem.Color = System.Drawing.ColorTranslator.FromHtml(ColorKeys.VolumeAnalysis_CurrentWeekDays_Item_Color);
            CurrentFridayItem.Color = System.Drawing.ColorTranslator.FromHtml(ColorKeys.VolumeAnalysis_CurrentWeekDays_Item_Color);
            CurrentSaturdayItem.Color = System.Drawing.ColorTranslator.FromHtml(ColorKeys.VolumeAnalysis_CurrentWeekDays_Item_Color);
            CurrentSundayItem.Color = System.Drawing.ColorTranslator.FromHtml(ColorKeys.VolumeAnalysis_CurrentWeekDays_Item_Color);
            PrevWeekItem.Color = System.Drawing.ColorTranslator.FromHtml(ColorKeys.VolumeAnalysis_PreviousWeek_Item_Color);
            LastWeekItem.Color = System.Drawing.ColorTranslator.FromHtml(ColorKeys.VolumeAnalysis_LastWeek_Item_Color);
            PrevMondayItem.Color = System.Drawing.ColorTranslator.FromHtml(ColorKeys.VolumeAnalysis_PreviousWeekDays_Item_Color);
            PrevTuesdayItem.Color = System.Drawing.ColorTranslator.FromHtml(ColorKeys.VolumeAnalysis_PreviousWeekDays_Item_Color);
            PrevWednesdayItem.Color = System.Drawing.ColorTranslator.FromHtml(ColorKeys.VolumeAnalysis_PreviousWeekDays_Item_Color);
            PrevThursdayItem.Color = System.Drawing.ColorTranslator.FromHtml(ColorKeys.VolumeAnalysis_PreviousWeekDays_Item_Color);
            PrevFridayItem.Color = System.Drawing.ColorTranslator.FromHtml(ColorKeys.VolumeAnalysis_PreviousWeekDays_Item_Color);
            PrevSaturdayItem.Color = System.Drawing.ColorTranslator.FromHtml(ColorKeys.VolumeAnalysis_PreviousWeekDays_Item_Color);
            PrevSundayItem.Color = System.Drawing.ColorTranslator.FromHtml(ColorKeys.VolumeAnalysis_PreviousWeekDays_Item_Color);
            WeekBeforePreviousItem.Color = System.Drawing.ColorTranslator.FromHtml(ColorKeys.VolumeAnalysis_WeekBeforePrev_Item_Color);
            CurMonthItem.Color = System.Drawing.ColorTranslator.FromHtml(ColorKeys.VolumeAnalysis_CurrentMonth_Item_Color);
            LastMonthItem.Color = System.Drawing.ColorTranslator.FromHtml(ColorKeys.VolumeAnalysis_PrevMonth_Item_Color);
            // The four contract items share the current-weekday color key.
            CurrentContractItem.Color = System.Drawing.ColorTranslator.FromHtml(ColorKeys.VolumeAnalysis_CurrentWeekDays_Item_Color);
            LastContractItem.Color = System.Drawing.ColorTranslator.FromHtml(ColorKeys.VolumeAnalysis_CurrentWeekDays_Item_Color);
            LastLastContractItem.Color = System.Drawing.ColorTranslator.FromHtml(ColorKeys.VolumeAnalysis_CurrentWeekDays_Item_Color);
            LastLastLastContractItem.Color = System.Drawing.ColorTranslator.FromHtml(ColorKeys.VolumeAnalysis_CurrentWeekDays_Item_Color);
        }

        /// <summary>
        /// Recomputes every item's range and passes it to ReloadUpdate together with the same
        /// field, sessions, reload flags and time zone; only ReloadUpdate interprets the reload and
        /// forceReload flags.
        /// </summary>
        public override void ReloadData(ISessionsContainer sessionsContainer, bool reload, bool forceReload, TimeZone timeZone)
        {
            // Nothing loads without a real symbol and the Visible flag. Aborting every task here,
            // inherited ones included, stops work that an earlier call started.
            if (Symbol == null || Symbol.State != BusinessObjectState.Real || !Visible)
            {
                foreach (var item in AllItems)
                {
                    item.AbortTask();
                }
                return;
            }
            // DateTimeRange supplies the current day and the current and previous month; the week
            // ranges are built next.
            var r_today = new DateTimeRange(Period.DAY1, DateTimeRangeType.Current);
            var r_curMonth = new DateTimeRange(Period.MONTH1, DateTimeRangeType.Current);
            var r_lastMonth = new DateTimeRange(Period.MONTH1, DateTimeRangeType.Previous);

            var r_curWeek = new DateTimeRange(Period.WEEK1, DateTimeRangeType.Current);
            // The previous week and the week before it are derived by stepping back whole
            // seven-day blocks from the current week's start, covering days -7..0 and -14..-7
            // relative to r_curWeek.From. r_lastWeek instead comes from DateTimeRange's own
            // Previous type and is computed independently of these two.
            var r_prevWeek = new DateTimeRange(r_curWeek.From.AddDays(-7), r_curWeek.From);
            var r_weekBeforePrevWeek = new DateTimeRange(r_prevWeek.From.AddDays(-7), r_prevWeek.From);
            var r_lastWeek = new DateTimeRange(Period.WEEK1, DateTimeRangeType.Previous);

            ReloadUpdate(TodayItem, Symbol, r_today.From, r_today.To, Field, sessionsContainer, reload, forceReload, timeZone);
            // Yesterday is today's range shifted back one day at both ends.
            ReloadUpdate(YesterdayItem, Symbol, r_today.From.AddDays(-1), r_today.To.AddDays(-1), Field, sessionsContainer, reload, forceReload, timeZone);
            ReloadUpdate(CurWeekItem, Symbol, r_curWeek.From, r_curWeek.To, Field, sessionsContainer, reload, forceReload, timeZone);
            ReloadUpdate(PrevWeekItem, Symbol, r_prevWeek.From, r_prevWeek.To, Field, sessionsContainer, reload, forceReload, timeZone);
            // Each current weekday item gets the one-day slice that starts n days after
            // r_curWeek.From, with n running from 0 to 6. Each previous weekday item gets the
            // matching slice of the seven days before that start; for example, PrevSundayItem
            // covers day -1 to day 0.
            ReloadUpdate(CurrentMondayItem, Symbol, r_curWeek.From.AddDays(0), r_curWeek.From.AddDays(1), Field, sessionsContainer, reload, forceReload, timeZone);
            ReloadUpdate(CurrentTuesdayItem, Symbol, r_curWeek.From.AddDays(1), r_curWeek.From.AddDays(2), Field, sessionsContainer, reload, forceReload, timeZone);
            ReloadUpdate(CurrentWednesdayItem, Symbol, r_curWeek.From.AddDays(2), r_curWeek.From.AddDays(3), Field, sessionsContainer, reload, forceReload, timeZone);
            ReloadUpdate(CurrentThursdayItem, Symbol, r_curWeek.From.AddDays(3), r_curWeek.From.AddDays(4), Field, sessionsContainer, reload, forceReload, timeZone);
            ReloadUpdate(CurrentFridayItem, Symbol, r_curWeek.From.AddDays(4), r_curWeek.From.AddDays(5), Field, sessionsContainer, reload, forceReload, timeZone);
            ReloadUpdate(CurrentSaturdayItem, Symbol, r_curWeek.From.AddDays(5), r_curWeek.From.AddDays(6), Field, sessionsContainer, reload, forceReload, timeZone);
            ReloadUpdate(CurrentSundayItem, Symbol, r_curWeek.From.AddDays(6), r_curWeek.From.AddDays(7), Field, sessionsContainer, reload, forceReload, timeZone);
            ReloadUpdate(PrevMondayItem, Symbol, r_curWeek.From.AddDays(-7), r_curWeek.From.AddDays(-6), Field, sessionsContainer, reload, forceReload, timeZone);
            ReloadUpdate(PrevTuesdayItem, Symbol, r_curWeek.From.AddDays(-6), r_curWeek.From.AddDays(-5), Field, sessionsContainer, reload, forceReload, timeZone);
            ReloadUpdate(PrevWednesdayItem, Symbol, r_curWeek.From.AddDays(-5), r_curWeek.From.AddDays(-4), Field, sessionsContainer, reload, forceReload, timeZone);
            ReloadUpdate(PrevThursdayItem, Symbol, r_curWeek.From.AddDays(-4), r_curWeek.From.AddDays(-3), Field, sessionsContainer, reload, forceReload, timeZone);
            ReloadUpdate(PrevFridayItem, Symbol, r_curWeek.From.AddDays(-3), r_curWeek.From.AddDays(-2), Field, sessionsContainer, reload, forceReload, timeZone);
            ReloadUpdate(PrevSaturdayItem, Symbol, r_curWeek.From.AddDays(-2), r_curWeek.From.AddDays(-1), Field, sessionsContainer, reload, forceReload, timeZone);
            ReloadUpdate(PrevSundayItem, Symbol, r_curWeek.From.AddDays(-1), r_curWeek.From.AddDays(0), Field, sessionsContainer, reload, forceReload, timeZone);
            ReloadUpdate(LastWeekItem, Symbol, r_lastWeek.From, r_lastWeek.To, Field, sessionsContainer, reload, forceReload, timeZone);
            ReloadUpdate(WeekBeforePreviousItem, Symbol, r_weekBeforePrevWeek.From, r_weekBeforePrevWeek.To, Field, sessionsContainer, reload, forceReload, timeZone);
            ReloadUpdate(CurMonthItem, Symbol, r_curMonth.From, r_curMonth.To, Field, sessionsContainer, reload, forceReload, timeZone);
            ReloadUpdate(LastMonthItem, Symbol, r_lastMonth.From, r_lastMonth.To, Field, sessionsContainer, reload, forceReload, timeZone);

            // These stay at default(DateTime) unless the symbol is a contract. In that case the
            // contract items are hidden, so ReloadUpdate aborts them instead of loading.
            var ContractCurFrom = new DateTime();
            var ContractCurTo = new DateTime();
            var ContractPrevFrom = new DateTime();
            var ContractPrevTo = new DateTime();
            var ContractLastLastFrom = new DateTime();
            var ContractLastLastTo = new DateTime();
            var ContractLastLastLastFrom = new DateTime();
            var ContractLastLastLastTo = new DateTime();

            // Runs before the contract branch so that Hidden matches the current symbol when
            // ReloadUpdate checks it.
            UpdateAdditionalRangesVisibility();
            if (POCLineDataCacheTool.IsSymbolContract(Symbol))
            {
                // Dividing and then multiplying the expiration ticks by the ticks in one minute
                // drops the seconds and smaller parts, so an expiration at 15:30:45.5 becomes
                // 15:30:00. The result is tagged as UTC.
                ContractCurTo = new DateTime(Symbol.ExpirationDate.Ticks / TimeSpan.FromMinutes(1).Ticks * TimeSpan.FromMinutes(1).Ticks, DateTimeKind.Utc);
                // The current window starts three calendar months before that end point, is passed
                // through Truncate, and is then moved one day later.
                ContractCurFrom = ContractCurTo.AddMonths(-3);
                ContractCurFrom = POCLineDataCacheTool.Truncate(ContractCurFrom).AddDays(1);

                // Each older window ends one day before the next newer window starts and reaches
                // back three months by the same rule, which gives four chained windows of roughly
                // a quarter each.
                ContractPrevTo = ContractCurFrom.AddDays(-1);
                ContractPrevFrom = ContractPrevTo.AddMonths(-3);
                ContractPrevFrom = POCLineDataCacheTool.Truncate(ContractPrevFrom).AddDays(1);

                ContractLastLastTo = ContractPrevFrom.AddDays(-1);
                ContractLastLastFrom = ContractLastLastTo.AddMonths(-3);
                ContractLastLastFrom = POCLineDataCacheTool.Truncate(ContractLastLastFrom).AddDays(1);

                ContractLastLastLastTo = ContractLastLastFrom.AddDays(-1);
                ContractLastLastLastFrom = ContractLastLastLastTo.AddMonths(-3);
                ContractLastLastLastFrom = POCLineDataCacheTool.Truncate(ContractLastLastLastFrom).AddDays(1);
            }

            // Contract items go through ReloadUpdate like the others, so its visibility check
            // decides between loading and aborting.
            ReloadUpdate(CurrentContractItem, Symbol, ContractCurFrom, ContractCurTo, Field, sessionsContainer, reload, forceReload, timeZone);
            ReloadUpdate(LastContractItem, Symbol, ContractPrevFrom, ContractPrevTo, Field, sessionsContainer, reload, forceReload, timeZone);
            ReloadUpdate(LastLastContractItem, Symbol, ContractLastLastFrom, ContractLastLastTo, Field, sessionsContainer, reload, forceReload, timeZone);
            ReloadUpdate(LastLastLastContractItem, Symbol, ContractLastLastLastFrom, ContractLastLastLastTo, Field, sessionsContainer, reload, forceReload, timeZone);
        }

        /// <summary>
        /// Update tool items visibility.
        /// </summary>
        public void UpdateAdditionalRangesVisibility()
        {
            // Sets Hidden on all four contract items according to whether the current symbol is a
            // contract. Any exception is logged and leaves the previous flags in place.
            try
            {
                if (POCLineDataCacheTool.IsSymbolContract(Symbol))
                {
                    CurrentContractItem.Hidden = false;
                    LastContractItem.Hidden = false;
                    LastLastContractItem.Hidden = false;
                    LastLastLastContractItem.Hidden = false;
                }
                else
                {
                    CurrentContractItem.Hidden = true;
                    LastContractItem.Hidden = true;
                    LastLastContractItem.Hidden = true;
                    LastLastLastContractItem.Hidden = true;
                }
            }
            catch (Exception e)
            {
                Core.Instance.Loggers.Log(e);
            }
        }

        /// <summary>
        /// Converts one item's UTC range into session time and decides what the item's loading task
        /// should do; only items with ShowLine set and Hidden clear ever load.
        /// </summary>
        private void ReloadUpdate(WeekPOCLineDataCacheToolItem item, Symbol symbol, DateTime from, DateTime to, VolumeAnalysisField field, ISessionsContainer sessionsContainer, bool reload, bool forceReload, TimeZone timeZone)
        {
            var currentDateTime = Core.Instance.TimeUtils.DateTimeUtcNow;
            // Despite its name, this is the next UTC midnight: today's date at 00:00 plus one day.
            var todayBegin = new DateTime(currentDateTime.Year, currentDateTime.Month, currentDateTime.Day, 0, 0, 0, DateTimeKind.Utc).AddDays(1);
            // The offset is measured in ticks and is added to both ends of the range.
            var offset = sessionsContainer.GetSessionOffset(timeZone, false, true);
            from = from.AddTicks(offset);
            to = to.AddTicks(offset);

            // With a negative offset the session day starts before UTC midnight, so once the
            // current time reaches next midnight plus the offset, the session has rolled over and
            // the window moves one day forward. For example, with an offset of -2 h, at 22:30 UTC
            // the current time is past 22:00, so from and to each gain a day; at 21:00 they stay
            // where they are.
            if (offset < 0)
            {
                if (!(currentDateTime < todayBegin.AddTicks(offset)))
                {
                    from = from.AddDays(1);
                    to = to.AddDays(1);
                }
            }

            if (item.ShowLine && !item.Hidden)
            {
                // A task that has not finished is aborted and restarted with the new range, even
                // when reload and forceReload are both false.
                if (!item.LoadingTaskFinished)
                {
                    item.AbortTask();

                    if (item.ShowLine)
                        item.ReloadData(symbol, from, to, field, sessionsContainer, forceReload);
                }
                else if (reload || forceReload)
                {
                    if (item.ShowLine)
                        item.ReloadData(symbol, from, to, field, sessionsContainer, forceReload);
                }
            }
            else
            {
                // Items that are hidden or have ShowLine off have any running task aborted.
                item.AbortTask();
            }
            
        }

        #endregion

        #region Interface implementations

        #region ISettingsHolder

        public override IList<SettingItem> Settings
        {
            get
            {
                // Adds the RangesVisible flag to the base settings list so that Visible is saved
                // along with the rest.
                var settings = base.Settings;

                settings.Add(new SettingItemBoolean(StringParameters.RangesVisible, Visible) { VisibilityMode = VisibilityMode.Trivial });

                return settings;
            }
            set
            {
                // Base settings are applied first. Visible changes only when a RangesVisible
                // boolean is present, so a list without that entry leaves the flag as it was. The
                // assignment relies on SettingItemBoolean converting to bool.
                base.Settings = value;

                if (value.GetItemByName(StringParameters.RangesVisible) is SettingItemBoolean option_visible)
                {
                    Visible = option_visible;
                }
            }
        }

        #endregion ISettingsHolder

        #region ILoadableItem

        /// <summary>
        /// Reports true if any item, inherited ones included, has started a loading task.
        /// </summary>
        public override bool LoadingTaskWasInitiazed => AllItems.Any(x => x.LoadingTaskWasInitiazed);

        /// <summary>
        /// Reports true while at least one item is still loading.
        /// </summary>
        public override bool LoadingTaskInProcess => AllItems.Any(x => x.LoadingTaskInProcess);

        #endregion ILoadableItem

        #region ILocalizable

        /// <summary>
        /// Sets both Text and Label from localized keys, after the base localization has run.
        /// </summary>
        public override void Localize()
        {
            base.Localize();

            // The items are null until the constructor creates them, so an earlier call stops
            // after the base localization.
            if (LastMonthItem == null)
                return;

            TodayItem.Text = TodayItem.Label = "_Today".Localized();
            YesterdayItem.Text = YesterdayItem.Label = "_Yesterday".Localized();
            CurWeekItem.Text = CurWeekItem.Label = "_Current_Week".Localized();
            // Current and previous weekday items use the same day-name keys, so only their style
            // and color tell them apart.
            CurrentMondayItem.Text = CurrentMondayItem.Label = "_Monday".Localized();
            CurrentTuesdayItem.Text = CurrentTuesdayItem.Label = "_Tuesday".Localized();
            CurrentWednesdayItem.Text = CurrentWednesdayItem.Label = "_Wednesday".Localized();
            CurrentThursdayItem.Text = CurrentThursdayItem.Label = "_Thursday".Localized();
            CurrentFridayItem.Text = CurrentFridayItem.Label = "_Friday".Localized();
            CurrentSaturdayItem.Text = CurrentSaturdayItem.Label = "_Saturday".Localized();
            CurrentSundayItem.Text = CurrentSundayItem.Label = "_Sunday".Localized();
            PrevWeekItem.Text = PrevWeekItem.Label = "_Previous_Week".Localized();
            LastWeekItem.Text = LastWeekItem.Label = "_Last_Week".Localized();
            PrevMondayItem.Text = PrevMondayItem.Label = "_Monday".Localized();
            PrevTuesdayItem.Text = PrevTuesdayItem.Label = "_Tuesday".Localized();
            PrevWednesdayItem.Text = PrevWednesdayItem.Label = "_Wednesday".Localized();
            PrevThursdayItem.Text = PrevThursdayItem.Label = "_Thursday".Localized();
            PrevFridayItem.Text = PrevFridayItem.Label = "_Friday".Localized();
            PrevSaturdayItem.Text = PrevSaturdayItem.Label = "_Saturday".Localized();
            PrevSundayItem.Text = PrevSundayItem.Label = "_Sunday".Localized();
            WeekBeforePreviousItem.Text = WeekBeforePreviousItem.Label = "_Week_Before_Previous".Localized();
            CurMonthItem.Text = CurMonthItem.Label = "_Current_Month".Localized();
            LastMonthItem.Text = LastMonthItem.Label = "_Last_Month".Localized();
            CurrentContractItem.Text = CurrentContractItem.Label = "_Current_Contract".Localized();
            LastContractItem.Text = LastContractItem.Label = "_Last_Contract".Localized();
            LastLastContractItem.Text = LastLastContractItem.Label = "_Last_Last_Contract".Localized();
            LastLastLastContractItem.Text = LastLastLastContractItem.Label = "_Last_Last_Last_Contract".Localized();
        }

        #endregion ILocalizable

        #endregion Interface implementations
    }
}
