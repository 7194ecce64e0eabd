/*
 * Turns the chart's state into a flat list of setting items, and applies such a list back to the
 * chart. The getter reads colours, margins, mouse-wheel actions, the price-series data type and
 * the auto-scale options from this chart. It nests the advanced and scale items in a "Renderers"
 * group, then appends each renderer's own items, the windows, overlays, indicators, drawings,
 * model and plate-alignment items. The setter reads values by key, then hands the whole list to
 * every renderer. It then rebuilds overlays, indicators, windows and drawings, refreshes, lays out
 * the windows and raises settingsChanged. Keys written by the getter are the keys the setter looks
 * for, so both sides must change together.
 */
using System.Collections.Generic;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.MVC.View;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General.Price_scale;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Represents chart form
    /// </summary>
    public partial class Chart : ChartBase, ICustomizable, IScrollableChart, ICrosshairable, IMvcView<ModelDataType>, IChart
    {
        /// <summary>
        /// Gets and sets chart settings.
        /// </summary>
        public IList<SettingItem> Settings
        {
            // Builds a new list on every read, so callers may change the result without touching
            // the chart; it only snapshots current values.
            get
            {
                // Each wheel item stores the enum name as its key and the enum's int as its Value.
                // GetItemByValue later matches on that int, so the current action picks its entry
                // here; for example, Zoom selects the second item.
                var mouseWheelActionList = new List<SelectItem>();
                mouseWheelActionList.Add(new SelectItem(ChartMouseWheelAction.Scroll.ToString(), (int)ChartMouseWheelAction.Scroll) { Text = loc._(ChartMouseWheelAction.Scroll.GetDescription()) });
                mouseWheelActionList.Add(new SelectItem(ChartMouseWheelAction.Zoom.ToString(), (int)ChartMouseWheelAction.Zoom) { Text = loc._(ChartMouseWheelAction.Zoom.GetDescription()) });
                mouseWheelActionList.Add(new SelectItem(ChartMouseWheelAction.ZoomToCursor.ToString(), (int)ChartMouseWheelAction.ZoomToCursor) { Text = loc._(ChartMouseWheelAction.ZoomToCursor.GetDescription()) });
                mouseWheelActionList.Add(new SelectItem(ChartMouseWheelAction.PriceZoom.ToString(), (int)ChartMouseWheelAction.PriceZoom) { Text = loc._(ChartMouseWheelAction.PriceZoom.GetDescription()) });

                // Drawing availability has two choices, Current and All, matched back by the
                // enum's int value.
                var defaultDrawingAvailabilityMoudeList = new List<SelectItem>();
                defaultDrawingAvailabilityMoudeList.Add(new SelectItem(DrawingAvailability.Current.ToString(), (int)DrawingAvailability.Current) { Text = loc._("Current") });
                defaultDrawingAvailabilityMoudeList.Add(new SelectItem(DrawingAvailability.All.ToString(), (int)DrawingAvailability.All) { Text = loc._("All") });

                // Items that share this separator group are shown together under "General"; the
                // number passed is the group's order.
                SettingItemSeparatorGroup separatorGroup00 = new SettingItemSeparatorGroup(loc._("General"), 0);

                // This list is shared by the measurement selector and by the right-margin relation
                // below. Both must see the same items for the relation to match the selected one.
                var marginRightMeasurementList = new List<SelectItem>
                {
                    new SelectItem(loc._("Pixels"), (int)ChartMarginMeasurement.Bars),
                    new SelectItem(loc._("Percent"), (int)ChartMarginMeasurement.Percentage)
                };

                // ChartID is hidden from the settings UI but still saved, so the setter can
                // restore the id. The two margin editors are bounded to 0..25 pixels in steps of
                // 1.
                var generalSettings = new List<SettingItem>
                {
                    new SettingItemInteger(Str.ChartID, ChartID, 0) { VisibilityMode = VisibilityMode.HiddenInSettingsUI, SortIndex = 0 },
                    new SettingItemColor(Str.TopColor, TopColor, 0) { Text = loc._(Str.TopColor), SeparatorGroup = separatorGroup00, SortIndex = 10 },
                    new SettingItemColor(Str.BottomColor, BottomColor, 0) { Text = loc._(Str.BottomColor), SeparatorGroup = separatorGroup00, SortIndex = 20 },
                    new SettingItemInteger(Str.MainWindowTopMargin, MainWindow.MarginTop, 0) { Text = loc._(Str.MainWindowTop), SeparatorGroup = separatorGroup00, SortIndex = 21,
                        Minimum = 0,
                        Maximum = 25,
                        Increment = 1,
                        Dimension = Str.Pixels
                    },
                    new SettingItemInteger(Str.MainWindowBottomMargin, MainWindow.MarginBottom, 0) { Text = loc._(Str.MainWindowBottom), SeparatorGroup = separatorGroup00, SortIndex = 22,
                        Minimum = 0,
                        Maximum = 25,
                        Increment = 1,
                        Dimension = Str.Pixels
                    },
                    new SettingItemSelectorLocalized(Str.ChartRightMarginMeasurement, (int)MarginRightMeasurement, marginRightMeasurementList, 0) { Text = loc._(Str.MarginMeasurement), SeparatorGroup = separatorGroup00, SortIndex = 22 },
                    new SettingItemInteger(Str.ChartRightMargin, MarginRight, 0) { Text = loc._(Str.RightMargin), SeparatorGroup = separatorGroup00, SortIndex = 23, Relation = new MarginMeasurementRelation(Str.ChartRightMarginMeasurement, marginRightMeasurementList) },
                    new SettingItemSelectorLocalized("ChartMouseWheelActionBasic", mouseWheelActionList.GetItemByValue((int)Utils.ChartMouseWheelAction), mouseWheelActionList, 0) { Text = loc._(Str.MouseWheelAction), SortIndex = 24 },
                    new SettingItemSelectorLocalized("ChartMouseWheelActionIfCTRL", mouseWheelActionList.GetItemByValue((int)Utils.ChartMouseWheelActionCTRL), mouseWheelActionList, 0) { Text = loc._("MouseWheelActionIfCTRL"), SortIndex = 25 },
                    new SettingItemSelectorLocalized("ChartMouseWheelActionIfSHIFT", mouseWheelActionList.GetItemByValue((int)Utils.ChartMouseWheelActionShift), mouseWheelActionList, 0) { Text = loc._("MouseWheelActionIfSHIFT"), SortIndex = 26 },
                    new SettingItemSelectorLocalized("DefaultDrawingAvailability", defaultDrawingAvailabilityMoudeList.GetItemByValue((int)DefaultDrawingAvailability), defaultDrawingAvailabilityMoudeList, 0) { Text = loc._("Drawings visibility by default"), SortIndex = 27 },
                    new SettingItemDouble(Str.MarketWatchNumberRecordsDisplayedMemory, MainWindow.XScale, 0) { VisibilityMode = VisibilityMode.HiddenInSettingsUI }
                };

                // Holds the advanced and scale items; they are saved as the single "Renderers"
                // group, so the setter must open that group to read them.
                var renderersSettings = new List<SettingItem>();

                // Advanced items sort at 10 and scale items at 20, so the Advanced group comes
                // before the Scale group.
                SettingItemSeparatorGroup separatorGroup01 = new SettingItemSeparatorGroup(loc._(Str.Advanced), 10);

                // Each item has a key, a localized text and the ChartCashItemSeriesDataType as its
                // int Value; the setter casts that int back to the enum.
                var cashItemSeriesValuesTypeList = new List<SelectItem>
                {
                    new SelectItem(Str.Original, (int) ChartCashItemSeriesDataType.Absolute ){ Text = loc._(Str.Original) },
                    new SelectItem(Str.Log, (int) ChartCashItemSeriesDataType.Log){ Text = loc._(Str.Log) },
                    new SelectItem(Str.Percentage, (int) ChartCashItemSeriesDataType.Relative){ Text = loc._(Str.Percentage) }
                };

                // Starts on the entry whose Value equals the current
                // cashItemSeriesSettings.DataType.
                renderersSettings.Add(new SettingItemSelectorLocalized(Str.ChartCashItemSeriesDataType, cashItemSeriesValuesTypeList.GetItemByValue((int)cashItemSeriesSettings.DataType), cashItemSeriesValuesTypeList, 10) 
                { 
                    Text = loc._(Str.Advanced), 
                    SeparatorGroup = separatorGroup01 
                });

                // A relation keyed on the data-type selector that lists the Relative and Log
                // items; the basis selector below is tied to it.
                var DisplayModeBasisVisibilityRelation = new SettingItemRelationEnability
                (
                    Str.ChartCashItemSeriesDataType,
                        cashItemSeriesValuesTypeList.First(x =>
                            (int)x.Value == (int)ChartCashItemSeriesDataType.Relative
                        ),
                        cashItemSeriesValuesTypeList.First(x =>
                            (int)x.Value == (int)ChartCashItemSeriesDataType.Log
                        )
                );

                // A relation keyed on the same selector that lists only the Log item; the log-base
                // editor is tied to it.
                var LogBaseVisibilityRelation = new SettingItemRelationEnability
                (
                    Str.ChartCashItemSeriesDataType,
                        cashItemSeriesValuesTypeList.First(x =>
                            (int)x.Value == (int)ChartCashItemSeriesDataType.Log
                        )
                );

                // The three basis choices map BeginOfData, BeginOfScreen and BeginOfDay to their
                // localized labels.
                var cashItemSeriesBasisValuesTypeList = new List<SelectItem>
                {
                    new SelectItem(Str.ByInstrumentCandlestick, (int) ChartCashItemSeriesDataTypeBasisType.BeginOfData ){ Text = loc._(Str.ByInstrumentCandlestick) },
                    new SelectItem(Str.ByFirstVisibleCandlestick, (int) ChartCashItemSeriesDataTypeBasisType.BeginOfScreen){ Text = loc._(Str.ByFirstVisibleCandlestick) },
                    new SelectItem(Str.ByChartWindow, (int) ChartCashItemSeriesDataTypeBasisType.BeginOfDay){ Text = loc._(Str.ByChartWindow) }
                };

                // Sort index 20 places the basis selector after the data-type selector (10) and
                // before the log base (30).
                renderersSettings.Add(new SettingItemSelectorLocalized(Str.ChartCashItemSeriesBasisType, cashItemSeriesBasisValuesTypeList.GetItemByValue((int)cashItemSeriesSettings.BasisType), cashItemSeriesBasisValuesTypeList, 20)
                {
                    Text = loc._(Str.CashItemSeriesBasisType),
                    SeparatorGroup = separatorGroup01,
                    Relation = DisplayModeBasisVisibilityRelation
                });

                // The log base is edited between 1 and 100 in steps of 0.01, shown with two
                // decimals; a base of 10 is shown as 10.00. The setter writes it back to
                // logDataConverter.LogBase unchanged.
                renderersSettings.Add(new SettingItemDouble(Str.ChartLogCashItemSeriesBase, cashItemSeriesSettings.logDataConverter.LogBase, 30)
                {
                    Text = loc._(Str.LogArithmBase),
                    Minimum = 1,
                    Maximum = 100,
                    Increment = 0.01,
                    DecimalPlaces = 2,
                    SeparatorGroup = separatorGroup01,
                    Relation = LogBaseVisibilityRelation
                });

                // Scale items sort at 20 in the group order, after General (0) and Advanced (10).
                SettingItemSeparatorGroup separatorGroup02 = new SettingItemSeparatorGroup(loc._(Str.Scale), 20);

                // Four scale behaviours, each saved as the ChartWindowScaleBehavior int. The
                // setter casts the selected int back to MainWindow.ScaleBehavior.
                var scaleManualAutoSwitcherList = new List<SelectItem>
                {
                    new SelectItem(Str.Auto, (int)ChartWindowScaleBehavior.Auto) { Text = loc._(Str.Auto)},
                    new SelectItem(Str.SemiAutoReset, (int)ChartWindowScaleBehavior.AutoCentered) { Text = loc._(Str.SemiAutoReset)},
                    new SelectItem(Str.SemiAutoScroll, (int)ChartWindowScaleBehavior.KeepInView) { Text = loc._(Str.SemiAutoScroll)},
                    new SelectItem(Str.Manual, (int)ChartWindowScaleBehavior.Manual) { Text = loc._(Str.Manual)}
                };

                // Every auto-scale checkbox below uses this relation, which is keyed on the
                // scale-behaviour selector and lists only the Auto item.
                var ManualVisibilityRelation = new SettingItemRelationEnability
                (
                    Str.ChartWindowScaleBehavior,
                    scaleManualAutoSwitcherList.GetItemByValue((int)ChartWindowScaleBehavior.Auto)
                );

                // The selector can be greyed out by AllowAutoManualScaleSwitcher, but it is still
                // saved and still applied by the setter.
                renderersSettings.Add(new SettingItemSelectorLocalized(Str.ChartWindowScaleBehavior, scaleManualAutoSwitcherList.GetItemByValue((int)MainWindow.ScaleBehavior), scaleManualAutoSwitcherList, 0)
                {
                    Text = loc._(Str.AutoManualScaleSwitcher),
                    Enabled = AllowAutoManualScaleSwitcher,
                    SeparatorGroup = separatorGroup02
                });

                // Builds the command only to read its visibility, state, enabled flag and name; it
                // is not run here.
                var fitIndicatorsCommand = new FitIndicatorsChartCommand(MainWindow.PriceScaleRenderer);

                // When the command is not visible, no indicators auto-scale item is saved, and the
                // setter leaves IndicatorStorageRenderer.UseInAutoScale as it is.
                if (fitIndicatorsCommand.Visible)
                {
                    renderersSettings.Add(new SettingItemBoolean(Str.IndicatorsUseInAutoScale, fitIndicatorsCommand.IsActive, 1)
                    {
                        Enabled = fitIndicatorsCommand.Enabled,
                        SeparatorGroup = separatorGroup02,
                        Relation = ManualVisibilityRelation,
                        Text = loc._(fitIndicatorsCommand.VisualName)
                    });
                }

                // Same pattern as the indicators command: the orders checkbox exists only when the
                // command is visible.
                var fitOrdersCommand = new FitOrdersChartCommand(MainWindow.PriceScaleRenderer);

                if (fitOrdersCommand.Visible)
                {
                    renderersSettings.Add(new SettingItemBoolean(Str.OrdersUseInAutoScale, fitOrdersCommand.IsActive, 2)
                    {
                        Enabled = fitOrdersCommand.Enabled,
                        SeparatorGroup = separatorGroup02,
                        Relation = ManualVisibilityRelation,
                        Text = loc._(fitOrdersCommand.VisualName)
                    });
                }

                // Always added, with its checked state from ToolsRenderer but its enabled state
                // from mainPriceRenderer.UseInAutoScale.
                renderersSettings.Add(new SettingItemBoolean(Str.DrawingsUseInAutoScale, ToolsRenderer.UseInAutoScale, 4)
                {
                    Enabled = mainPriceRenderer.UseInAutoScale,
                    SeparatorGroup = separatorGroup02,
                    Relation = ManualVisibilityRelation,
                    Text = loc._(Str.DrawingsMaximumMinimum)
                });

                // The VWAP auto-scale item exists only when a volume-analysis set exists. The
                // setter checks the same condition before writing it back.
                if (this.VolumeAnalysisRenderersSet != null)
                {
                    renderersSettings.Add(new SettingItemBoolean(Str.VolumeAnalysisUseInAutoScale, this.VolumeAnalysisRenderersSet.VwapUseInAutoScale, 4)
                    {
                        Enabled = mainPriceRenderer.UseInAutoScale,
                        SeparatorGroup = separatorGroup02,
                        Relation = ManualVisibilityRelation,
                        Text = loc._(Str.VolumeAnalysisMaximumMinimum)
                    });
                }

                // Wraps the advanced and scale items under the Str.Renderers key; the setter opens
                // this group by that key and casts its Value to List<SettingItem>.
                generalSettings.Add(new SettingItemGroup(Str.Renderers, renderersSettings, 0));
                
                // Every main-window renderer adds its items to the top level, whatever its
                // StoreSettingsManually flag.
                foreach (var renderer in MainWindow.Renderers)
                {
                    generalSettings.AddRange(renderer.Settings);
                }
                
                // Container renderers that store settings manually are left out here, but the
                // setter still passes the full list to them.
                foreach (var renderer in windowsContainer.Renderers)
                {
                    if (!renderer.StoreSettingsManually)
                    {
                        generalSettings.AddRange(renderer.Settings);
                    }
                }
                
                // Covers every renderer of every window, with the same StoreSettingsManually
                // filter as the container renderers.
                foreach (var window in windowsContainer.Windows)
                {
                    foreach (var renderer in window.GetAllRenderers)
                    {
                        if (!renderer.StoreSettingsManually)
                        {
                            generalSettings.AddRange(renderer.Settings);
                        }
                    }
                }

                // Price scale settings
                generalSettings.Add(new SettingItemGroup(Str.PriceScale, MainWindow.PriceScaleRenderer.Settings, 0));
                // The price-scale settings object adds its own items at the top level, next to the
                // PriceScale group built from the renderer.
                generalSettings.AddRange(priceScaleRendererSettings.Settings);

                // Time scale settings
                generalSettings.AddRange(timeScaleRendererSettings.Settings);

                // The windows, overlays and indicators groups are read back by SetWindows,
                // CreateOverlays and SetAddedIndicators in the setter.
                generalSettings.Add(GetWindows());
                generalSettings.Add(GetOverlays());
                generalSettings.Add(GetIndicatorsSettings());

                // Drawings are saved only when the cache is a CompositeToolsCache. The setter
                // loads them under the same type check, so other cache types neither save nor
                // restore drawings.
                if (Drawings is CompositeToolsCache drawingsCollection)
                {
                    // Only drawings with IsSavingAllowed are saved.
                    generalSettings.Add(drawingsCollection.SaveDrawings(Drawings.GetAll().Where(x => x.IsSavingAllowed)));
                }

                // Like the VWAP item above, this group is added only when a volume-analysis set
                // exists.
                if (this.VolumeAnalysisRenderersSet != null)
                    generalSettings.Add(new SettingItemGroup(Str.VolumeAnalysis, this.VolumeAnalysisRenderersSet.Settings, 0) { VisibilityMode = VisibilityMode.HiddenInSettingsUI });
                // The model's items are appended last but one; the setter assigns the same whole
                // list to Model.Settings.
                generalSettings.AddRange(this.Model.Settings);

                // The selected item is built fresh as "Mode" with the current alignment's int,
                // rather than taken from the option list. The setter only reads its Value, so this
                // is enough to round-trip Vertical or Horizontal.
                generalSettings.Add(new SettingItemSelectorLocalized(Str.PlatesAlignMode, new SelectItem("Mode", (int)this.PlatesAlignmentMode), new List<SelectItem>() { new SelectItem(loc._("Stack"), (int)ChartPlateRendererAlignmentMode.Vertical), new SelectItem(loc._("Normal"), (int)ChartPlateRendererAlignmentMode.Horizontal) }, 50) { Text = loc._(Str.PlatesAlignMode) });
                // The list is flat at the top level except for the Renderers, PriceScale and
                // VolumeAnalysis groups, which the setter opens on their own.
                return generalSettings;
            }

            // The order below matters. Keyed values are applied first, then renderers, overlays,
            // indicators, windows and drawings are rebuilt, then the chart refreshes, then the
            // price and time scales are applied and the windows laid out.
            set
            {
                // Cleared before the model sees the list, so a true value after the steps below
                // means something during this load asked for a reload.
                this.Model.RequestChartReloading = false;
                this.Model.Settings = value;

                // Looks up items by key; a key that is absent simply skips its block and keeps the
                // current value.
                var settings = new SettingsHolder(value);

                // A non-integer item under the ChartID key is ignored rather than cast.
                if (settings.TryGetValue(Str.ChartID, out SettingItem settingItemID))
                {
                    if (settingItemID is SettingItemInteger integerId)
                    {
                        this.ChartID = (int)integerId.Value;
                    }
                }

                // As with ChartID, only a SettingItemColor is used; an item of another type leaves
                // TopColor unchanged.
                if (settings.TryGetValue(Str.TopColor, out var settingItemTopColor))
                {
                    if (settingItemTopColor is SettingItemColor colorTopColor)
                    {
                        this.TopColor = (System.Drawing.Color)colorTopColor.Value;
                    }
                }

                // Unlike the colour blocks, this casts Value directly to int, so the stored value
                // must be a boxed int.
                if (settings.TryGetValue(Str.MainWindowTopMargin, out var settingItemMarginTop))
                {
                    this.MainWindow.MarginTop = (int)settingItemMarginTop.Value;
                }

                if (settings.TryGetValue(Str.MainWindowBottomMargin, out var settingItemMarginBottom))
                {
                    this.MainWindow.MarginBottom = (int)settingItemMarginBottom.Value;
                }

                // The measurement is applied before the margin value; the selector stores the
                // ChartMarginMeasurement int.
                if (settings.TryGetValue(Str.ChartRightMarginMeasurement, out var settingItemMarginRightMeasurement))
                {
                    this.MarginRightMeasurement = (ChartMarginMeasurement)settingItemMarginRightMeasurement.GetValue<int>();
                }

                if (settings.TryGetValue(Str.ChartRightMargin, out var settingItemMarginRight))
                {
                    this.MarginRight = (int)settingItemMarginRight.Value;
                }

                if (settings.TryGetValue(Str.BottomColor, out var settingItemBottomColor))
                {
                    if (settingItemBottomColor is SettingItemColor colorBottomColor)
                    {
                        this.BottomColor = (System.Drawing.Color)colorBottomColor.Value;
                    }
                }

                // The wheel selectors store a SelectItem whose Value holds the enum int, so Value
                // is unwrapped twice and cast back to ChartMouseWheelAction.
                if (settings.TryGetValue("ChartMouseWheelActionBasic", out var settingItemMouseWheel))
                {
                    Utils.ChartMouseWheelAction = (ChartMouseWheelAction)((SelectItem)settingItemMouseWheel.Value).Value;
                }

                // Reuses the same out variable; when the key is missing, the Utils value stays as
                // it was.
                if (settings.TryGetValue("ChartMouseWheelActionIfCTRL", out settingItemMouseWheel))
                {
                    Utils.ChartMouseWheelActionCTRL = (ChartMouseWheelAction)((SelectItem)settingItemMouseWheel.Value).Value;
                }

                if (settings.TryGetValue("ChartMouseWheelActionIfSHIFT", out settingItemMouseWheel))
                {
                    Utils.ChartMouseWheelActionShift = (ChartMouseWheelAction)((SelectItem)settingItemMouseWheel.Value).Value;
                }

                if (settings.TryGetValue("DefaultDrawingAvailability", out var settingDefDrawingMode))
                {
                    this.DefaultDrawingAvailability = (DrawingAvailability)((SelectItem)settingDefDrawingMode.Value).Value;
                }

                // This key carries MainWindow.XScale as a hidden double; the Value must be a boxed
                // double for the cast.
                if (settings.TryGetValue(Str.MarketWatchNumberRecordsDisplayedMemory, out var settingItemMarketWatchScrollRange))
                {
                    MainWindow.XScale = (double) settingItemMarketWatchScrollRange.Value;
                }

                // Reads the drawings flag at the top level as well. When the Renderers group also
                // carries it, the group value below is applied later and wins.
                if (settings.TryGetValue(Str.DrawingsUseInAutoScale, out var settingItemDrawingsUseInAutoScale))
                {
                    ToolsRenderer.UseInAutoScale = (bool)settingItemDrawingsUseInAutoScale.Value;
                }

                // The advanced and scale items live inside this group, so they are read through a
                // second SettingsHolder over the group's list.
                if (settings.TryGetValue(Str.Renderers, out var rendererSettings))
                {
                    var renderersSettingsHolder = new SettingsHolder((List<SettingItem>)rendererSettings.Value);

                    if (renderersSettingsHolder.TryGetValue(Str.ChartCashItemSeriesDataType, out var settingCashItemRenderer))
                    {
                        // Casts the selected item's int back to the data-type enum; for example,
                        // the Log entry restores ChartCashItemSeriesDataType.Log.
                        cashItemSeriesSettings.DataType = (ChartCashItemSeriesDataType)((SelectItem)settingCashItemRenderer.Value).Value;
                    }

                    if (renderersSettingsHolder.TryGetValue(Str.ChartCashItemSeriesBasisType, out settingCashItemRenderer))
                    {
                        cashItemSeriesSettings.BasisType = (ChartCashItemSeriesDataTypeBasisType)((SelectItem)settingCashItemRenderer.Value).Value;
                    }

                    if (renderersSettingsHolder.TryGetValue(Str.ChartLogCashItemSeriesBase, out settingCashItemRenderer))
                    {
                        cashItemSeriesSettings.logDataConverter.LogBase = (double)settingCashItemRenderer.Value;
                    }

                    if (renderersSettingsHolder.TryGetValue(Str.ChartWindowScaleBehavior, out settingCashItemRenderer))
                    {
                        // Restores the scale behaviour saved by the selector at sort index 0 of
                        // the Scale group.
                        this.MainWindow.ScaleBehavior = (ChartWindowScaleBehavior)((SelectItem)settingCashItemRenderer.Value).Value;
                    }

                    // Writes the indicators flag straight to IndicatorStorageRenderer, not through
                    // FitIndicatorsChartCommand as the getter reads it.
                    if (renderersSettingsHolder.TryGetValue(Str.IndicatorsUseInAutoScale, out settingCashItemRenderer))
                    {
                        this.MainWindow.IndicatorStorageRenderer.UseInAutoScale = (bool)settingCashItemRenderer.Value;
                    }

                    // The orders flag goes to EvnorixChartTradingToolsRenderer.UseInAutoScale, not
                    // through FitOrdersChartCommand.
                    if (renderersSettingsHolder.TryGetValue(Str.OrdersUseInAutoScale, out settingCashItemRenderer))
                    {
                        EvnorixChartTradingToolsRenderer.UseInAutoScale = (bool)settingCashItemRenderer.Value;
                    }
    
                    if (renderersSettingsHolder.TryGetValue(Str.DrawingsUseInAutoScale, out settingCashItemRenderer))
                    {
                        ToolsRenderer.UseInAutoScale = (bool)settingCashItemRenderer.Value;
                    }

                    // The null check comes first, so the VWAP value is only written when a
                    // volume-analysis set exists.
                    if (this.VolumeAnalysisRenderersSet != null && renderersSettingsHolder.TryGetValue(Str.VolumeAnalysisUseInAutoScale, out settingCashItemRenderer))
                    {
                        this.VolumeAnalysisRenderersSet.VwapUseInAutoScale = (bool)settingCashItemRenderer.Value;
                    }
                }

                if (settings.TryGetValue(Str.PlatesAlignMode, out var PlatesAlignModeSetting))
                {
                    this.PlatesAlignmentMode = (ChartPlateRendererAlignmentMode)((SelectItem)PlatesAlignModeSetting.Value).Value;
                }

                // Every renderer gets the whole list, not a slice, and finds its own keys in it.
                foreach (var renderer in MainWindow.Renderers)
                {
                    renderer.Settings = value;
                }

                // Container renderers get the list whatever their StoreSettingsManually flag, even
                // though the getter skips some of them.
                foreach (var renderer in windowsContainer.Renderers)
                {
                    renderer.Settings = value;
                }
                
                foreach (var window in windowsContainer.Windows)
                {
                    // A window renderer is skipped only when DummyRenderer is exactly true.
                    foreach (var renderer in window.GetAllRenderers.Where(x => x.DummyRenderer is not true))
                    {
                        renderer.Settings = value;
                    }
                }

                // Overlays are rebuilt from the saved list and added one by one, each flagged as
                // restored and each asking for an overlay update.
                List<ChartOverlay> overlays = CreateOverlays(settings);

                foreach (ChartOverlay overlay in overlays)
                {
                    this.AddOverlaySymbol(overlay, callUpdateOverlays: true, isRestored: true);
                }

                // Indicators come back with their saved renderer parameters and are added as
                // restored and visible.
                IList<IndicatorWithParameters> indicators = SetAddedIndicators(settings);

                foreach (IndicatorWithParameters indicator in indicators)
                {
                    this.AddIndicator(indicator.Indicator, false, indicator.IndicatorRendererParameters, isRestored: true, visible: true);
                }

                // Windows are restored after the indicators have been added.
                SetWindows(settings);

                if (this.Drawings is CompositeToolsCache drawingsCollection)
                {
                    drawingsCollection.LoadDrawings(settings);
                }

                // The alerts cache is rebuilt after drawings and indicators are restored, before
                // the refresh.
                this.alertsToolsCache.Reinitialize();

                // When a step above set RequestChartReloading, the flag is cleared first and
                // RefreshChart(false) reloads the chart. Otherwise a plain Refresh repaints with
                // the values just applied.
                if (this.Model.RequestChartReloading)
                {
                    this.Model.RequestChartReloading = false;
                    this.RefreshChart(false);
                }
                else
                {
                    this.Refresh();
                }

                // The price and time scales read the whole list after the refresh, the same way
                // the renderers did.
                this.priceScaleRendererSettings.Settings = value;
                this.timeScaleRendererSettings.Settings = value;

                // The PriceScale group's Value is cast to List<SettingItem> and given only to the
                // main window's price-scale renderer.
                if (settings.TryGetValue(Str.PriceScale, out SettingItem settingItem))
                {
                    this.MainWindow.PriceScaleRenderer.Settings = (List<SettingItem>)settingItem.Value;
                }

                // Applies the hidden VolumeAnalysis group that the getter adds only when a
                // volume-analysis set exists.
                if (settings.TryGetValue(Str.VolumeAnalysis, out settingItem))
                {
                    this.VolumeAnalysisRenderersSet.Settings = (List<SettingItem>)settingItem.Value;
                }

                // Windows are laid out after every value, window and renderer has been restored.
                this.windowsContainer.LayoutWindows();

                // The event fires last, carrying this chart's Account, and only when there are
                // subscribers.
                this.settingsChanged?.InvokeSafely(this, new ChartEventArgs()
                {
                    Account = Account
                });
            }
        }
    }
}
