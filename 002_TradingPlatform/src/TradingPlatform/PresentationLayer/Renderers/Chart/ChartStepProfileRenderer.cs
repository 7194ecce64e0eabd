/*
 * Builds and draws a sequence of volume profiles, one for each time step (for example every hour
 * or every N days) across the main series' loaded history, each shown as a histogram inside that
 * step's screen span. Reload cancels earlier work, splits the history range into steps with
 * HistoryStepsCalculator, then on a background task calculates the most recent step with its own
 * request and all earlier steps by combining per-bar data from a single one-minute history pass.
 * HistoryExpanded appends further steps as new bars arrive past the last step. Draw reads the
 * shared step list, skips steps that have no result yet, and can carry max-value lines forward
 * until price crosses them. Changing the step type, the step coefficient or the session template
 * through their properties reloads the steps.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Utils;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.VolumeAnalysis;

/// <summary>
/// Renderer of Step profile.
/// </summary>
public class ChartStepProfileRenderer : VolumeAnalysisBaseRenderer
{
    /// <summary>
    /// Name of the renderer.
    /// </summary>
    public const string RENDERER_NAME = "Step profile";

    /// <summary>
    /// Gets <see cref="VolumeProfileHistogramSettings"/> of the renderer.
    /// </summary>
    public VolumeProfileHistogramSettings HistogramSettings => this.histogramSettings;

    /// <summary>
    /// Gets StoreSettingsManually.
    /// </summary>
    public override bool StoreSettingsManually => true;

    /// <summary>
    /// Gets localized renderer name.
    /// </summary>
    public string LocalizedRendererName => loc._(RENDERER_NAME, default, Strings.era_2055) + "_" + this.ChartCommand.Index;

    /// <summary>
    /// Gets the chart command.
    /// </summary>
    public SetStepProfileVisibilityChartCommand ChartCommand { get; }

    /// <summary>
    /// Gets or sets CustomSessionTemplate.
    /// </summary>
    public CustomSessionsContainer CustomSessionTemplate
    {
        get => this.customSessionTemplate;
        set
        {
            // Assigning the same container again does nothing. Any other value, including null,
            // reruns Reload(false) so the steps are rebuilt on the new session boundaries.
            if (this.customSessionTemplate == value) return;

            this.customSessionTemplate = value;
            this.Reload(false);
        }
    }

    /// <summary>
    /// Gets current session container.
    /// </summary>
    public ISessionsContainer CurrentSessionContainer => CustomSessionTemplate ?? this.chart?.Model?.SessionsContainer;

    /// <summary>
    /// Gets or sets StepValue.
    /// </summary>
    public StepProfilePeriod StepValue
    {
        get => this.stepValue;
        set
        {
            // As with the session template, only a real change triggers Reload(false). This
            // rebuilds every step with the new base period from GetBasePeriod.
            if (this.StepValue == value)
                return;

            this.stepValue = value;
            this.Reload(false);
        }
    }

    /// <summary>
    /// Gets or sets DataType.
    /// </summary>
    public VolumeAnalysisField DataType
    {
        // Only the histogram settings are changed here and no reload is started, so the new field
        // takes effect when the profiles are next calculated or drawn.
        get => this.HistogramSettings.Field;
        set => this.HistogramSettings.Field = value;
    }

    /// <summary>
    /// Gets or sets StepCoefficient.
    /// </summary>
    public int StepCoefficient
    {
        get => this.stepCoefficient;
        set
        {
            // Any change in the multiplier rebuilds all steps. For example, with StepValue Hour
            // and a coefficient of 4, each step covers four hours.
            if (this.stepCoefficient == value)
                return;

            this.stepCoefficient = value;
            this.Reload(false);
        }
    }

    /// <summary>
    /// Gets IsLoading.
    /// </summary>
    public bool IsLoading
    {
        get
        {
            // With no steps, nothing is reported as loading.
            if (this.volumeAnalysisTasks == null ||
                this.volumeAnalysisTasks.Count == 0)
                return false;

            // A step counts as loading while its task is still unassigned, or while it has a
            // progress object that has not reached Finished. Steps filled from combined minute
            // data have a null Progress, so they count as done as soon as their task is assigned.
            return this.volumeAnalysisTasks.Any(x => x.VolumeInfoTask == null ||
                                                     x.VolumeInfoTask != null && x.VolumeInfoTask.Progress != null &&
                                                     x.VolumeInfoTask.Progress.State !=
                                                     VolumeAnalysisCalculationState.Finished);
        }
    }

    /// <summary>
    /// Gets or sets renderer settings.
    /// </summary>
    public override IList<SettingItem> Settings
    {
        get
        {
            // The step-specific items are appended to the base list, and the histogram's own items
            // are added at the end. The setter below reads the items back by name.
            IList<SettingItem> list = base.Settings;

            var separator = new SettingItemSeparatorGroup(string.Empty, 10);
            // The shared visibility switch is relabelled with this renderer's localized name and
            // command index, so several step profiles on one chart can be told apart.
            if (list.GetItemByName(JsName.VisibilityShortcut) is SettingItemBooleanSwitcher jsVis) jsVis.Text = Strings.From_Renderer + this.LocalizedRendererName;
            var values = GetLocalizedStepTypes();
            // The selector holds the enum's integer value. The setter casts it back to
            // StepProfilePeriod, so the values in GetLocalizedStepTypes must stay in step with the
            // enum.
            list.Add(new SettingItemSelectorLocalized(JsName.stepPeriod, new SelectItem(string.Empty, (int)this.StepValue)
            , values, 0)
            {
                Text = loc._(JsLabel.Step_type, default, Strings.era_2055),
                ApplyingType = SettingItemApplyingType.LightReload,
                SeparatorGroup = separator
            });
            // Minimum 1 keeps the UI from offering a zero-length step multiplier.
            list.Add(new SettingItemInteger(JsName.stepCoefficient, this.StepCoefficient, 0)
            {
                Text = loc._(JsLabel.Step_value, default, Strings.era_2055),
                Minimum = 1,
                Increment = 1,
                ApplyingType = SettingItemApplyingType.LightReload,
                SeparatorGroup = separator
            });
            // Width is a percentage (0 to 100) of each step's pixel span. Draw scales the
            // histogram rectangle by it.
            list.Add(new SettingItemInteger(JsName.width, this.width, 100)
            {
                Text = loc._(JsLabel.Width, default, Strings.era_2055),
                Maximum = 100,
                Minimum = 0,
                Increment = 1,
                SeparatorGroup = separator
            });
            // The first entry has a null value and stands for no custom template.
            // CurrentSessionContainer then falls back to the chart model's own sessions.
            var defaultSelectItem = new SelectItem(Strings.Era_2056, null);
            var collection = new List<SelectItem>() { defaultSelectItem };
            collection.AddRange(Core.Instance.CustomSessions.Select(x => new SelectItem(x.Name, x.Id)));
            var customSessionForCalculation = CustomSessionTemplate?.Id;
            // The currently used template is preselected by matching its Id. If nothing matches,
            // or no template is set, the default first entry is used.
            var defaultCustomSessionItem = collection.FirstOrDefault(x => x.Value == customSessionForCalculation) ?? collection.First();
            list.Add(new SettingItemSelectorLocalized(JsName.sessionForVolumeAnalysis, defaultCustomSessionItem, collection, 0)
            {
                Text = loc._(JsLabel.SessionForVolumeAnalysis, default, Strings.era_2055),
                ApplyingType = SettingItemApplyingType.LightReload,
                SeparatorGroup = separator
            });

            // The histogram's own "Width" item is hidden, because the renderer-level width above
            // governs the histogram size.
            IList<SettingItem> settingItems = this.histogramSettings.GetLocalizedSettings(this.SymbolVolumeType);
            SettingItem widthSetting = settingItems.GetItemByName("Width"); //Remove width settings from subsettings.
            if (widthSetting != null)
                widthSetting.VisibilityMode = VisibilityMode.IgnoreSettingInLocalizedSettings;
            list.AddRange(settingItems);
            return list;
        }

        set
        {
            // When the chart's volume analysis set disallows step profiles, incoming settings are
            // ignored entirely, including the base settings.
            if (this.chart != null && this.chart.VolumeAnalysisRenderersSet != null && !this.chart.VolumeAnalysisRenderersSet.AllowStepProfile)
            {
                return;
            }

            // The base settings are applied first. After that, each step-specific value is read
            // back by name.
            base.Settings = value;

            // The selected item's value is used as a string key into the core custom sessions. It
            // is assigned through the property, so a reload happens only when the container
            // actually changes.
            SelectItem sessionForCalculation = value.GetItemByName(JsName.sessionForVolumeAnalysis)?.Value as SelectItem;
            if (sessionForCalculation != null)
            {
                var customSessions = Core.Instance.CustomSessions;
                this.CustomSessionTemplate = customSessions[sessionForCalculation.Value?.ToString()];
            }

            // Each of these assignments reloads on its own if its value changed. Applying a new
            // step type and coefficient together can therefore start two reloads, and each one
            // cancels the one before it.
            if (value.GetItemByName(JsName.stepPeriod) is SettingItemSelectorLocalized stepPeriod)
            {
                this.StepValue = (StepProfilePeriod)(int)((SelectItem)stepPeriod.Value).Value;
            }

            if (value.GetItemByName(JsName.stepCoefficient) is SettingItemInteger stepSize)
            {
                this.StepCoefficient = (int)stepSize.Value;
            }

            var itemWidth = value.GetItemByName(JsName.width) as SettingItemInteger;
            if (itemWidth != null)
            {
                // Width goes straight to the field with no reload, because it only affects
                // drawing.
                this.width = (int)itemWidth.Value;
            }

            // The full list is also handed to the histogram settings so they can pick up their own
            // items.
            this.histogramSettings.Settings = value;
        }
    }

    /// <summary>
    /// Colours, position, the field to show, and the intersection options used by Draw. DataType
    /// and the Settings property read and write them.
    /// </summary>
    private readonly VolumeProfileHistogramSettings histogramSettings;

    /// <summary>
    /// Draws each step's histogram. It also works on the shared intersection list passed in from
    /// Draw.
    /// </summary>
    private readonly VolumeProfileHistogramRenderer histogramRenderer;

    private CustomSessionsContainer customSessionTemplate;

    private int width;

    /// <summary>
    /// Ensures Reload subscribes to HistoryExpanded only once, the first time a main series exists.
    /// </summary>
    private bool historyExpandedHandled;

    private StepProfilePeriod stepValue = StepProfilePeriod.Hour;

    private int stepCoefficient = 1;

    /// <summary>
    /// This is replaced on every Reload. Each background run captures its own instance and checks
    /// that instance, so it only reacts to cancellation of its own run.
    /// </summary>
    private CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

    /// <summary>
    /// Shared between Reload, the HistoryExpanded handler and Draw. Reload replaces it,
    /// CancelLoading clears it, and background tasks fill in each entry's VolumeInfoTask.
    /// </summary>
    private List<StepProfile> volumeAnalysisTasks = new List<StepProfile>();

    /// <summary>
    /// Initializes a new instance of the <see cref="ChartStepProfileRenderer"/> class.
    /// </summary>
    /// <param name="chart">The <see cref="Chart"/>.</param>
    /// <param name="chartCommand"></param>
    public ChartStepProfileRenderer(Chart chart, SetStepProfileVisibilityChartCommand chartCommand) : base(chart)
    {
        // The renderer starts hidden, so Reload returns early until it is made visible. The
        // histogram takes 40% of each step's width and the POC ray is off by default.
        this.ChartCommand = chartCommand;
        this.histogramRenderer = new VolumeProfileHistogramRenderer();
        this.histogramSettings = new VolumeProfileHistogramSettings();
        this.Visible = false;
        this.width = 40;
        this.histogramSettings.ShowPOCRay = false;
    }

    /// <summary>
    /// Reloads chart data.
    /// </summary>
    /// <param name="forceReload">Force reload information.</param>
    public void Reload(bool forceReload)
    {
        try
        {
            // The same allowance check as the Settings setter. When step profiles are disallowed,
            // nothing is subscribed, cancelled or rebuilt.
            if (this.chart != null && this.chart.VolumeAnalysisRenderersSet != null && !this.chart.VolumeAnalysisRenderersSet.AllowStepProfile)
            {
                return;
            }

            // The HistoryExpanded subscription is tied to the cash item present at the first
            // successful check, and it is made only once.
            if (!this.historyExpandedHandled 
                && this.chart.MainCashItemSeries != null)
            {
                this.chart.MainCashItemSeries.CashItem.HistoryExpanded += this.cashItem_HistoryExpanded;
                this.historyExpandedHandled = true;
            }

            // Any running or finished work is cancelled and the step list is cleared before the
            // visibility and data checks. Because of this, a hidden renderer or an empty history
            // leaves no steps.
            this.CancelLoading();

            if (!this.Visible ||
                this.chart.Model.Symbol == null ||
                this.chart.MainCashItemSeries == null ||
                this.chart.MainCashItemSeries.CashItem == null ||
                this.chart.MainCashItemSeries.CashItem.historicalData == null ||
                this.chart.MainCashItemSeries.CashItem.historicalData.Count == 0)
                return;

            var tempTasks = new List<StepProfile>();

            // The range runs from the first bar's left time to the last bar's right edge, taken as
            // UTC ticks.
            var from = this.chart.MainCashItemSeries.CashItem.historicalData[0, SeekOriginHistory.Begin].TimeLeft;
            var fromTmp = this.chart.MainCashItemSeries.CashItem.historicalData[0, SeekOriginHistory.End].TicksRight;
            var to = new DateTime(fromTmp, DateTimeKind.Utc);

            // The steps follow the chosen base period times the coefficient, aligned to the
            // current session container and the chart's time zone.
            var steps = HistoryStepsCalculator.GetSteps(from, to, this.GetBasePeriod(), this.StepCoefficient, this.CurrentSessionContainer, this.chart.Model.CurrentTimeZone);
            foreach (var step in steps)
            {
                // A step that starts before the first loaded bar is dropped, so no profile covers
                // a partly loaded period. For example, an hourly step starting at 10:00 is skipped
                // if history begins at 10:17.
                if (step.From >= from)
                {
                    tempTasks.Add(new StepProfile { Interval = step });
                }
            }

            // The list is published before any results exist. Draw skips entries whose task or
            // result is still null, and IsLoading reports them as loading.
            this.volumeAnalysisTasks = tempTasks;
            // The local copy is what the closure checks, because a later Reload overwrites the
            // field with its own source.
            var cancellationTokenSource = new CancellationTokenSource();
            this.cancellationTokenSource = cancellationTokenSource;
            Task.Factory.StartNew(() =>
            {
                // The last step, which may still be forming, gets its own calculation request over
                // its exact interval.
                if (tempTasks.Count > 0)
                {
                    var task = tempTasks.Last();
                    task.VolumeInfoTask = Core.Instance.VolumeAnalysis.CalculateProfile(this.RequestVolumeInfo(task.Interval.From, task.Interval.To, forceReload));
                    // The wait uses CancellationToken.None, so it runs to completion. Cancellation
                    // is checked only afterwards, and if set, the step's progress is aborted and
                    // disposed.
                    task.VolumeInfoTask.Progress.Wait(CancellationToken.None);

                    if (cancellationTokenSource.IsCancellationRequested)
                    {
                        task.VolumeInfoTask.Progress.AbortLoading();
                        task.VolumeInfoTask.Progress.Dispose();
                        return;
                    }
                }

                // All earlier steps share one request for one-minute bars from the first step's
                // start up to the last step's start, instead of one calculation per step.
                if (tempTasks.Count > 1)
                {
                    Period period = Period.MIN1;
                    var symbol = this.chart.Model.Symbol;
                    var requestParameters = new HistoryRequestParameters()
                    {
                        Symbol = this.chart.Model.Symbol,
                        Period = period,
                        CancellationToken = cancellationTokenSource.Token,
                        SessionsContainer = this.CurrentSessionContainer,
                        FromTime = tempTasks.First().Interval.From,
                        ToTime = tempTasks.Last().Interval.From,
                        HistoryType = this.chart.MainCashItemSeries.CashItem.historicalData.HistoryType,
                        Aggregation = new HistoryAggregationTime(period)
                    };
                    var fullHistory = symbol.GetHistory(requestParameters);
                    // Per-bar volume analysis is calculated over the fetched history with the
                    // general parameters. The steps are then built from this per-bar data.
                    var request = Core.Instance.VolumeAnalysis.CalculateProfile(fullHistory, this.GeneralCalculationParameters(forceReload));
                    request.Wait(CancellationToken.None);

                    if (cancellationTokenSource.IsCancellationRequested)
                    {
                        request.AbortLoading();
                        request.Dispose();
                        return;
                    }

                    // Each earlier step combines the data of every minute bar whose left time
                    // falls in [From, To). For example, an hourly step from 10:00 to 11:00 takes
                    // the bars from 10:00 through 10:59.
                    for (int i = tempTasks.Count - 2; i >= 0; i--)
                    {
                        var step = tempTasks[i];  
                        var filteredItems = fullHistory.Where(x => x.TimeLeft >= step.Interval.From && x.TimeLeft < step.Interval.To);

                        VolumeAnalysisData result = new VolumeAnalysisData();
                        foreach (IHistoryItem item in filteredItems)
                        {
                            if (item.VolumeAnalysisData != null)
                            {
                                result.Combine(item.VolumeAnalysisData);
                            }
                        }
                        // The combined data is wrapped in a CalculationTask with no Progress.
                        // IsLoading treats such a step as finished, and CancelLoading only
                        // disposes it.
                        step.VolumeInfoTask = new CalculationTask { Result = result };
                    }

                    // The shared request and the history are released once every earlier step has
                    // been combined.
                    request.AbortLoading();
                    request.Dispose();
                    fullHistory.Dispose();
                }
            });
        }
        catch (Exception ex)
        {
            // Only failures in the synchronous part are logged here. Exceptions thrown inside the
            // started task stay with that task.
            Core.Instance.Loggers.Log(ex);
        }
    }

    /// <summary>
    /// Stops all loading tasks.
    /// </summary>
    public void CancelLoading()
    {
        // The current source is cancelled first, so a background run that is waiting will abandon
        // its result when it checks.
        this.cancellationTokenSource?.Cancel();

        try
        {
            // For each step that has a task, any progress is aborted and disposed, then the task
            // itself is disposed.
            for (int i = 0; i < this.volumeAnalysisTasks.Count; i++)
            {
                if (this.volumeAnalysisTasks[i].VolumeInfoTask != null)
                {
                    if (this.volumeAnalysisTasks[i].VolumeInfoTask.Progress != null)
                    {
                        this.volumeAnalysisTasks[i].VolumeInfoTask.Progress.AbortLoading();
                        this.volumeAnalysisTasks[i].VolumeInfoTask.Progress.Dispose();
                    }

                    this.volumeAnalysisTasks[i].VolumeInfoTask.Dispose();
                }
            }

            // The list is emptied in place, so every holder of this same list instance sees it
            // empty.
            this.volumeAnalysisTasks.Clear();
        }
        catch (Exception ex)
        {
            Core.Instance.Loggers.Log(ex);
        }
    }

    // Handles HistoryExpanded event of CashItem.
    private void cashItem_HistoryExpanded(CashItem cashItem, int arg2, int arg3)
    {
        // The handler does nothing until Reload has produced steps, or when there is no cash item
        // or step profiles are disallowed.
        if (this.volumeAnalysisTasks.Count == 0 ||
            (this.chart.MainCashItemSeries?.CashItem == null ||
            this.chart.VolumeAnalysisRenderersSet != null && !this.chart.VolumeAnalysisRenderersSet.AllowStepProfile))
            return;

        if (!this.Visible)
            return;

        try
        {
            var lastStep = this.volumeAnalysisTasks[this.volumeAnalysisTasks.Count - 1];

            // A new step is added only once the last bar's right edge reaches the last step's end.
            // Before that, new bars still fall inside the existing last step.
            if (this.chart.MainCashItemSeries.CashItem.historicalData[0, SeekOriginHistory.End].TicksRight < lastStep.Interval.To.Ticks)
            {
                return;
            }

            // The next step starts where the last one ends and uses the same base period and
            // coefficient.
            var nextStep = HistoryStepsCalculator.GetNextStep(lastStep.Interval.To, this.GetBasePeriod(), this.StepCoefficient);

            var task = new StepProfile { Interval = nextStep };
            this.volumeAnalysisTasks.Add(task);

            // The new step is calculated in the background with no cancellation token. Draw skips
            // it until VolumeInfoTask and its result are set.
            Task.Factory.StartNew(() =>
            {
                task.VolumeInfoTask = Core.Instance.VolumeAnalysis.CalculateProfile(this.RequestVolumeInfo(task.Interval.From, task.Interval.To, false));
            });
        }
        catch (Exception ex)
        {
            Core.Instance.Loggers.Log(ex);
        }
    }

    /// <summary>
    /// Draws the renderer.
    /// </summary>
    /// <param name="gr">The <see cref="Graphics"/>.</param>
    /// <param name="window">The <see cref="ChartWindow"/>.</param>
    /// <param name="windowsContainer">The <see cref="ChartWindowsContainerBase"/>.</param>
    /// <param name="advParams">Additional params.</param>
    public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
    {
        if (!this.Visible ||
            this.chart.MainCashItemSeries == null)
            return;

        try
        {
            var area = window.ClientRectangle;
            // Drawing is clipped to the window, and the finally block always resets the clip.
            gr.SetClip(area);
            var chartScreenData = this.chart.MainCashItemSeries.ChartScreenData;

            List<POCIntersectionInfo> intersections = new List<POCIntersectionInfo>();
            // This ends up as the right edge of the last step handled with intersection tracking.
            // Intersections still open after the loop are extended to it.
            int minRect = - 1;
            foreach (var volumeAnalysisTask in this.volumeAnalysisTasks)
            {
                try
                {
                    if (volumeAnalysisTask.VolumeInfoTask?.Result == null)
                        continue;

                    var step = volumeAnalysisTask.Interval;
                    // A step that starts after the last on-screen bar's time cannot be visible.
                    if (step.From.Ticks > chartScreenData[chartScreenData.Count - 1].Time)
                        continue; // If step is out of view, skip it;

                    bool isLeftPartVisible = false;
                    // A step that ends before the first on-screen bar is kept only when max values
                    // are drawn until intersection, so its lines can extend into view. Otherwise
                    // it is skipped.
                    if (step.To.Ticks < chartScreenData[0].Time)
                    {
                        if (this.histogramSettings.DrawMaxValueUntilIntersection)
                        {
                            isLeftPartVisible = true;
                        }
                        else
                        {
                            continue; // If requested data is located before displayed data, skip it;
                        }
                    }

                    var settings = new PointConverterSettings(true);
                    int left = (int)window.PointsConverter.GetScreenX(step.From.Ticks, settings);

                    // If the step ends after the last bar's left time, the right edge becomes that
                    // bar's x plus the bar width. For example, for a step from 14:00 to 15:00
                    // whose last bar is at 14:19, the right edge is x(14:19) + BarsWidth, so no
                    // empty future space is used.
                    long maxValue = step.To.Ticks;
                    long chartMaxValue = long.MaxValue;
                    if (this.chart.MainCashItemSeries.CashItem != null && this.chart.MainCashItemSeries.CashItem.historicalData != null &&
                        this.chart.MainCashItemSeries.CashItem.historicalData.Count > 0)
                    {
                        chartMaxValue = this.chart.MainCashItemSeries.CashItem.historicalData[0, SeekOriginHistory.End].TicksLeft;
                    }

                    int right = 0;
                    if (maxValue > chartMaxValue)
                    {
                        right =(int)window.PointsConverter.GetScreenX(chartMaxValue, settings) + this.chart.BarsWidth;
                    }
                    else
                    {
                        right = (int)window.PointsConverter.GetScreenX(maxValue, settings);
                    }

                    if (right < 0)
                    {
                        if (this.histogramSettings.DrawMaxValueUntilIntersection)
                        {
                            isLeftPartVisible = true;
                        }
                        else
                        {
                            continue; // If step is out of view, skip it;
                        }
                    }

                    if (left > area.Right)
                        continue; // If step is out of view, skip it;

                    // Log and relative price scales need their converter. For any other data type
                    // the converter stays null.
                    ChartSeriesDataConverter cashSeriesDataConverter = null;
                    if (this.chart.mainPriceRenderer.cashSettings.DataType == ChartCashItemSeriesDataType.Log)
                        cashSeriesDataConverter = this.chart.mainPriceRenderer.cashSettings.logDataConverter;
                    else if (this.chart.mainPriceRenderer.cashSettings.DataType == ChartCashItemSeriesDataType.Relative)
                        cashSeriesDataConverter = this.chart.mainPriceRenderer.cashSettings.relativeDataConverter;

                    // For example, a step 200 px wide with width 40 gives an 80 px histogram.
                    int width = (right - left) * this.width / 100;

                    // The histogram is anchored to the step's right edge when Position is Right,
                    // and to its left edge otherwise. It spans the full window height.
                    var rectangle = new RectangleF
                    {
                        X = this.histogramSettings.Position == HistogramPosition.Right ? right - width : left,
                        Y = 0,
                        Width = width,
                        Height = window.ClientRectangle.Bottom
                    };

                    // For each open intersection whose price lies within this step's price range,
                    // the step's bars are scanned for the first one whose low-high range contains
                    // the price. The line is then extended to that bar's left x and closed.
                    if (this.histogramSettings.DrawMaxValueUntilIntersection && 
                        volumeAnalysisTask.VolumeInfoTask.Result != null && volumeAnalysisTask.VolumeInfoTask.Result.PriceLevels.Count > 0)
                    {
                        var volumeInfoTaskResultMinPrice = volumeAnalysisTask.VolumeInfoTask.Result.PriceLevels.Keys.Min();
                        var volumeInfoTaskResultMaxPrice = volumeAnalysisTask.VolumeInfoTask.Result.PriceLevels.Keys.Max();
                        var items = this.chart.MainCashItemSeries.CashItem.historicalData;
                        minRect = right;
                        for (int i = 0; i < intersections.Count; i++)
                        {
                            var intersection = intersections[i];
                            if (intersection.State != POCIntersectionState.Closed &&
                                intersection.State != POCIntersectionState.OutOfView &&
                                intersection.Price >= volumeInfoTaskResultMinPrice &&
                                intersection.Price <= volumeInfoTaskResultMaxPrice)
                            {
                                
                                // An open intersection that reaches a step lying wholly left of
                                // the screen is marked OutOfView and is not drawn later.
                                if (right < 0)
                                {
                                    intersection.State = POCIntersectionState.OutOfView;
                                    continue;
                                }

                                var start = (int)window.PointsConverter.GetBarIndex(step.From.Ticks);
                                var end = (int)window.PointsConverter.GetBarIndex(step.To.Ticks);
                                if (start >= 0 && end > start)
                                {
                                    for (int j = start; j < end; j++)
                                    {
                                        var item = items[j, SeekOriginHistory.Begin];
                                        var low = item[PriceType.Low];
                                        var high = item[PriceType.High];

                                        if (intersection.Price >= low && intersection.Price <= high)
                                        {
                                            intersection.Rectangle.Width += (int)window.PointsConverter.GetScreenX(item.TicksLeft, settings) - intersection.Rectangle.Right;
                                            intersection.State = POCIntersectionState.Closed;
                                            break;
                                        }
                                    }

                                    // If no bar in the step touched the price, the line is still
                                    // closed, at the step's left edge.
                                    if (intersection.State != POCIntersectionState.Closed)
                                    {
                                        intersection.State = POCIntersectionState.Closed;
                                        intersection.Rectangle.Width += left - intersection.Rectangle.Right;
                                    }
                                }
                            }
                        }
                    }

                    // Draw never adds to the intersection list itself, so the intersections it
                    // later extends or closes come back from this call.
                    this.histogramRenderer.DrawVolumeProfileHistogram(new VolumeProfileHistogramParameters[]
                    {
                        new VolumeProfileHistogramParameters()
                        {
                            VolumeAnalysisData = volumeAnalysisTask.VolumeInfoTask.Result,
                            Settings = this.histogramSettings,
                        }
                    }, this.chart.Model.Symbol, gr, window,
                    cashSeriesDataConverter, rectangle, this.chart.VolumeAnalysisRenderersSet.GeneralSettings.CustomStep, this.chart.Model.CurrentSymbolTickSize,
                        null, 1.0, intersections, isLeftPartVisible, this.chart.FormattedValueProvider, double.MaxValue, double.MinValue);
                }
                catch
                {
                    // A failure for one step skips only that step, and the rest are still drawn.
                    continue;
                }
            }

            // Lines still Started after the last step are extended to minRect. OutOfView lines are
            // not drawn.
            for (int i = 0; i < intersections.Count; i++)
            {
                var intersection = intersections[i];
                if (intersection.State != POCIntersectionState.OutOfView)
                {
                    if (intersection.State == POCIntersectionState.Started)
                    {
                        intersections[i].Rectangle.Width += minRect - intersections[i].Rectangle.Right;
                    }

                    DrawIntersection(intersection, area, gr);
                }
            }
        }
        catch
        {
        }
        finally
        {
            gr.ResetClip();
        }
    }

    private void DrawIntersection(POCIntersectionInfo intersection, Rectangle clipArea, Graphics gr)
    {
        // The rectangle is clipped horizontally to the window. For example, X = -30 and Width =
        // 100 with a clip Left of 0 become X = 0 and Width = 70.
        int left = (int)(clipArea.Left - intersection.Rectangle.Left);
        if (left > 0)
        {
            intersection.Rectangle.X += left;
            intersection.Rectangle.Width -= left;
        }

        int right = (int)(intersection.Rectangle.Right - clipArea.Right);
        if (right > 0)
        {
            intersection.Rectangle.Width -= right;
        }

        // Anything narrower than one pixel after clipping is not drawn.
        if (intersection.Rectangle.Width < 1)
            return;
        
        // A height of 1 is drawn as a line with the pen. Taller rectangles are filled with the
        // brush.
        if (intersection.Rectangle.Height == 1)
        {
            gr.DrawLine(intersection.Pen, intersection.Rectangle.X, intersection.Rectangle.Y,
                intersection.Rectangle.Right, intersection.Rectangle.Y);
            return;
        }

        gr.FillRectangle(intersection.Brush, intersection.Rectangle);
    }

    /// <summary>
    /// Handles theme change if this theme has been reloaded (AppTheme.Reloaded).
    /// </summary>
    /// <param name="applyToTable">Should be colors applied to the Table/Renderers.</param>
    public override void ThemeChanged(bool applyToTable)
    {
        base.ThemeChanged(applyToTable);

        // Forwarded so the histogram colours follow the new theme.
        this.HistogramSettings?.OnThemeChanged();
    }

    /// <summary>
    /// Sets renderer visibility.
    /// </summary>
    /// <param name="visibility">Visibility value.</param>
    internal override void ApplyVisibilityShowVolumeProfile(bool visibility)
    {
        // The stored command is updated, but a clone of it is what gets executed.
        this.ChartCommand.Visibility = visibility;
        chart.CommandProcessor.ExecuteCommand(this.ChartCommand.Clone() as IChartCommand);
    }

    /// <summary>
    /// Dispose.
    /// </summary>
    public override void Dispose()
    {
        // Background work is cancelled and the steps are released before the base renderer is
        // disposed.
        this.CancelLoading();
        base.Dispose();
    }

    /// <summary>
    /// Listed from Minute to Month, with the enum's integer values as item values, matching the
    /// cast in the Settings setter.
    /// </summary>
    static List<SelectItem> GetLocalizedStepTypes() => new List<SelectItem>
    {
        new SelectItem(loc._(StepProfilePeriod.Minute.GetDescription(), default, Strings.era_2055), (int)StepProfilePeriod.Minute),
        new SelectItem(loc._(StepProfilePeriod.Hour.GetDescription(), default, Strings.era_2055), (int)StepProfilePeriod.Hour),
        new SelectItem(loc._(StepProfilePeriod.Day.GetDescription(), default, Strings.era_2055), (int)StepProfilePeriod.Day),
        new SelectItem(loc._(StepProfilePeriod.Week.GetDescription(), default, Strings.era_2055), (int)StepProfilePeriod.Week),
        new SelectItem(loc._(StepProfilePeriod.Month.GetDescription(), default, Strings.era_2055), (int)StepProfilePeriod.Month)
    };

    BasePeriod GetBasePeriod()
    {
        // Minute and any value not listed here map to BasePeriod.Minute.
        return this.StepValue switch
        {
            StepProfilePeriod.Hour => BasePeriod.Hour,
            StepProfilePeriod.Day => BasePeriod.Day,
            StepProfilePeriod.Week => BasePeriod.Week,
            StepProfilePeriod.Month => BasePeriod.Month,
            _ => BasePeriod.Minute
        };
    }

    private VolumeAnalysisCalculationRequest RequestVolumeInfo(DateTime from, DateTime to, bool forceReload)
    {
        // To is pulled back by one tick so the end is exclusive. A step from 10:00 to 11:00
        // requests data up to just before 11:00, matching the [From, To) filter used for earlier
        // steps.
        return new VolumeAnalysisCalculationRequest
        {
            Symbol = this.chart.Model.Symbol,
            FilteredVolume = this.chart.VolumeAnalysisRenderersSet.GeneralSettings.FilteredValue,
            CustomStep = this.chart.VolumeAnalysisRenderersSet.GeneralSettings.CustomStep,
            DeltaCalculationType = VolumeAnalysisUtils.ConvertToDeltaCalculationType(this.chart.VolumeAnalysisRenderersSet.GeneralSettings.DeltaCalculationType, this.chart.Model.Symbol),
            CustomTickSize = this.chart.Model.CustomTickSize,
            ForceReload = forceReload,
            SessionsContainer = this.CurrentSessionContainer,
            From = from,
            To = to.AddTicks(-1),
            CalculatePriceLevels = true
        };
    }

    private VolumeAnalysisCalculationParameters GeneralCalculationParameters(bool forceReload)
    {
        // These are the same volume settings as RequestVolumeInfo, but without symbol or range,
        // because they are applied to history that has already been fetched.
        return new VolumeAnalysisCalculationParameters
        {
            FilteredVolume = this.chart.VolumeAnalysisRenderersSet.GeneralSettings.FilteredValue,
            CustomStep = this.chart.VolumeAnalysisRenderersSet.GeneralSettings.CustomStep,
            DeltaCalculationType = VolumeAnalysisUtils.ConvertToDeltaCalculationType(this.chart.VolumeAnalysisRenderersSet.GeneralSettings.DeltaCalculationType, this.chart.Model.Symbol),
            CustomTickSize = this.chart.Model.CustomTickSize,
            ForceReload = forceReload,
            SessionsContainer = this.CurrentSessionContainer,
            CalculatePriceLevels = true,
        };
    }

    /// <summary>
    /// Pairs one step interval with its calculation. VolumeInfoTask stays null until a background
    /// task assigns it.
    /// </summary>
    private class StepProfile
    {
        private Interval<DateTime> interval;
        private IVolumeAnalysisCalculationTask volumeInfoTask;

        public Interval<DateTime> Interval { get => this.interval; set => this.interval = value; }
        public IVolumeAnalysisCalculationTask VolumeInfoTask { get => this.volumeInfoTask; set => this.volumeInfoTask = value; }
    }

    /// <summary>
    /// Holds a result built by combining minute bars. Progress is never set here, so it stays null.
    /// </summary>
    private class CalculationTask : IVolumeAnalysisCalculationTask
    {
        private VolumeAnalysisData result;

        private IVolumeAnalysisCalculationProgress progress;
        public VolumeAnalysisData Result { get => this.result; set => this.result = value; }

        public IVolumeAnalysisCalculationProgress Progress { get => this.progress; set => this.progress = value; }

        /// <summary>
        /// There is nothing to release. CancelLoading still calls this for every step.
        /// </summary>
        public void Dispose()
        {
            
        }
    }
}
