/*
 * Manages a chart's indicators and saves and restores the chart's layout state. An indicator is
 * added in two steps. The IndicatorInfo overload builds it with template defaults. The Indicator
 * overload then checks licences and the per-window limit, creates a ChartIndicatorRenderer in the
 * main window and starts a background task that attaches the indicator to the cached historical
 * data. Removal works the other way round: the renderer leaves its window and is disposed, a
 * background task detaches (and optionally disposes) the indicator, and the Allowed flags of the
 * remaining renderers are rebalanced against the limit. Three paired methods turn window layout,
 * overlays and indicator settings into hidden SettingItem groups and rebuild them, matching items
 * by position or by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.MVC.View;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

public partial class Chart : ChartBase, ICustomizable, IScrollableChart, ICrosshairable, IMvcView<ModelDataType>, IChart
{
    /// <summary>
    /// Bottom color of the chart background
    /// </summary>
    public Color BottomColor
    {
        // Backed by the backColor field, so reading BottomColor and reading backColor always give
        // the same value.
        get => backColor;
        set => backColor = value;
    }

    /// <summary>
    /// Top color of the chart background
    /// </summary>
    public Color TopColor
    {
        // Backed by the foreColor field; TopColor and foreColor are one value.
        get => foreColor;
        set => foreColor = value;
    }

    /// <summary>
    /// Check whether window is available to draw or not
    /// </summary>
    public DrawingAvailability DefaultDrawingAvailability
    {
        get => drawingAvailability;
        set => drawingAvailability = value;
    }

    /// <summary>
    /// Main parameters processing thread
    /// </summary>
    /// <param name="args">Thread parameters</param>
    private void InitializeIndicatorProcess(object args)
    {
        try
        {
            // Runs as a fire-and-forget task started by AddIndicator, which passes a Hashtable
            // holding the indicator under the key nameof(Indicator); any other argument type is
            // ignored.
            if (args is not Hashtable arguments)
                return;

            // Without cached historical data the indicator is not attached here, but the buffer is
            // still redrawn below.
            if (cashItem != null && cashItem.historicalData != null)
            {
                var indicator = (Indicator)arguments[nameof(Indicator)] ;

                indicator.CurrentChart = this;

                cashItem.historicalData.AddIndicator(indicator);

                // Volume analysis indicators need the analysis data: with no calculation running
                // one is started, and if it has already completed the indicator
                // is told its data has loaded at once.
                if ((indicator is IVolumeAnalysisIndicator indicatorVA))
                {
                    if (cashItem.historicalData.VolumeAnalysisCalculationProgress == null)
                        VolumeAnalysisRenderersSet.StartCalculation(false, false);
                    else if (cashItem.historicalData.VolumeAnalysisCalculationProgress.State == VolumeAnalysisCalculationState.Completed)
                        indicatorVA.VolumeAnalysisData_Loaded();
                }
            }

            // Redraws even when nothing was attached, so the new renderer's state shows either
            // way.
            RedrawBuffer();
        }
        catch (Exception e)
        {
            // The task's result is never observed, so logging here is the only record of a failure
            // during attachment.
            Core.Instance.Loggers.Log(e);
        }
    }

    /// <summary>
    /// Adding indicator to chart
    /// </summary>
    /// <param name="indicatorInfo">Indicator info</param>
    /// <param name="setupProperties">Setup indicator properties and open dialog box</param>
    /// <param name="settings">Indicator parameters</param>
    /// <param name="indicatorRendererParameters">Indicator parameters</param>
    /// <param name="visibile">Is indicator visible</param>
    /// <returns>Created indicator</returns>
    public Indicator AddIndicator(IndicatorInfo indicatorInfo, bool setupProperties = true, IList<SettingItem> settings = null, IList<SettingItem> indicatorRendererParameters = null, bool visibile = true)
    {
        // A null info yields null, the same result the caller sees when the Indicator overload
        // rejects the indicator.
        if (indicatorInfo == null)
            return null;

        var indicator = Core.Instance.Indicators.CreateIndicator(indicatorInfo);
        indicator.CurrentChart = this;

        // Settings passed by the caller win; template defaults stored for this indicator's name
        // are used only when none are given.
        if (settings != null)
            indicator.Settings = settings;
        else
        {
            var indicatorSettings = Application.Instance.Settings.GetDefaultSettings(TemplateType.Indicator, indicator.Name);
            if (indicatorSettings != null)
            {
                indicator.Settings = indicatorSettings;
                try
                {
                    // Renderer parameters are taken from the default template only when the caller
                    // supplied none, by wrapping the template's renderer-parameters group in a
                    // one-item list.
                    if (indicatorRendererParameters == null)
                    {
                        indicatorRendererParameters = new List<SettingItem> { SettingItemExtensions.GetItemByName(indicatorSettings, Constants.IndicatorRendererParametersSettingItemGroupName) };
                        var indicatorPositionItem = indicatorRendererParameters?.GetItemByPath(Constants.IndicatorRendererParametersSettingItemGroupName, Constants.IndicatorPositionSettingItemName);
                        // The position setting is only rewritten when its value is a SelectItem.
                        // Any integer position other than Default, GlobalMainWindow or ChartWindow
                        // becomes WindowNumberN. For example, a stored 3 that matches none of
                        // those three is replaced by WindowNumberN.
                        if (indicatorPositionItem is { Value: SelectItem indicatorPosition })
                        {
                            // change default indicator position to Window Number N
                            if (indicatorPosition.Value is int position && position != (int)IndicatorPosition.Default && position != (int)IndicatorPosition.GlobalMainWindow && position != (int)IndicatorPosition.ChartWindow)
                                indicatorPosition.Value = IndicatorPosition.WindowNumberN;
                        }
                    }
                }
                catch (Exception e)
                {
                    // A failure while deriving renderer parameters is only logged; the indicator
                    // is still added with the template settings already applied.
                    Core.Instance.Loggers.Log(e);
                }
            }
        }

        // The other overload returns false on a licence or limit rejection, which becomes a null
        // result here.
        if (!AddIndicator(indicator, setupProperties, indicatorRendererParameters, visible: visibile))
            return null;

        return indicator;
    }

    /// <summary>
    /// Adding indicator to chart
    /// </summary>
    /// <param name="indicator">Indicator</param>
    /// <param name="setupProperties">Setup indicator properties and open dialog box</param>
    /// <param name="indicatorRendererParameters">Indicator parameters</param>
    /// <param name="isRestored">Is restored after the restart or during template applying</param>
    /// <param name="visible">Parameter for <see cref="ChartIndicatorRenderer.Visible"/> if indicatorRendererParameters == null</param>
    /// <returns>Flag that indicates success of method execution</returns>
    public bool AddIndicator(Indicator indicator, bool setupProperties = true, IList<SettingItem> indicatorRendererParameters = null, bool isRestored = false, bool visible = true)
    {
        // The symbol counts as allowed when the rules manager allows either the FreePR or the Paid
        // indicator rule for it, or when the symbol is in the Fake state. With no model or symbol
        // the result is false.
        var isSymbolAllowedForIndicators = Model?.Symbol != null &&
            (Core.Instance.RulesManager.IsAllowed(Constants.FreePRIndicators, Model?.Symbol).Status == TradingOperationStatus.Allowed ||
            Core.Instance.RulesManager.IsAllowed(Constants.PaidIndicators, Model?.Symbol).Status == TradingOperationStatus.Allowed ||
            Model.Symbol.State == BusinessObjectState.Fake);

        // On a symbol that is not allowed, VolumeAnalysis still passes if any one of the four
        // licence rule items exists; the ?? chain stops at the first non-null one. Indicators with
        // other names skip this licence check entirely.
        if (!isSymbolAllowedForIndicators && indicator.Name == Constants.VolumeAnalysis)
        {
            var licenceRuleItem = Core.Instance.Licences.GetLicenceRuleItem(Constants.PaidIndicators) ??
                Core.Instance.Licences.GetLicenceRuleItem(Constants.FreeIndicators) ??
                Core.Instance.Licences.GetLicenceRuleItem(Constants.FreeVAIndicators) ??
                Core.Instance.Licences.GetLicenceRuleItem(Constants.FreePRIndicators);

            if (licenceRuleItem == null)
            {
                Core.Instance.Licences.OnLicenceCheckError(Constants.UnsupportedIndicatorVA, Constants.PaidIndicators);
                return false;
            }
        }

        // Same licence chain as above, but for PriceRange, and it reports a different error text
        // on failure.
        if (!isSymbolAllowedForIndicators && indicator.Name == Constants.PriceRange)
        {
            var licenceRuleItem = Core.Instance.Licences.GetLicenceRuleItem(Constants.PaidIndicators) ??
                Core.Instance.Licences.GetLicenceRuleItem(Constants.FreeIndicators) ??
                Core.Instance.Licences.GetLicenceRuleItem(Constants.FreeVAIndicators) ??
                Core.Instance.Licences.GetLicenceRuleItem(Constants.FreePRIndicators);

            if (licenceRuleItem == null)
            {
                Core.Instance.Licences.OnLicenceCheckError(Constants.UnsupportedIndicatorPR, Constants.PaidIndicators);
                return false;
            }
        }

        var step = GetMaxIndicatorsAmount();
        // Counts every renderer in every window, allowed or not, against the limit. For example,
        // with a limit of 2 and two indicators already present, allowed is false.
        var allowed = GetOccupiedIndicatorsAmount() < step;

        if (!allowed)
        {
            // The upgrade message is shown only when there is a symbol; the rejection below
            // happens regardless.
            if (Model?.Symbol != null)
            {
                string message = $"You are using the Free Plan which allows opening {step} indicators in a single window. Please upgrade to the paid Plan for unlimited indicators amount in a single chart window.";
                Core.Instance.Licences.OnLicenceCheckError(message, string.Empty);
            }

            // Indicators restored from a restart or a template are still added when over the
            // limit, but their renderer gets Allowed = false, so the saved state is not dropped.
            if (!isRestored)
                return false;
        }

        try
        {
            var indicatorRenderer = new ChartIndicatorRenderer(indicator, this) { Allowed = allowed };
            // Explicit renderer settings replace the visible argument; visible is applied only
            // when no renderer parameters were passed.
            if (indicatorRendererParameters != null)
                indicatorRenderer.Settings = indicatorRendererParameters;
            else
                indicatorRenderer.Visible = visible;

            if (setupProperties)
            {
                // The settings dialog is opened through an application command, keyed by the
                // indicator's ShortName, and receives the renderer itself so that edits apply to
                // it.
                Application.Instance.SendCommand(new ApplicationCommandOpenPlugin
                {
                    Name = "TradingPlatform.PresentationLayer.Plugins.CustomDialog.View.CustomDialogView",
                    Parameters = new PluginParameters("Renderer", indicatorRenderer).Add("Caption", indicatorRenderer.Indicator.ShortName + " settings"),
                    Marker = indicatorRenderer.Indicator.ShortName
                });
            }

            // CorrectIndicatorWindows runs both before and after the renderer is placed into the
            // main window's storage.
            CorrectIndicatorWindows();

            var taskArgs = new Hashtable
            {
                { nameof(Indicator), indicator },
                { "NeedDispose", false }
            };

            // The attachment task starts before the renderer is added to the window below, so the
            // two proceed concurrently; the task redraws when it finishes.
            Task.Factory.StartNew(InitializeIndicatorProcess, taskArgs);

            // The indicator renderer draws over the same series as the main price renderer.
            indicatorRenderer.Series = mainPriceRenderer.Series;
            // New renderers always go into the main window's storage first.
            MainWindow.IndicatorStorageRenderer.Indicators.Add(indicatorRenderer);
            CorrectIndicatorWindows();
        }
        catch (Exception e)
        {
            // Failures while creating or registering the renderer are logged, and the method still
            // returns true.
            Core.Instance.Loggers.Log(e, "Error to add indicator", LoggingLevel.Normal);
        }

        return true;
    }

    /// <summary>
    /// Remove indicator from the chart
    /// </summary>
    /// <param name="indicatorRenderer">Chart Indicator Renderer</param>
    /// <param name="callCorrectIndicatorWindows">Flag that indicates whether cals CorrectIndicatorWindows</param>
    /// <param name="dispose">Dispose indicator after deletion</param>
    public void RemoveIndicator(ChartIndicatorRenderer indicatorRenderer, bool callCorrectIndicatorWindows = true, bool dispose = true)
    {
        // A null renderer is ignored, and no background removal is started.
        if (indicatorRenderer != null)
        {
            var indicator = indicatorRenderer.Indicator;

            // The renderer is removed from the window given by its WindowsNumber only when that
            // index exists; it is disposed either way.
            if (indicatorRenderer.WindowsNumber < this.windowsContainer.Windows.Count)
                this.windowsContainer.Windows[indicatorRenderer.WindowsNumber].IndicatorStorageRenderer.Indicators.Remove(indicatorRenderer);

            indicatorRenderer.Dispose();

            // RemoveAllIndicators passes false here so that window correction runs once, after the
            // whole batch.
            if (callCorrectIndicatorWindows)
                CorrectIndicatorWindows();

            // NeedDispose carries the dispose flag to the background task, which disposes the
            // indicator only after detaching it from historical data.
            var taskArgs = new Hashtable
            {
                { nameof(Indicator), indicator },
                { "NeedDispose", dispose }
            };

            // When a volume analysis calculation exists for the cached data, it is stopped unless
            // something else still uses it.
            if (indicator is IVolumeAnalysisIndicator && cashItem?.historicalData?.VolumeAnalysisCalculationProgress != null)
                VolumeAnalysisRenderersSet.StopCalculationIfUnused();

            // Detaching from historical data runs off this thread, after the renderer has already
            // left its window.
            Task.Factory.StartNew(this.RemoveIndicatorProcess, taskArgs);

            // Freeing a slot can let a renderer that was over the limit become Allowed again.
            this.CheckIndicatorsAvailability();
        }
    }

    /// <summary>
    /// Removal thread parameters
    /// </summary>
    /// <param name="args">Thread parameters</param>
    private void RemoveIndicatorProcess(object args)
    {
        try
        {
            if (args is not Hashtable arguments)
                return;

            if (cashItem != null)
                this.cashItem.historicalData.RemoveIndicator((Indicator)arguments[nameof(Indicator)]);

            // The indicator is disposed only when NeedDispose is present and is boolean true;
            // AddIndicator passes false under the same key.
            if (arguments.ContainsKey("NeedDispose"))
            {
                var arg = arguments["NeedDispose"];

                if (arg is bool b && b)
                    ((Indicator)arguments[nameof(Indicator)]).Dispose();
            }

            // Redraws after detaching so the removed indicator's output disappears.
            RedrawBuffer();
        }
        catch (Exception e)
        {
            Core.Instance.Loggers.Log(e);
        }
    }

    /// <summary>
    /// Remove all indicators from the chart
    /// </summary>
    public void RemoveAllIndicators(bool dispose = true)
    {
        // IndicatorRenderers builds a fresh list, so removing renderers from the window storages
        // does not disturb this loop.
        var indicators = this.IndicatorRenderers;

        if (indicators != null)
        {
            for (int i = 0; i < indicators.Count; i++)
                this.RemoveIndicator(indicators[i], false, dispose);

            // Window correction and redraw run once here, instead of once per removed indicator.
            CorrectIndicatorWindows();
            RedrawBuffer();
        }
    }

    /// <summary>
    /// Getting the list of indicators
    /// </summary>
    public List<ChartIndicatorRenderer> IndicatorRenderers
    {
        get
        {
            // Returns null before the windows container exists; callers that index the result must
            // expect this.
            if (this.windowsContainer == null)
                return null;

            // A new list on every call, ordered by window index and then by storage order within
            // each window; CheckIndicatorsAvailability relies on this order.
            var result = new List<ChartIndicatorRenderer>();

            for (int i = 0; i < windowsContainer.Windows.Count; i++)
                result.AddRange(windowsContainer.Windows[i].IndicatorStorageRenderer.Indicators);

            return result;
        }
    }

    /// <summary>
    /// Makes the identification of the maximum number of indicators for the chart.
    /// </summary>
    /// <returns>int</returns>
    private int GetMaxIndicatorsAmount()
    {
        // With no licence item and no matching rule, a window allows 2 indicators.
        var result = 2;

        // Any one of these five licence rule items makes the limit unlimited (int.MaxValue).
        if ((Core.Instance.Licences.GetLicenceRuleItem(Constants.PaidPRIndicators) ??
            Core.Instance.Licences.GetLicenceRuleItem(Constants.FreeVAIndicators) ??
            Core.Instance.Licences.GetLicenceRuleItem(Constants.FreeIndicators) ??
            Core.Instance.Licences.GetLicenceRuleItem(Constants.PaidVAIndicators) ??
            Core.Instance.Licences.GetLicenceRuleItem(Constants.FreePRIndicators)) != null)
        {
            result = int.MaxValue;
        }
        else if (Core.Instance.Licences.GetLicenceRuleItem(Constants.PaidVAIndicators) != null)
        {
            result = 5;
        }
        else
        {
            try
            {
                // A connection whose vendor name contains the literal checked here raises the
                // limit to 3. Any exception here, such as a missing connection, is swallowed and
                // leaves the limit at 2.
                if (Model?.Symbol != null && Model.Symbol.Connection.VendorName.ToLower().Contains("ctrader"))
                    result = 3;
            }
            catch
            {
            }

            // A rule allowing FreePR indicators for the symbol overrides the value from the vendor
            // check with unlimited.
            if (Core.Instance.RulesManager.IsAllowedBySymbol(Model?.Symbol, Constants.FreePRIndicators))
                result = int.MaxValue;
        }

        return result;
    }

    /// <summary>
    /// Calculation of indicators quantity
    /// </summary>
    /// <returns>Number of indicators</returns>
    private int GetOccupiedIndicatorsAmount()
    {
        // Counts every renderer in every window, including ones already marked not Allowed.
        return this.windowsContainer.Windows.Sum(s => s.IndicatorStorageRenderer.Indicators.Count);
    }

    /// <summary>
    /// Function to display or hide indicators, depending on general rules based on the list of indicators
    /// </summary>
    public void CheckIndicatorsAvailability()
    {
        var step = GetMaxIndicatorsAmount();
        var count = GetOccupiedIndicatorsAmount();

        // Below the limit, up to (limit − count) disallowed renderers are re-enabled in list
        // order. For example, with a limit of 5, a count of 4 and three disallowed renderers, only
        // the first of them is re-enabled.
        if (count < step)
        {
            foreach (var item in this.IndicatorRenderers.Where(w => !w.Allowed).Take(step - count))
                item.Allowed = true;
        }
        else
        {
            // At or over the limit, (count − limit) renderers are disabled, taking the allowed
            // ones from the end of the list. For example, with a limit of 2 and three allowed
            // renderers, the last one is disabled.
            foreach (var item in this.IndicatorRenderers.Where(w => w.Allowed).Reverse().Take(count - step))
                item.Allowed = false;
        }
    }

    /// <summary>
    /// Forms a list of collapsed windows, their heights and the settings of their plate renderers
    /// </summary>
    private SettingItem GetWindows()
    {
        try
        {
            var windows = new List<SettingItem>();
            // Produces one group per window, in window order; SetWindows restores them by that
            // same index.
            for (int i = 0; i < windowsContainer.Windows.Count; i++)
            {
                var window = windowsContainer.Windows[i];
                {
                    // Item names come from nameof on the properties, which is how SetWindows finds
                    // them again.
                    var windowGroup = new List<SettingItem>()
                    {
                        new SettingItemBoolean(nameof(window.Collapsed), window.Collapsed),
                        new SettingItemDouble(nameof(window.HeightKoef), window.HeightKoef),
                    };

                    var platesRenderers = new List<SettingItem>();

                    var plates = window.MainThreadRenderers?.OfType<ChartPlateRenderer>().ToList();
                    if (plates != null)
                    {
                        for (int j = 0; j < plates.Count; j++)
                            platesRenderers.Add(new SettingItemGroup($"{Constants.PlateRenderer} {i}", plates[j].Settings));
                    }

                    if (platesRenderers.Count > 0)
                        windowGroup.Add(new SettingItemGroup(Constants.PlateRenderers, platesRenderers));

                    windows.Add(new SettingItemGroup(Constants.ChartWindow, windowGroup) { VisibilityMode = VisibilityMode.Hidden });
                }
            }

            return new SettingItemGroup(Constants.ChartWindowContainer, windows) { VisibilityMode = VisibilityMode.Hidden };
        }
        catch (Exception e)
        {
            // On failure an empty, hidden container group is returned, so saving the rest of the
            // settings can continue.
            Core.Instance.Loggers.Log(e, Constants.ErrorToSaveWindows, LoggingLevel.Normal);
            return new SettingItemGroup(Constants.ChartWindowContainer, null) { VisibilityMode = VisibilityMode.Hidden };
        }
    }

    /// <summary>
    /// Setting up windows that were saved in the list
    /// </summary>
    /// <param name="globalSettings">List of composite element settings</param>
    private void SetWindows(SettingsHolder globalSettings)
    {
        try
        {
            if (!globalSettings.TryGetValue(Constants.ChartWindowContainer, out var windowsItem))
                return;

            if (windowsItem is not SettingItemGroup windowsGroup)
                return;

            for (int i = 0; i < ((List<SettingItem>)windowsGroup.Value).Count; i++)
            {
                // Saved windows are matched to existing windows by index; saved entries beyond the
                // current window count are ignored.
                if (i < windowsContainer.Windows.Count)
                {
                    if (((List<SettingItem>)windowsGroup.Value)[i].Value is not List<SettingItem> windows)
                        continue;

                    var windowItem = windows.GetItemByName(nameof(ChartWindow.Collapsed));
                    // The casts throw if an item is missing or has another type; the handler below
                    // then stops the whole restore, so LayoutWindows is not reached.
                    windowsContainer.Windows[i].Collapsed = (bool)windowItem.Value;

                    var windowHeightItem = windows.GetItemByName(nameof(ChartWindow.HeightKoef));
                    windowsContainer.Windows[i].HeightKoef = (double)windowHeightItem.Value;

                    if (windows.GetItemByName(Constants.PlateRenderers)?.Value is IList<SettingItem> platesRenderers)
                    {
                        var plates = windowsContainer.Windows[i].MainThreadRenderers?.OfType<ChartPlateRenderer>().ToList();
                        if (plates != null)
                        {
                            for (int j = 0; j < plates.Count; j++)
                            {
                                // Plate settings are applied by position and stop when the saved
                                // list is shorter than the window's plates.
                                if (platesRenderers.Count <= j)
                                    break;

                                if (platesRenderers[j].Value is List<SettingItem> plateSettings)
                                    plates[j].Settings = plateSettings;
                            }
                        }
                    }
                }
            }

            // Layout runs once, after collapse state and height factors have been set for every
            // window.
            windowsContainer.LayoutWindows();
        }
        catch (Exception e)
        {
            Core.Instance.Loggers.Log(e, Constants.ErrorToAddWindows, LoggingLevel.Normal);
        }
    }

    /// <summary>
    /// Generate list of Overlays Settings
    /// </summary>
    private SettingItem GetOverlays()
    {
        var res = new List<SettingItem>();
        // Each overlay becomes its own group, in the order of the Overlays list; CreateOverlays
        // rebuilds them in that same order.
        foreach (var item in Overlays)
        {
            var overlay = new SettingItemGroup(Constants.Overlay, item.Settings);
            res.Add(overlay);
        }

        return new SettingItemGroup(Constants.ChartOverlays, res) { VisibilityMode = VisibilityMode.Hidden };
    }

    /// <summary>
    /// Createing Overlays from SettingItem list values
    /// </summary>
    private List<ChartOverlay> CreateOverlays(SettingsHolder globalSettings)
    {
        // The method always returns a list: it is empty when nothing was saved, and it holds the
        // overlays built so far if an exception interrupts the loop.
        var overlays = new List<ChartOverlay>();

        try
        {
            if (!globalSettings.TryGetValue(Constants.ChartOverlays, out var overlayItem))
                return overlays;

            if (overlayItem is not SettingItemGroup overlayGroup)
                return overlays;

            foreach (var overlay in (List<SettingItem>)overlayGroup.Value)
            {
                if (overlay.Value is not List<SettingItem> values)
                    continue;

                // Each overlay is bound to this chart and gets its saved settings at creation.
                var overlayRenderer = new ChartOverlay(this) { Settings = values };
                overlays.Add(overlayRenderer);
            }
        }
        catch (Exception e)
        {
            Core.Instance.Loggers.Log(e, Constants.ErrorToCreateOverlays, LoggingLevel.Normal);
        }

        return overlays;
    }

    /// <summary>
    /// Getting the settings of the indicators in the chart for the duplication
    /// </summary>
    /// <returns>Parameters of the currently added indicators of the chart</returns>
    private SettingItemGroup GetIndicatorsSettings()
    {
        var indicatorsSettings = new List<SettingItem>();
        var indicators = this.IndicatorRenderers;

        for (int i = 0; i < indicators.Count; i++)
        {
            var ic = indicators[i];

            if (ic != null)
            {
                var settings = ic.Indicator.Settings;

                // The renderer-parameters group is appended to the indicator's own settings list,
                // which is where SetAddedIndicators looks for it by name.
                var positionItem = SettingItemExtensions.GetItemByName(ic.Settings, Constants.IndicatorRendererParametersSettingItemGroupName);

                if (positionItem != null)
                    settings.Add(positionItem);

                // The group is named after the indicator, and the legacy creation path in
                // SetAddedIndicators uses that name.
                indicatorsSettings.Add(new SettingItemGroup(ic.Indicator.Name, settings));
            }
        }

        return new SettingItemGroup(Constants.IndicatorsRenderer, indicatorsSettings) { VisibilityMode = VisibilityMode.Hidden };
    }

    /// <summary>
    /// Setting up indicators that are added to the chart
    /// </summary>
    private IList<IndicatorWithParameters> SetAddedIndicators(SettingsHolder globalSettings)
    {
        // Only builds indicator-and-parameter pairs; adding them to the chart is left to the
        // caller.
        var addedIndicators = new List<IndicatorWithParameters>();

        try
        {
            if (!globalSettings.TryGetValue(Constants.IndicatorsRenderer, out var indicatorsItem))
                return addedIndicators;

            if (indicatorsItem is not SettingItemGroup indicatorsGroup)
                return addedIndicators;

            foreach (var indicator in (List<SettingItem>)indicatorsGroup.Value)
            {
                if (indicator is not SettingItemGroup indicatorGroup)
                    continue;

                if (indicatorGroup.Value is not List<SettingItem> indicatorSettings)
                    continue;

                TradingPlatform.BusinessLayer.Indicator newIndicator = null;

                // A stored script key is tried first, and a key that parses to default falls
                // through to the name-based creation below.
                var scriptItem = SettingItemExtensions.GetItemByName(indicatorSettings, Constants.IndicatorCustomName);
                if (scriptItem != null)
                {
                    var key = ScriptKey.CreateScriptKeyFromString(scriptItem.Value.ToString());
                    if (key != default)
                        newIndicator = Core.Instance.Indicators.CreateIndicator(key);
                }

                //Legacy logic for old templates.
                //Implicitly creates empty reflected compiled indicator without settings.
                if (newIndicator == null)
                    newIndicator = Core.Instance.Indicators.CreateIndicator(indicator.Name, Constants.VendorName, Constants.VendorName, ScriptCreationType.Reflection);

                if (newIndicator == null)
                {
                    // An indicator that cannot be created by either path is logged and skipped;
                    // the rest are still restored.
                    Core.Instance.Loggers.Log(Constants.ErrorToCreateIndicator + indicator.Name, LoggingLevel.Normal);
                    continue;
                }

                newIndicator.Settings = indicatorSettings;

                var indicatorData = new IndicatorWithParameters
                {
                    Indicator = newIndicator,
                    IndicatorRendererParameters = new List<SettingItem>()
                };
                // Renderer parameters are read from the same list that was just assigned as the
                // indicator's settings, matching how GetIndicatorsSettings saved them.
                var indicatorRendererParametersItem = SettingItemExtensions.GetItemByName(indicatorSettings, Constants.IndicatorRendererParametersSettingItemGroupName);

                if (indicatorRendererParametersItem != null)
                    indicatorData.IndicatorRendererParameters.Add(indicatorRendererParametersItem);

                addedIndicators.Add(indicatorData);
            }
        }
        catch (Exception e)
        {
            // On an exception the indicators built so far are still returned.
            Core.Instance.Loggers.Log(e, Constants.ErrorToAddIndicatorsFromSettings, LoggingLevel.Normal);
        }

        return addedIndicators;
    }
}
