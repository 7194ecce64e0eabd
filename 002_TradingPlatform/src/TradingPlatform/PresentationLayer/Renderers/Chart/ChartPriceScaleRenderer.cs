/*
 * Draws and drives the vertical price axis of one chart window. Draw fills the background and
 * picks a tick step with CalcStep and CorrectStep. It then walks prices upward from CalcStart,
 * turns each into a screen Y through the window's PointsConverter, and writes the labels built by
 * FormatPriceText before drawing the auto/manual switcher button. The mouse handlers form a press,
 * drag and release cycle: ProcessMouseDown stores pressLocation, the window range in rmin/rmax and
 * scaleCapturer; ProcessMouseMove turns vertical drag into zoom, pan or an OnScaleMovingStart
 * event; ProcessMouseUp ends the capture. Localize, run by the constructor, fills the
 * per-behaviour captions, and Draw copies the current one into wbPaddingWIP, which
 * GetPreferredWidth, GetTooltip and collapsed drawing read.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General.Price_scale;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Overlays;
using TradingPlatform.PresentationLayer.Renderers.Chart.Extensions;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>Provides chart's price scale render.</summary>
    /// <category>Graphics</category>
    public class ChartPriceScaleRenderer : ChartNumberScaleRenderer, ILifeless
    {
        #region Constants

        /// <summary>Minimal scale width.</summary>
        public const int MIN_WIDTH = 46;

        #endregion

        #region Properties

        /// <summary>Returns parent chart's price scale settings.</summary>
        public ChartPriceScaleRendererSettings PriceScaleSettings
        {
            // The base holds the settings object; the "as" cast yields null when it is not a
            // ChartPriceScaleRendererSettings, and Draw, CorrectStep and GetPreferredWidth
            // dereference the result without a check.
            get => this.settings as ChartPriceScaleRendererSettings;
            private set => this.settings = value;
        }

        /// <summary>Gets or sets windows container for chart renderer.</summary>
        [Browsable(false)]
        public ChartWindow Window { get; set; }

        /// <summary>Specifies price scale automatic/manual switching rectangle.</summary>
        public Rectangle AutoScaleRect { get; private set; }

        /// <summary>Gets maximal coordinate of scale axis.</summary>
        public double MaxC { get; private set; }

        /// <summary>Gets minimal coordinate of scale axis.</summary>
        public double MinC { get; private set; }

        /// <summary>Returns scale alignment.</summary>
        public ChartPriceScaleRendererAlignment Alignment;

        /// <summary>Returns automatic/manual scale switching state.</summary>
        public bool EnableAutoManualScaleSwitcher { get; set; } = true;

        /// <summary>Returns default scale moving type.</summary>
        public ChartPriceScaleRendererScaleMovingType DefaultScaleMovingType { get; set; }

        /// <summary>Related <see cref="BusinessLayer.Symbol"/>.</summary>
        protected virtual Symbol RelatedSymbol
            => this.Chart.Model.Symbol;

        /// <summary>Gets symbol's tick size in currency.</summary>
        private double SymbolTickSize
        {
            // A custom tick size on the chart model wins. Otherwise the symbol's tick size is
            // used, or NaN when there is no symbol, which Draw turns into a null minChange for
            // CalcStep.
            get
            {
                if (this.Chart.Model.UseCustomTickSize)
                {
                    return this.Chart.Model.CustomTickSize;
                }

                return RelatedSymbol?.TickSize ?? double.NaN;
            }
        }

        /// <summary>Gets symbol's minimal tick size in currency.</summary>
        private double MinimalSymbolTickSize
        {
            // Uses the same custom override as SymbolTickSize, but falls back to 0.0 rather than
            // NaN when there is no symbol or variable tick list, so CorrectStep's floor then never
            // raises a positive step.
            get
            {
                if (this.Chart.Model.UseCustomTickSize)
                {
                    return this.Chart.Model.CustomTickSize;
                }

                return RelatedSymbol?.VariableTickList?.FirstOrDefault()?.TickSize ?? 0.0;
            }
        }

        /// <summary>
        /// Windows other than Main and Overlay show the switcher whenever
        /// EnableAutoManualScaleSwitcher is set. Main and Overlay windows also need the chart's own
        /// AllowAutoManualScaleSwitcher flag. Draw, GetContextMenu and the AutoScaleRect size all
        /// depend on this value.
        /// </summary>
        private bool AllowAutoManualScaleSwitcher
        {
            get
            {
                if (!this.EnableAutoManualScaleSwitcher)
                {
                    return false;
                }

                return !(this.WindowType == ChartPriceScaleRendererWindowType.Main || this.WindowType == ChartPriceScaleRendererWindowType.Overlay)
                    || this.Chart.AllowAutoManualScaleSwitcher;
            }
        }

        /// <summary>
        /// Starts from DefaultScaleMovingType and forces Pan only for Main or Overlay windows whose
        /// chart aggregation is points and figures. It is re-evaluated on every mouse event, so an
        /// aggregation change takes effect on the next press or move.
        /// </summary>
        private ChartPriceScaleRendererScaleMovingType ScaleMovingType
        {
            get
            {
                var result = this.DefaultScaleMovingType;

                if (this.Chart != null)
                {
                    if (this.WindowType == ChartPriceScaleRendererWindowType.Main || this.WindowType == ChartPriceScaleRendererWindowType.Overlay)
                    {
                        // Enables pan scale movement for points and figures chart type:
                        if (this.Chart.Model?.Aggregation is HistoryAggregationPointsAndFigures)
                        {
                            // Points and figures charts pan instead of zooming, whatever the
                            // default is.
                            result = ChartPriceScaleRendererScaleMovingType.Pan;
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>Fires when scale is moving.</summary>
        public event Action<double> OnScaleMovingStart;

        /// <summary>Fires when mouse is moving on scale.</summary>
        public event Action OnScaleMouseMove;

        /// <summary>
        /// With no chart, for example after Dispose clears Chart, this returns the settings passed
        /// to the constructor. Overlay windows use their overlay's own settings through the
        /// ChartOverlayWindow cast, and all other windows use the chart's. ProcessMouseMove reads
        /// DataType from here to decide whether SetMinMaxScale gets the log converter.
        /// </summary>
        private ChartCashItemSeriesSettings AssignedCashItemSeriesSettings
        {
            get
            {
                if (this.Chart == null)
                {
                    return this.assignedCashItemSeriesSettings;
                }

                if (this.WindowType == ChartPriceScaleRendererWindowType.Overlay)
                {
                    return ((ChartOverlayWindow)this.Window).Overlay.CashItemSeriesSettings;
                }
                else
                {
                    return this.Chart.cashItemSeriesSettings;
                }
            }
        }

        /// <summary>Gets chart.</summary>
        public Chart Chart { get; private set; }

        /// <summary>Gets window type.</summary>
        public ChartPriceScaleRendererWindowType WindowType => this.windowType;

        /// <summary>Gets whether the renderer is alive.</summary>
        public bool IsAlive { get; private set; } = true;

        #endregion

        #region Fields

        /// <summary>
        /// Fixed at construction. It selects the data-type source, the menu items, the focus
        /// handling and the dimming rule used by Draw and the mouse handlers.
        /// </summary>
        private readonly ChartPriceScaleRendererWindowType windowType = ChartPriceScaleRendererWindowType.Main;

        /// <summary>
        /// Used only by AssignedCashItemSeriesSettings when Chart is null.
        /// </summary>
        private readonly ChartCashItemSeriesSettings assignedCashItemSeriesSettings;

        /// <summary>
        /// Centres the switcher caption on one line; NoWrap keeps a long localized caption from
        /// breaking inside the short button.
        /// </summary>
        private readonly StringFormat priceSF = new()
        {
            Alignment = StringAlignment.Center,
            LineAlignment = StringAlignment.Center,
            FormatFlags = StringFormatFlags.NoWrap
        };

        /// <summary>
        /// Draw uses rightPriceSF for labels when Alignment is Left and this one otherwise; neither
        /// of the pair sets NoWrap, unlike priceSF.
        /// </summary>
        private readonly StringFormat leftPriceSF = new()
        {
            Alignment = StringAlignment.Near,
            LineAlignment = StringAlignment.Center,
        };

        private readonly StringFormat rightPriceSF = new()
        {
            Alignment = StringAlignment.Far,
            LineAlignment = StringAlignment.Center,
        };

        /// <summary>
        /// Localized captions for each scale behaviour, filled by Localize. Draw copies the one
        /// matching the window's ScaleBehavior into wbPaddingWIP before drawing it.
        /// </summary>
        private string wbPaddingAuto;
        private string wbPaddingAutoCentered;
        private string wbPaddingKeepInView;
        private string wbPaddingManual;
        /// <summary>
        /// Set only in Draw while the switcher is allowed; the collapsed branch, GetPreferredWidth
        /// and GetTooltip read whatever value it last received.
        /// </summary>
        private string wbPaddingWIP;

        /// <summary>
        /// Recreated from the current theme in ThemeChanged. Draw fills and writes the switcher
        /// with them while pressLocation lies inside AutoScaleRect.
        /// </summary>
        private SolidBrush autoManualSwitcherBgBrush;
        private SolidBrush autoManualSwitcherTextBrush;

        /// <summary>
        /// Cache of the widest width returned for relative, begin-of-screen scales. Because
        /// GetPreferredWidth takes the maximum with it, the scale does not shrink as percentages
        /// change until the instrument name changes.
        /// </summary>
        private int percentagePreferredWidth = 0;
        private string percentagePreferredWidthInstrumentName;

        /// <summary>
        /// Stays Scale from a left press inside the scale (outside the switcher) until
        /// ProcessMouseUp; GetCursor and ProcessMouseMove test it.
        /// </summary>
        private ScaleCapturer scaleCapturer;
        /// <summary>
        /// Anchor for drag distance. Outside a drag, each move flags a re-anchor and the next move
        /// copies the pointer position here, so it also trails the pointer for the switcher
        /// highlight in Draw.
        /// </summary>
        private Point pressLocation;
        /// <summary>
        /// When set, the next ProcessMouseMove re-anchors pressLocation, rmin and rmax to the
        /// current pointer and window range before measuring any drag.
        /// </summary>
        private bool pressLocationReseted;

        /// <summary>
        /// Window range saved at press or re-anchor. Zoom and pan offset these saved values rather
        /// than the live range, so each move applies the whole drag since the anchor instead of
        /// adding increments.
        /// </summary>
        private double rmin;
        private double rmax;

        /// <summary>
        /// None means no drag is in progress; Scale means the current left press began inside the
        /// scale rectangle.
        /// </summary>
        private enum ScaleCapturer
        {
            None,
            Scale
        }

        #endregion

        #region Constructor

        /// <summary>Creates price scale renderer.</summary>
        /// <param name="chart">Parent chart.</param>
        /// <param name="windowType">Type of the window the scale belongs to.</param>
        /// <param name="assignedCashItemSeriesSettings">Series settings used when no chart is assigned.</param>
        public ChartPriceScaleRenderer(Chart chart, ChartPriceScaleRendererWindowType windowType = ChartPriceScaleRendererWindowType.Main, ChartCashItemSeriesSettings assignedCashItemSeriesSettings = null)
            : base(chart.priceScaleRendererSettings)
        {
            // The base constructor already read chart.priceScaleRendererSettings, so chart must
            // not be null here.
            this.Chart = chart;
            this.windowType = windowType;
            this.assignedCashItemSeriesSettings = assignedCashItemSeriesSettings;

            // Fills the behaviour captions before the first Draw can select one of them.
            this.Localize();
        }

        #endregion

        #region Methods

        #region Public

        #region Draw

        /// <summary>Draws renderer.</summary>
        /// <param name="gr">Transmits graphics object for drawing.</param>
        /// <param name="window">Window to draw in.</param>
        /// <param name="advParams">Transmits advanced draw parameters.</param>
        /// <param name="windowsContainer"> window's container to take dimensions from.</param>
        public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
            // The advanced parameters carry the symbol and main price renderer that supply the
            // data type and label formatting; without them nothing is drawn, not even the
            // background.
            if (this.Visible == false) { return; }
            if (advParams is not ChartRendererDrawingAdvancedParams chartRendererDrawingAdvancedParams) { return; }

            try
            {
                // Bottom end of the left-aligned axis line. With a scroller and time scale, it is
                // the container height minus the time scale height, and when the scroller is also
                // visible, minus half the scroller height and 2 more pixels. For example, height
                // 600, scroller 20 and time scale 24 give 600 - 10 - 24 - 2 = 564.
                int yByPointer;

                if (window.WindowsContainer?.scrollerRenderer != null && window.WindowsContainer.timeScaleRenderer != null)
                {
                    if (window.WindowsContainer.scrollerRenderer.AdditionalVisability)
                    {
                        yByPointer = windowsContainer.Rectangle.Height - window.WindowsContainer.scrollerRenderer.Rectangle.Height / 2 - window.WindowsContainer.timeScaleRenderer.GetPreferredHeight() - 2;
                    }
                    else
                    {
                        yByPointer = windowsContainer.Rectangle.Height - window.WindowsContainer.timeScaleRenderer.GetPreferredHeight();
                    }
                }
                else
                {
                    yByPointer = windowsContainer.Rectangle.Height - windowsContainer.GetXScaleHeight();
                }

                // The button spans the full scale width at its top and is the font height plus 8
                // pixels tall. When it is Empty, every Contains test in Draw, GetCursor,
                // GetTooltip and ProcessMouseDown fails.
                this.AutoScaleRect = this.AllowAutoManualScaleSwitcher
                    ? new Rectangle(this.Rectangle.X, this.Rectangle.Y, this.Rectangle.Width, this.PriceScaleSettings.PriceScaleFont.Height + 8)
                    : Rectangle.Empty;

                // Draws back:
                gr.FillRectangle(this.PriceScaleSettings.scaleBackBrush, new Rectangle(this.rectangle.Location, new Size(this.rectangle.Width, this.rectangle.Height + 2)));

                // Draws vertical axis:
                if (this.Alignment == ChartPriceScaleRendererAlignment.Left)
                {
                    // Only the left-aligned axis stops at yByPointer; the right-aligned one runs
                    // to the rectangle's height.
                    gr.DrawLine(this.PriceScaleSettings.scaleAxisPen, this.Rectangle.X, this.Rectangle.Y, this.Rectangle.X, yByPointer);
                }
                else
                {
                    gr.DrawLine(this.PriceScaleSettings.scaleAxisPen, this.Rectangle.Right, this.Rectangle.Y, this.Rectangle.Right, this.Rectangle.Height);
                }

                // The window's visible value range. In log mode these are converted values, and
                // FormatPriceText reverts them for the labels.
                double minV = window.FminFloatY;
                double maxV = window.FmaxFloatY;

                // A collapsed window shows only the current behaviour caption inside
                // AutoScaleRect, with no ticks, labels or button frame.
                if (window.Collapsed)
                {// draws placeholder text if window is collapsed
                    gr.DrawString(this.wbPaddingWIP, this.PriceScaleSettings.PriceScaleFont, this.PriceScaleSettings.scaleTextBrush, this.AutoScaleRect, Utils.StringFormatCenterCenter);
                    return;
                }

                // MaxValue and MinValue show that the range has not been computed; equal or
                // infinite bounds leave no usable span to divide into steps.
                if (minV == double.MaxValue || maxV == double.MinValue
                    || minV == maxV || double.IsInfinity(minV) || double.IsInfinity(maxV))
                {
                    return;
                }

                // Clipping covers the chart client area plus the scale width, so left-aligned grid
                // lines can cross into the chart while labels stay inside the window's vertical
                // bounds.
                Rectangle clientRectangle = window.ClientRectangle;

                // Sets clipping rectangle for rendering scale:
                if (this.Alignment == ChartPriceScaleRendererAlignment.Left)
                {
                    gr.SetClip(new Rectangle(clientRectangle.X, clientRectangle.Y, clientRectangle.Width + this.Rectangle.Width, clientRectangle.Height));
                }
                else
                {
                    gr.SetClip(new Rectangle(0, clientRectangle.Y, clientRectangle.Width + this.Rectangle.Width, clientRectangle.Height));
                }

                try
                {
                    var symbol = chartRendererDrawingAdvancedParams.Symbol;
                    // Label row height in pixels, the font size plus 18. It is passed to CalcStep
                    // as the item height to space the ticks, and centres each label box on its
                    // tick: a size 9 font gives a 27-pixel box whose top sits at label - 13 + 1.
                    int priceF2w = (int)this.PriceScaleSettings.PriceScaleFont.Size + 18;

                    // MaxC and MinC are the scale's pixel bottom and top; CalcStep maps the value
                    // range onto this span.
                    this.MaxC = this.Rectangle.Y + this.Rectangle.Height;
                    this.MinC = this.Rectangle.Y;

                    // A NaN tick size, meaning no symbol and no custom size, becomes a null
                    // minChange.
                    double priceScaleStep = CalcStep(maxV, minV, this.MaxC, this.MinC, priceF2w, double.IsNaN(this.SymbolTickSize) ? (decimal?)null : (decimal?)this.SymbolTickSize);
                    double minTick = this.MinimalSymbolTickSize;
                    // Only Main and Overlay windows follow the main series' data type, falling
                    // back to Absolute when there is no main renderer or series; Indicator and any
                    // other window always use Absolute.
                    var dataType = this.WindowType switch
                    {
                        ChartPriceScaleRendererWindowType.Main or ChartPriceScaleRendererWindowType.Overlay =>
                            ((ChartCashItemSeries)chartRendererDrawingAdvancedParams.MainPriceRenderer?.Series)?.settings.DataType ?? ChartCashItemSeriesDataType.Absolute,
                        ChartPriceScaleRendererWindowType.Indicator =>
                            ChartCashItemSeriesDataType.Absolute,
                        _ => ChartCashItemSeriesDataType.Absolute,
                    };

                    // Raises the step to the minimal tick for absolute symbol data, and applies
                    // the custom Y markings when they are enabled.
                    priceScaleStep = this.CorrectStep(priceScaleStep, symbol, minTick, dataType);    // Checks if step is lower than min tick.

                    // First tick price, worked out from the corrected step and the visible
                    // minimum.
                    double startPosMinTick = CalcStart(priceScaleStep, minV); // start position for normal pane

                    int allLines = 0;

                    // Draws cross marks which shows values scale:
                    for (double price = startPosMinTick; price <= maxV + priceScaleStep * 3; price += priceScaleStep)
                    {
                        // Rounding through decimal trims the binary error that repeated addition
                        // builds up: converting a double to decimal keeps 15 significant digits,
                        // so 0.1 + 0.2 = 0.30000000000000004 becomes 0.3. The loop also runs three
                        // steps past maxV so labels near the top edge are not lost.
                        price = (double)(decimal)price;

                        // Counts every pass, drawn or not, for the cap below.
                        allLines++;

                        // MaxC equals Rectangle.Bottom, so label works out to the rounded screen Y
                        // of the price itself; a screen Y of 123.6 gives 124.
                        double yByPrice = Math.Round(window.PointsConverter.GetScreenY(price)) - this.Rectangle.Bottom;
                        double label = this.MaxC + yByPrice;

                        // Ticks are drawn only strictly inside the scale rectangle. Prices off
                        // screen still advance the loop and count toward allLines.
                        if (label > this.Rectangle.Y && label < this.Rectangle.Y + this.Rectangle.Height)
                        {

                            if (this.Alignment == ChartPriceScaleRendererAlignment.Left)
                            {
                                // Grid lines exist only for left alignment, when grid visibility
                                // is on and the tick lies below the window's top padding. They run
                                // from the client area's left edge to the scale's left edge.
                                if (this.PriceScaleSettings.ScaleGridVisibility && window.PaddingTop < label)
                                {
                                    gr.DrawLine(this.PriceScaleSettings.scaleGridPen, clientRectangle.X + 1, (int)label, this.Rectangle.X, (int)label);
                                }
                            }

                            if (this.Alignment == ChartPriceScaleRendererAlignment.Left)
                            {
                                // A 3-pixel tick on the axis side: the left edge for Left
                                // alignment, the right edge otherwise.
                                gr.DrawLine(this.PriceScaleSettings.scaleAxisPen, this.Rectangle.X, (int)label, this.Rectangle.X + 3, (int)label);
                            }
                            else
                            {
                                gr.DrawLine(this.PriceScaleSettings.scaleAxisPen, this.Rectangle.Right - 1, (int)label, this.Rectangle.Right - 4, (int)label);
                            }
                        }

                        // Draws labels:
                        if (label > this.Rectangle.Y && label < this.Rectangle.Y + this.Rectangle.Height)
                        {
                            // Formats the label in the window's data type: percent, reverted log
                            // value or symbol price.
                            var text = FormatPriceText(price, chartRendererDrawingAdvancedParams, dataType, this);

                            // Shifts the label box 4 pixels left for Left alignment, where text is
                            // right-aligned, and 4 pixels right otherwise, where text is
                            // left-aligned.
                            int leftPadding = this.Alignment == ChartPriceScaleRendererAlignment.Left ? -4 : 4;
                            var rectangle = new Rectangle(this.Rectangle.X + leftPadding, (int)(label - priceF2w / 2 + 1), this.Rectangle.Width, priceF2w);
                            gr.DrawString(text, this.PriceScaleSettings.PriceScaleFont, this.PriceScaleSettings.scaleTextBrush, rectangle, this.Alignment == ChartPriceScaleRendererAlignment.Left ? this.rightPriceSF : this.leftPriceSF);
                        }

                        // Caps the loop at 1000 passes when the step is tiny against the range.
                        // Returning here also skips the switcher button and the inactive-scale
                        // dimming.
                        if (allLines > 1000)
                        {
                            return;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors in the tick loop are logged and drawing continues with the switcher
                    // button.
                    BusinessLayer.Core.Instance.Loggers.Log(ex);
                }

                // draws switcher-button for switching between scale modes:
                if (this.AllowAutoManualScaleSwitcher)
                {
                    // Limits drawing to the scale rectangle so the button cannot paint outside it.
                    gr.SetClip(this.Rectangle);

                    // The button is highlighted with theme colours while pressLocation, which
                    // trails the pointer outside drags, lies inside AutoScaleRect.
                    gr.FillRectangle(this.AutoScaleRect.Contains(this.pressLocation) ? this.autoManualSwitcherBgBrush : this.PriceScaleSettings.scaleBackBrush, this.AutoScaleRect);
                    gr.DrawRectangle(this.PriceScaleSettings.scaleAxisPen, this.AutoScaleRect);

                    // wbPaddingWIP holds the text for the current behaviour; GetPreferredWidth and
                    // GetTooltip read it, so it must be refreshed here on every draw.
                    this.wbPaddingWIP = window.ScaleBehavior switch
                    {
                        ChartWindowScaleBehavior.Auto => this.wbPaddingAuto,
                        ChartWindowScaleBehavior.AutoCentered => this.wbPaddingAutoCentered,
                        ChartWindowScaleBehavior.KeepInView => this.wbPaddingKeepInView,
                        ChartWindowScaleBehavior.Manual => this.wbPaddingManual,
                        _ => this.wbPaddingManual
                    };

                    // The caption is drawn upper-cased, while wbPaddingWIP keeps its original case
                    // for the width measurement and the tooltip comparison.
                    gr.DrawString(this.wbPaddingWIP.ToUpper(), this.PriceScaleSettings.PriceScaleFont, this.AutoScaleRect.Contains(this.pressLocation) ? this.autoManualSwitcherTextBrush : this.PriceScaleSettings.scaleTextBrush, this.AutoScaleRect, this.priceSF);
                    gr.ResetClip();
                }

                if (this.Chart != null)
                {
                    // Lays a 100-alpha copy of the background over the inactive scale: the main
                    // scale while an overlay is focused, or an overlay scale while none is
                    // focused.
                    if (this.WindowType == ChartPriceScaleRendererWindowType.Main && this.Chart.FocusedOverlay != null || this.WindowType == ChartPriceScaleRendererWindowType.Overlay && this.Chart.FocusedOverlay == null)
                    {
                        gr.FillRectangle(new SolidBrush(Color.FromArgb(100, this.PriceScaleSettings.scaleBackBrush.Color)), this.Rectangle);
                    }
                }
            }
            catch
            {
            }
        }

        #endregion

        /// <summary>Gets context menu.</summary>
        /// <param name="e">Transmits event parameters.</param>
        /// <param name="chartBase">Chart object.</param>
        /// <returns></returns>
        public override NativeContextMenu GetContextMenu(NativeMouseEventArgs e, ChartBase chartBase)
        {
            // No menu when the scale is hidden, its window is collapsed, or the click is outside
            // the scale.
            if (!this.Visible) return null;
            if (this.Window.Collapsed) return null;

            if (!this.Rectangle.Contains(e.Location)) return null;

            var chartMenu = new NativeContextMenu();

            // Behaviour items appear only where the switcher is allowed; AutoCentered and
            // KeepInView are offered for the main window alone.
            if (this.AllowAutoManualScaleSwitcher)
            {
                chartMenu.Items.Add(new SetScaleBehaviorChartCommand(this.Window, ChartWindowScaleBehavior.Auto).ToNativeMenuItem(this.Chart.CommandProcessor, NativeMenuClickType.Close));
                if (this.WindowType == ChartPriceScaleRendererWindowType.Main)
                {
                    chartMenu.Items.Add(new SetScaleBehaviorChartCommand(this.Window, ChartWindowScaleBehavior.AutoCentered).ToNativeMenuItem(this.Chart.CommandProcessor, NativeMenuClickType.Close));
                    chartMenu.Items.Add(new SetScaleBehaviorChartCommand(this.Window, ChartWindowScaleBehavior.KeepInView).ToNativeMenuItem(this.Chart.CommandProcessor, NativeMenuClickType.Close));
                }
                chartMenu.Items.Add(new SetScaleBehaviorChartCommand(this.Window, ChartWindowScaleBehavior.Manual).ToNativeMenuItem(this.Chart.CommandProcessor, NativeMenuClickType.Close));

                // The separator is added only when at least one fit command is visible. The
                // drawings fit and VWAP fit items are added regardless, below it.
                var fitIndicatorsScaleCommand = new FitIndicatorsChartCommand(this);
                var fitOrdersScaleCommand = new FitOrdersChartCommand(this);
                var fitDrawingsScaleCommand = new FitDrawingsChartCommand(this.Window);

                if (fitIndicatorsScaleCommand.Visible || fitOrdersScaleCommand.Visible || fitDrawingsScaleCommand.Visible)
                {
                    chartMenu.Items.Add(new NativeMenuSeparator());
                }

                if (fitIndicatorsScaleCommand.Visible)
                {
                    chartMenu.Items.Add(fitIndicatorsScaleCommand.ToNativeMenuItem(this.Chart.CommandProcessor));
                }
                if (fitOrdersScaleCommand.Visible)
                {
                    chartMenu.Items.Add(fitOrdersScaleCommand.ToNativeMenuItem(this.Chart.CommandProcessor));
                }
                chartMenu.Items.Add(fitDrawingsScaleCommand.ToNativeMenuItem(this.Chart.CommandProcessor));

                chartMenu.Items.Add(new FitVwapChartCommand(this.Chart).ToNativeMenuItem(this.Chart.CommandProcessor));
            }

            //scale separator
            if (this.AssignedCashItemSeriesSettings != null)
            {
                // Absolute, Relative and Log scale-type items apply to the main or overlay series
                // settings resolved by AssignedCashItemSeriesSettings.
                if (this.WindowType == ChartPriceScaleRendererWindowType.Main || this.WindowType == ChartPriceScaleRendererWindowType.Overlay)
                {
                    chartMenu.Items.Add(new NativeMenuSeparator());

                    chartMenu.Items.Add(new SetScaleTypeChartCommand(this.Chart, this.Window, this.AssignedCashItemSeriesSettings, ChartCashItemSeriesDataType.Absolute)
                        .ToNativeMenuItem(this.Chart.CommandProcessor, NativeMenuClickType.Close));

                    chartMenu.Items.Add(new SetScaleTypeChartCommand(this.Chart, this.Window, this.AssignedCashItemSeriesSettings, ChartCashItemSeriesDataType.Relative)
                        .ToNativeMenuItem(this.Chart.CommandProcessor, NativeMenuClickType.Close));

                    chartMenu.Items.Add(new SetScaleTypeChartCommand(this.Chart, this.Window, this.AssignedCashItemSeriesSettings, ChartCashItemSeriesDataType.Log)
                        .ToNativeMenuItem(this.Chart.CommandProcessor, NativeMenuClickType.Close));

                    // The overlay picker appears only on a left-aligned scale, when chartBase is
                    // given and the chart has more than one overlay; it lists one item for each
                    // overlay.
                    if (this.Alignment == ChartPriceScaleRendererAlignment.Left && chartBase != null && this.Chart.Overlays.Count > 1)
                    {
                        chartMenu.Items.Add(new NativeMenuSeparator());

                        foreach (var overlay in this.Chart.Overlays)
                        {
                            chartMenu.Items.Add(new SetActiveOverlayChartCommand(this.Chart, overlay)
                                .ToNativeMenuItem(this.Chart.CommandProcessor, NativeMenuClickType.Close));
                        }
                    }
                }
            }

            return chartMenu;
        }

        /// <summary>Localizes the text for bottom-button of the panel.</summary>
        public override void Localize()
        {
            // Base localization runs first, then the behaviour captions are rebuilt; Draw picks
            // them up into wbPaddingWIP on its next pass.
            base.Localize();

            // Label assigning:
            this.wbPaddingAuto = ChartWindowScaleBehavior.Auto.GetDescription().Localize();
            // AutoCentered and KeepInView take their text from TPLoc keys, while Auto and Manual
            // use their enum descriptions.
            this.wbPaddingAutoCentered = TPLoc.AutocenteredPeriod.Localize();
            this.wbPaddingKeepInView = TPLoc.BoundedAutoScale.Localize();
            this.wbPaddingManual = ChartWindowScaleBehavior.Manual.GetDescription().Localize();
        }

        /// <summary>Is called when current theme is changed. Provides updating drawing items according to theme.</summary>
        /// <param name="applyToTable">Indicates whether to apply changes to chart table or not.</param>
        public override void ThemeChanged(bool applyToTable)
        {
            base.ThemeChanged(applyToTable);

            // New brushes are built on every theme change, so the switcher highlight follows the
            // current primary colours.
            this.autoManualSwitcherBgBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryBackColor);
            this.autoManualSwitcherTextBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryTextColor);
        }

        /// <summary>Responsible for disposing unmanaged resources.</summary>
        public override void Dispose()
        {
            // Cleared first so ILifeless consumers can see the renderer is dead before its
            // references are dropped.
            this.IsAlive = false;

            this.Window = null;
            // With Chart null, AssignedCashItemSeriesSettings falls back to the constructor
            // settings and the focus code in ProcessMouseDown is skipped.
            this.Chart = null;

            base.Dispose();
        }

        /// <summary>Process mouse down handling in accordance to current settings.</summary>
        /// <param name="e">Position of mouse.</param>
        /// <returns>Returns <c>true</c> if processing is prescribed for the next chart renderer.</returns>
        public override bool ProcessMouseDown(ChartMouseNativeEventArgs e)
        {
            // Focus changes happen for any button and before the visibility check: a press on the
            // main scale clears the focused overlay, and a press on a visible overlay scale
            // focuses that overlay.
            if (this.Chart != null)
            {
                if (this.WindowType == ChartPriceScaleRendererWindowType.Main)
                {
                    if (this.Rectangle.Contains(e.Location))
                    {
                        this.Chart.FocusedOverlay = null;
                    }
                }

                if (Visible && WindowType == ChartPriceScaleRendererWindowType.Overlay)
                {
                    if (this.Rectangle.Contains(e.Location))
                    {
                        this.Chart.FocusedOverlay = ((ChartOverlayWindow)Window).Overlay;
                    }
                }
            }

            // Only a left press on a visible, expanded window goes further; false lets the next
            // renderer handle the event.
            if (this.Visible == false || e.Button != NativeMouseButtons.Left || this.Window.Collapsed)
            {
                return false;
            }

            // Each press re-anchors and clears any earlier capture, so a press that misses both
            // the switcher and the scale leaves no drag state.
            this.pressLocation = e.Location;
            this.scaleCapturer = ScaleCapturer.None;

            // A switcher click toggles the mode: Auto becomes Manual, and AutoCentered, KeepInView
            // or Manual become Auto. In an overlay window the value worked out from this window is
            // applied to the window of every overlay.
            if (this.AutoScaleRect.Contains(e.Location) && e.Window != null && !((ChartWindow)e.Window).Collapsed)
            {
                var wsb = GetScaleBehavior(this.Window.ScaleBehavior);

                if (this.WindowType == ChartPriceScaleRendererWindowType.Overlay)
                {
                    if (this.Chart != null)
                    {
                        foreach (var overlay in this.Chart.Overlays)
                        {
                            this.Chart.CommandProcessor.ExecuteCommand(new SetScaleBehaviorChartCommand(overlay.Window, wsb)); // does not have undo/redo possibility
                        }
                    }
                }
                else
                {
                    this.Chart?.CommandProcessor.ExecuteCommand(new SetScaleBehaviorChartCommand(this.Window, wsb)); // does not have undo/redo possibility
                }
                return true;
            }

            // A press elsewhere in the scale starts a drag: it saves the current range as the zoom
            // and pan base and asks for mouse capture so moves keep arriving.
            if (this.Rectangle.Contains(e.Location))
            {
                this.rmin = this.Window.FminFloatY;
                this.rmax = this.Window.FmaxFloatY;

                this.scaleCapturer = ScaleCapturer.Scale;
                e.NeedMouseCapture = true;

                if (this.Chart != null)
                {
                    if (this.WindowType == ChartPriceScaleRendererWindowType.Overlay)
                    {
                        this.Chart.FocusedOverlay = ((ChartOverlayWindow)Window).Overlay;
                    }
                    else if (this.WindowType == ChartPriceScaleRendererWindowType.Main)
                    {
                        this.Chart.FocusedOverlay = null;
                    }

                    // For the Custom moving type, subscribers are told at press time through
                    // OnScaleMouseMove.
                    if (this.ScaleMovingType == ChartPriceScaleRendererScaleMovingType.Custom)
                    {
                        this.OnScaleMouseMove?.Invoke();
                    }
                }

                return true;
            }

            return false;

            // Two-way toggle: only Auto maps to Manual, and every other behaviour maps to Auto.
            static ChartWindowScaleBehavior GetScaleBehavior(ChartWindowScaleBehavior behavior)
                => behavior == ChartWindowScaleBehavior.Auto ? ChartWindowScaleBehavior.Manual : ChartWindowScaleBehavior.Auto;
        }

        /// <summary>Process mouse move handling in accordance to current settings.</summary>
        /// <param name="e">Position of mouse.</param>
        /// <returns>Returns <c>true</c> if processing is prescribed for the next chart renderer.</returns>
        public override bool ProcessMouseMove(ChartMouseNativeEventArgs e)
        {
            if (Visible == false)
            {
                return false;
            }

            // Re-anchoring moves the origin to the current point and range, so re-entering the
            // scale during a drag continues from there instead of jumping by the distance
            // travelled outside it.
            if (this.pressLocationReseted)
            {
                this.pressLocation = e.Location;
                this.rmin = this.Window.FminFloatY;
                this.rmax = this.Window.FmaxFloatY;

                this.pressLocationReseted = false;
            }

            // The drag works only while the pointer is strictly inside the scale; any position
            // outside, or no capture at all, flags a re-anchor for the next move.
            if (this.scaleCapturer == ScaleCapturer.Scale)
            {
                if (e.Location.X > this.Rectangle.Left)
                {
                    if (e.Location.X < this.Rectangle.Right)
                    {
                        if (e.Location.Y > this.Rectangle.Top)
                        {
                            if (e.Location.Y < this.Rectangle.Bottom)
                            {
                                // Vertical drag as a fraction of the scale height, positive when
                                // dragging down: a 30-pixel drag down on a 300-pixel scale gives
                                // 0.1.
                                double movementRatio = (double)(e.Location.Y - this.pressLocation.Y) / this.Rectangle.Height;

                                // 1% dead zone: on a 300-pixel scale, moves of 3 pixels or less
                                // change nothing and request no redraw.
                                if (Math.Abs(movementRatio) > 0.01)
                                {
                                    if (this.ScaleMovingType == ChartPriceScaleRendererScaleMovingType.Zoom)
                                    {
                                        // Half the ratio times the live range is added to the
                                        // saved max and taken from the saved min. A range of 100
                                        // and a ratio of 0.1 give 5, widening the range by 10:
                                        // dragging down zooms out and dragging up zooms in.
                                        double derivation = movementRatio * (this.Window.FmaxFloatY - this.Window.FminFloatY) / 2;

                                        // Zooming switches the window to Manual, except that
                                        // KeepInView is kept.
                                        if (this.Window.ScaleBehavior != ChartWindowScaleBehavior.KeepInView)
                                        {
                                            this.Window.ScaleBehavior = ChartWindowScaleBehavior.Manual;
                                        }

                                        // A logarithmic series passes its converter so the new
                                        // bounds are set through it; other data types pass null.
                                        this.Window.SetMinMaxScale(this.rmax + derivation, this.rmin - derivation, this.AssignedCashItemSeriesSettings.DataType == ChartCashItemSeriesDataType.Log
                                            ? this.AssignedCashItemSeriesSettings.logDataConverter : null, false);
                                    }
                                    else if (this.ScaleMovingType == ChartPriceScaleRendererScaleMovingType.Pan)
                                    {
                                        // The full ratio times the range moves both saved bounds
                                        // the same way. A range of 100 and a ratio of 0.1 raise
                                        // both by 10, so dragging down shows higher values; the
                                        // scale behaviour is left unchanged.
                                        double derivation = movementRatio * (this.Window.FmaxFloatY - this.Window.FminFloatY);
                                        this.Window.SetMinMaxScale(this.rmax + derivation, this.rmin + derivation, this.AssignedCashItemSeriesSettings.DataType == ChartCashItemSeriesDataType.Log
                                            ? this.AssignedCashItemSeriesSettings.logDataConverter : null, false);
                                    }
                                    else
                                    {
                                        // Any other moving type hands the raw pixel offset since
                                        // the anchor to subscribers.
                                        this.OnScaleMovingStart?.Invoke(e.Location.Y - this.pressLocation.Y);
                                    }
                                    e.NeedRedraw = true;
                                }
                            }
                            else
                            {
                                this.pressLocationReseted = true;
                            }
                        }
                        else
                        {
                            this.pressLocationReseted = true;
                        }
                    }
                    else
                    {
                        this.pressLocationReseted = true;
                    }
                }
                else
                {
                    this.pressLocationReseted = true;
                }
            }
            else
            {
                this.pressLocationReseted = true;
            }

            // The base result is returned, so the base decides whether later renderers also see
            // the move.
            return base.ProcessMouseMove(e);
        }

        /// <summary>Process mouse up handling in accordance to current settings.</summary>
        /// <param name="e">Position of mouse.</param>
        /// <returns>Returns <c>true</c> if processing is prescribed for the next chart renderer.</returns>
        public override bool ProcessMouseUp(ChartMouseNativeEventArgs e)
        {
            // Ends any drag; the method always returns false whatever the base returns.
            base.ProcessMouseUp(e);

            this.pressLocationReseted = false;
            this.scaleCapturer = ScaleCapturer.None;

            return false;
        }

        /// <summary>Process mouse enter handling in accordance to current settings.</summary>
        /// <param name="e">Position of mouse.</param>
        public override void ProcessMouseEnter(NativeMouseEventArgs e)
        {
            base.ProcessMouseEnter(e);

            // Coming back in during a drag re-anchors, so the outside travel does not count.
            if (this.scaleCapturer == ScaleCapturer.Scale)
            {
                this.pressLocationReseted = true;
            }
        }

        /// <summary>Process mouse double click handling in accordance to current settings.</summary>
        /// <param name="e">Position of mouse.</param>
        /// <returns>Returns <c>true</c> if click session reset is prescribed.</returns>
        public override bool ProcessMouseDoubleClick(ChartMouseNativeEventArgs e)
        {
            // A double click inside an expanded scale fits the range to its data; AutoFit's effect
            // on ScaleBehavior is defined by the window.
            if (this.Window.Collapsed == false)
            {
                if (this.Rectangle.Contains(e.Location))
                {
                    this.Window.AutoFit();
                    return true;
                }
            }

            return false;
        }

        #region Scale methods

        /// <summary>Returns scale label.</summary>
        /// <param name="v">Value of scale's label.</param>
        /// <param name="param">Drawing params.</param>
        /// <param name="dataType">Chart data type.</param>
        /// <param name="renderer">Scale renderer.</param>
        /// <returns></returns>
        private static string FormatPriceText(double v, ChartRendererDrawingAdvancedParams param, ChartCashItemSeriesDataType dataType, ChartPriceScaleRenderer renderer)
        {
            // Indicator windows always use symbol formatting, ignoring the data type, and give an
            // empty label with no symbol. Relative values show up to two decimals, so 12.5 becomes
            // "12.5%". Log values are first reverted through the main series converter, and
            // absolute values without a symbol use the invariant culture.
            var symbol = param.Symbol;
            string text = string.Empty;

            if (renderer.WindowType == ChartPriceScaleRendererWindowType.Indicator)
            {
                if (symbol != null)
                {
                    text = symbol.FormatPrice(v, param.EvnorixChart.Model);
                }
            }
            else
            {
                if (dataType == ChartCashItemSeriesDataType.Relative)
                {
                    text = $"{v:0.##}%";
                }
                else if (dataType == ChartCashItemSeriesDataType.Log)
                {
                    double preV = ((ChartCashItemSeries)param.MainPriceRenderer.Series).settings.logDataConverter.Revert(v);

                    if (symbol != null)
                    {
                        text = symbol.FormatPrice(preV, param.EvnorixChart.Model);
                    }
                }
                else if (symbol != null)
                {
                    text = symbol.FormatPrice(v, param.EvnorixChart.Model);
                }
                else
                {
                    text = v.ToString(CultureInfo.InvariantCulture);
                }
            }

            return text;
        }

        /// <summary>Calculates scale step.</summary>
        public double CalcScaleStep(double maxV, double minV, double maxC, double minC, int itemHeight = 38, decimal? minChange = null)
        {
            // Public entry to the base CalcStep with a default item height of 38 pixels.
            return this.CalcStep(maxV, minV, maxC, minC, itemHeight, minChange);
        }

        /// <summary>Does safety checks and optimizations for scale's step.</summary>
        /// <param name="step">Scale's step value.</param>
        /// <param name="instrument">Related instrument if it is present.</param>
        /// <param name="activeInstrumentPipSize">Active instrument's pip size.</param>
        /// <param name="seriesDataType">Data type of the series scales of which will be corrected.</param>
        /// <returns>Corrected step value.</returns>
        public double CorrectStep(double step, Symbol instrument, double activeInstrumentPipSize, ChartCashItemSeriesDataType seriesDataType)
        {
            // The minimal-tick floor applies only to absolute data with an instrument, and it
            // reads MinimalSymbolTickSize rather than the activeInstrumentPipSize argument.
            if (instrument != null && seriesDataType == ChartCashItemSeriesDataType.Absolute)
            {
                double minTick = this.MinimalSymbolTickSize;
                if (step < minTick)
                {
                    step = minTick;
                }
            }

            if (this.PriceScaleSettings.UseCustomYMarkings)
            {
                // Custom markings are in points: with a marking value of 10 and a pip size of 0.01
                // the unit is 0.1. A step of 0.15 (ratio 1.5) is replaced by 0.1, while 0.25
                // (ratio 2.5) is kept. The negated comparison also replaces the step when the
                // ratio is NaN.
                double customYMarkingValueInPointsToPrice = this.PriceScaleSettings.CustomYMarkingValue * activeInstrumentPipSize;
                if (!((step / customYMarkingValueInPointsToPrice) >= 2))
                {
                    step = customYMarkingValueInPointsToPrice;
                }
            }

            return step;
        }

        /// <summary>Returns preferred scale's width.</summary>
        /// <returns>Preferred scale's width.</returns>
        public int GetPreferredWidth(ChartCashItemSeriesSettings settings, Graphics gr, Symbol instrument)
        {
            // Only the labels for the current range minimum and maximum are measured, plus the
            // switcher caption, with 5 pixels added at the end.
            int r = 0;

            // Same data-type rule as Draw, but read from the settings argument instead of the main
            // renderer.
            var dataType = this.WindowType switch
            {
                ChartPriceScaleRendererWindowType.Main or ChartPriceScaleRendererWindowType.Overlay =>
                    settings?.DataType ?? ChartCashItemSeriesDataType.Absolute,
                ChartPriceScaleRendererWindowType.Indicator => ChartCashItemSeriesDataType.Absolute,
                _ => ChartCashItemSeriesDataType.Absolute
            };

            foreach (double v in new double[] { this.Window.FminFloatY, this.Window.FmaxFloatY })
            {
                string text = string.Empty;

                // Mirrors FormatPriceText, except that absolute values without an instrument
                // measure as an empty string instead of an invariant-culture number.
                if (dataType == ChartCashItemSeriesDataType.Relative)
                {
                    text = $"{v:0.##}%";
                }
                else if (dataType == ChartCashItemSeriesDataType.Log)
                {
                    double preV = settings.logDataConverter.Revert(v);
                    if (instrument != null)
                    {
                        text = instrument.FormatPrice(preV, this.Chart.Model);
                    }
                }
                else if (instrument != null)
                {
                    text = instrument.FormatPrice(v, this.Chart.Model);
                }

                // The "-" prefix reserves room for a sign, so positive and negative values of the
                // same length fit.
                int w = (int)gr.MeasureString($"-{text}", this.PriceScaleSettings.PriceScaleFont).Width;

                if (r < w)
                {
                    r = w;
                }
            }

            // Depends on the caption Draw last stored in wbPaddingWIP.
            int aw = (int)gr.MeasureString(this.wbPaddingWIP, this.PriceScaleSettings.PriceScaleFont).Width;

            if (r < aw)
            {
                r = aw;
            }

            int result = r + 5;

            // For relative, begin-of-screen scales the width is sticky: it can only grow until an
            // instrument with another name is passed.
            if (dataType == ChartCashItemSeriesDataType.Relative && settings != null && settings.BasisType == ChartCashItemSeriesDataTypeBasisType.BeginOfScreen)
            {
                // The cache resets only when an instrument is given and its name differs; a null
                // instrument keeps the old width.
                if (instrument != null && this.percentagePreferredWidthInstrumentName != instrument.Name)
                {
                    this.percentagePreferredWidth = 0;
                }

                result = Math.Max(this.percentagePreferredWidth, result);

                this.percentagePreferredWidth = result;
                this.percentagePreferredWidthInstrumentName = instrument?.Name;
            }


            return result;
        }

        #endregion

        #region Cursor

        /// <summary>Gets cursor associated with region pointed by mouse.</summary>
        /// <param name="e">Mouse event parameters.</param>
        /// <returns>Required cursor.</returns>
        internal override NativeCursors GetCursor(ChartMouseNativeEventArgs e)
        {
            // Collapsed windows defer to the base. During a drag inside the scale the cursor is
            // vertical resize, over the switcher it is a hand, and elsewhere it is None.
            if (this.Window.Collapsed)
            {
                return base.GetCursor(e);
            }

            if (this.scaleCapturer == ScaleCapturer.Scale)
            {
                if (e.Location.X > this.Rectangle.Left)
                {
                    if (e.Location.X < this.Rectangle.Right)
                    {
                        if (e.Location.Y > this.Rectangle.Top)
                        {
                            if (e.Location.Y < this.Rectangle.Bottom)
                            {
                                return NativeCursors.SizeNS;
                            }
                        }
                    }
                }
            }

            if (this.AutoScaleRect.Contains(e.Location))
            {
                return NativeCursors.Hand;
            }

            return NativeCursors.None;
        }

        #endregion

        #region Tooltip

        /// <summary>Gets tooltip text associated with region pointed by mouse.</summary>
        /// <param name="e">Mouse event parameters.</param>
        /// <returns>Tooltip text.</returns>
        internal override string GetTooltip(ChartMouseNativeEventArgs e)
        {
            // No tooltip for collapsed windows, windows without a chart, or points outside the
            // switcher.
            if (this.Window.Collapsed)
            {
                return null;
            }

            if (this.Chart == null)
            {
                return null;
            }

            if (this.AutoScaleRect.Contains(e.Location))
            {
                // The tooltip offers the opposite mode: "Set auto scale" when the stored caption
                // equals the Manual description, and "Set manual scale" for every other caption,
                // then localizes the chosen text.
                return (this.wbPaddingWIP == ChartWindowScaleBehavior.Manual.GetDescription() ? "Set auto scale" : "Set manual scale").Localize();
            }

            return null;
        }

        #endregion

        #endregion

        #endregion
    }
}
