/*
 * Shows volume profiles at the side of a chart, one per time range (recent minutes and hours,
 * today, yesterday, this and last week, this and last month, and the visible chart range), each
 * kept as an item in Items. Selecting an item makes ChartSourcesUpdated start a background
 * volume-analysis calculation through GetBasicVolumeTask, and deselecting aborts it. Draw gathers
 * the results of every selected item that has a task and passes them to one shared
 * VolumeProfileHistogramRenderer in a single call. Field and ValueAreaView copy their values into
 * every item's histogram settings, so Items must be filled before they are set. The Settings
 * getter builds the settings panel from base entries, this renderer's own entries, a color pair
 * per item and entries borrowed from the first item's histogram settings; the setter reads the
 * same keys back to toggle items and recolor them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Utils;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Subclasses supply Name, used to localize the fill-color text, and DefaultLabelPosition, the
    /// label side applied when labels are switched on in settings.
    /// </summary>
    public abstract class ChartBaseSideProfileRenderer : VolumeAnalysisBaseRenderer
    {
        /// <summary>
        /// The localization group of the profiles' texts.
        /// </summary>
        private const string Instruments = "Instruments";


        #region Variables
        private VolumeAnalysisField _field;
        private int _widthPercent;
        private bool _highlightMaxValue;


        /// <summary>
        /// A single renderer draws all selected profiles together; it is not created per item.
        /// </summary>
        protected VolumeProfileHistogramRenderer histogramRenderer;
        private VolumeProfileValueAreaView _valueAreaView;
        private List<ChartSideProfileRendererItem> _items;
        private bool _drawShadow;

        #endregion

        #region Properties

        /// <summary>
        /// Starts at Left; the Settings setter switches it between DefaultLabelPosition and None.
        /// UpdateLabelPositions gives it only to the first profile drawn.
        /// </summary>
        protected LabelPosition CurrentLabelPosition = LabelPosition.Left;
        protected abstract LabelPosition DefaultLabelPosition { get; }

        /// <summary>
        /// The setter writes the value into every item's HistogramSettings, so Items must not be
        /// null when it runs; the constructor creates and fills the list before assigning it.
        /// </summary>
        public VolumeAnalysisField Field
        {
            get { return _field; }
            set
            {
                _field = value;
                foreach (var item in Items)
                {
                    item.HistogramSettings.Field = value;
                }
            }
        }

        /// <summary>
        /// Used as the shadow width in Draw, as a percentage of the window's client width, and
        /// offered in settings with a range of 0 to 100.
        /// </summary>
        public int WidthPercent
        {
            get { return _widthPercent; }
            internal set { _widthPercent = value; }
        }

        protected bool HighlightMaxValue
        {
            get { return _highlightMaxValue; }
            set { _highlightMaxValue = value; }
        }

        /// <summary>
        /// Filled from a default VolumeProfileHistogramSettings in the constructor.
        /// </summary>
        protected Color MaxBackColor;
        protected Color MaxTextColor;

        protected Color LabelFontColor;
        protected Color LabelBackColor;

        /// <summary>
        /// Like Field, the setter pushes the value into the settings of every current item.
        /// </summary>
        public VolumeProfileValueAreaView ValueAreaView
        {
            get { return _valueAreaView; }
            set {
                _valueAreaView = value;
                foreach (var item in Items)
                {
                    item.HistogramSettings.ValueAreaView = value;
                }
            }
        }

        public List<ChartSideProfileRendererItem> Items
        {
            get { return _items; }
            private set { _items = value; }
        }

        /// <summary>
        /// True while any item has a task whose state is not Finished; items without a task do not
        /// count, so an empty list or all-idle items give false.
        /// </summary>
        public bool IsLoading
        {
            get
            {
                return Items.Any(x => x.Task != null && x.Task.Progress.State != VolumeAnalysisCalculationState.Finished);
            }
        }

        public override bool StoreSettingsManually
        {
            get { return true; }
        }

        public abstract string Name { get; }
        #endregion

        #region Constructors

        /// <summary>
        /// The order matters: Items is created, Initialtize fills it, and only then are Field and
        /// ValueAreaView set, so their setters reach every item. Visible starts false, so
        /// ChartSourcesUpdated starts no calculation until the renderer is shown.
        /// </summary>
        public ChartBaseSideProfileRenderer(Chart chart)
            : base(chart)
        {
            Visible = false;
            WidthPercent = 20;
            HighlightMaxValue = true;
            histogramRenderer = new VolumeProfileHistogramRenderer();

            var set = new VolumeProfileHistogramSettings();
            LabelBackColor = set.LabelBackColor;
            LabelFontColor = set.LabelFontColor;
            MaxTextColor = set.MaxTextColor;
            MaxBackColor = set.MaxBackColor;

            Items = new List<ChartSideProfileRendererItem>();
            Initialtize();

            Field = (VolumeAnalysisField)3;
            ValueAreaView = VolumeProfileValueAreaView.FullView;
        }



        #endregion

        #region Initialtizing

        /// <summary>
        /// Appends to Items rather than replacing it, so calling it again adds a second copy of
        /// every item. The fixed time-range items come first and the visible-range item last.
        /// </summary>
        public virtual void Initialtize()
        {
            foreach (var item in GetList())
            {
                Items.Add(item);
            }

            // Not selected by default; its settings do not pass through GetProfileItem, so
            // Position and LabelPosition are not forced here.
            var item1 = new ChartSideProfileRendererChartRangeItem(Resources.VisibleRange, chart, false, new VolumeProfileHistogramSettings()
            {
                VolumeColor = Color.FromArgb(27, 94, 32),
                TradeColor = Color.FromArgb(27, 94, 32),
                PositiveColor = Color.FromArgb(27, 94, 32),
                NegativeColor = Color.FromArgb(58, 154, 0),
            });
            Items.Add(item1);
        }

        /// <summary>
        /// Enabling starts a calculation without a forced reload, and disabling aborts any running
        /// task. If the renderer is hidden, enabling only sets the flag, because
        /// ChartSourcesUpdated returns early.
        /// </summary>
        public void SetItemEnabled(ChartSideProfileRendererItem item, bool enabled)
        {
            item.IsSelected = enabled;

            if (item.IsSelected)
            {
                ChartSourcesUpdated(item, false);
            }
            else
            {
                CancelItemLoading(item);
            }
        }

        /// <summary>
        /// Ranges are computed once, when the list is built, relative to the current period.
        /// Yesterday runs from one day before the start of the current day up to that start. Last
        /// week runs from seven days before the current week's start. The previous month runs from
        /// one calendar month back, so a month starting March 1 gives February 1 to March 1. Only
        /// the 15-minute item starts selected.
        /// </summary>
        static IEnumerable<ChartSideProfileRendererItem> GetList()
        {

            DateTimeRange todayRange = new DateTimeRange(Period.DAY1, DateTimeRangeType.Current);
            DateTimeRange yesterdayRange = new DateTimeRange(todayRange.From.AddDays(-1), todayRange.From);

            DateTimeRange weekRange = new DateTimeRange(Period.WEEK1, DateTimeRangeType.Current);
            DateTimeRange lastWeekRange = new DateTimeRange(weekRange.From.AddDays(-7), weekRange.From);

            DateTimeRange monthRange = new DateTimeRange(Period.MONTH1, DateTimeRangeType.Current);
            DateTimeRange prevMonthRange = new DateTimeRange(monthRange.From.AddMonths(-1), monthRange.From);

            List<ChartSideProfileRendererItem> list = new List<ChartSideProfileRendererItem>()
            {

                GetProfileItem(Resources._15_MIN, new DateTimeRange(Period.MIN15, DateTimeRangeType.Current), true, new VolumeProfileHistogramSettings()
                {
                    VolumeColor = Color.FromArgb(27, 94, 32),
                    TradeColor = Color.FromArgb(27, 94, 32),
                    PositiveColor = Color.FromArgb(27, 94, 32),
                    NegativeColor = Color.FromArgb(58, 154, 0),
                }),
                GetProfileItem(Resources._30_MIN, new DateTimeRange(Period.MIN30, DateTimeRangeType.Current), false, new VolumeProfileHistogramSettings()
                {
                    VolumeColor = Color.FromArgb(130, 119, 23),
                    TradeColor = Color.FromArgb(130, 119, 23),
                    PositiveColor = Color.FromArgb(130, 119, 23),
                    NegativeColor = Color.FromArgb(220, 231, 117),
                }),
                GetProfileItem(Resources._1_HOUR, new DateTimeRange(Period.HOUR1, DateTimeRangeType.Current), false, new VolumeProfileHistogramSettings()
                {
                    VolumeColor = Color.FromArgb(230, 81, 0),
                    TradeColor = Color.FromArgb(230, 81, 0),
                    PositiveColor = Color.FromArgb(230, 81, 0),
                    NegativeColor = Color.FromArgb(255, 183, 77),
                }),
                GetProfileItem(Resources._1_DAY, todayRange, false, new VolumeProfileHistogramSettings()
                {
                    VolumeColor = Color.FromArgb(183, 28, 28),
                    TradeColor = Color.FromArgb(183, 28, 28),
                    PositiveColor = Color.FromArgb(183, 28, 28),
                    NegativeColor = Color.FromArgb(229, 115, 115),
                }),
                GetProfileItem(Resources.YESTERDAY, yesterdayRange, false, new VolumeProfileHistogramSettings()
                {
                    VolumeColor = Color.FromArgb(136, 14, 79),
                    TradeColor = Color.FromArgb(136, 14, 79),
                    PositiveColor = Color.FromArgb(136, 14, 79),
                    NegativeColor = Color.FromArgb(146, 98, 146),
                }),
                GetProfileItem(Resources._1_WEEK, weekRange, false, new VolumeProfileHistogramSettings()
                {
                    VolumeColor = Color.FromArgb(19, 27, 102),
                    TradeColor = Color.FromArgb(19, 27, 102),
                    PositiveColor = Color.FromArgb(19, 27, 102),
                    NegativeColor = Color.FromArgb(121, 134, 203),
                }),
                GetProfileItem(Resources.LAST_WEEK, lastWeekRange, false, new VolumeProfileHistogramSettings()
                {
                    VolumeColor = Color.FromArgb(27, 94, 32),
                    TradeColor = Color.FromArgb(27, 94, 32),
                    PositiveColor = Color.FromArgb(27, 94, 32),
                    NegativeColor = Color.FromArgb(58, 154, 0),
                }),
                GetProfileItem(Resources._1_MONTH, monthRange, false, new VolumeProfileHistogramSettings()
                {
                    VolumeColor = Color.FromArgb(130, 119, 23),
                    TradeColor = Color.FromArgb(130, 119, 23),
                    PositiveColor = Color.FromArgb(130, 119, 23),
                    NegativeColor = Color.FromArgb(220, 231, 117),
                }),
                GetProfileItem(Resources.LAST_MONTH, prevMonthRange, false, new VolumeProfileHistogramSettings()
                {
                    VolumeColor = Color.FromArgb(230, 81, 0),
                    TradeColor = Color.FromArgb(230, 81, 0),
                    PositiveColor = Color.FromArgb(230, 81, 0),
                    NegativeColor = Color.FromArgb(255, 183, 77),
                }),

            };

            return list;

        }

        /// <summary>
        /// Changes the settings object it is given: histograms sit on the left and labels on the
        /// right for every time-range item.
        /// </summary>
        static ChartSideProfileRendererItem GetProfileItem(string id, DateTimeRange range, bool selected, VolumeProfileHistogramSettings settings)
        {
            settings.Position = HistogramPosition.Left;
            settings.LabelPosition = LabelPosition.Right;
            return new ChartSideProfileRendererItem(id, range, selected, settings);
        }

        #endregion

        #region Overrides

        public bool DrawShadow
        {
            get { return _drawShadow; }
            set { _drawShadow = value; }
        }

        /// <summary>
        /// Returns without drawing anything while hidden or while the chart has no main series.
        /// Base drawing comes first, then the optional shadow, then the profiles across the whole
        /// client width starting at x = 0.
        /// </summary>
        public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
            if (!Visible || chart.MainCashItemSeries == null)
                return;

            base.Draw(gr, window, windowsContainer, advParams);

            if (DrawShadow)
            {
                Rectangle rectc = window.ClientRectangle;
                // The rectangle begins one pixel left of the client area, and its width is
                // WidthPercent of the client width, rounded: 20 percent of 640 pixels gives 128.
                var profileRect = new Rectangle(rectc.Left - 1, rectc.Top, (int)Math.Round(WidthPercent / 100.0 * rectc.Width), rectc.Height);

                // The gradient goes from the theme's secondary back color, fully opaque at the
                // left edge, to the same color fully transparent at the right edge.
                var linear = new LinearGradientBrush(profileRect, Color.FromArgb(255, ThemeManager.Instance.CurrentTheme.SecondaryBackColor), Color.FromArgb(0, ThemeManager.Instance.CurrentTheme.SecondaryBackColor), LinearGradientMode.Horizontal);
                gr.FillRectangle(linear, profileRect);
            }

            DrawProfile(gr, window, windowsContainer, 0, window.ClientRectangle.Right);
        }

        protected virtual void DrawProfile(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer,
            float x0, float width)
        {

            // Only selected items that already have a task are drawn; a deselected or cancelled
            // item has no task.
            var items = Items.Where(x => x.IsSelected && x.Task != null).ToList();
            // Multiplying CompareTo by -1 sorts by Index in descending order, so indices 0, 2, 1
            // become 2, 1, 0 and the highest Index is first.
            items.Sort((a, b) => a.Index.CompareTo(b.Index) * -1);

            // Settings refers to the item's own HistogramSettings object, so later changes made
            // through the parameters, such as label positions, stay on the item.
            var parmss = items.Select(x => new VolumeProfileHistogramParameters()
            {
                VolumeAnalysisData = x.Task.Result,
                Settings = x.HistogramSettings
            }).ToArray();


            if (parmss.Any())
            {
                // Skipped when nothing is drawable, so item label positions are left unchanged in
                // that case.
                UpdateLabelPositions(parmss);

                // Stays null for any data type other than Log or Relative; otherwise the chart's
                // matching converter maps prices to the scale in use.
                ChartSeriesDataConverter converter = null;
                if (chart.mainPriceRenderer.cashSettings.DataType == ChartCashItemSeriesDataType.Log)
                {
                    converter = chart.mainPriceRenderer.cashSettings.logDataConverter;
                }
                else if (chart.mainPriceRenderer.cashSettings.DataType == ChartCashItemSeriesDataType.Relative)
                {
                    converter = chart.mainPriceRenderer.cashSettings.relativeDataConverter;
                }
                // The area spans from x0 across the given width and from the top to the client
                // bottom, so profiles line up with the chart's price axis over the full height.
                var rectt = new System.Drawing.RectangleF(x0, 0, width, window.ClientRectangle.Bottom);

                histogramRenderer.DrawVolumeProfileHistogram(parmss, chart.Instrument, gr, window, converter,
                        rectt, chart.VolumeAnalysisRenderersSet.GeneralSettings.CustomStep,
                        chart.Model.CurrentSymbolTickSize,
                        null,
                        1,
                        null,
                        false,
                        chart.FormattedValueProvider,
                        double.MaxValue,
                        double.MinValue);
            }

            // After drawing, items flagged NeedToUpdate whose calculation has finished are
            // restarted. ChartSourcesUpdated cancels the old task first, so the item is redrawn
            // from a fresh task on later passes.
            foreach (var item in items)
            {
                if (item.NeedToUpdate && item.Task.Progress.State == VolumeAnalysisCalculationState.Finished)
                {
                    ChartSourcesUpdated(item, false);
                }
            }
        }



        /// <summary>
        /// Only the first entry, the item with the highest Index after the sort, shows labels,
        /// using CurrentLabelPosition; all others get None. With three profiles, for example, the
        /// first gets the current position and the second and third get None. An empty array
        /// changes nothing.
        /// </summary>
        private void UpdateLabelPositions(VolumeProfileHistogramParameters[] parameters)
        {
            if (parameters.Length < 1)
                return;

            if (parameters.Length > 1)
            {
                for (int i = 1; i < parameters.Length; i++)
                {
                    parameters[i].Settings.LabelPosition = LabelPosition.None;
                }
            }

            parameters[0].Settings.LabelPosition = this.CurrentLabelPosition;
        }
        #endregion

        #region Loading

        /// <summary>
        /// Works on a copy of Items. Unselected items are only cancelled, because
        /// ChartSourcesUpdated stops after cancelling them; selected items get a new task that
        /// passes forceReload on.
        /// </summary>
        public void Reload(bool forceReload)
        {
            var list = Items.ToList();
            foreach (var item in list)
            {
                ChartSourcesUpdated(item, forceReload);
            }
        }

        /// <summary>
        /// Aborts each item's task through CancelItemLoading, iterating over a copy of the list.
        /// </summary>
        public void CancelLoading()
        {
            foreach (ChartSideProfileRendererItem item in Items.ToList())
            {
                CancelItemLoading(item);
            }
        }

        /// <summary>
        /// Builds the request range for one item. To moves back one tick so the range end is
        /// excluded. For day-or-longer periods both ends are shifted by the session offset so the
        /// profile follows trading sessions, not UTC midnight.
        /// </summary>
        IVolumeAnalysisCalculationTask GetBasicVolumeTask(Symbol symbol, DateTimeRange range, bool forceReload, double customTickSize, TradingPlatform.BusinessLayer.TimeZone timeZone, ISessionsContainer sessionsContainer)
        {
            DateTime from = range.From;

            DateTime to = range.To;
            to = to.AddTicks(-1);

            // Applies to day-based periods and to any period at least one day long, such as week
            // and month.
            if (range.Period.BasePeriod == BasePeriod.Day || range.Period.Ticks >= TimeSpan.FromDays(1).Ticks)
            {
                var now = Core.Instance.TimeUtils.DateTimeUtcNow;
                // endOfDay holds midnight UTC at the start of the current day and nextDayDate the
                // following midnight; the rollover check below compares against that next
                // midnight.
                DateTime endOfDay = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0, DateTimeKind.Utc);
                var nextDayDate = endOfDay.AddDays(1);
                var sessionOffset = sessionsContainer.GetSessionOffset(timeZone, range.Period.BasePeriod == BasePeriod.Tick, true);

                from = from.AddTicks(sessionOffset);
                // Dates in year 9000 or later are left as they are, so a far-future open end such
                // as DateTime.MaxValue is not moved past the limit, where AddTicks or AddDays
                // would throw.
                if (to.Year < 9000)
                {
                    to = to.AddTicks(sessionOffset);
                }

                // With a negative offset, once now reaches the next midnight plus the offset, the
                // range moves forward one day. For example, with an offset of minus two hours and
                // now at 23:00 UTC, 23:00 is at or past 22:00, so from and to move forward a day.
                if (sessionOffset < 0)
                {
                    if (now >= nextDayDate.AddTicks(sessionOffset))
                    {
                        from = from.AddDays(1);
                        if (to.Year < 9000)
                        {
                            to = to.AddDays(1);
                        }
                    }
                }
            }

            // Filtering, custom step and delta type come from the chart's general volume-analysis
            // settings, and price levels are always requested.
            return Core.Instance.VolumeAnalysis.CalculateProfile(
                new VolumeAnalysisCalculationRequest()
                {
                    Symbol = symbol,
                    From = from,
                    To = to,

                    FilteredVolume = chart.VolumeAnalysisRenderersSet.GeneralSettings.FilteredValue,
                    CustomStep = chart.VolumeAnalysisRenderersSet.GeneralSettings.CustomStep,
                    DeltaCalculationType = VolumeAnalysisUtils.ConvertToDeltaCalculationType(chart.VolumeAnalysisRenderersSet.GeneralSettings.DeltaCalculationType, symbol),
                    CustomTickSize = customTickSize,
                    ForceReload = forceReload,
                    SessionsContainer = chart.Model.SessionsContainer,
                    CalculatePriceLevels = true
                });
        }

        /// <summary>
        /// Always cancels first, so an item that is hidden, deselected or shown on a chart without
        /// a main series is left with no running task. Only then are the item's data cleared and a
        /// new calculation started with the chart's current instrument, tick size, time zone and
        /// sessions.
        /// </summary>
        void ChartSourcesUpdated(ChartSideProfileRendererItem item, bool forceReload)
        {
            this.CancelItemLoading(item);

            if (!Visible || chart.MainCashItemSeries == null || !item.IsSelected)
            {
                return;
            }

            item.ResetData();
            item.Task = GetBasicVolumeTask(chart.Instrument, item.Range, forceReload, chart.Model.CustomTickSize, chart.Model.CurrentTimeZone, chart.Model.SessionsContainer);

            return;
        }

        /// <summary>
        /// Aborts and clears the task only if it has not already been aborted; a task that was
        /// aborted earlier stays assigned.
        /// </summary>
        private void CancelItemLoading(ChartSideProfileRendererItem item)
        {
            if (item.Task != null && !item.Task.Progress.IsAborted)
            {
                item.Task.Progress.AbortLoading();
                item.Task = null;
            }
        }
        #endregion

        #region Settings
        public override IList<SettingItem> Settings
        {
            get
            {
                // Base settings are extended in place, and the same list is returned with the
                // renderer's entries added.
                var settings = base.Settings;
                // Puts the localized renderer Name into the fill-color switch text, if base
                // settings contain that switch.
                var swč = settings.GetItemByName(SettingItemsNames.FillColor) as SettingItemBooleanSwitcher;
                if (swč != null)
                {
                    swč.Text = string.Format(Resources.FillRendererColor, loc._(Name, null, Instruments));
                }

                // deltaItems is the subset of field choices in the delta group; the two per-item
                // color entries below are each shown for one side of that split.
                List<SelectItem> vaItems = VolumeAnalysisUtils.GetLocalizedVAFieldTypes(this.SymbolVolumeType, false, false, true, false);
                List<SelectItem> deltaItems = vaItems.FindAll(x => VolumeAnalysisUtils.DeltaGroup.Contains((VolumeAnalysisField)x.Value));

                // The shared entries below are taken from the first item's histogram settings;
                // with no items this is null and those entries are left out.
                var settingsFromDB = Items.FirstOrDefault()?.HistogramSettings.Settings;

                SettingItemSeparatorGroup separatorGroup = new SettingItemSeparatorGroup(string.Empty, 10);

                // Whole percentages from 0 to 100, read back into WidthPercent by the setter.
                settings.Add(new SettingItemInteger(SettingItemsNames.Width, WidthPercent)
                {
                    Text = Resources.HistogramWidthPercent,
                    Maximum = 100,
                    Minimum = 0,
                    Increment = 1,
                    SeparatorGroup = separatorGroup
                });

                settings.Add(new SettingItemSelectorLocalized(SettingItemsNames.VolumeAnalysisField, new SelectItem(Field.LocalizedName(), (int)Field), vaItems, 0)
                {
                    Text = Resources.ProfileField,
                    SeparatorGroup = separatorGroup
                });

                if (settingsFromDB != null)
                {
                    // Reuses the first item's labels entry and adds a checkbox that shows whether
                    // labels are on, meaning CurrentLabelPosition is not None.
                    var labelsPosition = settingsFromDB.GetItemByName(HistogramSettingsNames.ShowLabels) as SettingItemPairColor;
                    if (labelsPosition != null)
                    {
                        labelsPosition.WithCheckBox = true;
                        labelsPosition.Checked = CurrentLabelPosition != LabelPosition.None;
                        AddRendererSetting(settings, labelsPosition, separatorGroup);
                    }
                }

                SettingItemSeparatorGroup separatorGroup1 = new SettingItemSeparatorGroup(Resources.ProfileRanges, 20);

                // Each item gets two entries with the same checkbox state: a single color, keyed
                // ID + "_color" and shown for non-delta fields, and an increase/decrease pair,
                // keyed ID + "_deltaColor" and shown for delta fields. The setter looks up these
                // exact keys.
                foreach (var item in Items.ToList())
                {

                    SettingItem settingLabelsVisible = null;

                    settingLabelsVisible = new SettingItemColor(item.ID + "_color", item.HistogramSettings.VolumeColor)
                    {
                        Text = loc._(item.ID, null, Instruments),
                        Checked = item.IsSelected,
                        WithCheckBox = true
                    };

                    ((SettingItemColor)settingLabelsVisible).Relation = new SettingItemRelationVisibility(TradingPlatform.BusinessLayer.SettingItemsNames.VolumeAnalysisField, vaItems.Except(deltaItems).ToArray());

                    settingLabelsVisible.SeparatorGroup = separatorGroup1;

                    settings.Add(settingLabelsVisible);

                    SettingItem settingDeltaVisible = new SettingItemPairColor(item.ID + "_deltaColor", new PairColor(item.HistogramSettings.PositiveColor, item.HistogramSettings.NegativeColor, Resources.Increase, Resources.Decrease), 0)
                    {
                        Text = loc._(item.ID, null, Instruments),
                        Checked = item.IsSelected,
                        WithCheckBox = true
                    };

                    settingDeltaVisible.Relation = new SettingItemRelationVisibility(TradingPlatform.BusinessLayer.SettingItemsNames.VolumeAnalysisField, deltaItems.ToArray());

                    settingDeltaVisible.SeparatorGroup = separatorGroup1;

                    settings.Add(settingDeltaVisible);
                }

                // Value area, POC and range entries, each copied from the first item's settings
                // only when present there.
                var separatorGroup2 = new SettingItemSeparatorGroup(string.Empty, 30);
                if (settingsFromDB != null)
                {

                    var setting = settingsFromDB.GetItemByName(SettingItemsNames.ShowTrueRange);
                    if (setting != null)
                    {
                        AddRendererSetting(settings, setting, separatorGroup2);
                    }

                    setting = settingsFromDB.GetItemByName(SettingItemsNames.VolumeProfileFilter);
                    if (setting != null)
                    {
                        AddRendererSetting(settings, setting, separatorGroup2);
                    }

                    setting = settingsFromDB.GetItemByName(HistogramSettingsNames.ShowVolume);
                    if (setting != null)
                    {
                        AddRendererSetting(settings, setting, separatorGroup2);
                    }

                    setting = settingsFromDB.GetItemByName(HistogramSettingsNames.ShowVAOnHistogram);
                    if (setting != null)
                    {
                        AddRendererSetting(settings, setting, separatorGroup2);
                    }

                    setting = settingsFromDB.GetItemByName(HistogramSettingsNames.ShowVAPriceLabels);
                    if (setting != null)
                    {
                        AddRendererSetting(settings, setting, separatorGroup2);
                    }

                    setting = settingsFromDB.GetItemByName(HistogramSettingsNames.ShowValueAreas);
                    if (setting != null)
                    {
                        AddRendererSetting(settings, setting, separatorGroup2);
                    }

                    setting = settingsFromDB.GetItemByName(HistogramSettingsNames.DrawPOC);
                    if (setting != null)
                    {
                        AddRendererSetting(settings, setting, separatorGroup2);
                    }

                    setting = settingsFromDB.GetItemByName(HistogramSettingsNames.DrawPOCPriceLabels);
                    if (setting != null)
                    {
                        AddRendererSetting(settings, setting, separatorGroup2);
                    }

                    setting = settingsFromDB.GetItemByName(HistogramSettingsNames.DrawPOCVolumeLabels);
                    if (setting != null)
                    {
                        AddRendererSetting(settings, setting, separatorGroup2);
                    }
                }

                return settings;
            }
            // Field is read first because each item's checkbox handling below depends on whether
            // Field is in the delta group.
            set
            {
                var settingsHolder = new SettingsHolder(value);
                if (settingsHolder.TryGetValue(SettingItemsNames.VolumeAnalysisField, out SettingItem fieldSetting))
                {
                    int fieldValue = (int)((SelectItem)fieldSetting.Value).Value;
                    Field = (VolumeAnalysisField)fieldValue;
                }

                if (settingsHolder.TryGetValue(SettingItemsNames.VolumeProfileFilter, out SettingItem filterSetting))
                {
                    SelectItem valueAreaViewItem = filterSetting.Value as SelectItem;
                    // A filter value that is not a SelectItem leaves ValueAreaView unchanged.
                    if (valueAreaViewItem != null)
                        ValueAreaView = (VolumeProfileValueAreaView)valueAreaViewItem.Value;
                }

                if (settingsHolder.TryGetValue(SettingItemsNames.Width, out SettingItem widthSetting))
                    WidthPercent = (int)widthSetting.Value;

                if (settingsHolder.TryGetValue(HistogramSettingsNames.ShowLabels, out SettingItem showValueLabelsSetting))
                {
                    var cc = showValueLabelsSetting as SettingItemPairColor;
                    if (cc != null)
                    {
                        // A checked entry brings back the subclass's DefaultLabelPosition; an
                        // unchecked one hides labels with None.
                        CurrentLabelPosition = cc.Checked ? DefaultLabelPosition : LabelPosition.None;
                    }
                }


                foreach (var item in Items.ToList())
                {

                    // Every item gets the whole settings list, not just its own entries.
                    item.HistogramSettings.Settings = value;

                    SettingItem settingLabelsVisible;
                    if (settingsHolder.TryGetValue(item.ID + "_color", out settingLabelsVisible))
                    {
                        Color clr = (Color)settingLabelsVisible.Value;

                        var color = (SettingItemColor)settingLabelsVisible;

                        // The single-color checkbox counts only for non-delta fields, and
                        // SetItemEnabled runs only when the state actually changes, so a running
                        // calculation is not restarted needlessly.
                        if (color.WithCheckBox && !VolumeAnalysisUtils.DeltaGroup.Contains(Field) && color.Checked != item.IsSelected)
                        {
                            SetItemEnabled(item, color.Checked);
                        }

                        // Volume and trade histograms share one color per item.
                        item.HistogramSettings.VolumeColor = clr;

                        item.HistogramSettings.TradeColor = clr;
                    }

                    SettingItem settingDeltaVisible;
                    if (settingsHolder.TryGetValue(item.ID + "_deltaColor", out settingDeltaVisible))
                    {
                        // Color1 is the increase color and Color2 the decrease color, in the order
                        // the getter built the pair.
                        var color = (PairColor)settingDeltaVisible.Value;
                        var checkced = (SettingItemPairColor)settingDeltaVisible;
                        item.HistogramSettings.PositiveColor = color.Color1;
                        item.HistogramSettings.NegativeColor = color.Color2;

                        // The pair entry carries the same checkbox; only the entry shown for the
                        // current field applies its checkbox.
                        if (checkced.WithCheckBox && VolumeAnalysisUtils.DeltaGroup.Contains(Field) && checkced.Checked != item.IsSelected)
                        {
                            SetItemEnabled(item, checkced.Checked);
                        }
                    }
                }

                // Base settings are applied last, after all renderer and item state is updated.
                base.Settings = value;
            }
        }

        /// <summary>
        /// Sets the group on the given object itself, so entries borrowed from the first item's
        /// settings keep the new separator group.
        /// </summary>
        void AddRendererSetting(IList<SettingItem> settings, SettingItem settingItem, SettingItemSeparatorGroup group)
        {
            settingItem.SeparatorGroup = group;
            settings.Add(settingItem);
        }

        #endregion
    }

}
