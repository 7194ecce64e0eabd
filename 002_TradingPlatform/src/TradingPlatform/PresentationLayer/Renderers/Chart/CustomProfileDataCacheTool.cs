/*
 * Lets a chart drawing mark a time range with two anchor points and request a volume profile for
 * that range from the platform's volume analysis service. The Settings getter builds the editable
 * items from the tool's own fields and from the histogram settings, and places them in separator
 * groups. The setter reads the values back, and a change to filtered volume, step or delta type
 * fires OnSettingsChanged. StartRecalculate stops any running task before it starts a new one, so
 * at most one CurrentCalculationTask is held, and the state properties read that task's progress.
 * Dispose stops the task before the base cleanup runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;
using System.Linq;
using TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class CustomProfileDataCacheTool : FillableDataCacheTool
    {
        public override DrawingType Type => DrawingType.CustomProfile;
        /// <summary>
        /// The Settings setter invokes this once for each of FilteredVolume, CustomStep and
        /// DeltaCalculationType found in the incoming list, so one assignment can fire it up to
        /// three times. ShowTotal, WidthPercent and histogram items never fire it.
        /// </summary>
        public Action OnSettingsChanged { get; set; }
        public VolumeProfileHistogramSettings HistogramSettings { get; private set; }
        /// <summary>
        /// StartRecalculate sets this and StopCalculation disposes it and sets it back to null. It
        /// is null before the first request and after a stop.
        /// </summary>
        public IVolumeAnalysisCalculationTask CurrentCalculationTask { get; private set; }

        /// <summary>
        /// Sent as the request's FilteredVolume. It starts at 0, and the editor keeps it at or
        /// above 0.
        /// </summary>
        public double FilteredVolume { get; private set; }
        /// <summary>
        /// The constructor sets this to 1, and the editor's minimum is also 1. It is copied into
        /// each calculation request.
        /// </summary>
        public int CustomStep { get; set; }

        public bool ShowTotal { get; set; }

        /// <summary>
        /// The editor limits this to 0–100, and the constructor sets 100. It is only changed
        /// through the Settings setter.
        /// </summary>
        public int WidthPercent { get; private set; }
        /// <summary>
        /// The Default value is turned into a concrete delta calculation type for the symbol only
        /// when a request is built.
        /// </summary>
        public DeltaCalculationTypeWithDefault DeltaCalculationType { get; private set; } = DeltaCalculationTypeWithDefault.Default;
        /// <summary>
        /// Decides which localized histogram items the Settings getter asks HistogramSettings for.
        /// </summary>
        public SymbolVolumeType SymbolVolumeType { get; set; }

        #region Points configuration 

        /// <summary>
        /// Max points count
        /// </summary>
        public override int MaxPointsCount => 2;

        /// <summary>
        /// Min points count
        /// </summary>
        public override int MinPointsCount => 2;

        /// <summary>
        /// The two corners opposite the anchors, which the view derives
        /// </summary>
        public override int AdditionalPointsCount => 2;
        #endregion

        public CustomProfileDataCacheTool() : base()
        {
            // InitBlock later forces IsBackground to true and sets this back to false.
            AllowIsBackgroundProperty = true;
            CustomStep = 1;
            HistogramSettings = new VolumeProfileHistogramSettings
            {
                ShowSideLine = false,
                LabelOffset = 2.5f,
                ValueAreaView = VolumeProfileValueAreaView.FullView,
            };
            WidthPercent = 100;
            ShowTotal = true;
            // The accent colour is read once, here. Later theme changes reach the histogram
            // through ThemeChanged.
            Color = ThemeManager.Instance.CurrentTheme.AccentColor;
            Style = LineStyle.Dash;
            // The fill uses the same hue as the line, with ColorAlpha as its transparency.
            FillColor = Color.FromArgb(ColorAlpha, Color);
            RayType = DrawingRayType.NoRay;
            // Four points are set up: the user places the two anchors of Min and MaxPointsCount to
            // mark the range, and the other two corners are additional points the view derives.
            InitPoints(4);
        }

        public override IList<SettingItem> Settings
        {
            get
            {
                // The base list is extended in place, and that same list is returned.
                IList<SettingItem> settings = base.Settings;
                var settingsDictionary = new SettingsHolder(settings);
                // step1 (sort 5) groups the data items, and step2 (sort 50) groups the relabelled
                // Version and border items found below.
                var step1 = new SettingItemSeparatorGroup(string.Empty, 5);
                var step2 = new SettingItemSeparatorGroup(string.Empty, 50);
                // Without a symbol the volume increment stays at 1. With a symbol it follows the
                // lot step or the notional step, depending on how the chart shows quantity.
                double step = 1;
                if (Symbol is not null)
                {
                    step = Chart.DisplayQuantityInLots ? Symbol.LotStep : Symbol.NotionalValueStep;
                }

                // The decimal places follow the precision of the increment, so a step of 0.01 lets
                // the editor show that fraction.
                settings.Add(new SettingItemDouble("FilteredVolume", FilteredVolume, 0)
                {
                    Text = loc._("Filtered volume"),
                    Increment = step,
                    DecimalPlaces = CoreMath.GetValuePrecision((decimal)step),
                    Minimum = 0,
                    ApplyingType = SettingItemApplyingType.Data,
                    SeparatorGroup = step1,
                });

                settings.Add(new SettingItemInteger("CustomStep", CustomStep, 0)
                {
                    Text = loc._("Step"),
                    Increment = 1,
                    Minimum = 1,
                    ApplyingType = SettingItemApplyingType.Data,
                    SeparatorGroup = step1
                });

                List<SelectItem> deltaCalculationTypeList = VolumeAnalysisUtils.GetAvailableDeltaCalculationItems(Symbol);
                // The selector carries the enum as an int. The setter casts the SelectItem's Value
                // back to DeltaCalculationTypeWithDefault.
                settings.Add(new SettingItemSelectorLocalized("DeltaCalculationType", new SelectItem(string.Empty, (int)DeltaCalculationType), deltaCalculationTypeList, 0)
                {
                    Text = loc._("Delta calculation type"),
                    ApplyingType = SettingItemApplyingType.Data,
                    SeparatorGroup = step1,
                });

                settings.Add(new SettingItemBoolean("ShowTotal", ShowTotal, 10)
                {
                    Text = loc._("Show total"),
                    SeparatorGroup = new SettingItemSeparatorGroup(string.Empty, 30),
                });

                // Each block below looks up one histogram item by name and, when it has the
                // expected setting type, moves it into the "Histogram" group with a sort index. A
                // missing item or one of another type fails the pattern match and is left as it
                // is.
                IList<SettingItem> histogramSettings = HistogramSettings.GetLocalizedSettings(SymbolVolumeType);
                SettingItemSeparatorGroup histogram = new("Histogram", 10);

                if (histogramSettings.GetItemByName(VolumeProfileHistogramSettings.ValueAreaRowsColorName) is SettingItemPairColor valueAreaRowsColor)
                {
                    valueAreaRowsColor.SortIndex = 20;
                    valueAreaRowsColor.SeparatorGroup = histogram;
                }

                if (histogramSettings.GetItemByName(VolumeProfileHistogramSettings.HistogramBorderColorName) is SettingItemColor histogramBorderColor)
                {
                    histogramBorderColor.SortIndex = 10;
                    histogramBorderColor.SeparatorGroup = histogram;
                }

                if (histogramSettings.GetItemByName(VolumeProfileHistogramSettings.HistogramLinesColorName) is SettingItemColor histogramColor)
                {
                    histogramColor.SortIndex = 10;
                    histogramColor.SeparatorGroup = histogram;
                }

                if (histogramSettings.GetItemByName(VolumeProfileHistogramSettings.HistogramAlternativeLinesColorName) is SettingItemPairColor histogramAlternativeColor)
                {
                    histogramAlternativeColor.SortIndex = 10;
                    histogramAlternativeColor.SeparatorGroup = histogram;
                }

                // This option is only hidden with its label and is not moved into the Histogram
                // group.
                if (histogramSettings.GetItemByName(VolumeProfileHistogramSettings.ValueAreaRowsHidingOptionName) is SettingItemBoolean valueAreaRowsHidingOption)
                {
                    valueAreaRowsHidingOption.VisibilityMode = VisibilityMode.HiddenWithLabel;
                }

                if (histogramSettings.GetItemByName(VolumeProfileHistogramSettings.LinesFillOpacityName) is SettingItem histogramLinesFillOpacity)
                {
                    histogramLinesFillOpacity.SortIndex = 10;
                    histogramLinesFillOpacity.SeparatorGroup = histogram;
                }

                if (histogramSettings.GetItemByName(VolumeProfileHistogramSettings.LinesLocationName) is SettingItem histogramLinesLocation)
                {
                    histogramLinesLocation.SortIndex = 20;
                    histogramLinesLocation.SeparatorGroup = histogram;
                }

                if (histogramSettings.GetItemByName(VolumeProfileHistogramSettings.LinesWidthName) is SettingItem histogramLinesWidth)
                {
                    histogramLinesWidth.SortIndex = 20;
                    histogramLinesWidth.SeparatorGroup = histogram;
                }

                if (histogramSettings.GetItemByName(VolumeProfileHistogramSettings.LinesLabelName) is SettingItem histogramLinesLabel)
                {
                    histogramLinesLabel.SortIndex = 20;
                    histogramLinesLabel.SeparatorGroup = histogram;
                }

                if (histogramSettings.GetItemByName(VolumeProfileHistogramSettings.SettingNames.VALUE_AREA_PERC) is SettingItem valueAreaPercent)
                {
                    valueAreaPercent.SeparatorGroup = histogram;
                }

                if (histogramSettings.GetItemByName(VolumeProfileHistogramSettings.SettingNames.VALUE_AREA_VIEW) is SettingItem valueAreaView)
                {
                    valueAreaView.SeparatorGroup = histogram;
                }

                // Added before the histogram items but placed in the same group, so it appears
                // among them.
                settings.Add(new SettingItemInteger("WidthPercent", WidthPercent, 10)
                {
                    Text = loc._("Width, %"),
                    Maximum = 100,
                    Minimum = 0,
                    Increment = 1,
                    SeparatorGroup = histogram,
                });

                // Appending the histogram items makes them part of the returned list, so the
                // setter later gets them back and passes them to HistogramSettings.
                settings.AddRange(histogramSettings);

                if (settingsDictionary.TryGetValue("Version", out SettingItem version))
                {
                    version.Text = loc._("Version");
                    version.SeparatorGroup = step2;
                }

                if (settingsDictionary.TryGetValue("HistogramBorderColor", out SettingItem tbsHistogramBorderColor))
                {
                    if (tbsHistogramBorderColor is SettingItemColor item)
                    {
                        item.ColorText = loc._("Color");
                    }

                    tbsHistogramBorderColor.Text = loc._("Border");
                    tbsHistogramBorderColor.SeparatorGroup = step2;
                }

                return settings;
            }
            set
            {
                // The base applies its own items first. The tool's own fields are then read from
                // the same list.
                base.Settings = value;

                Dictionary<string, SettingItem> settingsDictionary = new SettingsHolder(value);

                if (settingsDictionary.TryGetValue("FilteredVolume", out SettingItem filteredVolume))
                {
                    // The unboxing casts need the stored values to be a boxed double, int and
                    // bool. A value boxed as any other type throws InvalidCastException.
                    FilteredVolume = (double)filteredVolume.Value;
                    OnSettingsChanged?.Invoke();
                }

                if (settingsDictionary.TryGetValue("CustomStep", out SettingItem customStep))
                {
                    CustomStep = (int)customStep.Value;
                    OnSettingsChanged?.Invoke();
                }

                if (settingsDictionary.TryGetValue("DeltaCalculationType", out SettingItem deltaCalculationTypeElement))
                {
                    // The item's Value is a SelectItem whose own Value holds the enum as an int,
                    // as built by the getter.
                    DeltaCalculationType = (DeltaCalculationTypeWithDefault)((SelectItem)deltaCalculationTypeElement.Value).Value;
                    OnSettingsChanged?.Invoke();
                }

                if (settingsDictionary.TryGetValue("ShowTotal", out SettingItem showTotal))
                {
                    ShowTotal = (bool)showTotal.Value;
                }

                if (settingsDictionary.TryGetValue("WidthPercent", out SettingItem widthPercent))
                {
                    WidthPercent = (int)widthPercent.Value;
                }

                // The whole list is passed on, and HistogramSettings takes the items it knows by
                // name.
                HistogramSettings.Settings = value;
            }
        }

        /// <summary>
        /// The request copies CustomStep, FilteredVolume and the delta type at call time. Settings
        /// changed after this call only reach a new calculation started by another call.
        /// </summary>
        internal void StartRecalculate(Symbol symbol, DateTime from, DateTime to, bool forceReload, double customTickSize = double.NaN, ISessionsContainer sessionContainer = null)
        {
            // Any previous task is aborted and disposed first, so its results can't replace those
            // of the new request.
            StopCalculation();

            // CalculatePriceLevels is set because IsTaskResultEmpty reads Result.PriceLevels from
            // this task.
            CurrentCalculationTask = Core.Instance.VolumeAnalysis.CalculateProfile(new VolumeAnalysisCalculationRequest()
            {
                Symbol = symbol,
                From = from,
                To = to,
                CustomStep = CustomStep,                            
                FilteredVolume = FilteredVolume,
                DeltaCalculationType = VolumeAnalysisUtils.ConvertToDeltaCalculationType(DeltaCalculationType, symbol),
                CustomTickSize = customTickSize,
                ForceReload = forceReload,
                SessionsContainer = sessionContainer,
                CalculatePriceLevels = true,
            });
        }

        /// <summary>
        /// Calling this with no task does nothing, so it can run before every start and again in
        /// Dispose.
        /// </summary>
        internal void StopCalculation()
        {
            if (CurrentCalculationTask is not null)
            {
                // don't wait for calc results
                CurrentCalculationTask.Progress.AbortLoading();
                // Loading is aborted before the task is disposed, so nothing waits for a
                // calculation that is being thrown away.
                CurrentCalculationTask.Dispose();
                
                // Clearing the task makes every state property report false until a new
                // calculation starts.
                CurrentCalculationTask = null;
            }
        }

        #region FillableDataCacheTool members

        /// <summary>
        /// Current calculation task is calculation state
        /// </summary>
        public bool IsTaskLoading => CurrentCalculationTask is not null &&
                                     CurrentCalculationTask.Progress.State == VolumeAnalysisCalculationState.Preparing;

        /// <summary>
        /// Current calculation task is done state
        /// </summary>
        public bool TaskWasLoaded => CurrentCalculationTask is not null &&
                                     CurrentCalculationTask.Progress.State == VolumeAnalysisCalculationState.Done;

        /// <summary>
        /// Current calculation task is waiting state
        /// </summary>
        public bool IsTaskWaiting => CurrentCalculationTask is not null &&
                                     CurrentCalculationTask.Progress.State == VolumeAnalysisCalculationState.None;

        /// <summary>
        /// False when no task exists. It is true only when a task exists and its result has zero
        /// price levels.
        /// </summary>
        public bool IsTaskResultEmpty => CurrentCalculationTask is not null &&
                                        CurrentCalculationTask.Result.PriceLevels.Count == 0;

        #endregion

        #region Overridden methods

        /// <summary>
        /// Overrides the constructor's choice: the block is always drawn as background, and that
        /// property can't be toggled.
        /// </summary>
        protected override void InitBlock()
        {
            base.InitBlock();
            IsBackground = true;
            AllowIsBackgroundProperty = false;
        }

        public override void ThemeChanged(bool applyToTable)
        {
            base.ThemeChanged(applyToTable);
            // The null-conditional covers a call made before HistogramSettings is assigned in the
            // constructor.
            HistogramSettings?.OnThemeChanged();
        }

        public override void Dispose()
        {
            // The running task is stopped first, so no calculation is left loading after the base
            // cleanup.
            StopCalculation();
            base.Dispose();
        }

        #endregion
    }
}
