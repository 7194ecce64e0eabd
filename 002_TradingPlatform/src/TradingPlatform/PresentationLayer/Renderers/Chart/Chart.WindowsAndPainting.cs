/*
 * Builds the chart's window and renderer structure, adds and removes indicator sub-windows, sizes
 * the price scales and paints the chart, its status labels and its tooltips. It also loads history
 * into the cash item and tears everything down on dispose. InitializeRenderers fills three lists:
 * the main window's Renderers, its MainThreadRenderers, and the chart-level renderersList.
 * DrawBitmap first aligns every window with the main window's i1 and XScale and caches the visible
 * bars, then lets the base class draw the windows, and only then draws status labels and tooltips.
 * OnMainThreadDrawing passes one parameter object from GetAdvancedParamsForRenderer to each
 * chart-level renderer. Dispose nulls MainWindow, mainPriceRenderer and windowsContainer, so the
 * painting paths return early afterwards.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Globalization;
    using System.Linq;
    using Plugins;
    using Plugins.Renderers.Chart.MVC.Model;
    using Plugins.Renderers.Chart.MVC.View;
    using VolumeAnalysisRenderers.PowerTrades;
    using BusinessLayer;
    using BusinessLayer.Chart;
    using BusinessLayer.Native;
    using Shapes = NetIndicator.Library.Controls.Shapes;

    /// <summary>
    /// This class represents chart that renders data in combination price type, style.
    /// </summary>
    public partial class Chart : ChartBase, ICustomizable, IScrollableChart, ICrosshairable, IMvcView<ModelDataType>, IChart
    {
        #region Constructors

        /// <summary>
        /// Creates the main window, the windows container and all renderers of the chart.
        /// </summary>
        private void InitializeRenderers()
        {
            // Two price scale renderers are created before the window they belong to, because
            // ChartWindowFactory takes them as arguments. Their Window property can only be set
            // after the factory returns (see the two assignments after the points converter).
            ChartPriceScaleRenderer priceScaleRenderer = new ChartPriceScaleRenderer(this, ChartPriceScaleRendererWindowType.Main);
            ChartPriceScaleRenderer priceScaleRendererLeft = new ChartPriceScaleRenderer(this, ChartPriceScaleRendererWindowType.Main);
            this.chartToBeginRenderer = new ChartToBeginRenderer(this);
            this.clusterChartStateRenderer = new ClusterChartStateRenderer(this);

            priceScaleRendererLeft.Alignment = ChartPriceScaleRendererAlignment.Left;
            ChartNewToolRenderer newToolRenderer = new ChartNewToolRenderer(this.NewToolStrategy);

            // The new-tool renderer created just above is handed to both the trading tools
            // renderer and the tools renderer, and is later added to the main window. So one
            // instance is shared by all three.
            this.EvnorixChartTradingToolsRenderer = new ChartTradingToolsRenderer(this.GetOrderParametersObject, this, newToolRenderer, this.NativeControl);
            this.ToolsRenderer = new ChartToolRenderer(this.ChartID, this, null, newToolRenderer, this.NativeControl);
            // OnValidateCalcScales is hooked right after creation so the main window's scale
            // validation goes through ValidateCalcScalesForMainWindow from the start.
            this.MainWindow = this.ChartWindowFactory(priceScaleRenderer, priceScaleRendererLeft);
            this.MainWindow.OnValidateCalcScales += this.ValidateCalcScalesForMainWindow;
            // Several instances (chartToBeginRenderer, EvnorixChartTradingToolsRenderer,
            // ToolsRenderer, ccdr and the indicator storage renderer) are added to this list twice
            // below, so each of them occupies two positions in Renderers.
            this.MainWindow.Renderers.Add(new ChartSessionsRenderer());
            this.MainWindow.Renderers.Add(this.chartToBeginRenderer);
            this.MainWindow.Renderers.Add(this.clusterChartStateRenderer);
            this.MainWindow.Renderers.Add(this.EvnorixChartTradingToolsRenderer);
            this.MainWindow.Renderers.Add(this.ToolsRenderer);
            // The main window gets a points converter with a null series, while AddWindow passes
            // the main price renderer's series to indicator windows.
            this.MainWindow.PointsConverter = new CashItemPointsCoverter(this.MainWindow, null);
            priceScaleRenderer.Window = this.MainWindow;
            priceScaleRendererLeft.Window = this.MainWindow;
            this.MainToolbarRenderer = new ChartDrawingSettingsToolbarRenderer(this);
            this.mainPriceRenderer = new ChartMainPriceRenderer(this);
            // The main price renderer and the volume bars renderer receive the same
            // cashItemSeriesSettings reference. The preview renderer instead receives the result
            // of GetCopy.
            this.mainPriceRenderer.cashSettings = cashItemSeriesSettings;

            ChartCustomDrawingRenderer ccdr = new ChartCustomDrawingRenderer(this);
            // The cast means any override of InitializeWindowsContainer must return a
            // ChartWindowsContainer, otherwise an InvalidCastException is thrown here.
            this.windowsContainer = (ChartWindowsContainer)this.InitializeWindowsContainer();
            // This handler is subscribed before overlayStorageRenderer is assigned further down,
            // which is why the handler uses a null-conditional call.
            this.windowsContainer.AfterResizeWindows += this.WindowsContainer_AfterResizeWindows;
            this.PreviewRenderer = new ChartPreviewRenderer(this, 150, 104);
            this.PreviewRenderer.priceRenderer.cashSettings = this.cashItemSeriesSettings.GetCopy();
            this.InfoWindowRenderer = new InfoWindowRenderer(this, this.MainWindow);
            this.QuickOERenderer = new ChartQuickOERenderer(this, this.GetOrderParametersObject);
            this.EndofBarRenderer = new ChartEndOfBarRenderer(this, this.GetOrderParametersObject);
            // Placeholder size only. LayoutWindowsContainers overwrites Width and Height with the
            // chart's w and h.
            this.windowsContainer.Rectangle = new Rectangle(0, 0, 100, 100);
            // The main window is the first window added to the container. Code in this file relies
            // on it sitting at index 0: DrawBitmap loops from 1 and GetChartPriceScaleLayoutInfo
            // skips index 0 for indicator windows.
            this.MainWindow.IsMainWindow = true;
            this.windowsContainer.Windows.Add(this.MainWindow);
            this.VolumeAnalysisRenderersSet = new VolumeAnalysisRenderersSet(this);
            this.VolumeAnalysisRenderersSet.AddRenderers();
            this.MainWindow.Renderers.Add(this.SymbolDescOnChartRenderer = new SymbolDescriptionOnChartRenderer());
            this.MainWindow.Renderers.Add(this.overlayStorageRenderer = new ChartOverlayStorageRenderer(this));
            // The assignment inside Add both stores the storage renderer on the window's
            // IndicatorStorageRenderer property and adds it. GetChartPriceScaleLayoutInfo later
            // reads that property for each window.
            this.MainWindow.Renderers.Add(this.MainWindow.IndicatorStorageRenderer = new ChartIndicatorStorageRenderer(this, true));
            this.MainWindow.Renderers.Add(ccdr);
            this.MainWindow.Renderers.Add(this.volumeBarsRenderer = new ChartVolumeBarsRenderer(this.cashItemSeriesSettings));
            this.MainWindow.Renderers.Add(this.mainPriceRenderer);
            this.MainWindow.Renderers.Add(this.PowerTradesRenderer = new ChartPowerTradesRenderer(this, this.PowerTradesSettingsManager));
            this.MainWindow.Renderers.Add(newToolRenderer);
            this.MainWindow.Renderers.Add(this.ToolsRenderer);
            this.MainWindow.Renderers.Add(this.MainWindow.IndicatorStorageRenderer);
            this.VolumeAnalysisRenderersSet.AddVwapRenderers();
            this.MainWindow.Renderers.Add(this.EvnorixChartScalingByRectangleRenderer = new ChartScalingByRectangleRenderer(this));
            this.MainWindow.Renderers.Add(this.DayHighLowRenderer = new ChartDayHighLowRenderer(this));
            this.MainWindow.Renderers.Add(new ChartTimeToNextBarRenderer(this));
            this.MainWindow.Renderers.Add(this.ChartSpreadRenderer = this.InitializeSpreadRenderer());
            this.MainWindow.Renderers.Add(this.EvnorixChartTradingToolsRenderer);
            this.MainWindow.Renderers.Add(ccdr);
            this.MainWindow.Renderers.Add(this.chartToBeginRenderer);
            this.MainWindow.Renderers.Add(this.barSelectorRenderer = new EvnorixChartBarSelectorRenderer(new BarSelectorSettings(), this));
            // The container is registered in the base WindowsContainers collection, and the main
            // window gets a back reference to it.
            this.WindowsContainers.Add(this.windowsContainer);
            this.MainWindow.WindowsContainer = this.windowsContainer;
            // The info window and auxiliary renderers go into MainThreadRenderers, a list separate
            // from the main window's Renderers.
            this.MainWindow.MainThreadRenderers.Add(this.InfoWindowRenderer);
            this.auxiliaryRenderer = new ChartAuxiliaryRenderer(this.GetOrderParametersObject);
            this.MainWindow.MainThreadRenderers.Add(this.auxiliaryRenderer);

            // renderersList holds chart-level renderers. OnMainThreadDrawing draws them in this
            // order, and GetContextMenu asks them in this order, returning the first non-null
            // menu.
            this.renderersList.Add(this.crossHairRenderer = new ChartCrossHairRenderer(this));
            this.SelectionRenderer = new ChartSelectionRenderer(this);
            this.renderersList.Add(this.MainToolbarRenderer);
            this.renderersList.Add(this.QuickOERenderer);
            this.renderersList.Add(this.EventTradingRenderer = new ChartEventTradingRenderer(this));
            if (this.EndofBarRenderer != null)
                this.renderersList.Add(this.EndofBarRenderer);
            this.renderersList.Add(this.SelectionRenderer);
            this.renderersList.Add(this.PreviewRenderer);
        }

        /// <summary>
        /// Override point for derived charts. The returned renderer is both stored in
        /// ChartSpreadRenderer and added to the main window.
        /// </summary>
        protected virtual ChartSpreadRenderer InitializeSpreadRenderer()
        {
            return new ChartSpreadRenderer(this);
        }

        #endregion

        #region Class Methods and Functionality

        #region Windows handling

        /// <summary>
        /// Lays out the overlay windows after the windows container was resized.
        /// </summary>
        private void WindowsContainer_AfterResizeWindows()
        {
            // A null overlay storage renderer means nothing is laid out.
            this.overlayStorageRenderer?.LayoutWindows();
        }

        /// <summary>
        /// Adds new window into chart.
        /// </summary>
        /// <returns>New window.</returns>
        public ChartWindow AddWindow()
        {
            // Indicator-type price scales for the new window, with the second one aligned left. As
            // in InitializeRenderers, their Window is assigned only after the window exists.
            ChartPriceScaleRenderer r1 = new ChartPriceScaleRenderer(this, ChartPriceScaleRendererWindowType.Indicator);
            ChartPriceScaleRenderer r11 = new ChartPriceScaleRenderer(this, ChartPriceScaleRendererWindowType.Indicator) { Alignment = ChartPriceScaleRendererAlignment.Left };
            // ToolsRenderer is a single shared instance, so its Instrument is refreshed before it
            // is added to yet another window.
            this.ToolsRenderer.Instrument = this.Instrument;
            var w = this.ChartWindowFactory(r1, r11);

            // The "as" cast yields null if the main series is not a ChartCashItemSeries, and the
            // converter then gets a null series.
            w.PointsConverter = new CashItemPointsCoverter(w, (this.mainPriceRenderer.Series as ChartCashItemSeries));
            w.WindowsContainer = this.windowsContainer;
            w.Renderers.Add(this.ToolsRenderer);
            // Insert at index 1 requires the factory-made window to already hold at least one
            // renderer. The inserted new-tool renderer is the same instance the main window uses.
            w.Renderers.Insert(1, this.MainWindow.GetRenderer<ChartNewToolRenderer>());
            w.Renderers.Add(w.IndicatorStorageRenderer = new ChartIndicatorStorageRenderer(this, false));
            w.Renderers.Add(new ChartCustomDrawingRenderer(this));
            
            // Heights are computed before the new window is added, so Windows.Count inside
            // SetWindowHeigthKoefficients does not include it.
            this.SetWindowHeigthKoefficients(w);
            this.windowsContainer.Windows.Add(w);
            r1.Window = w;
            r11.Window = w;

            return w;
        }

        /// <summary>
        /// Method that sets window height koef.
        /// </summary>
        /// <param name="win">Window.</param>
        private void SetWindowHeigthKoefficients(ChartWindow win)
        {
            // First rescales every window so the main window's coefficient becomes exactly 100. A
            // main HeightKoef of 0 would make this factor infinite. Example: main 50 and one
            // indicator 50 give a factor of 2, so both become 100.
            double all = 100.0 / this.windowsContainer.mainWindow.HeightKoef;
            for (int i = 0; i < this.windowsContainer.Windows.Count; i++)
            {
                this.windowsContainer.Windows[i].HeightKoef = this.windowsContainer.Windows[i].HeightKoef * all;
            }

            // With only the main window present, the first indicator gets half the main window's
            // height, 100 / 2 = 50.
            if (this.windowsContainer.Windows.Count == 1)
            {
                win.HeightKoef = this.windowsContainer.mainWindow.HeightKoef / 2;
            }
            // With existing indicator windows, the new one gets their average coefficient. If the
            // indicators then add up to more than a cap, all of them are scaled down
            // proportionally. The cap is the main coefficient when there is one existing
            // indicator, and twice the main coefficient when there are more.
            if (this.windowsContainer.Windows.Count >= 2)
            {
                double summ = 0;
                for (int i = 0; i < this.windowsContainer.Windows.Count; i++)
                {
                    if (!this.windowsContainer.Windows[i].IsMainWindow)
                    {
                        summ += this.windowsContainer.Windows[i].HeightKoef;
                    }
                }

                // Dividing by Count - 1 averages over the non-main windows, assuming exactly one
                // window is marked IsMainWindow.
                win.HeightKoef = summ / (this.windowsContainer.Windows.Count - 1);

                summ += win.HeightKoef;
                double chk = 0;
                if (this.windowsContainer.Windows.Count == 2)
                {
                    chk = this.windowsContainer.mainWindow.HeightKoef;
                }
                if (this.windowsContainer.Windows.Count > 2)
                {
                    chk = 2 * this.windowsContainer.mainWindow.HeightKoef;
                }
                // Example: main 100 and one indicator 100 (Count 2) give a new window of 100, so
                // summ is 200 against a cap of 100. Both indicators are scaled by 0.5 and end at
                // 50. With main 100 and two indicators at 50 (Count 3), summ is 150, which is
                // below the cap of 200, so nothing changes.
                if (summ > chk)
                {
                    for (int i = 0; i < this.windowsContainer.Windows.Count; i++)
                    {
                        if (!this.windowsContainer.Windows[i].IsMainWindow)
                        {
                            this.windowsContainer.Windows[i].HeightKoef *= chk / summ;
                        }
                    }
                    win.HeightKoef *= chk / summ;
                }
            }
        }

        /// <summary>
        /// Override point. InitializeRenderers casts the result to ChartWindowsContainer.
        /// </summary>
        protected virtual ChartWindowsContainerBase InitializeWindowsContainer()
        {
            return new ChartWindowsContainer(this);
        }

        #region RemoveWindow by window

        /// <summary>
        /// Removes window from chart.
        /// </summary>
        /// <param name="ww">Window to remove.</param>
        public void RemoveWindow(ChartWindow ww)
        {
            // Drawings are matched by WinNum against the window's current index, so this must run
            // before Windows.Remove. IndexOf returns -1 for a window that is not in the container.
            // ToList takes a snapshot, so removing from Drawings does not disturb the enumeration.
            // Cast throws if any drawing is not a DataCacheTool.
            List<DataCacheTool> tls = Drawings.GetAll(null).Cast<DataCacheTool>().Where(t => t.WinNum == (this.windowsContainer.Windows.IndexOf(ww))).ToList();
            for (int i = 0; i < tls.Count; i++)
            {
                this.Drawings.Remove(tls[i]);
            }
            this.windowsContainer.Windows.Remove(ww);
            // The window is disposed only after it has been taken out of the container.
            ww.Dispose();
        }

        #endregion

        #endregion

        #region Layouting, paintings, etc.

        /// <summary>
        /// Any exception is swallowed here, so a failed layout leaves the previous positions in
        /// place.
        /// </summary>
        public override void LayoutWindowsContainers()
        {
            try
            {
                if (this.windowsContainer != null)
                {
                    // The container is sized to the chart's current w and h before the base layout
                    // runs.
                    this.windowsContainer.Rectangle.Width = this.w;
                    this.windowsContainer.Rectangle.Height = this.h;
                }

                base.LayoutWindowsContainers();

                // The preview renderer's bottom edge is pinned to the top of the scroller. The
                // chart-to-begin button's visibility then follows the scroller's
                // AdditionalVisability.
                if (this.PreviewRenderer != null && this.windowsContainer != null && this.windowsContainer.scrollerRenderer != null)
                {
                    this.PreviewRenderer.Bottom = this.windowsContainer.scrollerRenderer.Rectangle.Y;
                }
                if (this.chartToBeginRenderer != null && this.windowsContainer != null && this.windowsContainer.scrollerRenderer != null)
                {
                    this.chartToBeginRenderer.Visible = this.windowsContainer.scrollerRenderer.AdditionalVisability;
                }
            }
            catch
            { }
        }

        public override void CalculateMinMax()
        {
            base.CalculateMinMax();
            // Overlay min/max is computed after the base calculation, and is skipped when the
            // overlay storage renderer is null.
            this.overlayStorageRenderer?.CalculateMinMax();
        }

        protected override object GetAdvancedParamsForRenderer(Graphics gr)
        {
            // A new object is built on each call, with a fresh DrawPointers list and layout info
            // measured with the given Graphics.
            return new ChartRendererDrawingAdvancedParams
            {
                Symbol = this.Instrument,
                Account = this.Account,
                MainPriceRenderer = this.mainPriceRenderer,
                Font = this.EvnorixChartFont,
                CursorPosition = this.CursorPosition,
                HoverWindowXValue = this.HoverWindowXValue,
                HoverWindowYValue = this.HoverWindowYValue,
                EvnorixChart = this,
                DrawPointers = new List<DrawPointer>(),
                LayoutInfo = GetChartPriceScaleLayoutInfo(gr),
                formattedValueProvider = this.FormattedValueProvider
            };
        }

        /// <summary>
        /// The right scale width is the widest preferred width over all windows, rounded up to a
        /// multiple of 5 with a minimum of 46. The left width comes from overlays that use a
        /// separate scale. When such overlays exist, both sides are set to the larger of the two
        /// widths.
        /// </summary>
        public override ChartPriceScaleLayoutInfo GetChartPriceScaleLayoutInfo(Graphics gr)
        {
            ChartPriceScaleLayoutInfo res = new ChartPriceScaleLayoutInfo();

            #region Right PriceScale width calc

            int maxScalesWidth = 0;

            for (int l = 0; l < this.windowsContainer.Windows.Count; l++)
            {
                int w = this.windowsContainer.Windows[l].PriceScaleRenderer.GetPreferredWidth(this.MainCashItemSeries?.settings, gr, this.Instrument);
                if (maxScalesWidth < w)
                    maxScalesWidth = w;

                if (l > 0)
                {
                    #region precision

                    int activeWindowMaxPrecision = -1;
                    for (int i = 0; i < this.windowsContainer.Windows[l].IndicatorStorageRenderer.Indicators.Count; i++)
                    {
                        ChartIndicatorRenderer irr = this.windowsContainer.Windows[l].IndicatorStorageRenderer.Indicators[i];
                        if (irr != null && irr.Indicator != null &&
                            irr.Indicator.Digits != -1 &&
                            irr.Indicator.Digits < 8 && irr.Indicator.Digits > activeWindowMaxPrecision)
                        {
                            activeWindowMaxPrecision = irr.Indicator.Digits;
                        }
                    }
                    #endregion
                }
            }

            // Example: widest 47 rounds to 50. Widest 31 rounds to 35, which is then raised to the
            // 46 minimum.
            int tempWidth = (int)(Math.Ceiling(maxScalesWidth / 5.0) * 5.0);
            res.PreferredWidthScales = tempWidth > 46 ? tempWidth : 46;

            // Derived widening happens after the rounding, so its value is not snapped to a
            // multiple of 5. It still takes part in the left/right maximum below.
            this.PriceScaleWidthCalculations(res, gr);
            #endregion

            #region Left width calc

            if (this.Overlays.Count > 0)
            {
                maxScalesWidth = 0;
                foreach (ChartOverlay o in this.Overlays)
                {
                    // Only valid, allowed overlays with their own scale count towards the left
                    // width.
                    if (o.SeparateScale && o.IsValid && o.Allowed)
                    {
                        int w = o.GetPreferredPriceScaleWidth(gr);
                        if (maxScalesWidth < w)
                            maxScalesWidth = w;
                    }
                }

                tempWidth = (int)(Math.Ceiling(maxScalesWidth / 5.0) * 5.0);
                // A result of 0 is kept as 0 rather than raised to 46, so HasOverlays stays false
                // when no overlay contributed a width.
                res.PreferredWidthScalesLeft = tempWidth > 46 || tempWidth == 0 ? tempWidth : 46;
                res.HasOverlays = res.PreferredWidthScalesLeft > 0;

                if (res.HasOverlays)
                    res.PreferredWidthScales = res.PreferredWidthScalesLeft = Math.Max(res.PreferredWidthScales, res.PreferredWidthScalesLeft);
            }
            else
            {
                res.HasOverlays = false;
            }
            #endregion

            return res;
        }

        /// <summary>
        /// Overridable method for add additional calculations in method <see cref="GetChartPriceScaleLayoutInfo"/>.
        /// </summary>
        /// <param name="res">Result object.</param>
        /// <param name="gr">Grapfics context object.</param>
        protected virtual void PriceScaleWidthCalculations(ChartPriceScaleLayoutInfo res, Graphics gr)
        {
            // Widens the right scale to fit the time statistic header, but only while that
            // renderer exists and is visible.
            if(VolumeAnalysisRenderersSet.TimeStatisticRenderer != null && VolumeAnalysisRenderersSet.TimeStatisticRenderer.Visible)
                res.PreferredWidthScales = Math.Max(res.PreferredWidthScales,
                    VolumeAnalysisRenderersSet.TimeStatisticRenderer.GetPreferredHederWidth(gr));

        }

        /// <summary>
        /// Method for drawing chart.
        /// This overriden method firstly get current MainRenderer (price renderer), gets its ChartCashItemSeries.
        /// Then using Model computes arguments to call ChartCashItemSeries.CacheScreenData. If current active overlay is null,
        /// gets it.
        /// Order used after getting chart for drawing:
        /// 1) Fill background of chart)
        /// 2) Checks availability of prerequirments for drawing
        /// 3) Invoke base.DrawBitmap
        /// 4) TimeSales and status
        /// 5) Delayed data message
        /// 6) Tooltips
        /// </summary>
        /// <param name="gr">Graphic context.</param>
        public override void DrawBitmap(Graphics gr)
        {
            try
            {
                // DisablePainting is set in Dispose, and mainPriceRenderer is nulled there, so
                // both checks stop painting on a disposed chart.
                if (this.DisablePainting)
                {
                    return;
                }
                ChartMainPriceRenderer r = this.mainPriceRenderer;
                if (r == null)
                {
                    return;
                }

                Rectangle res = new Rectangle(new Point(0, 0), this.Bounds.Size);

                if (this.OverrideBackgroundBrush != null)
                {
                    gr.FillRectangle(this.OverrideBackgroundBrush, res);
                }
                else
                {
                    try
                    {
                        Color clr1 = this.TopColor, clr2 = this.BottomColor;
                        bool needDrawMainBack = false;
                        // An empty color falls back to the theme's secondary back color. A color
                        // with alpha below 255 triggers an opaque fill with that theme color
                        // first, so the translucent gradient is blended over a solid base.
                        if (clr1.IsEmpty)
                        {
                            clr1 = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
                        }
                        else if (clr1.A < 255)
                        {
                            needDrawMainBack = true;
                        }
                        if (clr2.IsEmpty)
                        {
                            clr2 = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
                        }
                        else if (clr2.A < 255)
                        {
                            needDrawMainBack = true;
                        }

                        if (needDrawMainBack)
                        {
                            gr.FillRectangle(new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryBackColor), res);
                        }

                        Brush brush = null;
                        // Equal colors use a solid brush. Otherwise a 90-degree linear gradient
                        // runs from TopColor at the top to BottomColor at the bottom.
                        if (clr1 != clr2)
                        {
                            brush = new LinearGradientBrush(res, clr1, clr2, 90);
                        }
                        else
                        {
                            brush = new SolidBrush(clr1);
                        }
                        gr.FillRectangle(brush, res);
                    }
                    catch
                    { }
                }

                ChartCashItemSeries cis = r.Series as ChartCashItemSeries;
                // Screen caches are prepared only when there is a cash item series and the symbol
                // is not locally deleted.
                if (cis != null && this.Model.Symbol != null && this.Model.Symbol.State != BusinessObjectState.LocalDelete)
                {
                    // Runs before i1 is copied and used, so the sub-windows and the cached range
                    // follow the moved end.
                    this.StickMainWindowToEnd();

                    // Starts at 1 to skip the main window. Every sub-window copies the main
                    // window's i1 and XScale so all windows scroll and zoom together.
                    for (int i = 1; i < this.windowsContainer.Windows.Count; i++)
                    {
                        this.windowsContainer.Windows[i].i1 = this.MainWindow.i1;
                        this.windowsContainer.Windows[i].XScale = this.MainWindow.XScale;
                    }

                    // Counts the bars from im to i1 inclusive. Example: i1 = 199 and im = 100
                    // cache 100 bars ending at bar 199.
                    int count1 = (int)(this.MainWindow.i1 - this.MainWindow.im) + 1;
                    cis.CacheScreenData(count1, this.MainWindow.i1, Instrument);
                    // A missing active overlay, or one without a separate scale, is replaced by
                    // the first valid separate-scale overlay, possibly null. The other
                    // separate-scale overlays are then synchronized with it.
                    if (this.ActiveOverlay == null || !this.ActiveOverlay.SeparateScale)
                    {
                        this.ActiveOverlay = this.Overlays.FirstOrDefault(o => o.SeparateScale && o.IsValid);
                    }

                    if (this.ActiveOverlay != null)
                    {
                        foreach (ChartOverlay o in this.Overlays)
                        {
                            if (o != this.ActiveOverlay && o.IsValid && o.SeparateScale)
                            {
                                o.SynchronizeWith(this.ActiveOverlay);
                            }
                        }
                    }

                    // The main window's left scale is shown only when no overlay is active. Among
                    // the overlays, only the active one shows its own price scale.
                    this.MainWindow.LeftPriceScaleRenderer.Visible = this.ActiveOverlay == null;
                    foreach (ChartOverlay OVERLAY in this.Overlays)
                    {
                        if (OVERLAY.IsValid)
                        {
                            OVERLAY.Window.XScale = this.MainWindow.XScale;
                            OVERLAY.PriceScaleRenderer.Visible = this.ActiveOverlay == OVERLAY && this.ActiveOverlay.SeparateScale;
                            OVERLAY.CacheScreenData(count1, this.MainWindow.i1);
                        }
                    }
                }

                base.DrawBitmap(gr);

                // The status line, labels and tooltips are drawn only when HasCorrectData holds,
                // that is a non-empty series and no load in progress.
                if (!this.HasCorrectData)
                {
                    return;
                }

                if (this.CallShowTimeSalesStatusRequested())
                {
                    gr.DrawLine(this.priceScaleRendererSettings.scaleAxisPen, this.Bounds.Width - 1, 0, this.Bounds.Width - 1, this.Bounds.Height);
                }

                this.DrawStatusLabel(gr);

                // Each status label takes the next slot. Slot 0 goes to the delayed-data message
                // when there is a data delay.
                int statusPositionIndex = 0;

                if (this.dataLatencyObserver.HasDataDelay)
                {
                    this.DrawDelayedDataMessage(gr, statusPositionIndex);
                    statusPositionIndex++;
                }

                List<TradingTooltip> tradingTooltips = new List<TradingTooltip>();

                // The mouse trading tooltip takes precedence over the active-tool tooltip, so at
                // most one of the two is shown.
                if (this.MouseTradingEnabled)
                {
                    tradingTooltips.Add(new TradingTooltip(this.mouseTradingTooltipText));
                }
                else if (NewToolStrategy?.CurrentTool != null)
                {
                    tradingTooltips.Add(new TradingTooltip(this.activeToolTooltipText));
                }

                if (this.ReduceOnlyMode)
                {
                    // In reduce-only mode the tooltip depends on the rules check. An Allowed
                    // status shows the reduce-only text; any other status shows the not-allowed
                    // text in the theme's danger color.
                    bool isAllowed = BusinessLayer.Core.Instance.RulesManager.IsAllowed(BusinessLayer.InstrumentRule.InstrumentTrade, this.Account, this.Instrument).Status == BusinessLayer.TradingOperationStatus.Allowed;
                    tradingTooltips.Add(isAllowed
                        ? new TradingTooltip(this.reduceOnlyTooltipText)
                        : new TradingTooltip(this.tradingNotAllowedTooltipText, ThemeManager.Instance.CurrentTheme.DangerColor));
                }

                // This is called even with an empty array, which resets the tooltip display timer
                // in DrawTooltips.
                this.DrawTooltips(gr, tradingTooltips.ToArray());
            }
            catch
            {
            }
        }

        /// <summary>
        /// Draws status of statement "Delayed data..", based on <see cref="drawDataService"/>.
        /// </summary>
        /// <param name="gr">Graphic context.</param>
        /// <param name="positionIndex">Position number to display status.</param>
        protected virtual void DrawDelayedDataMessage(Graphics gr, int positionIndex = 0)
        {
            try
            {
                // The delayed-data label uses the danger color instead of the default warning
                // color.
                Rectangle keyBoardRect = this.GetStatusRect(this.dataLatencyObserver.FormattedMessage, gr, positionIndex);
                this.DrawKeyBoardTradingStatusLabel(gr, keyBoardRect, this.dataLatencyObserver.FormattedMessage, ThemeManager.Instance.CurrentTheme.DangerColor);
            }
            catch
            { }
        }

        protected virtual void DrawKeyBoardTradingStatus(Graphics gr, int positionIndex = 0)
        {
            try
            {
                Rectangle keyBoardRect = this.GetStatusRect(this.keyboardTradingIsActiveStr, gr, positionIndex);
                this.DrawKeyBoardTradingStatusLabel(gr, keyBoardRect, this.keyboardTradingIsActiveStr);
            }
            catch
            { }
        }

        /// <summary>
        /// Gets rect to display Statuses on the bottom.
        /// </summary>
        /// <param name="text">Text to display.</param>
        /// <param name="gr">Graphic context.</param>
        /// <param name="positionIndex">Position number to display status.</param>
        /// <returns>Rect to display statues.</returns>
        protected virtual Rectangle GetStatusRect(string text, Graphics gr, int positionIndex = 0)
        {
            Rectangle clientRectangle = this.MainWindow.ClientRectangle;
            // The label starts 10 px inside the main window's client area, is as wide as the
            // measured text plus 10, and is 19 px tall. The next line moves it down another 20 px.
            Rectangle keyBoardRect = new Rectangle(clientRectangle.X + 10, clientRectangle.Y + 10, (int)gr.MeasureString(text, this.InfoWindowRenderer.MainFont).Width + 10, 19);
            keyBoardRect.Y = keyBoardRect.Y + 20;
            // Labels that would overflow the right edge are clipped to it.
            if (keyBoardRect.Right > clientRectangle.Right)
            {
                keyBoardRect.Width -= keyBoardRect.Right - clientRectangle.Right;
            }

            // Each slot is 24 px below the previous one. Example: slot 1 starts 30 + 24 = 54 px
            // below the client area's top.
            keyBoardRect.Y += positionIndex * (keyBoardRect.Height + 5);

            return keyBoardRect;
        }

        protected void DrawTooltips(Graphics gr, params TradingTooltip[] tooltips)
        {
            Rectangle clientRectangle = this.MainWindow.ClientRectangle;
            int x = clientRectangle.X + 10;
            int y = clientRectangle.Bottom - 30;

            if (tooltips != null && tooltips.Length > 0)
            {
                // DateTime.MaxValue marks "no tooltip shown". The first frame that has tooltips
                // records the current time.
                if (this.earliestEndTime == DateTime.MaxValue)
                {
                    this.earliestEndTime = DateTime.UtcNow;
                }

                // Tooltips are shown for 3 seconds after they first appear, and then hidden until
                // a frame with no tooltips resets the timer. In reduce-only mode they stay
                // visible.
                if (((DateTime.UtcNow - this.earliestEndTime).TotalSeconds < 3) ||
                     this.ReduceOnlyMode)
                {
                    foreach (var tooltip in tooltips)
                    {
                        // A failure on one tooltip is swallowed so the others still draw. The
                        // failed tooltip does not advance x.
                        try
                        {
                            Rectangle keyBoardRect = new Rectangle(x, y, (int)gr.MeasureString(tooltip.Text, this.InfoWindowRenderer.MainFont).Width + 10, 19);

                            if (keyBoardRect.Right > clientRectangle.Right)
                            {
                                keyBoardRect.Width -= keyBoardRect.Right - clientRectangle.Right;
                            }

                            this.DrawKeyBoardTradingStatusLabel(gr, keyBoardRect, tooltip.Text, tooltip.BackgroundColor);

                            x += keyBoardRect.Width + 5;
                        }
                        catch
                        {
                        }
                    }
                }
            }
            else
            {
                this.earliestEndTime = DateTime.MaxValue;
            }
        }

        protected void DrawKeyBoardTradingStatusLabel(Graphics gr, Rectangle keyBoardRect, string text, Color? backgroundColor = null)
        {
            // Labels 20 px wide or narrower, for example after clipping, are not drawn at all.
            // Without a background color, the theme's warning color is used.
            if (keyBoardRect.Width > 20)
            {
                using (SolidBrush brush1 = new SolidBrush(backgroundColor ?? ThemeManager.Instance.CurrentTheme.WarningColor))
                    Shapes.DrawRoundedRectangle(gr, keyBoardRect, 9, String.Empty, brush1, Color.Empty, null, false, null, this.Font);
                gr.DrawString(text,
                    this.InfoWindowRenderer.MainFont, new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryBackColor), keyBoardRect, this.sf);
            }
        }

        private void DrawStatusLabel(Graphics gr)
        {
            Rectangle rect = this.MainWindow.ClientRectangle;
        }

        /// <summary>
        /// Moves the main window to the last bar when it sticks to the end.
        /// </summary>
        private void StickMainWindowToEnd()
        {
            // Places the last bar at the right edge plus the configured right margin. Example: 500
            // bars and a 5-bar margin give i1 = 504.
            if (this.MainWindow.StickToEnd)
            {
                this.MainWindow.i1 = this.MainCashItemSeries.Count - 1 + this.GetMarginRightBars();
            }
        }

        protected override void OnMainThreadDrawing(Graphics gr)
        {
            try
            {
                // The base drawing runs first. The chart-level renderers then draw on top in
                // renderersList order, all with one shared parameter object.
                base.OnMainThreadDrawing(gr);

                if (!this.HasCorrectData)
                {
                    return;
                }

                object advancedParams = this.GetAdvancedParamsForRenderer(gr);
                for (int i = 0; i < this.renderersList.Count; i++)
                {
                    this.renderersList[i].Draw(gr, this.HoverWindow, this.windowsContainer, advancedParams);
                }
            }
            catch
            { }
        }
        #endregion




        /// <summary>
        /// Set to true in Dispose and never reset.
        /// </summary>
        public bool GoingToDispose { get; private set; }

        public override void Dispose()
        {
            // The licence event is unsubscribed first. A failure while removing overlays is only
            // logged, so teardown continues.
            BusinessLayer.Core.Instance.Licences.LicenceRulesUpdated -= this.OnCoreLicencesLicenceRulesUpdated;


            try
            {
                this.RemoveAllOverlays();
            }
            catch (Exception ex)
            {
                BusinessLayer.Core.Instance.Loggers.Log(ex);
            }
            this.cashItem?.historicalData?.Dispose();
            this.dataLatencyObserver.Dispose();
            // Cancels pending calculation and real-time work through their token sources, if they
            // exist.
            this.calculationTokenSource?.Cancel();
            this.realTimeToken?.Cancel();
            this.ToolsRenderer?.Dispose();
            this.dataCacheToolsManagers.Dispose();
            this.RemoveAllIndicators(true);
            (this.Drawings as IDisposable)?.Dispose();

            // The instrument is unsubscribed while Model is still set, since Model is disposed and
            // nulled further down.
            if (this.Model != null)
                this.UnsubscribeInstrument(this.Model.Symbol);

            this.VolumeAnalysisRenderersSet.Dispose();

            // From here on, DrawBitmap returns immediately and the drawing fields are released.
            this.GoingToDispose = true;
            this.DisablePainting = true;

            if (this.MainWindow != null)
            {
                this.MainWindow = null;
            }

            if (this.SelectionRenderer != null)
            {
                this.SelectionRenderer.Dispose();
                this.SelectionRenderer = null;
            }

            this.ActiveOverlay = null;
            this.mainPriceRenderer = null;
            this.windowsContainer = null;

            if (this.EventTradingRenderer != null)
            {
                this.EventTradingRenderer.Dispose();
                this.EventTradingRenderer = null;
            }

            this.renderersList.Clear();

            this.NewToolStrategy = null;

            if (this.MainContextMenu != null)
            {
                this.MainContextMenu = null;
            }

            // sf is used by DrawKeyBoardTradingStatusLabel, which is reachable only through
            // painting. Painting is already disabled at this point.
            this.sf.Dispose();

            if (this.Model != null)
            {
                // The model handler is detached before the model is disposed.
                this.Model.ModelItemChanged -= this.ModelItemChanged;
                this.Model.Dispose();
                this.Model = null;
            }

            if (this.Controller != null)
            {
                this.Controller = null;
            }
            // Static and singleton event sources are unsubscribed so they no longer reference this
            // chart. Base disposal runs last.
            TradingPlatform.BusinessLayer.Core.Instance.Indicators.ScriptUpdated -= this.Indicator_SettingsChanged;
            ChartCrossHairSynchronizer.Instance.Updated -= this.OnChartCrossHairSynchronizerStateChanged;
            base.Dispose();
        }

        public override NativeContextMenu GetContextMenu(NativeMouseEventArgs e, ChartBase chart)
        {
            NativeContextMenu res = null;

            if (this.HasCorrectData)
            {
                // With correct data, the first chart-level renderer that returns a menu wins, and
                // the base class is asked next. If every source returns null, or the data is not
                // correct, the default chart menu is used. The menu is always positioned at the
                // mouse location.
                for (int i = 0; i < this.renderersList.Count; i++)
                {
                    res = this.renderersList[i].GetContextMenu(e, chart);

                    if (res != null)
                    {
                        return res;
                    }
                }

                res = base.GetContextMenu(e, chart);
            }

            if (res == null)
            {
                res = new NativeContextMenu(Array.Empty<NativeMenuItem>()) { Items = this.GetDefaultChartMenu() };
            }

            res.Position = e.Location;

            return res;
        }

        /// <summary>
        /// Chart has correct data get <see cref="CashItemSeries.Count"/> and is <see cref="LoadingNow"/>.
        /// </summary>
        public override bool HasCorrectData
        {
            get
            {
                // This is false while loading, even if an older series is still present.
                return this.MainCashItemSeries != null && this.MainCashItemSeries.Count >= 1 && !this.LoadingNow;
            }
        }

        protected override void DrawNoData(Graphics gr)
        {
            // Picks one of three messages: no instrument or a locally deleted one, loading in
            // progress, or no data for the instrument.
            if (this.Instrument == null || this.Instrument.State == BusinessObjectState.LocalDelete)
            {
                this.DrawNoData(gr, this.NoDataMessage = TradingPlatform.BusinessLayer.Localization.g104 /* Please, select any symbol and charting mode from the toolbox! */, string.Format(TradingPlatform.BusinessLayer.Localization.g171 /* Please, select an instrument on the toolbox */, Environment.NewLine));
            }
            else if (this.LoadingNow)
            {
                // The progress value shows with two decimals, and a missing progressInfo shows as
                // 0.00. If DefaultThreadCurrentUICulture is null, formatting falls back to the
                // current culture.
                this.DrawNoData(gr, TradingPlatform.BusinessLayer.Localization.g106 /* Loading data from server: */ + (this.progressInfo?.ProgressValue ?? 0f).ToString("F2", CultureInfo.DefaultThreadCurrentUICulture), string.Format(TradingPlatform.BusinessLayer.Localization.g107 /* Please, wait until all data will be loaded from NerveCenter{0} */, Environment.NewLine));
            }
            else
            {
                this.DrawNoData(gr, string.Format(TradingPlatform.BusinessLayer.Localization.g108 /* There is no data for symbol: '{0}' */, this.Instrument.Name), string.Format(TradingPlatform.BusinessLayer.Localization.g109 /* Please, select the different symbol or chart type ('Settings->Symbol') or check you '{0}' account.{0}Press 'F5' if you want to reload data from NeveCenter.{0}Try to change the period of time by pressing Ctrl+Left/Right Arrow,  */, Environment.NewLine));
            }
        }

        public override bool CancelAction(CancelReason reason)
        {
            return this.CommandProcessor.Cancel(reason);
        }

        private bool loadingNow;
        /// <summary>
        /// The setter is protected. Inside this file, it is set only by LoadDataToCashItemInternal.
        /// </summary>
        public virtual bool LoadingNow
        {
            get { return this.loadingNow; }
            protected set { this.loadingNow = value; }
        }

        /// <summary>
        /// Loads all history, using cashItem, recalculates all scales, etc. Releases <see cref="ChartBase.ResizeEvent"/>, resetting.
        /// </summary>
        private void LoadDataToCashItemInternal(HistoryRequestParameters parameters)
        {
            try
            {
                // While this is true, HasCorrectData is false, so painting skips cached data and
                // status output. The finally block always clears it, including on cancellation or
                // an exception.
                this.LoadingNow = true;
                this.progressInfo = parameters.ProgressInfo;
                this.cashItem.Reload(parameters);

                // A cancelled reload returns before the cash item is replaced. The finally block
                // still resets the loading state.
                if (parameters.CancellationToken.IsCancellationRequested)
                    return;

                // The returned mode decides below whether the completion callback and power trades
                // reload run.
                LoadingHistoryMode mode = ReplaceCashItem(this.cashItem, parameters.CancellationToken, parameters.ForceReload);

                this.ToBegin();

                foreach (ChartOverlay o in this.Overlays)
                {
                    // Each overlay's main price renderer is marked invalid because the underlying
                    // history changed.
                    o.MainPriceRenderer.InvalidState = true;
                }

                this.AssignIndicatorInstances(this.cashItem.historicalData, parameters);

                if (this.NewToolStrategy?.CurrentTool != null)
                {
                    this.NewToolStrategy.Reset(this.NewToolStrategy.CurrentTool.Type);
                }

                // Windows with Manual or KeepInView scaling are auto-fitted after the reload.
                if (this.MainWindow?.ScaleBehavior == ChartWindowScaleBehavior.Manual || this.MainWindow?.ScaleBehavior == ChartWindowScaleBehavior.KeepInView)
                {
                    this.MainWindow.AutoFit();
                }

                this.OnScaleChanged();

                this.dataCacheToolsManagers.OnLoadHistoryFinish();
                this.bg.IsDirty = true;
                this.RaiseResize(parameters.ForceReload);
                this.OnLoadHistoryNewFinished(this.cashItem, parameters.ForceReload);

                // reload PowerTrades if loading successful
                if(mode == LoadingHistoryMode.Finish)
                { 
                    this.historyLoaded?.Invoke(); 
                    
                    if (this.PowerTradesRenderer.Visible)
                    {
                        this.PowerTradesRenderer.LoadAreas(parameters.ForceReload);
                        this.CallOnPowerTradesVisibilityChanged(this.PowerTradesSettingsManager.ViewMode != PowerTradesViewMode.None, true);
                    }
                }
            }
            catch (Exception ex)
            {
                BusinessLayer.Core.Instance.Loggers.Log(ex);
            }
            finally
            {
                this.LoadingNow = false;
                // progressInfo is cleared only if it still belongs to this request, so a newer
                // load's progress is not wiped.
                if (this.progressInfo == parameters.ProgressInfo)
                    this.progressInfo = null;
            }
        }

        /// <summary>
        /// Override point for the series built over a new cash item. It uses the model's history
        /// range, range mode and the shared cashItemSeriesSettings.
        /// </summary>
        protected virtual ChartCashItemSeries ChartCashItemSeriesFactory(CashItem newCashItem, object token, bool forceReload)
        {
            return new ChartCashItemSeries(this, newCashItem, this.Model.HistoryFrom, this.Model.HistoryTo, this.cashItemSeriesSettings, this.Model.RangeMode, true, token, forceReload);
        }
        #endregion
    }
}
