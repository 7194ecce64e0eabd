/*
 * Draws a rectangle drawing tied to a strategy, with a row of controls below it (run/stop, a
 * percentage editor, a side menu, open strategy, logs) and an optional log list. The first Draw
 * captures the chart, hooks its mouse events and pushes settings. Percentage edits, side picks and
 * moves of the drawing push settings again through ApplyStrategySettings, which sends the chart's
 * symbol, account, main-series period and percentage. Picking a side also recolours the drawing
 * with the theme's buy or sell colour. Here the percentage is an integer, and every control takes
 * clicks whatever state the strategy is in.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

public class WhaleSplashToolView : RectangleToolView
{
    /// <summary>
    /// Null until the first Draw call. Mouse handlers are attached to it, and ApplyStrategySettings
    /// reads it.
    /// </summary>
    private Chart chart;
    private UIButton runStopButton;
    private UINumericLabel percentageLabel;
    private UIMenuLabel sideLabel;
    private UIButton openStrategyButton;
    private UIButton logsButton;
    private ColorResource warningColor = new ColorResource();
    private bool showLogs;

    /// <summary>
    /// Builds the controls and wires their handlers. The tool's percentage and side events only
    /// relabel; they do not push settings.
    /// </summary>
    public WhaleSplashToolView(DataCacheTool dataCacheTool)
        : base(dataCacheTool)
    {
        runStopButton = new UIButton { IsActive = true };
        runStopButton.AddClickHandler(this.OnRunStopClick);
        openStrategyButton = new UIButton { IsActive = true };
        openStrategyButton.AddClickHandler(this.OnOpenStrategyClick);
        percentageLabel = new UINumericLabel { SettingItemFactory = CreatePercentageSettingItem };
        percentageLabel.AddValueChangedHandler(this.OnPercentageValueChanged);
        UpdatePercentageText();
        sideLabel = new UIMenuLabel { MenuItemsFactory = GetSideMenuItems };
        UpdateSideText();
        logsButton = new UIButton { IsActive = false, Text = j.ll.겱걊() };
        logsButton.AddClickHandler(this.OnLogsClick);
        OnThemeChanged();
        if (dataCacheTool is WhaleSplashDataCacheTool)
        {
            ((WhaleSplashDataCacheTool)dataCacheTool).BTCPercentageChanged += OnBTCPercentageChanged;
            ((WhaleSplashDataCacheTool)dataCacheTool).SideChanged += OnSideChanged;
        }
    }

    /// <summary>
    /// Settings are pushed only once the chart's main series has loaded historical data, and until
    /// then the call does nothing. Side is not an argument here because the side handler writes it
    /// to the tool itself.
    /// </summary>
    private void ApplyStrategySettings()
    {
        if (dataCacheTool is WhaleSplashDataCacheTool whaleSplashDataCacheTool && chart.MainCashItemSeries != null && chart.MainCashItemSeries.CashItem != null && chart.MainCashItemSeries.CashItem.historicalData != null)
        {
            whaleSplashDataCacheTool.ApplySettings(chart.Model.Symbol, chart.Model.Account, chart.MainCashItemSeries.CashItem.historicalData.Period, ((WhaleSplashDataCacheTool)dataCacheTool).BTCPercentage);
        }
    }

    /// <summary>
    /// The first call captures the chart, hooks input and pushes settings. The control row starts
    /// at the leftmost of points 0 and 1, 20 px below point 2's Y, with each control 5 px right of
    /// the previous one. The log header is 50 px below point 2, followed by entries newest first,
    /// 16 px apart.
    /// </summary>
    public override void Draw(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
    {
        if (chart == null)
        {
            chart = param.EvnorixChart;
            percentageLabel.Chart = chart;
            SubscribeChartEvents(chart);
            ApplyStrategySettings();
        }
        base.Draw(gr, ww, param);
        if (StrategyIsStopped)
        {
            runStopButton.Text = j.ll.갾걮();
        }
        else
        {
            runStopButton.Text = j.ll.겵겐();
        }
        openStrategyButton.Text = j.ll.갾걺();
        int x = Math.Min(screenPoints[0][0], screenPoints[1][0]);
        int num = screenPoints[2][1];
        runStopButton.Draw(gr, x, num + 20);
        percentageLabel.Draw(gr, runStopButton.ClientRectangle.Right + 5, num + 20);
        sideLabel.Draw(gr, percentageLabel.ClientRectangle.Right + 5, num + 20);
        openStrategyButton.Draw(gr, sideLabel.ClientRectangle.Right + 5, num + 20);
        logsButton.Draw(gr, openStrategyButton.ClientRectangle.Right + 5, num + 20);
        if (showLogs && dataCacheTool is WhaleSplashDataCacheTool whaleSplashDataCacheTool)
        {
            int num2 = num + 50;
            gr.DrawString(j.ll.갾겵(), param.Font, warningColor.Brush, x, num2);
            if (whaleSplashDataCacheTool.Logs.Count > 0)
            {
                for (int num3 = whaleSplashDataCacheTool.Logs.Count - 1; num3 >= 0; num3--)
                {
                    num2 += 16;
                    gr.DrawString(whaleSplashDataCacheTool.Logs[num3].Event, param.Font, warningColor.Brush, x, num2);
                }
            }
            else
            {
                gr.DrawString(j.ll.갾걥(), param.Font, warningColor.Brush, x, num2 + 18);
            }
        }
    }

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

    /// <summary>
    /// When the drawing is moved, settings are pushed again; they are skipped until Draw has
    /// supplied the chart.
    /// </summary>
    public override void ProcessNewPosition(ChartWindow window, double x, double y, ChartCashItemSeries cashItemSeries = null)
    {
        base.ProcessNewPosition(window, x, y, cashItemSeries);
        if (chart != null)
        {
            ApplyStrategySettings();
        }
    }

    public override void OnThemeChanged()
    {
        base.OnThemeChanged();
        runStopButton.ApplyTheme();
        openStrategyButton.ApplyTheme();
        logsButton.ApplyTheme();
        percentageLabel.ApplyTheme();
        sideLabel.ApplyTheme();
        warningColor.Color = ThemeManager.Instance.CurrentTheme.WarningColor;
    }

    /// <summary>
    /// Input is not forwarded while IsInputIgnored holds.
    /// </summary>
    private void OnChartMouseMove(object sender, ChartMouseNativeEventArgs e)
    {
        if (IsInputIgnored())
        {
            return;
        }
        runStopButton.ProcessMouseMove(e);
        openStrategyButton.ProcessMouseMove(e);
        logsButton.ProcessMouseMove(e);
        ((UIButton)percentageLabel).ProcessMouseMove(e);
        sideLabel.ProcessMouseMove(e);
    }

    private void OnChartMouseDown(object sender, ChartMouseNativeEventArgs e)
    {
        if (IsInputIgnored())
        {
            return;
        }
        runStopButton.ProcessMouseDown(e);
        openStrategyButton.ProcessMouseDown(e);
        logsButton.ProcessMouseDown(e);
        percentageLabel.ProcessMouseDown(e);
        sideLabel.ProcessMouseDown(e);
    }

    private void OnChartMouseClick(object sender, ChartMouseNativeEventArgs e)
    {
        if (IsInputIgnored())
        {
            return;
        }
        runStopButton.ProcessMouseClick(e);
        openStrategyButton.ProcessMouseClick(e);
        logsButton.ProcessMouseClick(e);
        ((UIButton)percentageLabel).ProcessMouseClick(e);
        sideLabel.ProcessMouseClick(e);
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
        return (object)dataCacheTool?.Symbol == null || !dataCacheTool.Symbol.Equals(chart.Instrument);
    }

    /// <summary>
    /// Removes the handlers added in the constructor and by the first Draw.
    /// </summary>
    public override void Dispose()
    {
        if (dataCacheTool is WhaleSplashDataCacheTool)
        {
            ((WhaleSplashDataCacheTool)dataCacheTool).BTCPercentageChanged -= OnBTCPercentageChanged;
            ((WhaleSplashDataCacheTool)dataCacheTool).SideChanged -= OnSideChanged;
        }
        UnsubscribeChartEvents(chart);
        base.Dispose();
    }

    /// <summary>
    /// Does nothing until Draw has set chart. Starting pushes settings first so the strategy runs
    /// with the current drawing.
    /// </summary>
    private void OnRunStopClick(UIButton button)
    {
        if (dataCacheTool is WhaleSplashDataCacheTool whaleSplashDataCacheTool && chart != null)
        {
            // A missing strategy is treated as stopped. Unlike the TPA view, stopping happens with no
            // confirmation.
            if (whaleSplashDataCacheTool.whaleSplashStrategy == null || whaleSplashDataCacheTool.whaleSplashStrategy.State == StrategyState.NotSaved || whaleSplashDataCacheTool.whaleSplashStrategy.State == StrategyState.Stopped)
            {
                ApplyStrategySettings();
                whaleSplashDataCacheTool.RunStrategy();
            }
            else
            {
                whaleSplashDataCacheTool.StopStrategy();
            }
        }
    }

    /// <summary>
    /// Requires an existing strategy. The plugin receives the strategy and its name with a suffix
    /// appended, and is marked with this chart's ID.
    /// </summary>
    private void OnOpenStrategyClick(UIButton button)
    {
        if (dataCacheTool is WhaleSplashDataCacheTool whaleSplashDataCacheTool && whaleSplashDataCacheTool.whaleSplashStrategy != null && chart != null)
        {
            Application.Instance.SendCommand(new ApplicationCommandOpenPlugin
            {
                Name = j.ll.걩겞(),
                Parameters = new PluginParameters(j.ll.걩겡(), whaleSplashDataCacheTool.whaleSplashStrategy).Add(j.ll.겇(), whaleSplashDataCacheTool.whaleSplashStrategy.Name + j.ll.걬겨()),
                Marker = ChartID.ToString()
            });
        }
    }

    /// <summary>
    /// A missing strategy gives false here, so the button shows its second caption, while
    /// OnRunStopClick treats the same case as stopped and starts it.
    /// </summary>
    private bool StrategyIsStopped
    {
        get
        {
            if (dataCacheTool is WhaleSplashDataCacheTool whaleSplashDataCacheTool && whaleSplashDataCacheTool.whaleSplashStrategy != null && (whaleSplashDataCacheTool.whaleSplashStrategy.State == StrategyState.Stopped || whaleSplashDataCacheTool.whaleSplashStrategy.State == StrategyState.NotSaved))
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// The integer percentage is inserted into the localized template with no format string.
    /// </summary>
    private void UpdatePercentageText()
    {
        if (percentageLabel != null)
        {
            percentageLabel.Text = string.Format(TradingPlatform.BusinessLayer.loc._(j.ll.갾갾(), null, j.ll.갾겹()), ((WhaleSplashDataCacheTool)dataCacheTool).BTCPercentage);
        }
    }

    /// <summary>
    /// Integer editor from 0 to 100, seeded with the current percentage.
    /// </summary>
    private SettingItem CreatePercentageSettingItem()
    {
        SettingItemInteger settingItemInteger = new SettingItemInteger(j.ll.갾걉(), ((WhaleSplashDataCacheTool)dataCacheTool).BTCPercentage, 0);
        settingItemInteger.Minimum = 0;
        settingItemInteger.Maximum = 100;
        settingItemInteger.UseTradingNumeric = true;
        return settingItemInteger;
    }

    /// <summary>
    /// Values that are not ints, or that equal the stored percentage, are ignored, so repeating a
    /// value does not push settings.
    /// </summary>
    private void OnPercentageValueChanged(object value)
    {
        if (value is int && !((int)value).Equals(((WhaleSplashDataCacheTool)dataCacheTool).BTCPercentage))
        {
            ((WhaleSplashDataCacheTool)dataCacheTool).BTCPercentage = (int)value;
            UpdatePercentageText();
            ApplyStrategySettings();
        }
    }

    private void OnBTCPercentageChanged()
    {
        UpdatePercentageText();
    }

    private void OnSideChanged()
    {
        UpdateSideText();
    }

    /// <summary>
    /// The tags 0 and 1 are stored as the tool's Side by OnSideMenuItemClick.
    /// </summary>
    private List<NativeMenuItem> GetSideMenuItems()
    {
        return new List<NativeMenuItem>
        {
            new NativeMenuItem
            {
                Text = TradingPlatform.BusinessLayer.loc._(j.ll.걺걚(), null, j.ll.갾겹()),
                Tag = 0,
                Action = OnSideMenuItemClick
            },
            new NativeMenuItem
            {
                Text = TradingPlatform.BusinessLayer.loc._(j.ll.걺걲(), null, j.ll.갾겹()),
                Tag = 1,
                Action = OnSideMenuItemClick
            }
        };
    }

    private void OnSideMenuItemClick(NativeMenuItem item)
    {
        object tag = item.Tag;
        if (tag is int)
        {
            int side = (int)tag;
            ((WhaleSplashDataCacheTool)dataCacheTool).Side = side;
            UpdateSideText();
            ApplyStrategySettings();
        }
    }

    /// <summary>
    /// Side 0 gets the first caption and the theme's buy colour; any other value gets the second
    /// caption and the sell colour. The colour is read from the theme at the time of the call.
    /// </summary>
    private void UpdateSideText()
    {
        if (sideLabel != null)
        {
            if (((WhaleSplashDataCacheTool)dataCacheTool).Side == 0)
            {
                sideLabel.Text = TradingPlatform.BusinessLayer.loc._(j.ll.걺걚(), null, j.ll.갾겹());
                ((WhaleSplashDataCacheTool)dataCacheTool).Color = ThemeManager.Instance.CurrentTheme.BuyColor;
            }
            else
            {
                sideLabel.Text = TradingPlatform.BusinessLayer.loc._(j.ll.걺걲(), null, j.ll.갾겹());
                ((WhaleSplashDataCacheTool)dataCacheTool).Color = ThemeManager.Instance.CurrentTheme.SellColor;
            }
        }
    }

    private void OnLogsClick(UIButton button)
    {
        showLogs = !showLogs;
        logsButton.IsActive = showLogs;
    }
}
