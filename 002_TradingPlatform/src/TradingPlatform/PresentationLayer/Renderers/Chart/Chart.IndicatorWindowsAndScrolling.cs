/*
 * Keeps a chart's indicator renderers, their windows and their plates in step, and handles
 * horizontal scrolling, zooming and keyboard shortcuts. When indicators move or change,
 * CorrectIndicatorWindows puts each renderer into the window its WindowsNumber names and drops
 * empty sub-windows. UpdateIndicatorPlateVisibility then hides windows with nothing visible, and
 * UpdatePlateRenderers rebuilds each window's plate list before layout and redraw. Scroll position
 * goes through CheckAndSeti1, which clamps the requested MainWindow.i1 and sets StickToEnd against
 * the last bar plus GetMarginRightBars; IsAtTheBegin, ToBegin, ZoomToRectangle and EnsureVisible
 * rely on that pair. Key handlers map Escape, Delete, Ctrl+A, Ctrl+Z and Ctrl+Y to chart actions
 * and pass other keys to the base class.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Drawings;
using TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.MVC.View;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Chart container
    /// </summary>
    public partial class Chart : ChartBase, ICustomizable, IScrollableChart, ICrosshairable, IMvcView<ModelDataType>, IChart
    {
        #region Indicator stuff
        /// <summary>
        /// Rebuilds every indicator for a new HistoricalData. For each renderer, the indicator is
        /// recreated from its Key, given the old Settings and this chart, and attached to hd. It is
        /// then swapped into the renderer, and any plate showing that renderer is pointed at the
        /// new instance. If CreateIndicator returns null, the renderer keeps its old indicator and
        /// its plates are left alone.
        /// </summary>
        private void AssignIndicatorInstances(HistoricalData hd, HistoryRequestParameters historyRequestParameters)
        {
            foreach (var ir in this.IndicatorRenderers)
            {
                var indicator = ir.Indicator;
                if (indicator != null)
                {
                    var newIndicator = TradingPlatform.BusinessLayer.Core.Instance.Indicators.CreateIndicator(indicator.Key);
                    if (newIndicator != null)
                    {
                        newIndicator.Settings = indicator.Settings;
                        newIndicator.CurrentChart = this;
                        hd.AddIndicator(newIndicator);

                        ir.ReplaceIndicator(newIndicator);
                        // Plates hold their own indicator reference, so every window is checked;
                        // windows without a ChartPlateRenderer, or without a plate for this
                        // renderer, are skipped.
                        for (int i = 0; i < this.windowsContainer.Windows.Count; i++)
                        {
                            ChartPlateRenderer plateRenderer = this.windowsContainer.Windows[i].GetMainThreadRenderer<ChartPlateRenderer>();
                            if (plateRenderer != null)
                            {
                                PlateIndicator pi = plateRenderer.GetPlateIndicator(ir);
                                if (pi != null)
                                    pi.PTLIndicator = newIndicator;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Makes window membership match each renderer's WindowsNumber, then compacts the windows.
        /// A renderer with WindowsNumber 3 found in window 1 is moved to window 3, adding windows
        /// until index 3 exists. Afterwards, sub-windows whose first renderer is missing or has no
        /// Indicator are removed and the rest are renumbered, so gaps close up.
        /// </summary>
        public void CorrectIndicatorWindows()
        {
            int windowCount = this.windowsContainer.Windows.Count;
            // windowCount is read once, so windows added by AddWindow below are not scanned in
            // this pass; renderers moved into them already carry the matching number.
            for (int i = 0; i < windowCount; i++)
            {
                for (int j = 0; j < this.windowsContainer.Windows[i].IndicatorStorageRenderer.Indicators.Count; j++)
                {
                    ChartIndicatorRenderer ir = this.windowsContainer.Windows[i].IndicatorStorageRenderer.Indicators[j];
                    if (ir != null)
                    {
                        if (ir.WindowsNumber != i)
                        {
                            this.windowsContainer.Windows[i].IndicatorStorageRenderer.Indicators.Remove(ir);
                            while (ir.WindowsNumber >= this.windowsContainer.Windows.Count)
                            {
                                AddWindow();
                            }
                            this.windowsContainer.Windows[ir.WindowsNumber].IndicatorStorageRenderer.Indicators.Add(ir);
                            // Removing shifted the later renderers down by one, so the index steps
                            // back to check the renderer that now sits at j.
                            j--;
                        }
                    }
                }
            }
            // remove empty windows
            {
                windowCount = this.windowsContainer.Windows.Count;
                var windowsToRemove = new List<ChartWindow>();
                // Starts at 1, so the first window is never removed. FirstOrDefault yields null on
                // an empty list, so empty windows count as removable too.
                for (int i = 1; i < windowCount; i++)
                {
                    if (this.windowsContainer.Windows[i].IndicatorStorageRenderer.Indicators.FirstOrDefault()?.Indicator == null)
                        windowsToRemove.Add(this.windowsContainer.Windows[i]);
                }

                // Removal happens after the scan so the window list is not changed while it is
                // being indexed.
                for (int i = 0; i < windowsToRemove.Count; i++)
                {
                    RemoveWindow(windowsToRemove[i]);
                }
            }
            // Indices shift after removal; for example, windows 1 and 3 left after removing 2
            // become 1 and 2, so WindowsNumber is rewritten to match the new index.
            for (int i = 1; i < this.windowsContainer.Windows.Count; i++)
            {
                for (int j = 0; j < this.windowsContainer.Windows[i].IndicatorStorageRenderer.Indicators.Count; j++)
                {
                    this.windowsContainer.Windows[i].IndicatorStorageRenderer.Indicators[j].WindowsNumber = i;
                }
            }
            UpdateIndicatorPlateVisibility();
            RedrawBuffer();
        }

        /// <summary>
        /// Hides each sub-window after the first unless it holds a renderer with an Indicator that
        /// IsVisibleOnCurrentTimeFrame; the first window's visibility is not touched. Errors are
        /// logged, and plate renderers and layout are still updated afterwards.
        /// </summary>
        private void UpdateIndicatorPlateVisibility()
        {
            try
            {
                // Every window should be hidden if all indicators are hidden.
                for (int i = 1; i < this.windowsContainer.Windows.Count; i++)
                {
                    var indicators = this.windowsContainer.Windows[i].IndicatorStorageRenderer.Indicators;
                    bool isVisibleIndicatorFound = false;
                    for (int j = 0; j < indicators.Count; j++)
                    {
                        if (indicators[j].Indicator != null)
                        {
                            var ind = indicators[j];
                            if (ind == null || ind.IsVisibleOnCurrentTimeFrame)
                            {
                                isVisibleIndicatorFound = true;
                                break;
                            }
                        }
                    }
                    this.windowsContainer.Windows[i].Visible = isVisibleIndicatorFound;
                }
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }

            UpdatePlateRenderers();
            this.LayoutWindowsContainers();
        }

        /// <summary>
        /// Rebuilds each window's list of plates. Only the first window gets overlay plates, and
        /// its ChartPlateRenderer is created on demand when overlays exist. Each plate renderer
        /// receives plates only for renderers that have an Indicator and are visible on the current
        /// time frame, so hidden ones drop off. Listeners on indicatorsOverlaysChanged are notified
        /// once all windows are done.
        /// </summary>
        private void UpdatePlateRenderers()
        {
            int winCount = this.windowsContainer.Windows.Count;
            for (int i = 0; i < winCount; i++)
            {
                ChartPlateRenderer plateRenderer = this.windowsContainer.Windows[i].GetMainThreadRenderer<ChartPlateRenderer>();

                if (i == 0)
                {
                    var plateOverlays = new List<PlateOverlay>();

                    if (Overlays.Count > 0)
                    {
                        if (plateRenderer == null)
                        {
                            plateRenderer = new ChartPlateRenderer(this) { AlignmentMode = PlatesAlignmentMode };
                            this.windowsContainer.Windows[i].MainThreadRenderers.Add(plateRenderer);
                        }

                        foreach (ChartOverlay overlay in Overlays)
                        {
                            PlateOverlay po = plateRenderer.GetPlateOverlay(overlay, createIfNotExist: true);
                            plateOverlays.Add(po);
                        }
                    }

                    // Runs whenever a plate renderer exists, handing it the current overlay set
                    // even when that set is empty.
                    if (plateRenderer != null)
                        plateRenderer.UpdatePlateOverlays(plateOverlays);
                }

                var plateIndicators = new List<PlateIndicator>();
                for (int j = 0; j < this.windowsContainer.Windows[i].IndicatorStorageRenderer.Indicators.Count; j++)
                {
                    // A failure for one renderer is logged and the window's remaining renderers
                    // are still processed.
                    try
                    {
                        // Created before the Indicator check, so a window whose renderers all lack
                        // an Indicator still gets a plate renderer.
                        if (plateRenderer == null)
                        {
                            plateRenderer = new ChartPlateRenderer(this) { AlignmentMode = PlatesAlignmentMode };
                            this.windowsContainer.Windows[i].MainThreadRenderers.Add(plateRenderer);
                        }

                        if (this.windowsContainer.Windows[i].IndicatorStorageRenderer.Indicators[j].Indicator != null)
                        {
                            // update plates only for indicators for visible on this time frame
                            var ind = this.windowsContainer.Windows[i].IndicatorStorageRenderer.Indicators[j];
                            if (ind != null && !ind.IsVisibleOnCurrentTimeFrame)
                                continue;

                            PlateIndicator pi = plateRenderer.GetPlateIndicator(this.windowsContainer.Windows[i].IndicatorStorageRenderer.Indicators[j], createIfNotExist: true);
                            plateIndicators.Add(pi); // add a plate to a list of plates of this window's plate renderer
                        }
                    }
                    catch (Exception ex)
                    {
                        Core.Instance.Loggers.Log(ex);
                    }
                }

                if (plateRenderer != null)
                    plateRenderer.UpdatePlateIndicators(plateIndicators);

            } // for windows

            this.indicatorsOverlaysChanged?.Invoke();
        }


        /// <summary>
        /// Responds to a settings change by rebuilding the matching renderer. The first renderer
        /// across all windows whose Indicator Key equals the sender's Key is removed, with disposal
        /// and window correction. The IndicatorInfo is then added again with the old renderer's
        /// Visible value. Senders that are not IndicatorInfo, or that have no matching renderer,
        /// are ignored.
        /// </summary>
        private void Indicator_SettingsChanged(ScriptInfo sender, ScriptInfoEventArgs e)
        {
            IndicatorInfo indicator = sender as IndicatorInfo;
            if (indicator == null)
                return;

            ChartIndicatorRenderer plateRenderer = null;
            for (int i = 0; i < this.windowsContainer.Windows.Count; i++)
            {
                ChartWindow wnd = this.windowsContainer.Windows[i];
                for (int j = 0; j < wnd.IndicatorStorageRenderer.Indicators.Count; j++)
                {
                    var ir = wnd.IndicatorStorageRenderer.Indicators[j];
                    // Renderers without an Indicator do not match and are skipped.
                    if (ir?.Indicator != null && ir.Indicator.Key == sender.Key)
                    {
                        plateRenderer = ir;
                        break;
                    }
                }

                // Stops at the first match, so only one renderer is rebuilt even if several share
                // the Key.
                if (plateRenderer != null)
                    break;
            }

            if (plateRenderer == null)
                return;

            this.RemoveIndicator(plateRenderer, callCorrectIndicatorWindows: true, dispose: true);
            this.AddIndicator(indicator, setupProperties: false, visibile: plateRenderer.Visible);
        }

        #endregion

        public List<ToolView> AllWindowsHoverAndSelectedTools
        {
            get
            {
                return ToolsRenderer.GetHoverAndSelectedToolsList();
            }
        }

        /// <summary>
        /// Copies into a fresh list on each call, so changing the result does not change the list
        /// ToolsRenderer returned.
        /// </summary>
        public List<ToolView> AllWindowsSelectedTools
        {
            get
            {
                List<ToolView> tools = new List<ToolView>();
                tools.AddRange(ToolsRenderer.GetSelectedToolsList());
                return tools;
            }
        }

        /// <summary>
        /// Creates a drawing tool of the given type and applies the saved default Tool template,
        /// looked up by the tool's Name, when one exists. It then binds the tool to the chart's
        /// Instrument.
        /// </summary>
        private DataCacheTool CreateDataCacheTool(DrawingType type)
        {
            DataCacheTool sample = DataCacheTool.Create(type);
            var defaultSettings = Application.Instance.Settings.GetDefaultSettings(TemplateType.Tool, sample.Name);
            if (defaultSettings != null)
                sample.Settings = defaultSettings;
            sample.Symbol = Instrument;
            return sample;
        }

        #region IScrollable
        /// <summary>
        /// Gets whether the chart is scrolled to its right end, i.e. the latest bar plus the right margin
        /// </summary>
        public bool IsAtTheBegin
        {
            get
            {
                // With no main series the chart counts as at the end. Example: 500 bars and a
                // right margin of 10 bars give true only when MainWindow.i1 is exactly 509.
                if (this.MainCashItemSeries == null)
                    return true;
                return this.MainWindow.i1 == this.MainCashItemSeries.Count - 1 + this.GetMarginRightBars();
            }
        }

        public virtual void ToBegin()
        {
            // Asks CheckAndSeti1 for Count - 1 + margin, the value IsAtTheBegin tests for; the
            // clamp there can still lower it when the margin is large.
            if (this.MainCashItemSeries == null)
                return;
            this.CheckAndSeti1(this.MainCashItemSeries.Count - 1 + this.GetMarginRightBars());
            this.RedrawBuffer();
        }

        /// <summary>
        /// Switching between cluster max view state and normal
        /// </summary>
        public void ClusterMaxViewSwitch()
        {
            try
            {
                if (this.VolumeAnalysisRenderersSet == null || !this.VolumeAnalysisRenderersSet.ClusterVisible)
                    return;

                if (this.IsClusterMaxView())
                {
                    // find closest I and y
                    this.MainWindow.CheckAndSetXScale(40);
                    this.MainWindow.ScaleBehavior = ChartWindowScaleBehavior.KeepInView;

                    int i = this.MainCashItemSeries.CashItem.historicalData.Count - 1;
                    double y = this.MainCashItemSeries.CashItem[i][PriceType.Close];
                    // The price range is centred on the last bar's Close, with height / 15 / 2
                    // steps of TickSizeForVolumeAnalysisAggregation each way, using integer
                    // division. A 600 pixel window gives 20 steps, so the range is Close ± 20
                    // ticks.
                    int zoom = 15;
                    int quantityInHeight = this.MainWindow.ClientRectangle.Height / zoom / 2;

                    this.MainWindow.SetMinMaxScale(y + quantityInHeight * MainCashItemSeries.TickSizeForVolumeAnalysisAggregation, y - quantityInHeight * MainCashItemSeries.TickSizeForVolumeAnalysisAggregation);
                }
                else
                {
                    // The other direction scrolls to the end, returns to automatic vertical
                    // scaling and calls ZoomAll.
                    this.ToBegin();
                    this.MainWindow.ScaleBehavior = ChartWindowScaleBehavior.Auto;
                    this.MainWindow.ZoomAll();
                }

                this.RedrawBuffer();
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }
        }

        /// <summary>
        /// In terms of cluster max view the chart is fully scaled until all values stop squeezing and also it is at its most constant view position which is at the most right time frame
        /// </summary>
        /// <returns></returns>
        public bool IsClusterMaxView()
        {
            // Every check must pass: clusters visible, XScale exactly 1, a ScaleBehavior other
            // than Manual, and the chart at the end as IsAtTheBegin defines it.
            if (this.VolumeAnalysisRenderersSet == null)
                return false;

            if (!this.VolumeAnalysisRenderersSet.ClusterVisible)
                return false;

            if (this.MainWindow.XScale != 1)
                return false;

            if (this.MainWindow.ScaleBehavior == ChartWindowScaleBehavior.Manual)
                return false;

            if (!this.IsAtTheBegin)
                return false;

            return true;
        }

        /// <summary>
        /// Gets margin at right of the chart measured in BARS.
        /// </summary>
        /// <returns></returns>
        protected private virtual int GetMarginRightBars()
        {
            // Percentage mode converts the margin through Width / XScale. For example, width 800
            // and XScale 8 give 100, so MarginRight 15 means 15 bars, and any fraction is rounded
            // up. Otherwise MarginRight is used as a bar count directly.
            int mrb;
            if (this.MarginRightMeasurement == ChartMarginMeasurement.Percentage)
                mrb = (int)Math.Ceiling(this.MainWindow.ClientRectangle.Width / this.MainWindow.XScale * this.MarginRight / 100d);
            else
                mrb = this.MarginRight;

            return mrb;
        }

        /// <summary>
        /// Check and set i1
        /// </summary>
        /// <param name="newI1"></param>
        /// <returns>True if was set normally, else - False</returns>
        public bool CheckAndSeti1(double newI1)
        {
            ChartWindow wnd = this.MainWindow;
            ChartCashItemSeries ci1 = this.MainCashItemSeries;

            if (ci1 == null)
                return false;

            // delta compares the request with Count. Above Count it is capped at Count + im - 2,
            // below Count it is floored at 0, and exactly Count is kept. Example: Count 100 and im
            // 50 turn 200 into 148 and -5 into 0.
            double delta = newI1 - ci1.Count;

            if (delta > 0)
                newI1 = Math.Min(newI1, ci1.Count + wnd.im - 2);
            else if (delta < 0)
                newI1 = Math.Max(0, newI1);

            int marginRightBars = this.GetMarginRightBars();
            // StickToEnd compares the clamped double before truncation, so it is set only for an
            // exact Count - 1 + margin value.
            wnd.StickToEnd = newI1 == ci1.Count - 1 + marginRightBars;

            wnd.i1 = (int)newI1;

            // Once a main series exists, the result is always true, even when the value was
            // clamped.
            return true;
        }

        /// <summary>
        /// Zooms horizontally so the rectangle's bar span fills the main window. In the window
        /// where the drag started, it sets a Manual vertical range from the rectangle's top and
        /// bottom; other windows in Manual mode are auto-fitted instead.
        /// </summary>
        public void ZoomToRectangle(Rectangle r, Point startPoint)
        {
            if (r.Width < this.MainWindow.XScale)
                return;

            // The right edge is converted with the current mapping before the scale changes; the
            // interval found, minus one, is passed to CheckAndSeti1.
            double startDataX = this.MainWindow.PointsConverter.GetDataX(r.Right);
            double i2 = this.MainCashItemSeries.FindIntervalExactly((long)startDataX) - 1d;
            // Example: a 200 pixel wide rectangle at XScale 4 spans 50 bars, and a 1000 pixel
            // client width then gives XScale 20.
            double im = r.Width / this.MainWindow.XScale;
            double newXScale = this.MainWindow.ClientRectangle.Width / im;
            // The scale is set before CheckAndSeti1 because GetMarginRightBars, which that method
            // uses for StickToEnd, depends on XScale in percentage mode.
            this.MainWindow.CheckAndSetXScale((int)Math.Round(newXScale));
            this.CheckAndSeti1((int)Math.Round(i2));

            ChartWindow lastWindow = this.GetWindowByPoint(startPoint);
            if (lastWindow != null)
            {
                for (int i = 0; i < this.windowsContainer.Windows.Count; i++)
                {
                    ChartWindow win = this.windowsContainer.Windows[i];
                    if (win == lastWindow)
                    {
                        lastWindow.ScaleBehavior = ChartWindowScaleBehavior.Manual;
                        // Top maps to the maximum and bottom to the minimum, since screen Y grows
                        // downward.
                        lastWindow.FmaxFloatY = lastWindow.PointsConverter.GetDataY(r.Top);
                        lastWindow.FminFloatY = lastWindow.PointsConverter.GetDataY(r.Bottom);
                    }
                    else if (win.ScaleBehavior == ChartWindowScaleBehavior.Manual)
                        win.AutoFit();
                }
            }

            this.RedrawBuffer();
        }

        #endregion

        #region Actions

        /// <summary>
        /// Handles chart shortcuts and marks them Handled; keys and combinations that do not match
        /// fall through to the base handler. Modifiers must equal Control exactly, so Ctrl+Shift+A
        /// is not treated as select all.
        /// </summary>
        public override void ProcessKeyDown(NativeKeyEventArgs keyData)
        {
            switch (keyData.Key)
            {
                case NativeKey.Escape:
                    this.CancelAction(CancelReason.EscapePressed);
                    keyData.Handled = true;
                    return;

                case NativeKey.Delete:
                    this.CommandProcessor.ExecuteCommand(new RemoveMultipleDrawingsChartCommand(this, false));
                    this.RedrawBuffer();
                    keyData.Handled = true;
                    return;

                case NativeKey.A:
                    if (keyData.Modifiers == NativeModifierKeys.Control)
                    {
                        this.SelectAllTools();
                        this.RedrawBuffer();
                        keyData.Handled = true;
                        return;
                    }
                    break;

                case NativeKey.Z: // Ctrl + Z
                    if (keyData.Modifiers == NativeModifierKeys.Control && this.CommandProcessor != null)
                    {
                        Task.Run(this.CommandProcessor.Undo);// by using Task we keep form independent from Wait()
                        keyData.Handled = true;
                        return;
                    }
                    break;

                case NativeKey.Y: // Ctrl + Y
                    if (keyData.Modifiers == NativeModifierKeys.Control && this.CommandProcessor != null)
                    {
                        Task.Run(this.CommandProcessor.Redo); // by using Task we keep form independent from Wait()
                        keyData.Handled = true;
                        return;
                    }
                    break;
            }

            base.ProcessKeyDown(keyData);
        }

        public override void ProcessKeyUp(NativeKeyEventArgs e)
        {
            // When an action was kept going by holding Ctrl, releasing either Ctrl key ends it.
            // The flag is cleared and the action is cancelled instead of passing the key on.
            if (this.ActionWasContinuedByPressedCTRL)
            {
                if (e.Key == NativeKey.LeftCtrl || e.Key == NativeKey.RightCtrl)
                {
                    this.ActionWasContinuedByPressedCTRL = false;
                    this.CancelAction(CancelReason.Unknown);
                    e.Handled = true;
                    return;
                }
            }

            base.ProcessKeyUp(e);
        }

        /// <summary>
        /// Do CTRL + A alike
        /// </summary>
        private void SelectAllTools()
        {
            ToolsRenderer?.SelectAllTools();
        }
        #endregion

        #region IScrollableChart
        ChartWindow IScrollableChart.MainWindow
        {
            get { return this.MainWindow; }
        }
        /// <summary>
        /// Both directions report the same amount: im rounded to a whole number, minus one.
        /// Math.Round rounds halves to even, so 50.5 and 50.4 both give 49.
        /// </summary>
        int IScrollableChart.BarsToRight
        {
            get { return (int)Math.Round(this.MainWindow.im, 0) - 1; }
        }
        int IScrollableChart.BarsToLeft
        {
            get { return (int)Math.Round(this.MainWindow.im, 0) - 1; }
        }
        /// <summary>
        /// Only sets bg.IsDirty; it does not call RedrawBuffer.
        /// </summary>
        public void Refresher()
        {
            this.bg.IsDirty = true;
        }
        /// <summary>
        /// Scrolls so the bar at the given time is in view by passing a target to CheckAndSeti1.
        /// Example with i1 300 and im 100: bar 250 lies between 200 and 300, so nothing moves
        /// unless LeftBorderWithOfsset is requested. Bar 150 gives 200 for Middle, 230 for
        /// LeftBorderWithOfsset and 150 otherwise. Bar indices of 0 or below are ignored.
        /// </summary>
        public void EnsureVisible(DateTime time, EnsureVisibleType ensureVisibleType)
        {
            if (this.MainCashItemSeries == null)
                return;

            int iToEnsureVisible = (int)this.MainWindow.PointsConverter.GetBarIndex(time.Ticks);

            if (iToEnsureVisible > 0)
            {
                if (iToEnsureVisible < this.MainWindow.i1 && iToEnsureVisible > (this.MainWindow.i1 - this.MainWindow.im)
                    && ensureVisibleType != EnsureVisibleType.LeftBorderWithOfsset)
                {
                    // no scroll needed
                    return;
                }

                if (ensureVisibleType == EnsureVisibleType.Middle)
                    iToEnsureVisible = (int)(iToEnsureVisible + this.MainWindow.im / 2);

                if (ensureVisibleType == EnsureVisibleType.LeftBorderWithOfsset)
                {
                    // Offset needs to be chart_width * 20 %
                    iToEnsureVisible = (int)(iToEnsureVisible + this.MainWindow.im - this.MainWindow.im * 0.2);
                }

                int intCenterI = iToEnsureVisible;
                if (intCenterI != this.MainWindow.i1)
                {
                    this.CheckAndSeti1(intCenterI);
                }
            }
        }
        /// <summary>
        /// Explicit ICrosshairable members expose the chart's price and time scale settings and the
        /// time scale rectangle.
        /// </summary>
        ChartNumberScaleRendererSettings ICrosshairable.priceScaleRendererSettings { get { return this.priceScaleRendererSettings; } }
        ChartBaseScaleRendererSettings ICrosshairable.timeScaleRendererSettings { get { return this.timeScaleRendererSettings; } }
        Rectangle ICrosshairable.TimeScaleRect { get { return this.windowsContainer.timeScaleRenderer.Rectangle; } }
        #endregion
    }
}
