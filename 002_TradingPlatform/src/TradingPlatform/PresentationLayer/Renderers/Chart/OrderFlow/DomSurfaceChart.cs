/*
 * Draws a chart of order book depth over time, with trades, volume and an order book panel, on a
 * price axis that is scaled manually. The constructor adds the order book renderer to the windows
 * container and builds a hover info window. DrawBitmap finds the other renderers on first use,
 * applies any pending reaggregation, picks a time format, draws, and then overlays the info window
 * that CheckAndProcessMouseDataUpdate fills. On each TickAsync, CheckCentering checks whether bid,
 * ask or last has left the visible range; if so, CalculateAutoFit gives a target and ShiftWindow
 * moves the range there on a background task, cancelling any earlier shift first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.Renderers.OptionsAnalyserChart;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General;
using TradingPlatform.PresentationLayer.Renderers.LadderView;


namespace TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow
{

    public class DomSurfaceChart : Chart
    {
        #region Members

        /// <summary>
        /// Serves three purposes: the right margin in percent, the number of trade price/size pairs
        /// in the info window, and the pixel inset of the horizontal info window.
        /// </summary>
        private const int DefaultMargin = 5;
        private bool autoCenter;

        private bool detailedViewInfoWindow;

        /// <summary>
        /// Built once in the constructor; its Mode follows DetailedViewInfoWindow and its colors
        /// follow the theme.
        /// </summary>
        private readonly SimpleInfoWindowRenderer infoWindowRenderer;

        /// <summary>
        /// The windows container also holds a reference to this renderer and lists it among its own
        /// renderers.
        /// </summary>
        public DomSurfaceMarketDepthDataRenderer marketDepthDataRenderer;

        public bool ShowOrderBook
        {
            get
            {
                return marketDepthDataRenderer.Visible;
            }
            set
            {
                marketDepthDataRenderer.Visible = value;
                // Relayout so the container reflects the panel's new visibility.
                windowsContainer.LayoutWindows();
            }
        }

        private const string TimeLabel = "Time";

        private const string PriceLabel = "Price";

        private const string SizeLabel = "Size";

        private const string TradePriceLabel = "Trade price";

        private const string TradeSizeLabel = "Trade size";

        public bool AutoCenter
        {
            get
            {
                return autoCenter;
            }
            set
            {
                autoCenter = value;
            }
        }

        public bool DetailedViewInfoWindow
        {
            get
            {
                return detailedViewInfoWindow;
            }
            set
            {
                detailedViewInfoWindow = value;
                if (infoWindowRenderer != null)
                {
                    // Vertical mode draws the box next to the cursor, and horizontal mode pins it
                    // to the window's top-left corner, as DrawBitmap shows.
                    infoWindowRenderer.Mode = detailedViewInfoWindow ? SimpleInfoWindowRendererMode.Vertical : SimpleInfoWindowRendererMode.Horizontal;
                }
            }
        }

        /// <summary>
        /// These three are looked up in MainWindow.Renderers by DrawBitmap and stay null until a
        /// draw finds them.
        /// </summary>
        private DOMSurfaceRenderer domSurfaceRenderer;

        private DomSurfaceTradesRenderer tradesRenderer;

        private DomSurfaceVolumeRenderer volumeRenderer;

        /// <summary>
        /// Size under the cursor at the last info window refresh; DrawBitmap refreshes only when
        /// the renderer's hovered size differs from it.
        /// </summary>
        private double lastHoveredSize;

        /// <summary>
        /// Lets a running ShiftWindow animation be cancelled; DisposeCancellationToken replaces it
        /// before each new shift.
        /// </summary>
        private CancellationTokenSource shiftCancellationTokenSource;

        #endregion Members

        #region .ctor

        public DomSurfaceChart(IRenderingNativeControl control, IGetOrderParameters getOrderParametersObject,
            INativeMouse nativeMouseParam, IFormattedValueProvider formattedValueProvider) : base(control, getOrderParametersObject, formattedValueProvider)
        {
            // The right margin is 5 percent of the width.
            MarginRightMeasurement = ChartMarginMeasurement.Percentage;
            MarginRight = DefaultMargin;

            AutoCenter = true;
            // DomSurfaceChartModel keeps this at ByBid whenever a symbol is set.
            Model.ChartHistoryType = ChartHistoryType.ByBid;
            mainPriceRenderer.DrawOutlineUnderBidAskLine = true;
            // The price line does not widen the scale; CalculateAutoFit and CheckCentering move
            // the range instead.
            mainPriceRenderer.UseInAutoScale = false;
            SymbolDescOnChartRenderer.Visible = false;

            MainWindow.PriceScaleRenderer.EnableAutoManualScaleSwitcher = false;
            // Manual scale with the switcher disabled, so the user cannot turn auto scale back on
            // from the price scale.
            MainWindow.ScaleBehavior = ChartWindowScaleBehavior.Manual;

            // The casts rely on InitializeWindowsContainer having returned a
            // DomSurfaceChartWindowsContainer.
            marketDepthDataRenderer = new DomSurfaceMarketDepthDataRenderer(this);
            ((DomSurfaceChartWindowsContainer)windowsContainer).marketDepthDataRenderer = marketDepthDataRenderer;
            ((DomSurfaceChartWindowsContainer)windowsContainer).Renderers.Add(marketDepthDataRenderer);

            windowsContainer.timeScaleRenderer.TickScaleFormat = j.ll.걭걈();
            this.VolumeAnalysisRenderersSet.LeftProfileRenderer.WidthPercent = 10;
            this.VolumeAnalysisRenderersSet.LeftProfileRenderer.DrawShadow = true;

            // The first three items hold hover time, price and size;
            // CheckAndProcessMouseDataUpdate fills them by the same keys.
            var items = new List<SimpleInfoWindowItem>() {
                    new SimpleInfoWindowItem(j.ll.걼걯())
                    {
                        Label = loc._(j.ll.걭검(), null, j.ll.걭걖())
                    },
                    new SimpleInfoWindowItem(j.ll.겙())
                    {
                        Label = loc._(j.ll.걭걗(), null, j.ll.걭걖())
                    },
                    new SimpleInfoWindowItem(j.ll.겹겟())
                    {
                        Label = loc._(j.ll.걭겭(), null, j.ll.걭걖())
                    }
            };
            // Adds five trade price/size pairs, keyed by a prefix plus an index from 0 to 4, which
            // match the five slots filled on hover.
            for (int i = 0; i < DefaultMargin; i++)
            {
                items.Add(new SimpleInfoWindowItem(j.ll.걭갽() + i.ToString())
                {
                    Label = loc._(j.ll.걭겎(), null, j.ll.걭걖())
                });
                items.Add(new SimpleInfoWindowItem(j.ll.걭겁() + i.ToString())
                {
                    Label = loc._(j.ll.걭겏(), null, j.ll.걭걖())
                });
            }

            // These colors only apply until OnThemeChanged replaces them.
            infoWindowRenderer = new SimpleInfoWindowRenderer(items)
            {
                ItemDefaultLabelColor = Color.FromArgb(83, 92, 101),
                ItemDefaultValueColor = Color.FromArgb(0, 86, 108),
                ItemLeftPadding = 5,
                ItemRightPadding = 5,
                Height = 20,
                Font = InfoWindowRenderer.MainFont,
                BackgroundColor = Color.FromArgb(14, 28, 40),
                BorderColor = Color.FromArgb(14, 28, 40)
            };
        }

        #endregion

        /// <summary>
        /// A fabricated instrument counts as having no correct data even when the base check
        /// passes; DrawBitmap then skips the info window.
        /// </summary>
        public override bool HasCorrectData
        {
            get
            {
                bool result = base.HasCorrectData;
                if (result)
                {
                    if (Instrument?.State == BusinessObjectState.Fabricated)
                    {
                        result = false;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Hooks the chart to the cash item's Level2 initialization and history expansion before
        /// the base class uses the item.
        /// </summary>
        protected override CashItem CashItemFactory()
        {
            var cashItem = new DomSurfaceCashItem();
            cashItem.Level2DataInitialized += OnLevel2DataInitialized;
            cashItem.HistoryExpanded += OnHistoryExpanded;

            return cashItem;
        }

        protected override ChartWindow ChartWindowFactory(ChartPriceScaleRenderer priceScaleRender, ChartPriceScaleRenderer leftPriceScaleRender)
        {
            return new DomSurfaceChartWindow(priceScaleRender, leftPriceScaleRender)
            {
                DomSurfaceChart = this
            };
        }

        #region Methods

        /// <summary>
        /// Starts at -1 so that the first history expansion always counts as a change.
        /// </summary>
        private int lastHistoryCount = -1;

        /// <summary>
        /// True when MainWindow.i1 exceeds the series count, and false when there is no series;
        /// this result gates both following new bars and auto centering.
        /// </summary>
        protected bool IsLastBarVisible
        {
            get
            {
                if (MainCashItemSeries == null)
                {
                    return false;
                }
                return MainWindow.i1 > MainCashItemSeries.Count;
            }
        }

        /// <summary>
        /// Adds one to MainWindow.i1 so that IsLastBarVisible stays true as history grows. For
        /// example, with Count 50 and i1 51, a new bar gives Count 51 and i1 52. The count check
        /// stops repeated events for the same count from advancing twice.
        /// </summary>
        private void OnHistoryExpanded(CashItem a, int b, int c)
        {
            if (IsLastBarVisible && lastHistoryCount != a.historicalData.Count)
            {
                MainWindow.i1++;
                 lastHistoryCount = a.historicalData.Count;
            }
        }

        /// <summary>
        /// Refits the view once the depth data arrives, then redraws.
        /// </summary>
        private void OnLevel2DataInitialized()
        {
            MainWindow.AutoFit();
            RedrawBuffer();
        }

        /// <summary>
        /// -1 means no request; DrawBitmap takes the value, resets it to -1 and reaggregates once.
        /// </summary>
        public int RequestedReagregation = -1;

        protected override ChartSpreadRenderer InitializeSpreadRenderer()
        {
            return new DomSurfaceChartSpreadRenderer(this);
        }

        protected override ChartMvcModel CreateMvcModel ()
        {
            return new DomSurfaceChartModel();
        }

        /// <summary>
        /// A change of aggregation does not turn auto scale back on; the window stays manual.
        /// </summary>
        protected override void ValidateAutoScaleOnAggregationChanged ()
        {
            if (MainWindow != null)
            {
                MainWindow.ScaleBehavior = ChartWindowScaleBehavior.Manual;
            }
        }

        protected override ChartWindowsContainerBase InitializeWindowsContainer()
        {
            return new DomSurfaceChartWindowsContainer(this);
        }

        #endregion Methods

        public override bool LoadingNow
        {
            protected set
            {
                base.LoadingNow = value;

                // When loading ends, both bounds are zeroed before AutoFit; CalculateAutoFit reads
                // a zero bound as the signal to fit around bid and ask instead of moving the
                // current range.
                if (!value)
                {
                    MainWindow.FmaxFloatY = 0;
                    MainWindow.FminFloatY = 0;
                    MainWindow.AutoFit();
                }
            }
        }

        public override bool ProcessMouseWheel(NativeMouseEventArgs e)
        {
            // Only Ctrl on its own scales the window (an exact match, so Ctrl with another
            // modifier does not); all other wheel input goes to the base chart.
            if (ModifierKeys.ModifierKeys == NativeModifierKeys.Control)
            {
                ScaleWindowByMouseWheel(MainWindow, e.Delta);
                return true;
            }
            return base.ProcessMouseWheel(e);
        }

        public override void ProcessKeyDown(NativeKeyEventArgs keyData)
        {
            switch (keyData.Key)
            {
                // U and Plus zoom in; W and Minus zoom out.
                case NativeKey.U:
                case NativeKey.Plus:
                    {
                        CommandProcessor.ExecuteCommand(new ZoomInChartCommand(this, false, false));
                        keyData.Handled = true;
                        RedrawBuffer();
                    }
                    break;
                case NativeKey.W:
                case NativeKey.Minus:
                    {
                        CommandProcessor.ExecuteCommand(new ZoomOutChartCommand(this, false, false));
                        keyData.Handled = true;
                        RedrawBuffer();
                    }
                    break;
                case NativeKey.Left:
                case NativeKey.Right:
                    {
                        // Steps by one twentieth of MainWindow.im, rounded; for example, im 100
                        // moves by 5 either way, and CheckAndSeti1 applies the new value.
                        int i1 = MainWindow.i1;
                        int offs = (int)Math.Round(MainWindow.im / 20.0);
                        i1 += keyData.Key == NativeKey.Left ? -offs : offs;
                        CheckAndSeti1(i1);
                        keyData.Handled = true;
                        RedrawBuffer();
                    }
                    break;
                case NativeKey.Up:
                case NativeKey.Down:
                    {
                        // Pans the price range by one twentieth of its height and keeps the
                        // height; for example, 95 to 105 becomes 95.5 to 105.5 on Up.
                        double offs = Math.Abs((MainWindow.FmaxFloatY - MainWindow.FminFloatY) / 20);
                        MainWindow.FmaxFloatY += keyData.Key == NativeKey.Up ? offs : -offs;
                        MainWindow.FminFloatY += keyData.Key == NativeKey.Up ? offs : -offs;

                        keyData.Handled = true;
                        RedrawBuffer();
                    }
                    break;
                case NativeKey.Home:
                    ToBegin();
                    keyData.Handled = true;
                    break;
                default:
                    base.ProcessKeyDown(keyData);
                    break;
            }
        }

        public override void TickAsync()
        {
            base.TickAsync();

            // The order book panel refreshes on the chart's tick, followed by the centering check.
            marketDepthDataRenderer?.TickAsync();

            // found no better place till now
            CheckCentering();
        }

        public override void DrawBitmap(Graphics gr)
        {
            // Each renderer is cached once found; if MainWindow has none of that type, the lookup
            // is retried on the next draw.
            if (domSurfaceRenderer== null)
            {
                domSurfaceRenderer = (DOMSurfaceRenderer)MainWindow.Renderers.FirstOrDefault(a => a is DOMSurfaceRenderer);
            }
            if (tradesRenderer == null)
            {
                tradesRenderer = (DomSurfaceTradesRenderer)MainWindow.Renderers.FirstOrDefault(a => a is DomSurfaceTradesRenderer);
            }
            if (volumeRenderer == null)
            {
                volumeRenderer = (DomSurfaceVolumeRenderer)MainWindow.Renderers.FirstOrDefault(a => a is DomSurfaceVolumeRenderer);
            }

            // Copies the order flow settings onto the price line on every frame: its visibility,
            // the price indicator style, and the bid and ask line colors for the wick pens.
            if (mainPriceRenderer != null && marketDepthDataRenderer != null && marketDepthDataRenderer.OrderFlowRendererSettings != null)
            {
                mainPriceRenderer.Visible = marketDepthDataRenderer.OrderFlowRendererSettings.ShowBidAskLine;
                ChartSpreadRenderer.PriceIndicatorDrawingType = marketDepthDataRenderer.OrderFlowRendererSettings.ShowBidAskLine ? ChartPriceIndicatorType.ScaleMarkerWithLine : ChartPriceIndicatorType.ScaleMarker;
                mainPriceRenderer.wickUpBorderColorPen.Color = marketDepthDataRenderer.OrderFlowRendererSettings.BidLineColor.Color ;
                mainPriceRenderer.wickDownBorderColorPen.Color = marketDepthDataRenderer.OrderFlowRendererSettings.AskLineColor.Color;
            }

            // The request is reset before the work, so it runs at most once.
            if (RequestedReagregation != -1)
            {
                int r = RequestedReagregation;
                RequestedReagregation = -1;

                // Remembers the time at the current MainWindow.i1 so that the view can be placed
                // at the same time after the series is rebuilt.
                int oldIndex = MainCashItemSeries.GetIndex(MainWindow.i1, ChartCashItemSeriesGetIndexType.Exactly);
                long oldTime = MainCashItemSeries.FindTimeExactly(MainWindow.i1);

                ((DomSurfaceHistoricalData)MainCashItemSeries.CashItem.historicalData).Reaggregate(r, false);

                ((DomSurfaceCashItemSeries)MainCashItemSeries).FullRecalcIndices = true;
                // A full index recalculation is forced because reaggregation changes how items map
                // to indices.
                MainCashItemSeries.RecalcIndices();

                // With a found old index and time, jumps to that time's new index; with no old
                // index, sticks to the end. An old index without a time leaves MainWindow.i1 as it
                // is.
                if (oldIndex != -1)
                {
                    if (oldTime > 0)
                    {
                        int newIndex = (int)Math.Round(MainCashItemSeries.FindIntervalExactly(oldTime)); 
                        if (newIndex != -1)
                        {
                            MainWindow.i1 = newIndex;
                        }
                    }
                }
                else
                {
                    MainWindow.StickToEnd = true;
                }
            }

            // set time scale format
            string timeFormat = "d MMM\\'yy, HH:mm";
            // The format is adjusted only with more than 100 points on screen, judged by the time
            // from the first point to the last; otherwise the default stays.
            if (MainCashItemSeries?.ChartScreenData != null && MainCashItemSeries.ChartScreenData.Count > 100)
            {
                TimeSpan timeInterval = new TimeSpan(MainCashItemSeries.ChartScreenData[MainCashItemSeries.ChartScreenData.Count - 1].Time - MainCashItemSeries.ChartScreenData[0].Time);

                if (timeInterval.TotalMinutes > 1.0)
                {
                    timeFormat = j.ll.걭걈();
                }
                else if (timeInterval.TotalHours > 1.0)
                {
                    timeFormat = j.ll.걭겤();
                }
            }
            windowsContainer.timeScaleRenderer.TickScaleFormat = timeFormat;

            base.DrawBitmap(gr);

            // The info window is drawn on top of the finished chart, only while the cursor is
            // inside the main window and the data is correct.
            if (lastMouseMoveArgs != null)
            {
                if (MainWindow.ClientRectangle.Contains(lastMouseMoveArgs.Location) && MouseIn && HasCorrectData)
                {
                    // Refreshes the texts when the size under the cursor changes without the mouse
                    // moving, for example as depth updates.
                    if (lastHoveredSize != domSurfaceRenderer.HoveredSize)
                    {
                        CheckAndProcessMouseDataUpdate();
                    }

                    Rectangle rec = MainWindow.ClientRectangle;
                    // The clip leaves out the rightmost 24 pixels of the window, so the info
                    // window is not drawn over them.
                    rec.Width -= 24;

                    gr.SetClip(rec);
                    // Horizontal mode draws 5 px in from the top-left corner; vertical mode draws
                    // 20 px below and to the right of the cursor.
                    if (infoWindowRenderer.Mode == SimpleInfoWindowRendererMode.Horizontal)
                    {
                        infoWindowRenderer.Draw(gr, new Point(rec.Left + DefaultMargin, rec.Top + DefaultMargin), rec);
                    }
                    else
                    {
                        infoWindowRenderer.Draw(gr, new Point(lastMouseMoveArgs.Location.X + 20, lastMouseMoveArgs.Location.Y + 20), rec);
                    }

                    gr.ResetClip();
                }
            }
        }

        /// <summary>
        /// The info window colors follow the theme; background and border are forced to full
        /// opacity.
        /// </summary>
        public override void OnThemeChanged()
        {
            base.OnThemeChanged();

            if (infoWindowRenderer != null)
            {
                infoWindowRenderer.ItemDefaultLabelColor = ThemeManager.Instance.CurrentTheme.SecondaryTextColor;
                infoWindowRenderer.ItemDefaultValueColor = ThemeManager.Instance.CurrentTheme.AccentTextColor;
                infoWindowRenderer.BackgroundColor = Color.FromArgb(255, ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
                infoWindowRenderer.BorderColor = Color.FromArgb(255, ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
            }
        }

        /// <summary>
        /// Fills the info window for the hover point: time, price, size under the cursor, and up to
        /// five trades. Exceptions are logged and swallowed, so a failed update leaves drawing and
        /// mouse handling running.
        /// </summary>
        private void CheckAndProcessMouseDataUpdate()
        {

            try
            {
                // Returns with the previous texts left in place when the cursor is out, the hover
                // X is not positive, or the history is empty.
                if (MainCashItemSeries == null || !MouseIn || HoverWindowXValue <= 0 || MainCashItemSeries.CashItem.historicalData.Count == 0)
                {
                    return;
                }

                if (tradesRenderer == null || domSurfaceRenderer == null)
                {
                    return;
                }

                // HoverWindowXValue is read as UTC ticks and shown in the chart's time zone; a
                // result with year 1 gets a fallback text instead.
                DateTime hoverDateTime = Core.Instance.TimeUtils.ConvertFromUTCToTimeZone(new DateTime((long)HoverWindowXValue, DateTimeKind.Utc), CurrentTimeZone);
                string hoverTime = hoverDateTime.Year > 1 ? hoverDateTime.ToString("d MMM\\'yy, HH:mm") : j.ll.걳겓();

                infoWindowRenderer.SetItemValue(j.ll.걼걯(), hoverTime);

                // Rounded to the instrument's tick size.
                double hoverPrice = Instrument.RoundPriceToTickSize(HoverWindowYValue, double.NaN);

                // A zero size shows dashes as wide as the formatted zero, so the field keeps its
                // width; for example, a zero four characters wide becomes four dashes.
                string size = domSurfaceRenderer.HoveredSize == 0 ? "--".PadRight(FormattedValueProvider.FormatQuantity(domSurfaceRenderer.HoveredSize, Instrument, VolumeAnalysisUtils.DisplayInLots).Length, '-') : FormattedValueProvider.FormatQuantity(domSurfaceRenderer.HoveredSize, Instrument, VolumeAnalysisUtils.DisplayInLots);
                // Recorded so that DrawBitmap can tell when the size under the cursor has changed.
                lastHoveredSize = domSurfaceRenderer.HoveredSize;

                infoWindowRenderer.SetItemValue(j.ll.겙(), Instrument.FormatPrice(hoverPrice, Model));
                infoWindowRenderer.SetItemValue(j.ll.겹겟(), size);

                // All five pairs are set to false first and then to true only for those filled
                // below, so fewer trades on this hover leave no earlier trade pairs flagged.
                for (int i = 0; i < 5; i++)
                {
                    infoWindowRenderer.SetItemValue(j.ll.걭갽() + i.ToString(), false);
                    infoWindowRenderer.SetItemValue(j.ll.걭겁() + i.ToString(), false);
                }

                try
                {
                    if (tradesRenderer.HoveredItems.Count > 0)
                    {
                        // Shows at most five hovered trades in the renderer's order, with the
                        // price from Last and the size from LastSize.
                        for (int i = 0; i < Math.Min(5, tradesRenderer.HoveredItems.Count); i++)
                        {
                            infoWindowRenderer.SetItemValue(j.ll.걭갽() + i.ToString(), Instrument.FormatPrice(tradesRenderer.HoveredItems[i].Last));
                            infoWindowRenderer.SetItemValue(j.ll.걭겁() + i.ToString(), FormattedValueProvider.FormatQuantity(tradesRenderer.HoveredItems[i].LastSize, Instrument, VolumeAnalysisUtils.DisplayInLots));

                            infoWindowRenderer.SetItemValue(j.ll.걭갽() + i.ToString(), true);
                            infoWindowRenderer.SetItemValue(j.ll.걭겁() + i.ToString(), true);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Core.Instance.Loggers.Log(ex);
                }
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }
        }

        /// <summary>
        /// Refreshes the info and redraws after leaving, so the overlay's MouseIn condition is
        /// checked again.
        /// </summary>
        public override void ProcessMouseLeave(NativeMouseEventArgs e)
        {
            base.ProcessMouseLeave(e);
            CheckAndProcessMouseDataUpdate();
            RedrawBuffer();
        }

        /// <summary>
        /// The info is refreshed before the base handler runs.
        /// </summary>
        public override bool ProcessMouseMove(ChartMouseNativeEventArgs e)
        {
            CheckAndProcessMouseDataUpdate();
            return base.ProcessMouseMove(e);
        }

        /// <summary>
        /// Disposes the renderers this chart holds and cancels any running shift before the base
        /// class disposes.
        /// </summary>
        public override void Dispose()
        {
            marketDepthDataRenderer.Dispose();
            domSurfaceRenderer?.Dispose();
            tradesRenderer?.Dispose();
            volumeRenderer?.Dispose();

            DisposeCancellationToken();
            base.Dispose();
        }

        /// <summary>
        /// Passes the model's history range and range mode to the series.
        /// </summary>
        protected override ChartCashItemSeries ChartCashItemSeriesFactory(CashItem newCashItem, object token,  bool forceReload)
        {
            return new DomSurfaceCashItemSeries(this, newCashItem, Model.HistoryFrom, Model.HistoryTo,
                cashItemSeriesSettings, Model.RangeMode, true, token, forceReload);
        }

        protected override List<NativeMenuItem> GetDefaultChartMenu()
        {
            var defaultChartMenu = base.GetDefaultChartMenu();

            // Inserts at the item with the matching tag, or at the top when none matches, because
            // FindIndex gives -1 and the value is clamped to 0.
            int index = Math.Max(0, defaultChartMenu.FindIndex(a => a.Tag?.ToString() == j.ll.건걞()));

            // Reads volumeRenderer, which DrawBitmap fills, so this menu expects a draw to have
            // found it. The checked states are taken when the menu is built.
            var MDSubmenu = new List<NativeMenuItem>()
            {
                new NativeMenuItem()
                {
                    // The first item toggles volume visibility; the rest each select one of four
                    // draw modes.
                    Text = j.ll.견(),
                    IsCheckable = true,
                    Checked = volumeRenderer.Visible,
                    Action=  (e) => { volumeRenderer.Visible= ! volumeRenderer.Visible; }
                },
                        new NativeMenuSeparator(),
                        new NativeMenuItem()
                        {
                            Text = loc._(j.ll.걺걅(), null, j.ll.걭걖()),
                            IsCheckable = true,
                            Checked = volumeRenderer.VolumeDrawMode == DomSurfaceVolumeRendererVolumeDrawMode.Combined,
                            Action=(e) => { volumeRenderer.VolumeDrawMode= DomSurfaceVolumeRendererVolumeDrawMode.Combined; }
                        },
                        new NativeMenuItem()
                        {
                            Text = loc._(j.ll.겨겶(), null, j.ll.걭걖()),
                            IsCheckable = true,
                            Checked = volumeRenderer.VolumeDrawMode == DomSurfaceVolumeRendererVolumeDrawMode.Overlay,
                            Action=(e) => { volumeRenderer.VolumeDrawMode= DomSurfaceVolumeRendererVolumeDrawMode.Overlay; }
                        },
                                new NativeMenuItem()
                                {
                                    Text = loc._(j.ll.겨겠(), null, j.ll.걭걖()),
                                    IsCheckable = true,
                                    Checked = volumeRenderer.VolumeDrawMode == DomSurfaceVolumeRendererVolumeDrawMode.Mirror,
                                    Action=(e) => { volumeRenderer.VolumeDrawMode= DomSurfaceVolumeRendererVolumeDrawMode.Mirror; }
                                },
                                new NativeMenuItem()
                                {
                                    Text = loc._(j.ll.걼걄(), null, j.ll.걭걖()),
                                    IsCheckable = true,
                                    Checked = volumeRenderer.VolumeDrawMode == DomSurfaceVolumeRendererVolumeDrawMode.Delta,
                                    Action=(e) => { volumeRenderer.VolumeDrawMode= DomSurfaceVolumeRendererVolumeDrawMode.Delta; }
                                },
            };

            defaultChartMenu.Insert(index, new NativeMenuItem(){Text= j.ll.걼겥(), Items = MDSubmenu});

            return defaultChartMenu;
        }

        #region

        /// <summary>
        /// Runs on every tick and centers only with AutoCenter on, IsLastBarVisible true and no
        /// mouse drag in progress.
        /// </summary>
        private void CheckCentering()
        {
            if (!AutoCenter)
            {
                return;
            }

            if (!IsLastBarVisible)
            {
                return;
            }

            if (MouseState == ChartMouseState.Moving)
            {
                return;
            }

            // Centering is needed when bid falls below or ask rises above the visible range (with
            // the bid/ask line shown), or when last falls outside it (with the last line shown).
            bool goCenteringNeeded = false;

            if (marketDepthDataRenderer != null && marketDepthDataRenderer.OrderFlowRendererSettings.ShowBidAskLine)
            {
                if (Model.Symbol.Bid < MainWindow.FminFloatY || Model.Symbol.Ask > MainWindow.FmaxFloatY)
                {
                    goCenteringNeeded = true;
                }
            }

            if (!goCenteringNeeded && marketDepthDataRenderer != null && marketDepthDataRenderer.OrderFlowRendererSettings.ShowLastLine)
            {
                if (Model.Symbol.Last < MainWindow.FminFloatY || Model.Symbol.Last > MainWindow.FmaxFloatY)
                {
                    goCenteringNeeded = true;
                }
            }

            // Only the computed max is used: ShiftWindow moves both bounds by the same steps from
            // the current max towards it, so the range height is kept. For example, 95 to 105 with
            // a target max of 106.25 moves 0.125 per step.
            if (goCenteringNeeded)
            {
                double from, to;
                bool validAutofit = CalculateAutoFit(out from, out to);

                if (validAutofit)
                {
                    // Cancels any shift still running and creates a fresh token for this one.
                    DisposeCancellationToken();

                    Task.Factory.StartNew(() => ShiftWindow(MainWindow.FmaxFloatY, to, shiftCancellationTokenSource.Token));
                }

                // The redraw happens even when no valid fit was found.
                RedrawBuffer();
            }
        }

        /// <summary>
        /// After every call a new, uncancelled source is in place; both new shifts and Dispose go
        /// through here.
        /// </summary>
        private void DisposeCancellationToken()
        {
            // Cancel a running window shift
            if (shiftCancellationTokenSource != null)
            {
                shiftCancellationTokenSource.Cancel();
                shiftCancellationTokenSource.Dispose();
            }

            shiftCancellationTokenSource = new CancellationTokenSource();
        }

        /// <summary>
        /// Returns false with 0 and 1 when there is no history, nothing on screen, or no screen
        /// item that is a DomSurfaceHistoryItem. Otherwise it either fits around bid and ask or
        /// moves the current range.
        /// </summary>
        public bool CalculateAutoFit(out double min, out double max)
        {
            if (MainCashItemSeries?.CashItem?.historicalData == null || MainCashItemSeries.CashItem.historicalData.Count < 1 || MainCashItemSeries.ChartScreenData.Count == 0)
            {
                min = 0;
                max = 1;
                return false;
            }

            // Walks back from the newest screen item to the newest one that is a
            // DomSurfaceHistoryItem.
            int i = MainCashItemSeries.ChartScreenData.Count - 1;
            DomSurfaceHistoryItem historyItemLast;
            do
            {
                historyItemLast = MainCashItemSeries.ChartScreenData[i].HistoryItem as DomSurfaceHistoryItem;
                i--;
            }
            while (historyItemLast == null && i >= 0);

            if (historyItemLast != null)
            {
                // get symbol
                Symbol symbol = MainCashItemSeries.CashItem.historicalData.Symbol;

                // onbidask or onlast
                bool onBidAsk = MainWindow.FminFloatY == 0 || MainWindow.FmaxFloatY == 0;

                // Centers on last only when the last line is shown and the bid/ask line is hidden.
                bool middleLast = false;

                if (marketDepthDataRenderer != null && !marketDepthDataRenderer.OrderFlowRendererSettings.ShowBidAskLine && marketDepthDataRenderer. OrderFlowRendererSettings.ShowLastLine)
                {
                    middleLast = true;
                }

                // A zero bound means a fresh fit around bid and ask. For example, a height of 400
                // px gives cd = 400/20/2 = 10, and bid 100 with ask 100.25 and tick 0.25 gives
                // 97.5 to 102.75.
                if (onBidAsk)
                {
                    // 1. initialization
                    int cd = MainWindow.ClientRectangle.Height / 20 / 2;
                    double bid = historyItemLast.Bid;
                    double ask = historyItemLast.Ask;

                    // A missing side is set one symbol tick away from the other; when both are
                    // missing, both become 0.
                    if (double.IsNaN(bid) && double.IsNaN(ask))
                    {
                        bid = ask = 0;
                    }
                    else if (double.IsNaN(bid))
                    {
                        bid = ask - symbol.TickSize;
                    }
                    else if (double.IsNaN(ask))
                    {
                        ask = bid + symbol.TickSize;
                    }

                    // bid - X, ask + Y
                    min = bid - cd * Model.CurrentSymbolTickSize;
                    max = ask + cd * Model.CurrentSymbolTickSize;
                }
                else
                {
                    // middle == Last, else: center
                    double middle = (MainWindow.FmaxFloatY + MainWindow.FminFloatY) / 2.0;
                    double middleTo;

                    // The target center is last when middleLast is set and last is known;
                    // otherwise the bid/ask midpoint, then whichever side exists, then the current
                    // center, which means no move.
                    if (middleLast && !double.IsNaN(symbol.Last))
                    {
                        middleTo = symbol.Last;
                    }
                    else
                    {
                        if (double.IsNaN(historyItemLast.Bid) && double.IsNaN(historyItemLast.Ask))
                        {
                            middleTo = middle;
                        }
                        else if (double.IsNaN(historyItemLast.Bid))
                        {
                            middleTo = historyItemLast.Ask;
                        }
                        else if (double.IsNaN(historyItemLast.Ask))
                        {
                            middleTo = historyItemLast.Bid;
                        }
                        else
                        {
                            middleTo = (historyItemLast.Ask + historyItemLast.Bid) / 2;
                        }
                    }

                    // The move keeps the height; for example, range 95 to 105 (center 100) with
                    // bid 101 and ask 101.5 gives center 101.25, a shift of 1.25, and 96.25 to
                    // 106.25.
                    double translate = middleTo - middle;
                    min = MainWindow.FminFloatY + translate;
                    max = MainWindow.FmaxFloatY + translate;
                }
            }
            else
            {
                min = 0;
                max = 1;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Moves in ten equal steps 40 ms apart, about 400 ms in all, and redraws at each step;
        /// cancellation is checked after each pause.
        /// </summary>
        private void ShiftWindow(double from, double to, CancellationToken token)
        {
            double delta = (to - from) / 10;
            for (int i = 0; i < 10; i++)
            {
                MainWindow.FmaxFloatY += delta;
                MainWindow.FminFloatY += delta;

                RedrawBuffer();

                Thread.Sleep(40);

                if (token.IsCancellationRequested)
                {
                    return;
                }
            }
        }

        #endregion
    }
}
