/*
 * Draws a chart overlay for a price-targets drawing that is tied to a strategy. When expanded, the
 * overlay shows the base drawing, a status badge, a row of controls (run/stop, logs, a percentage
 * editor, open strategy, a mode menu) and an optional log list. The chart is not known until the
 * first Draw, which stores it, hooks its mouse events and, for a new strategy, loads defaults and
 * pushes settings. Percentage and mode edits, point drags and the data tool's change events all
 * lead to ApplyStrategySettings, which sends point prices and times plus the chart's symbol,
 * account and period to the data tool. The percentage and mode controls take mouse input only
 * while the strategy is stopped or not saved.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

public class TPAStrategyToolView : PriceTargetsToolView
{
    /// <summary>
    /// Null until the first Draw call. ApplyStrategySettings returns early while it is null, and
    /// the mouse handlers are attached to it.
    /// </summary>
    private Chart chart;
    private UIButton collapseButton;
    private UIButton runStopButton;
    private UIButton openStrategyButton;
    private UIButton logsButton;
    private UINumericLabel percentageLabel;
    private UIMenuLabel modeLabel;
    /// <summary>
    /// Flipped by the logs button. While true, Draw lists the tool's log events below the controls.
    /// </summary>
    private bool showLogs;
    /// <summary>
    /// While true, Draw skips the base drawing and every control except the collapse button.
    /// </summary>
    private bool isCollapsed;
    /// <summary>
    /// Refreshed from the theme in OnThemeChanged. It colours the missing-strategy warning and the
    /// log lines.
    /// </summary>
    private ColorResource warningColor = new ColorResource();
    public override string Title => dataCacheTool.Name;

    /// <summary>
    /// True only when the tool has a strategy whose state is Stopped or NotSaved. A missing
    /// strategy gives false, so the run/stop button shows its second caption and the percentage and
    /// mode controls ignore presses.
    /// </summary>
    private bool StrategyIsStopped
    {
        get
        {
            if (dataCacheTool is TPAStrategyDataCacheTool tPAStrategyDataCacheTool && tPAStrategyDataCacheTool.tpaStrategy != null && (tPAStrategyDataCacheTool.tpaStrategy.State == StrategyState.Stopped || tPAStrategyDataCacheTool.tpaStrategy.State == StrategyState.NotSaved))
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Builds the controls and wires their handlers. The label text is filled from the tool's
    /// current values, and OnThemeChanged colours the controls. The run/stop button gets no text
    /// until Draw sets it.
    /// </summary>
    public TPAStrategyToolView(DataCacheTool dataCacheTool)
        : base(dataCacheTool)
    {
        runStopButton = new UIButton { IsActive = true };
        runStopButton.AddClickHandler(this.OnRunStopClick);
        collapseButton = new UIButton { IsActive = true, Text = j.ll.겛걵() };
        collapseButton.AddClickHandler(this.OnCollapseClick);
        openStrategyButton = new UIButton { IsActive = true, Text = j.ll.갾걺() };
        openStrategyButton.AddClickHandler(this.OnOpenStrategyClick);
        logsButton = new UIButton { IsActive = false, Text = j.ll.겱걊() };
        logsButton.AddClickHandler(this.OnLogsClick);
        percentageLabel = new UINumericLabel { SettingItemFactory = CreatePercentageSettingItem };
        percentageLabel.AddValueChangedHandler(this.OnPercentageValueChanged);
        UpdatePercentageText();
        modeLabel = new UIMenuLabel { MenuItemsFactory = GetModeMenuItems };
        UpdateModeText();
        OnThemeChanged();
        // External changes to percentage or mode refresh the labels, and disposal of the tool
        // removes this drawing from the chart. Dispose removes these same three handlers.
        if (dataCacheTool is TPAStrategyDataCacheTool)
        {
            ((TPAStrategyDataCacheTool)dataCacheTool).BTCPercentageChanged += OnBTCPercentageChanged;
            ((TPAStrategyDataCacheTool)dataCacheTool).ModeValueChanged += OnModeValueChanged;
            ((TPAStrategyDataCacheTool)dataCacheTool).OnDispose += OnDataCacheToolDisposed;
        }
        // The pattern matches only when IsNewStrategy is true. ApplyStrategySettings returns at
        // once while chart is null, so the first Draw repeats this push once the chart is known.
        if (dataCacheTool is TPAStrategyDataCacheTool { IsNewStrategy: not false })
        {
            ApplyStrategySettings();
        }
    }

    /// <summary>
    /// Each item's Tag (0 or 1) is stored as ModeValue by OnModeMenuItemClick.
    /// ApplyStrategySettings later casts that value to PriceTargetsMode.
    /// </summary>
    private List<NativeMenuItem> GetModeMenuItems()
    {
        return new List<NativeMenuItem>
        {
            new NativeMenuItem
            {
                Text = GetModeName(0),
                Tag = 0,
                Action = OnModeMenuItemClick
            },
            new NativeMenuItem
            {
                Text = GetModeName(1),
                Tag = 1,
                Action = OnModeMenuItemClick
            }
        };
    }

    /// <summary>
    /// Only modes 0 and 1 have a localized name; any other value gives an empty label.
    /// </summary>
    private string GetModeName(int mode)
    {
        switch (mode)
        {
            case 0:
                return TradingPlatform.BusinessLayer.loc._(j.ll.겇갾(), null, j.ll.갾겹());
            case 1:
                return TradingPlatform.BusinessLayer.loc._(j.ll.겇걎(), null, j.ll.갾겹());
            default:
                return string.Empty;
        }
    }

    private void OnDataCacheToolDisposed()
    {
        chart.Drawings.Remove(dataCacheTool);
    }

    private void OnBTCPercentageChanged()
    {
        UpdatePercentageText();
    }

    /// <summary>
    /// Besides relabelling, settings are reapplied so the tool's brush and the choice of price
    /// points follow the new mode.
    /// </summary>
    private void OnModeValueChanged()
    {
        UpdateModeText();
        ApplyStrategySettings();
    }

    /// <summary>
    /// Used by the percentage label to build its editor: a double from 0 to 100 in steps of 0.01,
    /// seeded with the current BTCPercentage.
    /// </summary>
    private SettingItem CreatePercentageSettingItem()
    {
        SettingItemDouble settingItemDouble = new SettingItemDouble(j.ll.갾걉(), ((TPAStrategyDataCacheTool)dataCacheTool).BTCPercentage, 0);
        settingItemDouble.Minimum = 0.0;
        settingItemDouble.Maximum = 100.0;
        settingItemDouble.Increment = 0.01;
        settingItemDouble.UseTradingNumeric = true;
        return settingItemDouble;
    }

    /// <summary>
    /// Values that are not doubles, or that equal the stored percentage, are ignored, so
    /// re-entering the same number does not push settings again.
    /// </summary>
    private void OnPercentageValueChanged(object value)
    {
        if (value is double && !((double)value).Equals(((TPAStrategyDataCacheTool)dataCacheTool).BTCPercentage))
        {
            ((TPAStrategyDataCacheTool)dataCacheTool).BTCPercentage = (double)value;
            UpdatePercentageText();
            ApplyStrategySettings();
        }
    }

    private void OnModeMenuItemClick(NativeMenuItem item)
    {
        object tag = item.Tag;
        if (tag is int)
        {
            int modeValue = (int)tag;
            ((TPAStrategyDataCacheTool)dataCacheTool).ModeValue = modeValue;
            UpdateModeText();
            ApplyStrategySettings();
        }
    }

    /// <summary>
    /// Settings are applied first so the strategy handed to the opened plugin carries current
    /// values. UseExisting = true is passed on the open-plugin command.
    /// </summary>
    private void OnOpenStrategyClick(UIButton button)
    {
        ApplyStrategySettings();
        TPAStrategyDataCacheTool tPAStrategyDataCacheTool = (TPAStrategyDataCacheTool)dataCacheTool;
        Core.Instance.Loggers.Log(j.ll.갾겇());
        Application.Instance.SendCommand(new ApplicationCommandOpenPlugin
        {
            Name = j.ll.갾건(),
            UseExisting = true,
            Parameters = new PluginParameters().Add(j.ll.걉(), tPAStrategyDataCacheTool.tpaStrategy)
        });
        Core.Instance.Loggers.Log(j.ll.갾겛());
    }

    private void OnLogsClick(UIButton button)
    {
        showLogs = !showLogs;
        logsButton.IsActive = showLogs;
    }

    private void OnCollapseClick(UIButton button)
    {
        isCollapsed = !isCollapsed;
        collapseButton.IsActive = isCollapsed;
    }

    /// <summary>
    /// Starting applies settings first so the strategy runs with the drawing's current points.
    /// Stopping needs a Yes from the confirmation dialog; the dialog's callback does the stop.
    /// </summary>
    private void OnRunStopClick(UIButton button)
    {
        if (!(dataCacheTool is TPAStrategyDataCacheTool tPAStrategyDataCacheTool))
        {
            return;
        }
        if (tPAStrategyDataCacheTool.tpaStrategy.State == StrategyState.NotSaved || tPAStrategyDataCacheTool.tpaStrategy.State == StrategyState.Stopped)
        {
            ApplyStrategySettings();
            tPAStrategyDataCacheTool.RunStrategy();
        }
        else
        {
            Application.Instance.Notifications.ShowConfirmation(j.ll.갾겕(), result =>
            {
                if (result == MessageBoxResult.Yes)
                {
                    tPAStrategyDataCacheTool.StopStrategy();
                }
            });
        }
    }

    /// <summary>
    /// Turns the drawing's points into strategy settings. Point 0's Y is the first price, and the X
    /// values of points 0 and 1 are passed as the last two arguments. Mode 0 takes points 2 then 3
    /// as the second and third prices, and any other mode swaps them. For example, in mode 1 value2
    /// = Points[3][1] and value3 = Points[2][1].
    /// </summary>
    private void ApplyStrategySettings()
    {
        try
        {
            if (!(dataCacheTool is TPAStrategyDataCacheTool tPAStrategyDataCacheTool) || chart == null)
            {
                return;
            }
            // SelectedMode must be set before the points are read, because the index choice below
            // depends on it.
            tPAStrategyDataCacheTool.SelectedMode = (PriceTargetsDataCacheTool.PriceTargetsMode)((TPAStrategyDataCacheTool)dataCacheTool).ModeValue;
            tPAStrategyDataCacheTool.ChangeAreaBrushByMode(tPAStrategyDataCacheTool.SelectedMode);
            double value = dataCacheTool.Points[0][1];
            double value2 = dataCacheTool.Points[((tPAStrategyDataCacheTool.SelectedMode != 0) ? 3 : 2)][1];
            double value3 = dataCacheTool.Points[((tPAStrategyDataCacheTool.SelectedMode != 0) ? 2 : 3)][1];
            double num = dataCacheTool.Points[0][0];
            double num2 = dataCacheTool.Points[1][0];
            // With fewer than two points placed, both X values are sent as 0.
            if (dataCacheTool.PointsInitialized < 2)
            {
                num = 0.0;
                num2 = 0.0;
            }
            // The success flag of TryGetPeriod is not checked; period is passed on as the out
            // parameter left it.
            chart.Model.Aggregation.TryGetPeriod(out var period);
            tPAStrategyDataCacheTool.ApplySettings(chart.Model.Symbol, chart.Model.Account, value, value2, value3, period, ((TPAStrategyDataCacheTool)dataCacheTool).BTCPercentage, ((TPAStrategyDataCacheTool)dataCacheTool).ModeValue, num, num2);
        }
        catch (Exception exception)
        {
            Core.Instance.Loggers.Log(exception);
        }
    }

    /// <summary>
    /// The first call captures the chart and does the one-time setup. Layout: x is the leftmost of
    /// points 0 and 1, and the control row sits 50 px below point 2's Y, or 50 px above point 3's Y
    /// when buttons are set to Top. For example, with point 2 at y=300 and point 3 at y=120, the
    /// row is at 350, or at 70 for Top.
    /// </summary>
    public override void Draw(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
    {
        if (chart == null)
        {
            chart = param.EvnorixChart;
            percentageLabel.Chart = chart;
            SubscribeChartEvents(chart);
            if (dataCacheTool is TPAStrategyDataCacheTool tPAStrategyDataCacheTool && tPAStrategyDataCacheTool.IsNewStrategy)
            {
                tPAStrategyDataCacheTool.ForceGetDefaults();
                ApplyStrategySettings();
            }
        }
        if (!isCollapsed)
        {
            base.Draw(gr, ww, param);
        }
        if (!(dataCacheTool is TPAStrategyDataCacheTool tPAStrategyDataCacheTool2))
        {
            return;
        }
        if (tPAStrategyDataCacheTool2.PointsInitialized < 2)
        {
            return;
        }
        // A first point with price 0 is filled from current prices, and the screen points are
        // recomputed before the layout below reads them.
        if (tPAStrategyDataCacheTool2.Points[0][1] == 0.0)
        {
            tPAStrategyDataCacheTool2.ApplyCurrentPricesToPoints();
            UpdateScreenPoints(ww);
        }
        int num = Math.Min(screenPoints[0][0], screenPoints[1][0]);
        int num2 = screenPoints[2][1];
        int num3 = screenPoints[3][1];
        int num4 = num2 + 50;
        if (tPAStrategyDataCacheTool2.ControlButtonsPosition == TPAStrategyDataCacheToolControlButtonsPosition.Top)
        {
            num4 = num3 - 50;
        }
        if (isCollapsed)
        {
            collapseButton.Text = j.ll.걼걫();
        }
        else
        {
            collapseButton.Text = j.ll.겛걵();
        }
        // Drawn 40 px left of the row and shown even when collapsed, so the overlay can be
        // expanded again.
        collapseButton.Draw(gr, num - 40, num4);
        if (isCollapsed)
        {
            return;
        }
        // With no strategy, a warning naming the strategy is drawn 30 px below point 2, and no
        // further controls are drawn.
        if (tPAStrategyDataCacheTool2.tpaStrategy == null)
        {
            gr.DrawString(j.ll.갾걳() + tPAStrategyDataCacheTool2.StrategyName + j.ll.갾겋(), param.Font, warningColor.Brush, num, num2 + 30);
            return;
        }
        string text = string.Empty;
        System.Drawing.Color color = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
        // NotSaved and Stopped share one caption in the primary text colour. Failed uses the
        // warning colour, and every other state uses the success colour.
        switch (tPAStrategyDataCacheTool2.tpaStrategy.State)
        {
            case StrategyState.NotSaved:
            case StrategyState.Stopped:
                text = j.ll.갾걢();
                break;
            case StrategyState.Failed:
                text = j.ll.갾겍();
                color = ThemeManager.Instance.CurrentTheme.WarningColor;
                break;
            default:
                text = j.ll.갾겨();
                color = ThemeManager.Instance.CurrentTheme.SuccessColor;
                break;
        }
        string text2 = j.ll.갾걬() + text;
        // The badge is 25 px tall and 25 px below point 2. Its width is the text's width in the 15
        // pt font plus 10, while the text itself is drawn in the 11.25 pt font.
        System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle(num, num2 + 25, (int)gr.MeasureString(text2, TradingPlatform.PresentationLayer.Plugins.Resources.Fonts.Regular15F).Width + 10, 25);
        gr.FillRectangle(new SolidBrush(System.Drawing.Color.FromArgb(200, ThemeManager.Instance.CurrentTheme.SecondaryBackColor)), rectangle);
        gr.DrawRectangle(new Pen(ThemeManager.Instance.CurrentTheme.SecondaryBackColor), rectangle);
        gr.DrawString(text2, TradingPlatform.PresentationLayer.Plugins.Resources.Fonts.Regular1125F, new SolidBrush(color), rectangle, Utils.StringFormatNearCenter);
        if (StrategyIsStopped)
        {
            runStopButton.Text = j.ll.갾걮();
        }
        else
        {
            runStopButton.Text = j.ll.겵겐();
        }
        // Each control is placed 5 px right of the previous one's ClientRectangle. The draw order
        // therefore fixes the left-to-right order, and each control must be drawn before the next
        // one's position is read.
        runStopButton.Draw(gr, num, num4);
        logsButton.Draw(gr, runStopButton.ClientRectangle.Right + 5, num4);
        percentageLabel.Draw(gr, logsButton.ClientRectangle.Right + 5, num4);
        openStrategyButton.Draw(gr, percentageLabel.ClientRectangle.Right + 5, num4);
        modeLabel.Draw(gr, openStrategyButton.ClientRectangle.Right + 5, num4);
        if (!showLogs)
        {
            return;
        }
        int i = num2 + ((tPAStrategyDataCacheTool2.ControlButtonsPosition == TPAStrategyDataCacheToolControlButtonsPosition.Top) ? 50 : 75);
        gr.DrawString(j.ll.갾겵(), param.Font, warningColor.Brush, num, i);
        if (tPAStrategyDataCacheTool2.Logs.Count > 0)
        {
            for (int num5 = tPAStrategyDataCacheTool2.Logs.Count - 1; num5 >= 0; num5--)
            {
                i += 16;
                gr.DrawString(tPAStrategyDataCacheTool2.Logs[num5].Event, param.Font, warningColor.Brush, num, i);
            }
        }
        else
        {
            gr.DrawString(j.ll.갾걥(), param.Font, warningColor.Brush, num, i + 18);
        }
    }

    /// <summary>
    /// The null guard covers calls made before the label exists. The percentage is formatted with a
    /// format string and inserted into a localized template.
    /// </summary>
    private void UpdatePercentageText()
    {
        if (percentageLabel != null)
        {
            percentageLabel.Text = string.Format(TradingPlatform.BusinessLayer.loc._(j.ll.갾갾(), null, j.ll.갾겹()), ((TPAStrategyDataCacheTool)dataCacheTool).BTCPercentage.ToString(j.ll.걤걋()));
        }
    }

    private void UpdateModeText()
    {
        if (modeLabel != null)
        {
            modeLabel.Text = GetModeName(((TPAStrategyDataCacheTool)dataCacheTool).ModeValue);
        }
    }

    /// <summary>
    /// Also runs from the constructor, after every control it touches has been created.
    /// </summary>
    public override void OnThemeChanged()
    {
        base.OnThemeChanged();
        runStopButton.ApplyTheme();
        openStrategyButton.ApplyTheme();
        logsButton.ApplyTheme();
        collapseButton.ApplyTheme();
        percentageLabel.ApplyTheme();
        warningColor.Color = ThemeManager.Instance.CurrentTheme.WarningColor;
    }

    /// <summary>
    /// Removes the handlers added in the constructor and by the first Draw. If Draw never ran,
    /// chart is null and the unsubscribe does nothing.
    /// </summary>
    public override void Dispose()
    {
        if (dataCacheTool is TPAStrategyDataCacheTool)
        {
            ((TPAStrategyDataCacheTool)dataCacheTool).BTCPercentageChanged -= OnBTCPercentageChanged;
            ((TPAStrategyDataCacheTool)dataCacheTool).ModeValueChanged -= OnModeValueChanged;
            ((TPAStrategyDataCacheTool)dataCacheTool).OnDispose -= OnDataCacheToolDisposed;
        }
        UnsubscribeChartEvents(chart);
        base.Dispose();
    }

    /// <summary>
    /// The handlers are attached to the chart field; Draw assigns that field before calling this.
    /// </summary>
    private void SubscribeChartEvents(Chart targetChart)
    {
        if (chart != null)
        {
            chart.MouseClick += OnChartMouseClick;
            chart.MouseMove += OnChartMouseMove;
            chart.MouseDown += OnChartMouseDown;
        }
    }

    private void UnsubscribeChartEvents(Chart targetChart)
    {
        if (chart != null)
        {
            chart.MouseClick -= OnChartMouseClick;
            chart.MouseMove -= OnChartMouseMove;
            chart.MouseDown -= OnChartMouseDown;
        }
    }

    private void OnChartMouseMove(object sender, ChartMouseNativeEventArgs e)
    {
        if (IsInputIgnored())
        {
            return;
        }
        runStopButton.ProcessMouseMove(e);
        openStrategyButton.ProcessMouseMove(e);
        logsButton.ProcessMouseMove(e);
        collapseButton.ProcessMouseMove(e);
        percentageLabel.ProcessMouseMove(e);
        modeLabel.ProcessMouseMove(e);
    }

    /// <summary>
    /// Percentage and mode presses are forwarded only while the strategy is stopped or not saved,
    /// so those settings cannot be edited while it runs.
    /// </summary>
    private void OnChartMouseDown(object sender, ChartMouseNativeEventArgs e)
    {
        if (IsInputIgnored())
        {
            return;
        }
        runStopButton.ProcessMouseDown(e);
        openStrategyButton.ProcessMouseDown(e);
        if (StrategyIsStopped)
        {
            percentageLabel.ProcessMouseDown(e);
            modeLabel.ProcessMouseDown(e);
        }
        logsButton.ProcessMouseDown(e);
        collapseButton.ProcessMouseDown(e);
    }

    private void OnChartMouseClick(object sender, ChartMouseNativeEventArgs e)
    {
        if (IsInputIgnored())
        {
            return;
        }
        runStopButton.ProcessMouseClick(e);
        openStrategyButton.ProcessMouseClick(e);
        if (StrategyIsStopped)
        {
            percentageLabel.ProcessMouseClick(e);
            modeLabel.ProcessMouseClick(e);
        }
        logsButton.ProcessMouseClick(e);
        collapseButton.ProcessMouseClick(e);
    }

    /// <summary>
    /// Input is dropped while chart input is suppressed, or when the tool has no symbol or its
    /// symbol differs from the chart's instrument.
    /// </summary>
    private bool IsInputIgnored()
    {
        if (ChartInputState.IsSuppressed)
        {
            return true;
        }
        return dataCacheTool?.Symbol == null || !dataCacheTool.Symbol.Equals(chart.Instrument);
    }

    /// <summary>
    /// After the base class moves a point, settings are pushed again so the strategy follows the
    /// dragged drawing.
    /// </summary>
    protected override void MoveScreenPoints(ChartWindow ww, int pointNo, double newX, double newY, ChartCashItemSeries cashItemSeries = null, bool callFireUpdate = true, bool callUpdateAdditionalPoints = true)
    {
        base.MoveScreenPoints(ww, pointNo, newX, newY, cashItemSeries, callFireUpdate, callUpdateAdditionalPoints);
        ApplyStrategySettings();
    }
}
