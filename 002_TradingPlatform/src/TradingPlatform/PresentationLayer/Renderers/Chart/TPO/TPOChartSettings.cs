/*
 * Holds the options that control how a TPO chart is built and drawn, and converts them to and from
 * a flat list of SettingItem objects for a settings form. The Settings getter produces items
 * arranged into numbered separator groups and sort indexes. Relation objects tie each dependent
 * item's visibility to another item's value. The setter looks each item up by name and copies its
 * value back, leaving the current value in place when an item is absent. Most property setters
 * raise OnSettingChanged so a listener can redraw or recalculate. Color holders get their values
 * from the current theme in OnThemeChanged, which the constructor calls once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.TPO
{
    /// <summary>
    /// Serves as the ICustomizable source through Settings and as an IThemeChanged listener through
    /// OnThemeChanged.
    /// </summary>
    public class TPOChartSettings : ICustomizable, IThemeChanged
    {
        /// <summary>
        /// Style reads this field and writes through chartController. Neither field is assigned
        /// here, so both must be set before Style is read or written, or a NullReferenceException
        /// follows.
        /// </summary>
        public ChartMvcModel Model;
        public ChartMvcController chartController;
        /// <summary>
        /// Paired with BuildFromPeriod. With the defaults of 30 and Minute,
        /// BuildFromHistoryAggregation describes 30-minute aggregation.
        /// </summary>
        private int buildFromKoeficient = 30;
        public int BuildFromKoeficient { get => buildFromKoeficient; set => buildFromKoeficient = value; }

        public BasePeriod BuildFromPeriod = BasePeriod.Minute;
        /// <summary>
        /// A new HistoryAggregationTime is built on every read from the current koeficient and
        /// period, so later changes to either field show up on the next access.
        /// </summary>
        public HistoryAggregationTime BuildFromHistoryAggregation => new HistoryAggregationTime(new Period(BuildFromPeriod, BuildFromKoeficient));
        /// <summary>
        /// Paired with ProfilePeriod. The defaults of 1 and Day describe a one-day span.
        /// </summary>
        private int profileKoeficient = 1;
        public int ProfileKoeficient { get => profileKoeficient; set => profileKoeficient = value; }
        public BasePeriod ProfilePeriod = BasePeriod.Day;

        /// <summary>
        /// Has no backing field. The getter reflects the chart model directly, and the setter sends
        /// a Style command through the controller and then asks listeners to redraw.
        /// </summary>
        public ChartDrawingType Style
        {
            get => Model.ChartDrawingType;
            set
            {
                chartController.ExecuteCommand(new ChartMvcCommand(ModelDataType.Style), value);
                OnSettingChanged?.Invoke(TPOChartSettingsChangesType.RequireRedraw);
            }
        }

        /// <summary>
        /// The constructor replaces the initial null with a ten-day range. The Settings setter
        /// overwrites it only when the incoming item really holds a DateTimeRange.
        /// </summary>
        private DateTimeRange historyRange;
        public DateTimeRange HistoryRange { get => historyRange; set => historyRange = value; }

        /// <summary>
        /// Starts at 1. Its setter raises RequireRedraw on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        private int customStep = 1;

        public int CustomStep
        {
            get => customStep;
            set { customStep = value; OnSettingChanged?.Invoke(TPOChartSettingsChangesType.RequireRedraw); }
        }

        /// <summary>
        /// Unlike CustomStep, assigning UseCustomStep raises no OnSettingChanged. Listeners learn
        /// of it only through another change or through CallOnSettingChanged.
        /// </summary>
        private bool useCustomStep;

        public bool UseCustomStep { get => useCustomStep; set => useCustomStep = value; }
        /// <summary>
        /// Defaults to true. In the form it is shown only while the volume-profile switch is on.
        /// </summary>
        private bool synhronizeVolumeAnalysisCustomeStepWithTPOCustomeStep = true;

        public bool SynhronizeVolumeAnalysisCustomeStepWithTPOCustomeStep
        {
            get => synhronizeVolumeAnalysisCustomeStepWithTPOCustomeStep;
            set { synhronizeVolumeAnalysisCustomeStepWithTPOCustomeStep = value; OnSettingChanged?.Invoke(TPOChartSettingsChangesType.RequireRedraw); }
        }

        private bool plotSymbol = true;
        public bool PlotSymbol
        {
            get => plotSymbol;
            set
            {
                plotSymbol = value;
                OnSettingChanged?.Invoke(TPOChartSettingsChangesType.RequireRedraw);
            }
        }
        /// <summary>
        /// Its setter raises no notification, the same as ExtendValueAreaLines, ExtendPOC,
        /// ShowMidPoint, ShowInitialBalance and FixedRatio.
        /// </summary>
        private bool showBar = true;

        public bool ShowBar { get => showBar; set => showBar = value; }

        /// <summary>
        /// The form selector finds the current entry by (int)ColoringMode. The numeric enum values
        /// therefore have to match the list values 0 to 3 used in Settings. Under those values the
        /// HeatMap default corresponds to value 1.
        /// </summary>
        private TPOChartColoringMode coloringMode = TPOChartColoringMode.HeatMap;
        public TPOChartColoringMode ColoringMode
        {
            get => coloringMode;
            set
            {
                coloringMode = value;
                OnSettingChanged?.Invoke(TPOChartSettingsChangesType.RequireRedraw);
            }
        }

        /// <summary>
        /// Looked up in the form as (int)DisplayStyle against entries valued 1 and 0. A value with
        /// no matching entry leaves the selector without a current item.
        /// </summary>
        private TPOChartDisplayStyle displayStyle = TPOChartDisplayStyle.Boxes;
        public TPOChartDisplayStyle DisplayStyle
        {
            get => displayStyle;
            set
            {
                displayStyle = value;
                OnSettingChanged?.Invoke(TPOChartSettingsChangesType.RequireRedraw);
            }
        }


        private bool showValueArea = true;
        public bool ShowValueArea
        {
            get => showValueArea;
            set
            {
                showValueArea = value;
                OnSettingChanged?.Invoke(TPOChartSettingsChangesType.RequireRedraw);
            }
        }
        private bool extendValueAreaLines = true;

        public bool ExtendValueAreaLines { get => extendValueAreaLines; set => extendValueAreaLines = value; }

        private bool showSingles = true;
        public bool ShowSingles
        {
            get => showSingles;
            set
            {
                showSingles = value;
                OnSettingChanged?.Invoke(TPOChartSettingsChangesType.RequireRedraw);
            }
        }

        private bool extendSingles = true;
        public bool ExtendSingles
        {
            get => extendSingles;
            set
            {
                extendSingles = value;
                OnSettingChanged?.Invoke(TPOChartSettingsChangesType.RequireRedraw);
            }
        }


        /// <summary>
        /// Has no initializer, so it starts at the enum member whose numeric value is 0. The form
        /// maps that value to the first price-type entry.
        /// </summary>
        private TPOChartBarPriceType showMarkerOnEachBar;
        public TPOChartBarPriceType ShowMarkerOnEachBar
        {
            get => showMarkerOnEachBar;
            set
            {
                showMarkerOnEachBar = value;
                OnSettingChanged?.Invoke(TPOChartSettingsChangesType.RequireRedraw);
            }
        }


        /// <summary>
        /// The setter raises RequireRedraw. The selector in Settings maps values 0, 1 and 2 to its
        /// three entries.
        /// </summary>
        private TPOChartPOCType pocType = TPOChartPOCType.Final;
        public TPOChartPOCType POCType
        {
            get => pocType;
            set { pocType = value; OnSettingChanged?.Invoke(TPOChartSettingsChangesType.RequireRedraw); }
        }
        private bool extendPOC = true;

        public bool ExtendPOC { get => extendPOC; set => extendPOC = value; }
        private bool showMidPoint = true;

        public bool ShowMidPoint { get => showMidPoint; set => showMidPoint = value; }

        /// <summary>
        /// Stored as a fraction (0.7 means 70 percent) but shown in the form as a whole percent.
        /// This is the only setter here that compares before assigning. It raises
        /// RequireRecalculate rather than RequireRedraw, so applying an unchanged form causes no
        /// recomputation.
        /// </summary>
        private double valueAreaPercent = 0.7;
        public double ValueAreaPercent
        {
            get => valueAreaPercent;
            set
            {
                // Exact double comparison. The round trip through the form, for example 0.7 to 70
                // and back to 70 / 100.0, yields the same stored value, so an untouched form does
                // not count as a change.
                if (valueAreaPercent != value)
                {
                    valueAreaPercent = value;
                    OnSettingChanged?.Invoke(TPOChartSettingsChangesType.RequireRecalculate);
                }
            }
        }

        /// <summary>
        /// Defaults to false. It is the switch behind the volume-profile item, and
        /// volumeProfileType hides most of that group while it is false.
        /// </summary>
        private bool showVA;
        public bool ShowVA
        {
            get => showVA;
            set
            {
                showVA = value;
                OnSettingChanged?.Invoke(TPOChartSettingsChangesType.RequireRedraw);
            }
        }

        private bool showInitialBalance = true;

        public bool ShowInitialBalance { get => showInitialBalance; set => showInitialBalance = value; }

        private bool showOpenCloseMarkers = true;
        public bool ShowOpenCloseMarkers
        {
            get => showOpenCloseMarkers;
            set { showOpenCloseMarkers = value; OnSettingChanged?.Invoke(TPOChartSettingsChangesType.RequireRedraw); }
        }

        /// <summary>
        /// Both marker colors are reset to white by OnThemeChanged, whatever the theme.
        /// </summary>
        private ColorResource openCloseMarkerColor = new ColorResource();

        public ColorResource OpenCloseMarkerColor { get => openCloseMarkerColor; set => openCloseMarkerColor = value; }

        private ColorResource eachBarMarkerColor = new ColorResource();

        public ColorResource EachBarMarkerColor { get => eachBarMarkerColor; set => eachBarMarkerColor = value; }

        /// <summary>
        /// Starts at the enum's zero value. GetInitialBalanceStyles maps the Area and Bar members
        /// to their numeric values for the form.
        /// </summary>
        private TPOChartInitialBalanceStyle initialBalanceStyle;
        public TPOChartInitialBalanceStyle InitialBalanceStyle
        {
            get => initialBalanceStyle;
            set { initialBalanceStyle = value; OnSettingChanged?.Invoke(TPOChartSettingsChangesType.RequireRedraw); }
        }

        /// <summary>
        /// The form limits this to 1 through 10000. Each assignment raises RequireRedraw.
        /// </summary>
        private int initialBalanceKoeficient = 1;
        public int InitialBalanceKoeficient
        {
            get => initialBalanceKoeficient;
            set { initialBalanceKoeficient = value; OnSettingChanged?.Invoke(TPOChartSettingsChangesType.RequireRedraw); }
        }

        /// <summary>
        /// Defaults to Hour. The form offers only the five periods returned by
        /// GetInitialBalancePeriods.
        /// </summary>
        private BasePeriod initialBalancePeriod = BasePeriod.Hour;
        public BasePeriod InitialBalancePeriod
        {
            get => initialBalancePeriod;
            set { initialBalancePeriod = value; OnSettingChanged?.Invoke(TPOChartSettingsChangesType.RequireRedraw); }
        }
        /// <summary>
        /// Computed on each read as koeficient times the tick count that Period.TicksInBasePeriod
        /// returns for the period. The long cast keeps the product in 64-bit arithmetic. With the
        /// defaults of 1 and Hour, the result is one hour's tick count.
        /// </summary>
        public long InitialBalanceRange => ((long)InitialBalanceKoeficient) * Period.TicksInBasePeriod(InitialBalancePeriod);

        /// <summary>
        /// The setter raises no notification. The selector values are not in list order: Automatic
        /// is 2, RightLeft is 0 and LeftRight is 1. GetItemByValue matches by value, not by
        /// position.
        /// </summary>
        private TPOChartVAProfilePosition vapositionType = TPOChartVAProfilePosition.RightLeft;
        public TPOChartVAProfilePosition VAPositionType
        {
            get => vapositionType;
            set
            {
                vapositionType = value;
            }
        }

        /// <summary>
        /// The form limits this to 1 through 100 in steps of 1. It is read back as an int with no
        /// further scaling.
        /// </summary>
        private int vawidthPercentage = 30;

        public int VAWidthPercentage { get => vawidthPercentage; set => vawidthPercentage = value; }

        /// <summary>
        /// Histogram options for the volume-profile overlay. This instance is created with its own
        /// defaults, then re-themed by OnThemeChanged, and both reads and writes its part of the
        /// shared settings list.
        /// </summary>
        private VolumeProfileHistogramSettings vAHistogramSettings = new VolumeProfileHistogramSettings()
        {
            HighlightMaxValue = true,
            ValueAreaView = VolumeProfileValueAreaView.AreaOnly,
            LabelToBarPosition = LabelToBarPosition.Inside,
            LabelPosition = LabelPosition.Left,
            Position = HistogramPosition.Right
        };

        /// <summary>
        /// The private setter means outside code can change this object's contents but cannot swap
        /// the instance. Settings and OnThemeChanged rely on it being non-null after construction.
        /// </summary>
        public VolumeProfileHistogramSettings VAHistogramSettings { get => vAHistogramSettings; private set => vAHistogramSettings = value; }


        /// <summary>
        /// Every read builds a fresh list and fresh selector lists. Items are matched to properties
        /// by their resource name, so the getter and the setter must use the same name for each
        /// item.
        /// </summary>
        public IList<SettingItem> Settings
        {
            get
            {
                List<SettingItem> result = new List<SettingItem>();
                // Build-from and profile periods are sent as the raw int of the BasePeriod enum.
                // The setter casts them straight back with (BasePeriod).
                result.Add(new SettingItemInteger(MoreChartsResources.BuildFromKoeficient, this.BuildFromKoeficient) { VisibilityMode = VisibilityMode.Resources });
                result.Add(new SettingItemInteger(MoreChartsResources.BuildFromPeriod, (int)this.BuildFromPeriod) { VisibilityMode = VisibilityMode.Resources });

                result.Add(new SettingItemInteger(MoreChartsResources.ProfileKoeficient, this.ProfileKoeficient) { VisibilityMode = VisibilityMode.Resources });
                result.Add(new SettingItemInteger(MoreChartsResources.ProfilePeriod, (int)this.ProfilePeriod) { VisibilityMode = VisibilityMode.Resources });


                // Carries the current HistoryRange object. The setter accepts a value back only if
                // it is a DateTimeRange.
                result.Add(new SettingItemRangeSelector(MoreChartsResources.HistoryRange, this.HistoryRange) { VisibilityMode = VisibilityMode.Resources });

                result.Add(new SettingItemBoolean(MoreChartsResources.UseCustomStep, this.UseCustomStep) { VisibilityMode = VisibilityMode.Resources });
                result.Add(new SettingItemInteger(MoreChartsResources.CustomStep, this.CustomStep) { VisibilityMode = VisibilityMode.Resources });
                // The numeric argument orders the separator groups. The groups created below run
                // from 0 (styling) to 7 (volume profile).
                var groupLabelLines = new SettingItemSeparatorGroup(MoreChartsResources.Styling, 0);

                // SelectItem values are the numeric enum values, not list positions. Here Boxes is
                // 1 and Lines is 0.
                var chartStyles = new List<SelectItem> { new SelectItem(MoreChartsResources.Boxes, 1), new SelectItem(MoreChartsResources.Lines, 0) };
                result.Add(new SettingItemSelectorLocalized(MoreChartsResources.DisplayStyle, chartStyles.GetItemByValue((int)this.DisplayStyle), chartStyles, 0) { Text = MoreChartsResources.TPO, SortIndex = 50, SeparatorGroup = groupLabelLines });

                var outlines = new List<SelectItem> { new SelectItem(MoreChartsResources.Marker, 0), new SelectItem(MoreChartsResources.ColorFill, 1), new SelectItem(MoreChartsResources.GradientFill, 2), new SelectItem(MoreChartsResources.AccentColorGradientFill, 3), new SelectItem(MoreChartsResources.FillWithoutBorders, 4), new SelectItem(MoreChartsResources.Block, 5), new SelectItem(MoreChartsResources.AccentColorFill, 6), new SelectItem(MoreChartsResources.AccentColorFillWithBlock, 7), new SelectItem(MoreChartsResources.Segments, 8), new SelectItem(MoreChartsResources.Letters, 9) };
                var histogramStyles = new List<SelectItem> { new SelectItem(MoreChartsResources.Single, 0), new SelectItem(MoreChartsResources.HeatMap, 1), new SelectItem(MoreChartsResources.Gradient, 2), new SelectItem(MoreChartsResources.BarDelta, 3) };


                // Each SettingItemRelationVisibility names a controlling item and the values for
                // which dependent items are shown. A relation is attached to an item through its
                // Relation property and takes effect when the form evaluates it.
                var isNotLines = new SettingItemRelationVisibility(MoreChartsResources.DisplayStyle, outlines[0]);
                var isLines = new SettingItemRelationVisibility(MoreChartsResources.DisplayStyle, outlines[1], outlines[2]);
                var isBoxes = new SettingItemRelationVisibility(MoreChartsResources.DisplayStyle, outlines[4], outlines[5], outlines[6]);
                var isLettersOrSegments = new SettingItemRelationVisibility(MoreChartsResources.DisplayStyle, outlines[7], outlines[8], outlines[9]);
                // Keyed on the ShowOne name, which is the name under which the ShowSingles switch
                // is emitted and read back.
                var isShowSingles = new SettingItemRelationVisibility(MoreChartsResources.ShowOne, true);
                var isShowValueArea = new SettingItemRelationVisibility(MoreChartsResources.ShowValueArea, true);
                var isShowOpenCloseMarkers = new SettingItemRelationVisibility(MoreChartsResources.ShowOpenCloseMarkers, true);
                // Shows the delta color pickers only while the ColoringMode selector holds the
                // entry with value 3.
                var isBar = new SettingItemRelationVisibility(MoreChartsResources.ColoringMode, histogramStyles[3]);

                result.Add(new SettingItemSelectorLocalized(MoreChartsResources.ColoringMode, histogramStyles.GetItemByValue((int)this.ColoringMode), histogramStyles, 0) { Text = MoreChartsResources.TPO, SortIndex = 60, SeparatorGroup = groupLabelLines });
                result.Add(new SettingItemColor(MoreChartsResources.SingleProfileColor, this.SingleProfileColor.Color) { Text = string.Format("{0} ", MoreChartsResources.ColoringMode, histogramStyles[0].Text), ColorText = MoreChartsResources.Color, SeparatorGroup = groupLabelLines, SortIndex = 62, Relation = isNotLines });
                result.Add(new SettingItemColor(MoreChartsResources.VolumeColor, this.VolumeColor.Color) { Text = string.Format("{0} ", MoreChartsResources.ColoringMode, histogramStyles[0].Text), ColorText = MoreChartsResources.Color, SeparatorGroup = groupLabelLines, SortIndex = 62, Relation = isLettersOrSegments });
                // Up and down colors travel together as one PairColor. The setter splits it back
                // into Color1 for up and Color2 for down.
                result.Add(new SettingItemPairColor(MoreChartsResources.DeltaColors, new PairColor(this.DeltaUpColor.Color, this.DeltaDownColor.Color, MoreChartsResources.Up, MoreChartsResources.Down)) { Text = MoreChartsResources.Delta, SeparatorGroup = groupLabelLines, SortIndex = 62, Relation = isBar });
                result.Add(new SettingItemColor(MoreChartsResources.DeltaNoneColor, this.DeltaNoneColor.Color) { Text = string.Format("{0} ", MoreChartsResources.ColoringMode, histogramStyles[3].Text), ColorText = MoreChartsResources.Color, SeparatorGroup = groupLabelLines, SortIndex = 63, Relation = isBar });
                result.Add(new SettingItemPairColor(MoreChartsResources.BarColors, new PairColor(this.BarUpColor.Color, this.BarDownColor.Color, MoreChartsResources.Up, MoreChartsResources.Down)) { Text = MoreChartsResources.Colors, SeparatorGroup = groupLabelLines, SortIndex = 62, Relation = isBoxes });
                result.Add(new SettingItemColor(MoreChartsResources.BarNoneColor, this.BarNoneColor.Color) { Text = string.Format("{0} ", MoreChartsResources.ColoringMode, histogramStyles[3].Text), ColorText = MoreChartsResources.Color, SeparatorGroup = groupLabelLines, SortIndex = 63, Relation = isBoxes });

                // Emitted in the styling group. FixedRatio is read back by name in the setter but
                // raises no change notification.
                result.Add(new SettingItemBoolean(MoreChartsResources.FixedRatio, this.FixedRatio) { Text = MoreChartsResources.Delta, SortIndex = 64, SeparatorGroup = groupLabelLines });
                result.Add(new SettingItemBoolean(MoreChartsResources.PlotSymbol, this.PlotSymbol) { Text = MoreChartsResources.Delta, SortIndex = 65, SeparatorGroup = groupLabelLines });
                result.Add(new SettingItemBoolean(MoreChartsResources.ShowBar, this.ShowBar) { Text = MoreChartsResources.ShowBar, SortIndex = 70, SeparatorGroup = groupLabelLines });

                var groupValueArea = new SettingItemSeparatorGroup(MoreChartsResources.ValueArea, 1);
                result.Add(new SettingItemBoolean(MoreChartsResources.ShowValueArea, this.ShowValueArea) { Text = MoreChartsResources.Show, SortIndex = 65, SeparatorGroup = groupValueArea });
                // Converts the stored fraction to an integer percent with rounding, for example
                // 0.7 becomes 70. The 1 to 100 bounds keep the fraction between 0.01 and 1.0.
                result.Add(new SettingItemInteger(MoreChartsResources.ValueAreaPercent, (int)Math.Round(this.ValueAreaPercent * 100)) { Text = MoreChartsResources.Percent, SortIndex = 66, Minimum = 1, Maximum = 100, SeparatorGroup = groupValueArea, Relation = isShowValueArea });
                result.Add(new SettingItemBoolean(MoreChartsResources.ExtendValueAreaLines, this.ExtendValueAreaLines) { Text = MoreChartsResources.ExtendLinesToRightSlider, SortIndex = 67, SeparatorGroup = groupValueArea, Relation = isShowValueArea });
                // Bundles color, line style and width into one LineOptions. The setter unpacks all
                // three into VAHVALColor, VAHVALLineStyle and VAHVALLineWidth.
                result.Add(new SettingItemLineOptions(MoreChartsResources.ValueAreaAndHVAL, new LineOptions { Color = this.VAHVALColor.Color, LineStyle = this.VAHVALLineStyle, Width = this.VAHVALLineWidth, WithCheckBox = false }, 30) { Text = MoreChartsResources.LineStyle, SeparatorGroup = groupValueArea, SortIndex = 70, Relation = isShowValueArea });

                var groupPOC = new SettingItemSeparatorGroup(MoreChartsResources.ShowPocPoints, 2);
                var pocTypes = new List<SelectItem> { new SelectItem(MoreChartsResources.Final, 0), new SelectItem(MoreChartsResources.Realtime, 1), new SelectItem(MoreChartsResources.LastToday, 2) };
                result.Add(new SettingItemSelectorLocalized(MoreChartsResources.ShowPocPoints, pocTypes.GetItemByValue((int)this.POCType), pocTypes, 0) { Text = MoreChartsResources.POC, SortIndex = 71, SeparatorGroup = groupPOC });
                // ExtendPOC and the POC line options are shown only while the POC selector holds
                // the entry valued 1 or 2.
                var isPOCRealtimeOrFinal = new SettingItemRelationVisibility(MoreChartsResources.ShowPocPoints, pocTypes[1], pocTypes[2]);
                result.Add(new SettingItemBoolean(MoreChartsResources.ExtendPOC, this.ExtendPOC) { Text = MoreChartsResources.ExtendDotsToRightSlider, SortIndex = 72, SeparatorGroup = groupPOC, Relation = isPOCRealtimeOrFinal });
                result.Add(new SettingItemLineOptions(MoreChartsResources.POC, new LineOptions { Color = this.POCColor.Color, LineStyle = this.POCLineStyle, Width = this.POCLineWidth, WithCheckBox = false }, 30) { Text = MoreChartsResources.LineStyle, SeparatorGroup = groupPOC, SortIndex = 73, Relation = isPOCRealtimeOrFinal });

                var groupOpenCloseMarkers = new SettingItemSeparatorGroup(MoreChartsResources.OpenCloseMarkers, 3);
                // Sort indexes 10 to 40 order this group's four items independently of the indexes
                // used in other groups.
                result.Add(new SettingItemBoolean(MoreChartsResources.ShowOpenCloseMarkers, this.ShowOpenCloseMarkers) { Text = MoreChartsResources.OpenCloseMarkers, SortIndex = 10, SeparatorGroup = groupOpenCloseMarkers });
                result.Add(new SettingItemColor(MoreChartsResources.OpenCloseMarkerColor, this.OpenCloseMarkerColor.Color) { Text = string.Format(MoreChartsResources.Color), SeparatorGroup = groupOpenCloseMarkers, SortIndex = 20, ColorText = MoreChartsResources.Color, Relation = isShowOpenCloseMarkers });

                var priceTypes = new List<SelectItem> { new SelectItem(MoreChartsResources.HighAndLow, 0), new SelectItem(MoreChartsResources.OHLC, 1), new SelectItem(MoreChartsResources.None, 2) };
                result.Add(new SettingItemSelectorLocalized(MoreChartsResources.ShowHLOnEachBar, priceTypes.GetItemByValue((int)this.ShowMarkerOnEachBar), priceTypes, 0) { Text = MoreChartsResources.ShowHLOnEachBar, SortIndex = 30, SeparatorGroup = groupOpenCloseMarkers });
                result.Add(new SettingItemColor(MoreChartsResources.EachBarMarkerColor, this.EachBarMarkerColor.Color) { Text = string.Format(MoreChartsResources.Color), SeparatorGroup = groupOpenCloseMarkers, SortIndex = 40, ColorText = MoreChartsResources.Color, Relation = isLines });

                var groupSingles = new SettingItemSeparatorGroup(MoreChartsResources.SinglesOrExcess, 4);
                // Emitted under the ShowOne name rather than a ShowSingles name. The setter and
                // isShowSingles look it up by the same name.
                result.Add(new SettingItemBoolean(MoreChartsResources.ShowOne, this.ShowSingles) { Text = MoreChartsResources.ShowSinglesOrExcess, SortIndex = 68, SeparatorGroup = groupSingles });
                result.Add(new SettingItemBoolean(MoreChartsResources.ExtendSingles, this.ExtendSingles) { Text = MoreChartsResources.ExtendPriceLevel, SortIndex = 69, SeparatorGroup = groupSingles, Relation = isShowSingles });
                result.Add(new SettingItemLineOptions(MoreChartsResources.SinglesOrExcess, new LineOptions { Color = this.SinglesColor.Color, LineStyle = this.SinglesLineStyle, Width = this.SinglesLineWidth, WithCheckBox = false }, 30) { Text = MoreChartsResources.LineStyle, SeparatorGroup = groupSingles, SortIndex = 70, Relation = isShowSingles });

                var groupMidPoints = new SettingItemSeparatorGroup(MoreChartsResources.ShowMidPoints, 5);
                // Keys visibility of the midpoint color on the ShowMidPoints switch being true.
                var midPointType = new SettingItemRelationVisibility(MoreChartsResources.ShowMidPoints, true);
                result.Add(new SettingItemBoolean(MoreChartsResources.ShowMidPoints, this.ShowMidPoint) { Text = MoreChartsResources.ShowMidPoints, SortIndex = 74, SeparatorGroup = groupMidPoints });
                result.Add(new SettingItemColor(MoreChartsResources.MidPointColor, this.MidPointColor.Color) { Text = string.Format(MoreChartsResources.Color), SeparatorGroup = groupMidPoints, SortIndex = 75, ColorText = MoreChartsResources.Color, Relation = midPointType });

                var groupInitialBalance = new SettingItemSeparatorGroup(MoreChartsResources.InitialBalance, 6);
                var initialBalanceType = new SettingItemRelationVisibility(MoreChartsResources.ShowInitialBalance, true);
                result.Add(new SettingItemBoolean(MoreChartsResources.ShowInitialBalance, this.ShowInitialBalance) { Text = MoreChartsResources.ShowInitialBalance, SortIndex = 76, SeparatorGroup = groupInitialBalance });
                var initialBalanceStyles = GetInitialBalanceStyles();
                // The style list holds the enum values as ints. The current style is found with
                // (int)InitialBalanceStyle.
                result.Add(new SettingItemSelectorLocalized(MoreChartsResources.InitialBalanceStyle, initialBalanceStyles.GetItemByValue((int)this.InitialBalanceStyle), initialBalanceStyles, 0) { Text = MoreChartsResources.ShowOn, SortIndex = 76, SeparatorGroup = groupInitialBalance, Relation = initialBalanceType });
                result.Add(new SettingItemInteger(MoreChartsResources.InitialBalanceKoeficient, this.InitialBalanceKoeficient) { Text = MoreChartsResources.Koeficient, SortIndex = 77, Minimum = 1, Maximum = 10000, SeparatorGroup = groupInitialBalance, Relation = initialBalanceType });
                var initialBalancePeriods = GetInitialBalancePeriods();
                // Unlike the other selectors, these items carry BasePeriod values directly, so the
                // current period is looked up without an int cast.
                result.Add(new SettingItemSelectorLocalized(MoreChartsResources.InitialBalancePeriod, initialBalancePeriods.GetItemByValue(this.InitialBalancePeriod), initialBalancePeriods, 0) { Text = MoreChartsResources.Period, SortIndex = 78, SeparatorGroup = groupInitialBalance, Relation = initialBalanceType });
                result.Add(new SettingItemColor(MoreChartsResources.InitialBalanceColor, this.InitialBalanceColor.Color) { Text = string.Format(MoreChartsResources.Color), SeparatorGroup = groupInitialBalance, SortIndex = 79, ColorText = MoreChartsResources.Color, Relation = initialBalanceType });

                var groupVolumeProfile = new SettingItemSeparatorGroup(MoreChartsResources.ShowVolumeProfile, 7);
                var volumeProfileType = new SettingItemRelationVisibility(MoreChartsResources.ShowVolumeProfile, true);
                // The ShowVA flag is exposed under the ShowVolumeProfile name. volumeProfileType
                // and the setter depend on that name.
                result.Add(new SettingItemBoolean(MoreChartsResources.ShowVolumeProfile, this.ShowVA) { Text = MoreChartsResources.ShowValueAreaIndicator, SortIndex = 89, SeparatorGroup = groupVolumeProfile });
                result.Add(new SettingItemBoolean(MoreChartsResources.SynhronizeVolumeAnalysisCustomeStepWithTPOCustomeStep, this.SynhronizeVolumeAnalysisCustomeStepWithTPOCustomeStep) { Text = MoreChartsResources.SynhronizeCustomStep, SortIndex = 90, SeparatorGroup = groupVolumeProfile, Relation = volumeProfileType });
                var vaPosition = new List<SelectItem> { new SelectItem(MoreChartsResources.Automatic, 2), new SelectItem(MoreChartsResources.RightLeft, 0), new SelectItem(MoreChartsResources.LeftRight, 1), };
                result.Add(new SettingItemSelectorLocalized(MoreChartsResources.VAPosition, vaPosition.GetItemByValue((int)this.VAPositionType), vaPosition, 0) { Text = MoreChartsResources.Position, SortIndex = 91, SeparatorGroup = groupVolumeProfile, VisibilityMode = VisibilityMode.Resources });
                result.Add(new SettingItemInteger(MoreChartsResources.VAWidthPercentage, this.VAWidthPercentage) { Text = MoreChartsResources.Width, SortIndex = 93, SeparatorGroup = groupVolumeProfile, Relation = volumeProfileType, Minimum = 1, Maximum = 100, Increment = 1 });
                // Takes the nested histogram items and merges them into this list so the form
                // shows one set of options.
                var VAHistogramSettings = this.VAHistogramSettings.Settings;
                foreach (var i in VAHistogramSettings)
                {
                    // Adding 100 to each sort index places the nested items after this class's own
                    // volume-profile items, which use indexes 89 to 93.
                    i.SortIndex += 100;
                    i.SeparatorGroup = groupVolumeProfile;
                    // Keeps any relation the nested item already declares. Only unrelated items
                    // are made to depend on the volume-profile switch.
                    if (i.Relation == null)
                        i.Relation = volumeProfileType;
                }
                result.AddRange(VAHistogramSettings);
                return result;
            }

            // Applies a form's items back onto the properties. Items are found by name and type. A
            // missing or differently typed item leaves its property unchanged. Many of the
            // property setters used here raise OnSettingChanged, so a single apply can notify
            // listeners several times.
            set
            {
                var plotSymbol = value.GetItemByName(MoreChartsResources.PlotSymbol);
                if (plotSymbol != null)
                    this.PlotSymbol = (bool)plotSymbol.Value;
                var fixedRatio = value.GetItemByName(MoreChartsResources.FixedRatio);
                if (fixedRatio != null)
                    this.FixedRatio = (bool)fixedRatio.Value;
                var showValueArea = value.GetItemByName(MoreChartsResources.ShowValueArea);
                if (showValueArea != null)
                    this.ShowValueArea = (bool)showValueArea.Value;
                var extendValueAreaLines = value.GetItemByName(MoreChartsResources.ExtendValueAreaLines);
                if (extendValueAreaLines != null)
                    this.ExtendValueAreaLines = (bool)extendValueAreaLines.Value;
                var extendPOC = value.GetItemByName(MoreChartsResources.ExtendPOC);
                if (extendPOC != null)
                    this.ExtendPOC = (bool)extendPOC.Value;
                var synhronizeVolumeAnalysisCustomeStepWithTPOCustomeStep = value.GetItemByName(MoreChartsResources.SynhronizeVolumeAnalysisCustomeStepWithTPOCustomeStep);
                if (synhronizeVolumeAnalysisCustomeStepWithTPOCustomeStep != null)
                    this.SynhronizeVolumeAnalysisCustomeStepWithTPOCustomeStep = (bool)synhronizeVolumeAnalysisCustomeStepWithTPOCustomeStep.Value;
                var valueArea = value.GetItemByName(MoreChartsResources.ValueAreaPercent);
                // Reverses the getter's scaling: an incoming 65 becomes 0.65. Division by 100.0
                // keeps the result fractional rather than integer.
                if (valueArea != null)
                    this.ValueAreaPercent = (int)valueArea.Value / 100.0;
                var showSingles = value.GetItemByName(MoreChartsResources.ShowOne);
                if (showSingles != null)
                    this.ShowSingles = (bool)showSingles.Value;
                var extendSingles = value.GetItemByName(MoreChartsResources.ExtendSingles);
                if (extendSingles != null)
                    this.ExtendSingles = (bool)extendSingles.Value;
                // The type pattern checks both that the item exists and that it is a line-options
                // item before unpacking color, style and width.
                if (value.GetItemByName(MoreChartsResources.SinglesOrExcess) is SettingItemLineOptions singlesLineStyle)
                {
                    var l = (LineOptions)singlesLineStyle.Value;
                    // Writes into the existing ColorResource rather than replacing it, so any code
                    // holding that resource object sees the new color.
                    this.SinglesColor.Color = l.Color;
                    this.SinglesLineStyle = l.LineStyle;
                    this.SinglesLineWidth = l.Width;
                }

                if (value.GetItemByName(MoreChartsResources.ValueAreaAndHVAL) is SettingItemLineOptions vAVALlineStyle)
                {
                    var l = (LineOptions)vAVALlineStyle.Value;
                    this.VAHVALColor.Color = l.Color;
                    this.VAHVALLineStyle = l.LineStyle;
                    this.VAHVALLineWidth = l.Width;
                }

                if (value.GetItemByName(MoreChartsResources.POC) is SettingItemLineOptions pocLineStyle)
                {
                    var l = (LineOptions)pocLineStyle.Value;
                    this.POCColor.Color = l.Color;
                    this.POCLineStyle = l.LineStyle;
                    this.POCLineWidth = l.Width;
                }

                var showBar = value.GetItemByName(MoreChartsResources.ShowBar);
                if (showBar != null)
                    this.ShowBar = (bool)showBar.Value;
                // A localized selector's Value is the chosen SelectItem. Its own Value is unboxed
                // to int and then cast to the enum.
                if (value.GetItemByName(MoreChartsResources.ShowPocPoints) is SettingItemSelectorLocalized pocType)
                    this.POCType = (TPOChartPOCType)(int)((SelectItem)pocType.Value).Value;

                if (value.GetItemByName(MoreChartsResources.ColoringMode) is SettingItemSelectorLocalized coloringMode)
                    this.ColoringMode = (TPOChartColoringMode)(int)((SelectItem)coloringMode.Value).Value;

                if (value.GetItemByName(MoreChartsResources.DisplayStyle) is SettingItemSelectorLocalized displayStyle)
                    this.DisplayStyle = (TPOChartDisplayStyle)(int)((SelectItem)displayStyle.Value).Value;

                if (value.GetItemByName(MoreChartsResources.VAPosition) is SettingItemSelectorLocalized vaPosition)
                    this.VAPositionType = (TPOChartVAProfilePosition)(int)((SelectItem)vaPosition.Value).Value;

                var vaWidthPrecentage = value.GetItemByName(MoreChartsResources.VAWidthPercentage);
                if (vaWidthPrecentage != null)
                    this.VAWidthPercentage = (int)vaWidthPrecentage.Value;

                var showVA = value.GetItemByName(MoreChartsResources.ShowVolumeProfile);
                if (showVA != null)
                    this.ShowVA = (bool)showVA.Value;

                if (value.GetItemByName(MoreChartsResources.ShowHLOnEachBar) is SettingItemSelectorLocalized showOnEachBarType)
                    this.ShowMarkerOnEachBar = (TPOChartBarPriceType)(int)((SelectItem)showOnEachBarType.Value).Value;

                var showOpenCloseMarkers = value.GetItemByName(MoreChartsResources.ShowOpenCloseMarkers);
                if (showOpenCloseMarkers != null)
                    this.ShowOpenCloseMarkers = (bool)showOpenCloseMarkers.Value;

                if (value.GetItemByName(MoreChartsResources.OpenCloseMarkerColor) is SettingItemColor c3)
                    this.OpenCloseMarkerColor.Color = (Color)c3.Value;

                if (value.GetItemByName(MoreChartsResources.EachBarMarkerColor) is SettingItemColor c4)
                    this.EachBarMarkerColor.Color = (Color)c4.Value;

                var showInitialBalance = value.GetItemByName(MoreChartsResources.ShowInitialBalance);
                if (showInitialBalance != null)
                    this.ShowInitialBalance = (bool)showInitialBalance.Value;

                var showMidPoint = value.GetItemByName(MoreChartsResources.ShowMidPoints);
                if (showMidPoint != null)
                    this.ShowMidPoint = (bool)showMidPoint.Value;

                // The koeficients arrive as plain integers. Only InitialBalanceKoeficient has
                // bounds set in the form (1 to 10000).
                if (value.GetItemByName(MoreChartsResources.BuildFromKoeficient) is SettingItemInteger buildFromKoeficient)
                    this.BuildFromKoeficient = (int)buildFromKoeficient.Value;

                if (value.GetItemByName(MoreChartsResources.ProfileKoeficient) is SettingItemInteger profileKoeficient)
                    this.ProfileKoeficient = (int)profileKoeficient.Value;

                if (value.GetItemByName(MoreChartsResources.InitialBalanceKoeficient) is SettingItemInteger initialBalanceKoeficient)
                    this.InitialBalanceKoeficient = (int)initialBalanceKoeficient.Value;

                // Periods were emitted as ints, so they are cast straight to BasePeriod with no
                // selector unwrapping.
                if (value.GetItemByName(MoreChartsResources.BuildFromPeriod) is SettingItemInteger buildFromPeriod)
                    this.BuildFromPeriod = (BasePeriod)buildFromPeriod.Value;

                if (value.GetItemByName(MoreChartsResources.ProfilePeriod) is SettingItemInteger profilePeriod)
                    this.ProfilePeriod = (BasePeriod)profilePeriod.Value;

                // The selected item's value is unboxed as int and then converted to BasePeriod.
                if (value.GetItemByName(MoreChartsResources.InitialBalancePeriod) is SettingItemSelectorLocalized initialPeriod)
                    this.InitialBalancePeriod = (BasePeriod)(int)((SelectItem)initialPeriod.Value).Value;

                if (value.GetItemByName(MoreChartsResources.InitialBalanceStyle) is SettingItemSelectorLocalized initialStyle)
                    this.InitialBalanceStyle = (TPOChartInitialBalanceStyle)(int)((SelectItem)initialStyle.Value).Value;

                // The property is replaced only when the item's value really is a DateTimeRange.
                // Any other value, including null, leaves HistoryRange as it was.
                if (value.GetItemByName(MoreChartsResources.HistoryRange) is SettingItemRangeSelector historyRange)
                {
                    if (historyRange.Value is DateTimeRange dtr)
                    {
                        this.HistoryRange = dtr;
                    }
                }

                var useCustomStep = value.GetItemByName(MoreChartsResources.UseCustomStep);
                if (useCustomStep != null)
                    this.UseCustomStep = (bool)useCustomStep.Value;

                if (value.GetItemByName(MoreChartsResources.CustomStep) is SettingItemInteger customStep)
                    this.CustomStep = (int)customStep.Value;

                if (value.GetItemByName(MoreChartsResources.SingleProfileColor) is SettingItemColor c10)
                    this.SingleProfileColor.Color = (Color)c10.Value;

                if (value.GetItemByName(MoreChartsResources.VolumeColor) is SettingItemColor c12)
                    this.VolumeColor.Color = (Color)c12.Value;

                // Both halves of the pair are copied into the existing up and down ColorResource
                // objects.
                if (value.GetItemByName(MoreChartsResources.DeltaColors) is SettingItemPairColor c13)
                {
                    this.DeltaUpColor.Color = ((PairColor)c13.Value).Color1;
                    this.DeltaDownColor.Color = ((PairColor)c13.Value).Color2;
                }

                if (value.GetItemByName(MoreChartsResources.DeltaNoneColor) is SettingItemColor c15)
                    this.DeltaNoneColor.Color = (Color)c15.Value;

                if (value.GetItemByName(MoreChartsResources.InitialBalanceColor) is SettingItemColor c16)
                    this.InitialBalanceColor.Color = (Color)c16.Value;

                if (value.GetItemByName(MoreChartsResources.BarColors) is SettingItemPairColor c17)
                {
                    this.BarUpColor.Color = ((PairColor)c17.Value).Color1;
                    this.BarDownColor.Color = ((PairColor)c17.Value).Color2;
                }

                if (value.GetItemByName(MoreChartsResources.BarNoneColor) is SettingItemColor c18)
                    this.BarNoneColor.Color = (Color)c18.Value;

                if (value.GetItemByName(MoreChartsResources.POC) is SettingItemColor c19)
                    this.POCColor.Color = (Color)c19.Value;

                if (value.GetItemByName(MoreChartsResources.MidPointColor) is SettingItemColor c20)
                    this.MidPointColor.Color = (Color)c20.Value;

                // Hands the whole list to the nested histogram settings, which pick out their own
                // items. This runs last, after every property of this class has been applied.
                this.VAHistogramSettings.Settings = value;
            }
        }
        /// <summary>
        /// Raised with RequireRedraw or RequireRecalculate by the property setters above.
        /// Subscribers decide what work each change type needs.
        /// </summary>
        public event Action<TPOChartSettingsChangesType> OnSettingChanged;
        /// <summary>
        /// Lets code outside this class raise the event, since C# permits invoking an event only
        /// inside its declaring type. It does nothing when there are no subscribers.
        /// </summary>
        public void CallOnSettingChanged(TPOChartSettingsChangesType changesType) => OnSettingChanged?.Invoke(changesType);

        /// <summary>
        /// Returns a new list on each call, with BasePeriod values as the item values. The current
        /// InitialBalancePeriod must be one of these five for the selector to show it.
        /// </summary>
        private List<SelectItem> GetInitialBalancePeriods()
        {
            return new List<SelectItem> {
                new SelectItem(MoreChartsResources.Min1Charts,BasePeriod.Minute),
                new SelectItem(MoreChartsResources.Hour4Charts,BasePeriod.Hour),
                new SelectItem(MoreChartsResources.Day,BasePeriod.Day),
                new SelectItem(MoreChartsResources.Week,BasePeriod.Week),
                new SelectItem(MoreChartsResources.Month,BasePeriod.Month),
            };
        }


        /// <summary>
        /// Two choices, with values taken from the enum as ints, so the (int) lookup in Settings
        /// and the cast back in the setter agree.
        /// </summary>
        private List<SelectItem> GetInitialBalanceStyles()
        {
            return new List<SelectItem> {
                new SelectItem(MoreChartsResources.AllWindowsInChart,(int)TPOChartInitialBalanceStyle.Area),
                new SelectItem(MoreChartsResources.Only1stSessionInChart,(int)TPOChartInitialBalanceStyle.Bar),
            };
        }

        private bool fixedRatio = false;
        public bool FixedRatio
        {
            get => fixedRatio;
            set => fixedRatio = value;
        }

        /// <summary>
        /// ColorResource holders from here on start empty and get their colors from OnThemeChanged.
        /// Settings writes change their Color in place.
        /// </summary>
        private ColorResource letterBorderColor = new ColorResource();

        public ColorResource LetterBorderColor { get => letterBorderColor; set => letterBorderColor = value; }

        private ColorResource letterTextBrush = new ColorResource();

        public ColorResource LetterTextBrush { get => letterTextBrush; set => letterTextBrush = value; }

        private ColorResource barUpColor = new ColorResource();

        public ColorResource BarUpColor { get => barUpColor; set => barUpColor = value; }

        private ColorResource barDownColor = new ColorResource();

        public ColorResource BarDownColor { get => barDownColor; set => barDownColor = value; }

        private ColorResource barNoneColor = new ColorResource();

        public ColorResource BarNoneColor { get => barNoneColor; set => barNoneColor = value; }

        /// <summary>
        /// Not exposed in Settings. Only OnThemeChanged ever sets it.
        /// </summary>
        private ColorResource volumeNotLoadedColor = new ColorResource();

        public ColorResource VolumeNotLoadedColor { get => volumeNotLoadedColor; set => volumeNotLoadedColor = value; }

        private ColorResource volumeColor = new ColorResource();

        public ColorResource VolumeColor { get => volumeColor; set => volumeColor = value; }

        private ColorResource deltaUpColor = new ColorResource();

        public ColorResource DeltaUpColor { get => deltaUpColor; set => deltaUpColor = value; }

        private ColorResource deltaDownColor = new ColorResource();

        public ColorResource DeltaDownColor { get => deltaDownColor; set => deltaDownColor = value; }

        private ColorResource deltaNoneColor = new ColorResource();

        public ColorResource DeltaNoneColor { get => deltaNoneColor; set => deltaNoneColor = value; }

        private ColorResource singleProfileColor = new ColorResource();

        public ColorResource SingleProfileColor { get => singleProfileColor; set => singleProfileColor = value; }

        private ColorResource midPointColor = new ColorResource();

        public ColorResource MidPointColor { get => midPointColor; set => midPointColor = value; }

        private ColorResource initialBalanceColor = new ColorResource();

        public ColorResource InitialBalanceColor { get => initialBalanceColor; set => initialBalanceColor = value; }

        private ColorResource singlesColor = new ColorResource();

        public ColorResource SinglesColor { get => singlesColor; set => singlesColor = value; }

        private LineStyle singlesLineStyle = LineStyle.Dash;

        public LineStyle SinglesLineStyle { get => singlesLineStyle; set => singlesLineStyle = value; }

        private int singlesLineWidth = 1;

        public int SinglesLineWidth { get => singlesLineWidth; set => singlesLineWidth = value; }

        private ColorResource vAHVALColor = new ColorResource();

        public ColorResource VAHVALColor { get => vAHVALColor; set => vAHVALColor = value; }

        private LineStyle vAHVALLineStyle = LineStyle.Dash;

        public LineStyle VAHVALLineStyle { get => vAHVALLineStyle; set => vAHVALLineStyle = value; }

        private int vAHVALLineWidth = 1;

        public int VAHVALLineWidth { get => vAHVALLineWidth; set => vAHVALLineWidth = value; }

        private ColorResource pOCColor = new ColorResource();

        public ColorResource POCColor { get => pOCColor; set => pOCColor = value; }

        private LineStyle pOCLineStyle = LineStyle.Dash;

        public LineStyle POCLineStyle { get => pOCLineStyle; set => pOCLineStyle = value; }

        private int pOCLineWidth = 1;

        public int POCLineWidth { get => pOCLineWidth; set => pOCLineWidth = value; }

        private ColorResource letterHoveredBackgroundColor = new ColorResource();

        public ColorResource LetterHoveredBackgroundColor { get => letterHoveredBackgroundColor; set => letterHoveredBackgroundColor = value; }

        private ColorResource invalidProfileColor_ = new ColorResource();

        public ColorResource InvalidProfileColor { get => invalidProfileColor_; set => invalidProfileColor_ = value; }

        private ColorResource invalidProfileTextColor = new ColorResource();

        public ColorResource InvalidProfileTextColor { get => invalidProfileTextColor; set => invalidProfileTextColor = value; }

        /// <summary>
        /// Three bold fonts of 7, 9 and 12 pixels are created once per instance. They are not
        /// exposed in Settings and are not re-themed.
        /// </summary>
        private Font font1 = new Font(MoreChartsResources.FontName, 7, FontStyle.Bold, GraphicsUnit.Pixel);

        public Font Font1 { get => font1; set => font1 = value; }

        private Font font2 = new Font(MoreChartsResources.FontName, 9, FontStyle.Bold, GraphicsUnit.Pixel);

        public Font Font2 { get => font2; set => font2 = value; }
        private Font font3 = new Font(MoreChartsResources.FontName, 12, FontStyle.Bold, GraphicsUnit.Pixel);

        public Font Font3 { get => font3; set => font3 = value; }

        /// <summary>
        /// Field initializers run before this body, so VAHistogramSettings and every ColorResource
        /// already exist when OnThemeChanged fills in the colors.
        /// </summary>
        public TPOChartSettings()
        {
            HistoryRange = new DateTimeRange(new Period(BasePeriod.Day, 10));
            OnThemeChanged();
        }

        /// <summary>
        /// Overwrites every theme-bound color, including ones the user set through Settings, so a
        /// theme switch replaces custom colors with the new theme's colors. The nested histogram
        /// settings are re-themed first.
        /// </summary>
        public void OnThemeChanged()
        {
            VAHistogramSettings?.OnThemeChanged();
            LetterBorderColor.Color = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
            LetterTextBrush.Color = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
            LetterHoveredBackgroundColor.Color = ThemeManager.Instance.CurrentTheme.AccentHoverColor;

            SingleProfileColor.Color = ThemeManager.Instance.CurrentTheme.AccentHoverColor;

            BarUpColor.Color = ThemeManager.Instance.CurrentTheme.BuyColor;
            BarDownColor.Color = ThemeManager.Instance.CurrentTheme.SellColor;
            BarNoneColor.Color = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;

            POCColor.Color = ThemeManager.Instance.CurrentTheme.ActiveTextColor;
            MidPointColor.Color = ThemeManager.Instance.CurrentTheme.Link1Color;
            InitialBalanceColor.Color = ThemeManager.Instance.CurrentTheme.Link5Color;
            SinglesColor.Color = ThemeManager.Instance.CurrentTheme.ActiveTextColor;
            VolumeNotLoadedColor.Color = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
            VolumeColor.Color = ThemeManager.Instance.CurrentTheme.AccentColor;
            DeltaUpColor.Color = ThemeManager.Instance.CurrentTheme.SuccessColor;
            DeltaDownColor.Color = ThemeManager.Instance.CurrentTheme.DangerColor;
            DeltaNoneColor.Color = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
            // Alpha 50 out of 255 makes the invalid-profile fill a mostly transparent version of
            // the theme's danger color.
            InvalidProfileColor.Color = Color.FromArgb(50, ThemeManager.Instance.CurrentTheme.DangerColor);
            InvalidProfileTextColor.Color = ThemeManager.Instance.CurrentTheme.SecondaryTextColor;
            // Both marker colors are fixed to white and do not follow the theme palette.
            OpenCloseMarkerColor.Color = Color.White;
            EachBarMarkerColor.Color = Color.White;
            VAHVALColor.Color = ThemeManager.Instance.CurrentTheme.AccentColor;
        }
    }
}
