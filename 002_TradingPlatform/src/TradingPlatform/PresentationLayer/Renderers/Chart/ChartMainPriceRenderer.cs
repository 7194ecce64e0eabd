/*
 * Draws the main price series of a chart window in one of several styles (candle, OHLC bar,
 * Mitano, Renko, line break, line, dot, dot-line, area, forest, Kagi, point and figure) and builds
 * the settings items for that style. Draw refreshes the hover flags, clips to the window, gets a
 * bar width and left border from ProcessBarWidth and dispatches on ChartDrawingType to a
 * ProcessDrawing_ method. Those methods walk the series' ChartScreenData, map prices to screen Y
 * through the window's PointsConverter and get pens sized for the zoom step from ProcessPen. When
 * volume clusters are shown on a non-overlay window, the bar styles hand their drawing to the
 * cluster renderer, and the line, dot, area, Kagi and point-and-figure paths add a cluster pass
 * after their own. Mouse moves and drags store the position and a drag flag, which the hover tests
 * read on the next Draw; theme changes and the Settings setter replace or recolor the shared pens
 * and brushes the drawing reads.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Renders a ChartCashItemSeries. Hover feedback is computed inside Draw from state left by the
    /// mouse handlers, so a hover only shows after the chart repaints.
    /// </summary>
    public class ChartMainPriceRenderer : ChartBaseRenderer
    {
        /// <summary>
        /// Owning chart. It supplies the cluster renderer set, the model (aggregation, history
        /// type, allowed styles) and the command processor used when the style changes; Dispose
        /// sets it to null.
        /// </summary>
        private Chart evnorixChart;
        public ChartCashItemSeriesSettings cashSettings;
        public Pen barsHiLowColorPen;
        private Pen barsLineColorPen;
        public Pen wickUpBorderColorPen;
        public Pen wickDownBorderColorPen;
        public Pen lineTickLastPen;
        private Pen bidAskOutlinePen;
        public Pen barsForestPen;
        public LinearGradientBrush barsForestBrush;
        private ColorBlend barsForestColorBlend;

        /// <summary>
        /// When set, Draw returns at once and draws nothing for this series.
        /// </summary>
        public bool InvalidState;

        /// <summary>
        /// Selects the ProcessDrawing_ path in Draw and also changes pen widths in ProcessPen,
        /// because Bar and Area widths follow LineWidth and the other styles follow the zoom step.
        /// </summary>
        public ChartDrawingType ChartDrawingType = ChartDrawingType.Candle;

        /// <summary>
        /// Fill for the Area style. Only its two LinearColors carry meaning; ProccessDrawAndEndLine
        /// rebuilds it on each Area draw with the same colors stretched from the topmost point down
        /// to the window bottom.
        /// </summary>
        public LinearGradientBrush solidPriceColorBrush;
        /// <summary>
        /// When true, a bid/ask tick line is first drawn with bidAskOutlinePen (3 px, secondary
        /// back color) so the colored line sits on a wider contrasting band.
        /// </summary>
        private bool drawOutlineUnderLine = false;

        /// <summary>
        /// Pen width cap used by ProcessPen for the Bar and Area styles; the settings editor limits
        /// it to 1..10.
        /// </summary>
        private int lineWidth;

        private SolidBrush barsUpColorBrush;
        private SolidBrush barsDownColorBrush;
        /// <summary>
        /// Copies of the up/down fill colors at alpha 51 (20 percent of 255), rebuilt by the
        /// BarsUpColorBrush and BarsDownColorBrush setters and used to fill a hovered candle body.
        /// </summary>
        private SolidBrush barsUpBarAppearanceColorBrush;
        private SolidBrush barsDownBarAppearanceColorBrush;

        /// <summary>
        /// Two-mode background brush for the forest style, created with an empty color.
        /// </summary>
        private MultiModeBrush forestBrushBackground = new MultiModeBrush(Color.Empty, 2);
        /// <summary>
        /// Alpha values out of 255: 51 is 20 percent, 127 about half, 77 about 30 percent and 153
        /// is 60 percent. They dim hovered bars, halos and highlighted high-low lines.
        /// </summary>
        private const int barAppearanceSolidColorBrushTransparency = 51;
        private const int solidPriceColorBrushUpperColorTransparency = 127;
        private const int dojiHighlightTransparency = 77;
        private const int barAppearanceSolidColorBrushTransparencyHiLow = 153;
        /// <summary>
        /// Index in the current points list of the line point under the mouse, or -1. It is a
        /// field, so a hover found on one draw stays until a later draw finds another point or
        /// hover is disabled.
        /// </summary>
        private int relativePointDataHoursSelectedIndex = -1;
        public Pen barsDownBorderColorPen;
        public Pen barsUpBorderColorPen;
        private const int minDotSize = 2;
        private bool resetColorsOnThemeChanged = true;
        private const string loadingText = "x";
        /// <summary>
        /// Last mouse position from ProcessMouseMove; the hover tests compare only its X with bar
        /// columns.
        /// </summary>
        private Point mouseLocation;
        /// <summary>
        /// The four flags below are combined by isHoverDisabled. Draw refreshes three of them from
        /// the chart on every call, and the drag flag is set by ProcessChartDragging and cleared by
        /// ProcessMouseMove.
        /// </summary>
        private bool isChartMousein;
        private bool isDivedersResised;
        private bool isDragEnded;
        private bool isInScrollRendererHover;
        /// <summary>
        /// True when this instance is a ChartOverlayMainPriceRenderer. Line and dot drawing then
        /// does not break the line at holes.
        /// </summary>
        private readonly bool isOverlayRenderer;
        public virtual Pen BarsLineColorPen
        {
            get
            {
                return barsLineColorPen;
            }
            set
            {
                barsLineColorPen = value;
            }
        }

        /// <summary>
        /// The getter returns the first gradient color, including its alpha of 127. The setter
        /// builds a one-pixel placeholder gradient from the given color at alpha 127 down to alpha
        /// 0; Area drawing later reuses only the two colors.
        /// </summary>
        public Color SolidPriceBrushColor
        {
            get
            {
                return this.solidPriceColorBrush.LinearColors[0];
            }
            set
            {
                this.solidPriceColorBrush = new LinearGradientBrush(new Point(0, 0),
                    new Point(1, 1),
                    Color.FromArgb(solidPriceColorBrushUpperColorTransparency, value),
                    Color.FromArgb(0, value));
            }
        }

        public bool DrawOutlineUnderBidAskLine
        {
            get
            {
                return drawOutlineUnderLine;
            }
            set
            {
                this.drawOutlineUnderLine = value;
            }
        }

        /// <summary>
        /// Stored as given; ProcessPen caps it by the zoom step for Bar and Area, so a width of 5
        /// at an xScale of 3 is drawn at 3.
        /// </summary>
        public int LineWidth
        {
            get
            {
                return lineWidth;
            }
            set
            {
                lineWidth = value;
            }
        }

        /// <summary>
        /// Setting the up brush also rebuilds its alpha-51 hover copy, so both must be replaced
        /// through this property and not through the field.
        /// </summary>
        public SolidBrush BarsUpColorBrush
        {
            get
            {
                return barsUpColorBrush;
            }
            set
            {
                this.barsUpColorBrush = value;
                // Reads value.Color, so a null brush cannot be assigned here.
                this.barsUpBarAppearanceColorBrush = new SolidBrush(Color.FromArgb(barAppearanceSolidColorBrushTransparency, value.Color));
            }
        }

        public SolidBrush BarsDownColorBrush
        {
            get
            {
                return barsDownColorBrush;
            }
            set
            {
                this.barsDownColorBrush = value;
                // Same derivation as the up brush, at alpha 51.
                this.barsDownBarAppearanceColorBrush = new SolidBrush(Color.FromArgb(barAppearanceSolidColorBrushTransparency, value.Color));
            }
        }

        public Point lasMouseLocation
        {
            get { return mouseLocation; }
            private set { mouseLocation = value; }
        }

        /// <summary>
        /// Hover is off after a drag, while the mouse is outside the chart, while a divider is
        /// being resized or the crosshair is hidden, and while the scroller is hovered or moving.
        /// Both MouseLocationIntersects overloads return false then.
        /// </summary>
        private bool isHoverDisabled
        {
            get { return isDragEnded || !isChartMousein || isDivedersResised || isInScrollRendererHover; }
        }

        /// <summary>
        /// The forest color blend must exist before ThemeChanged runs, because ThemeChanged writes
        /// its Colors array; the rest of the pens and brushes come from ThemeChanged.
        /// </summary>
        public ChartMainPriceRenderer(Chart evnorixChart)
        {
            this.evnorixChart = evnorixChart;
            // Placeholder gradient with empty colors. ProcessForestColor replaces it with one
            // spanning the real min and max screen Y and sets the interpolation colors.
            barsForestBrush = new LinearGradientBrush(new PointF(0, 1), new PointF(0, 10), Color.Empty, Color.Empty);
            barsForestPen = new Pen(barsForestBrush);
            barsForestColorBlend = new ColorBlend();
            // Three stops for the forest gradient; the middle one is moved on each draw to where
            // the baseline falls between the two ends.
            barsForestColorBlend.Positions = new[] { 0, 0.5f, 1 };
            LineWidth = 2;
            this.UseInAutoScale = true;
            // Builds all theme pens and brushes, since ResetColorsOnThemeChanged starts as true.
            ThemeChanged(true);
            isOverlayRenderer = this is ChartOverlayMainPriceRenderer;
        }

        public bool ResetColorsOnThemeChanged
        {
            get
            {
                return resetColorsOnThemeChanged;
            }
            set
            {
                resetColorsOnThemeChanged = value;
            }
        }

        /// <summary>
        /// Does nothing when ResetColorsOnThemeChanged is false, so colors set through Settings
        /// survive a theme switch. The apply argument is not read. Each pen and brush is a new
        /// object, which discards any color the Settings setter wrote into the old ones.
        /// </summary>
        public override void ThemeChanged(bool apply)
        {
            if (ResetColorsOnThemeChanged)
            {
                wickUpBorderColorPen = new Pen(ThemeManager.Instance.CurrentTheme.BuyColor);
                wickDownBorderColorPen = new Pen(ThemeManager.Instance.CurrentTheme.SellColor);
                barsHiLowColorPen = new Pen(ThemeManager.Instance.CurrentTheme.PrimaryTextColor);
                BarsLineColorPen = new Pen(ThemeManager.Instance.CurrentTheme.AccentColor, 2);
                // Area fill runs from alpha 127 to 25 in the accent color; the
                // SolidPriceBrushColor setter instead fades to alpha 0.
                solidPriceColorBrush = new LinearGradientBrush(new Point(0, 0),
                new Point(1, 1),
                Color.FromArgb(solidPriceColorBrushUpperColorTransparency, ThemeManager.Instance.CurrentTheme.AccentColor),
                Color.FromArgb(25, ThemeManager.Instance.CurrentTheme.AccentColor));
                // Assigned through the properties so the alpha-51 hover brushes are rebuilt too.
                BarsUpColorBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.BuyColor);
                BarsDownColorBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SellColor);

                barsUpBorderColorPen = new Pen(ThemeManager.Instance.CurrentTheme.BuyColor);
                barsDownBorderColorPen = new Pen(ThemeManager.Instance.CurrentTheme.SellColor);

                // Forest blend colors: opaque ends (alpha 230) and a faint middle (alpha 90).
                // Since the middle stop is placed at the baseline, the forest fades near the last
                // close and darkens toward the price extremes.
                barsForestColorBlend.Colors = new Color[3];
                barsForestColorBlend.Colors[0] = Color.FromArgb(230, ThemeManager.Instance.CurrentTheme.AccentColor);
                barsForestColorBlend.Colors[1] = Color.FromArgb(90, ThemeManager.Instance.CurrentTheme.AccentColor);
                barsForestColorBlend.Colors[2] = Color.FromArgb(230, ThemeManager.Instance.CurrentTheme.AccentColor);

                lineTickLastPen = new Pen(ThemeManager.Instance.CurrentTheme.AccentColor);
                // Outline drawn under bid/ask tick lines when DrawOutlineUnderBidAskLine is set;
                // its width of 3 makes it show around the thinner line.
                this.bidAskOutlinePen = new Pen(ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
                this.bidAskOutlinePen.Width = 3;
            }
        }

        /// <summary>
        /// Entry point for each repaint. advParams is cast without a check and its Tag is written
        /// before any other test, so the drawing-type tag is set even when the method then returns
        /// early.
        /// </summary>
        public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
            ChartRendererDrawingAdvancedParams chartRendererDrawingAdvancedParams = (ChartRendererDrawingAdvancedParams)advParams;
            chartRendererDrawingAdvancedParams.Tag[ChartRendererDrawingAdvancedParamsEnum.CurrentDrawingType] = ChartToolRendererDrawingType.Foreground;
            // Only a visible renderer whose series is a ChartCashItemSeries draws anything.
            if (!this.Visible || this.Series == null || !(this.Series is ChartCashItemSeries) || InvalidState)
                return;
            // The hover flags are taken from the chart on every draw, so a hover decision uses the
            // state at repaint time.
            isChartMousein = chartRendererDrawingAdvancedParams.EvnorixChart.MouseIn;
            // When the windows container asks to hide the crosshair at the cursor, hover
            // highlighting is turned off for this draw.
            if (chartRendererDrawingAdvancedParams.EvnorixChart.windowsContainer != null &&
                chartRendererDrawingAdvancedParams.EvnorixChart.windowsContainer.ShouldHideCrosshair(chartRendererDrawingAdvancedParams.CursorPosition))
                isDivedersResised = true;
            else
                isDivedersResised = false;

            // A hovered or moving scroller also turns hover off; without a scroller the flag is
            // cleared.
            if (window != null && window.WindowsContainer != null && window.WindowsContainer.scrollerRenderer != null)
                isInScrollRendererHover = window.WindowsContainer.scrollerRenderer.isHoverOrMoving;
            else
                isInScrollRendererHover = false;

            // Clipping to the window's client area keeps bars and lines from painting into
            // neighbouring panes; it is reset at the end.
            Rectangle rect = window.ClientRectangle;
            gr.SetClip(rect);
            ChartCashItemSeries chartCashItemSeries = this.Series as ChartCashItemSeries;
            // xScale is the slot width in whole pixels. x starts at the left edge of the rightmost
            // slot, for example Right 800 and xScale 8 give 792, and the drawing methods step left
            // from there.
            int xScale = (int)(window.XScale);
            double x = rect.Right - xScale;

            int barWidth = 0, leftBorder = 1;
            // When clusters are visible, the bar width becomes the whole slot and the left border
            // 0.
            ProcessBarWidth(window, out barWidth, out leftBorder, evnorixChart.VolumeAnalysisRenderersSet.ClusterVisible);
            // Line, Dot and DotLine share one case. ProcessDrawing_Candle is called for most
            // styles, and for Kagi it runs after the Kagi drawing.
            switch (ChartDrawingType)
            {
                case ChartDrawingType.Candle:
                case ChartDrawingType.Bar:
                case ChartDrawingType.Mitano:
                    ProcessDrawing_Candle(gr, window, rect, chartCashItemSeries);
                    ProcessDrawing_Bar(gr, window, xScale, x, leftBorder, barWidth, chartCashItemSeries);
                    break;
                case ChartDrawingType.Renko:
                case ChartDrawingType.LinesBreak:
                    ProcessDrawing_Bar(gr, window, xScale, x, leftBorder, barWidth, chartCashItemSeries);
                    break;
                case ChartDrawingType.Line:

                case ChartDrawingType.Dot:
                case ChartDrawingType.DotLine:
                    ProcessDrawing_Candle(gr, window, rect, chartCashItemSeries);
                    ProcessDrawing_LineAndDots(gr, window, xScale, x, leftBorder, barWidth, chartCashItemSeries);
                    break;
                case ChartDrawingType.Area:

                    ProcessDrawing_Candle(gr, window, rect, chartCashItemSeries);
                    ProcessDrawing_LineAndDots(gr, window, xScale, x, leftBorder, barWidth, chartCashItemSeries);
                    break;
                case ChartDrawingType.Forest:
                    ProcessDrawing_Candle(gr, window, rect, chartCashItemSeries);
                    ProcessDrawing_Forest(gr, window, xScale, x, leftBorder, barWidth, chartCashItemSeries);
                    break;
                case ChartDrawingType.Kagi:
                    {
                        ProcessDrawing_Kagi(gr, window, xScale, x, leftBorder, barWidth, chartCashItemSeries);
                        ProcessDrawing_Candle(gr, window, rect, chartCashItemSeries);
                        break;
                    }
                case ChartDrawingType.PointsAndFigures:
                    {
                        ProcessDrawing_Candle(gr, window, rect, chartCashItemSeries);
                        ProcessDrawing_PointAndFigures(gr, window, xScale, x, leftBorder, barWidth, chartCashItemSeries);
                        break;
                    }
            }
            // Removes the clip set above so later renderers sharing this Graphics are not confined
            // to this window.
            gr.ResetClip();

        }

        private static void ProcessDrawing_Candle(Graphics gr, ChartWindow window, Rectangle rect, ChartCashItemSeries chartCashItemSeries)
        {

        }
        /// <summary>
        /// Draws the Candle, Bar, Mitano, Renko and LinesBreak styles, newest bar first. Every
        /// skipped bar (hole or off-screen) still advances x, so the slots stay aligned with the
        /// data index.
        /// </summary>
        private void ProcessDrawing_Bar(Graphics gr, ChartWindow window, int xScale, double x, int barLeftBorder, int barWidth, ChartCashItemSeries chartCashItemSeries)
        {

            // Kept so the cluster branch can start again from the rightmost slot.
            double oldX = x;
            Pen pen0;
            pen0 = ProcessPen(window, barsDownBorderColorPen, -1);
            Pen pen1;
            pen1 = ProcessPen(window, barsUpBorderColorPen, -1);
            Pen pen2;
            pen2 = ProcessPen(window, barsHiLowColorPen, -1);
            // The hand-drawn path runs when clusters are hidden or the window is an overlay;
            // otherwise the bars are drawn by the cluster renderer.
            bool fastDraw = evnorixChart.VolumeAnalysisRenderersSet.ClusterVisible == false || window is ChartOverlayWindow;

            if (fastDraw)
            {
                // ProcessPen makes a new pen on each call, so all pen variants are built once here
                // before the loop and reused for every bar.
                List<ChartCashItemSeriesCacheScreenData> charScreenDataList = chartCashItemSeries.ChartScreenData;
                Rectangle clientRect = window.ClientRectangle;
                Pen pen0_ = ProcessPen(window, wickDownBorderColorPen, -1);
                Pen pen1_ = ProcessPen(window, wickUpBorderColorPen, -1);

                // Translucent pens: alpha 51 for hovered OHLC bars, alpha 127 for their lines, and
                // alpha 153 for hovered high-low lines and candle wicks.
                Pen pen0_tr_barsDown = ProcessPen(window, barsDownBorderColorPen, barAppearanceSolidColorBrushTransparency);
                Pen pen1_tr_barsUp = ProcessPen(window, barsUpBorderColorPen, barAppearanceSolidColorBrushTransparency);

                Pen pen0_tr = ProcessPen(window, barsDownBorderColorPen, solidPriceColorBrushUpperColorTransparency);
                Pen pen1_tr = ProcessPen(window, barsUpBorderColorPen, solidPriceColorBrushUpperColorTransparency);

                Pen pen2_tr = ProcessPen(window, barsHiLowColorPen, barAppearanceSolidColorBrushTransparencyHiLow);
                Pen wickPen0_tr = ProcessPen(window, wickDownBorderColorPen, barAppearanceSolidColorBrushTransparencyHiLow);
                Pen wickPen1_tr = ProcessPen(window, wickUpBorderColorPen, barAppearanceSolidColorBrushTransparencyHiLow);

                // The window bottom is fetched once and handed to GetScreenYFast for every price.
                int windowClientRectBottom = window.ClientRectangle.Bottom;

                for (int i = charScreenDataList.Count - 1; i >= 0; i--)
                {
                    bool drawHighLine = false;
                    bool highLowHighlighted = false;
                    double close = charScreenDataList[i].Close;
                    double open = charScreenDataList[i].Open;
                    double high = charScreenDataList[i].High;
                    double low = charScreenDataList[i].Low;

                    // A hole still takes a slot, so x moves left before the next bar.
                    if (charScreenDataList[i].Hole)
                    {
                        x -= xScale;
                        continue;
                    }

                    // Y grows downward on screen, so a higher price gives a smaller Y; the high
                    // usually has the smallest Y and the low the largest.
                    int screenCloseY = (int)window.PointsConverter.GetScreenYFast(close, windowClientRectBottom);
                    int screenOpenY = (int)window.PointsConverter.GetScreenYFast(open, windowClientRectBottom);
                    int screenHighY = (int)window.PointsConverter.GetScreenYFast(high, windowClientRectBottom);
                    int screenLowY = (int)window.PointsConverter.GetScreenYFast(low, windowClientRectBottom);

                    // A bar lying wholly above or below the client area is skipped; a partly
                    // visible one has its coordinates clamped to the area.
                    if (!NormalizeYCoordinatesToRectightV2(clientRect, ref screenCloseY, ref screenOpenY, ref screenHighY, ref screenLowY))
                    {
                        x -= xScale;
                        continue;
                    }

                    // goingDown and doji compare prices; dojiFlag compares screen Y. A bar whose
                    // open and close differ in price but land on the same pixel gets dojiFlag 1,
                    // so its body is still 1 px tall.
                    bool goingDown = open > close;
                    bool doji = close - open == 0;
                    int dojiFlag;
                    if (screenCloseY - screenOpenY != 0)
                        dojiFlag = 0;
                    else dojiFlag = 1;

                    Rectangle rect = Rectangle.Empty;
                    bool doDrawLine = true;
                    // Center of the body: x plus border plus half the width. Example: x 100,
                    // border 2, width 5 give 104. For width 1 the center is the single pixel
                    // column x plus border.
                    int centerX = (int)(x + barLeftBorder + barWidth / 2);
                    if (barWidth == 1)
                        centerX = (int)x + barLeftBorder;

                    SolidBrush fillBrush = null;
                    Pen linePen = null;

                    // A doji (open equal to close) is drawn as a high-low line plus a horizontal
                    // tick at the open, for every style including Bar.
                    if (doji)
                    {
                        int leftX_ = (int)x + barLeftBorder;
                        int rightX_ = (int)(x + barLeftBorder + barWidth);

                        // Keeps the horizontal span even. Example: x 100, border 2, width 5 give
                        // 102 and 107; the odd span 5 becomes 4, ending at 106. The center, 104,
                        // is then the midpoint.
                        if ((rightX_ - leftX_) % 2 != 0)
                            rightX_--;

                        // A zero span would give a one-pixel tick, so it is widened to two pixels.
                        if (leftX_ == rightX_)
                            rightX_++;

                        // With one-pixel bars the tick collapses onto the center column.
                        if (barWidth == 1)
                            leftX_ = rightX_ = centerX;
                        // Hover rectangle of the doji: from the left edge across the span and from
                        // high Y down to low Y.
                        rect = new Rectangle(leftX_, screenHighY, Math.Abs(leftX_ - rightX_) + 1, Math.Abs(screenHighY - screenLowY));
                        // A hovered doji gets a 30 percent fill of the high-low color, and
                        // doDrawLine false sends it to the fill step after the branches.
                        if (MouseLocationIntersects(rect))
                        {
                            doDrawLine = false;
                            drawHighLine = true;
                            fillBrush = (SolidBrush)ProcessPen(window, barsHiLowColorPen, dojiHighlightTransparency).Brush;

                        }
                        // Mitano draws the high-low range as a faint box (alpha 50) instead of a
                        // wick.
                        if (ChartDrawingType == ChartDrawingType.Mitano)
                            gr.FillRectangle(new SolidBrush(Color.FromArgb(50, pen2.Color)), rect);
                        else
                            gr.DrawLine(drawHighLine ? pen2_tr : pen2, centerX, screenHighY, centerX, screenLowY);
                        // The open tick uses the translucent high-low pen when hovered, matching
                        // the vertical line.
                        gr.DrawLine(drawHighLine ? pen2_tr : pen2, leftX_, screenOpenY, rightX_, screenOpenY);
                    }
                    else if (goingDown)
                    {
                        fillBrush = BarsDownColorBrush;
                        linePen = pen0;

                        // OHLC bar style: a vertical high-low line, a left tick at the open and a
                        // right tick at the close, drawn here and not through the fill step.
                        if (ChartDrawingType == ChartDrawingType.Bar)
                        {
                            // The hover rectangle covers one pixel above the high and below the
                            // low so thin bars are easier to hit.
                            rect = new Rectangle(centerX - barWidth / 2, screenHighY - 1, barWidth, screenLowY - screenHighY + 2);
                            bool isMouseIn = MouseLocationIntersects(rect);
                            if (isMouseIn)
                            {
                                fillBrush = (SolidBrush)pen0_tr_barsDown.Brush;
                                highLowHighlighted = true;
                                drawHighLine = true;
                                doDrawLine = false;
                            }
                            // An indicator-supplied bar color overrides the down border pen; it is
                            // dimmed to alpha 51 when hovered.
                            IndicatorBarAppearance barAppearance = chartCashItemSeries.ChartScreenData[i].BarAppearance;
                            if (barAppearance != null)
                            {
                                Color tempColor = barAppearance.BarColor;
                                linePen = new Pen(isMouseIn ? Color.FromArgb(barAppearanceSolidColorBrushTransparency, tempColor) : tempColor);
                            }
                            // When hovered, the alpha-127 down pen replaces both the default and
                            // any indicator color for all three strokes.
                            gr.DrawLine(drawHighLine ? pen0_tr : linePen, centerX, screenHighY, centerX, screenLowY);
                            gr.DrawLine(drawHighLine ? pen0_tr : linePen, (int)x + barLeftBorder, screenOpenY, centerX, screenOpenY);
                            int rightX = (int)x + barLeftBorder + barWidth;
                            if (barWidth == 1)
                                rightX = centerX;
                            gr.DrawLine(drawHighLine ? pen0_tr : linePen, centerX, screenCloseY, rightX, screenCloseY);
                        }
                        else
                        {
                            // One-pixel bars are drawn as a single open-close line. The shared
                            // border pen is set to width 1 and restored afterwards, since other
                            // code reads the same object; the saved width is truncated to int.
                            if (barWidth == 1)
                            {
                                if (ChartDrawingType == ChartDrawingType.Mitano)
                                {
                                    gr.DrawLine(new Pen(Color.FromArgb(50, barsDownBorderColorPen.Color)), centerX, screenHighY, centerX, screenLowY);
                                }
                                // Mitano adds a faint high-low line at alpha 50 behind the
                                // one-pixel body.
                                int old = (int)barsDownBorderColorPen.Width;
                                barsDownBorderColorPen.Width = 1;
                                gr.DrawLine(barsDownBorderColorPen, centerX, screenOpenY, centerX, screenCloseY);
                                barsDownBorderColorPen.Width = old;

                            }
                            else
                            {
                                // For a falling bar the open is the higher price, so its Y is the
                                // top of the body. Example: open Y 100 and close Y 130 give a 30
                                // px body; equal Ys give 1 px through dojiFlag.
                                int height = screenCloseY - screenOpenY + dojiFlag;
                                rect = new Rectangle((int)x + barLeftBorder, screenOpenY, barWidth, height);
                                doDrawLine = false;
                            }
                            // A hovered body fills with the alpha-51 down color and gets the
                            // translucent wick pen as its border.
                            if (MouseLocationIntersects(rect))
                            {
                                drawHighLine = true;
                                fillBrush = barsDownBarAppearanceColorBrush;
                                linePen = wickPen0_tr;
                            }

                            // Mitano draws no wicks, because the fill step covers the high-low
                            // range with a faint box. Other styles draw one wick from the high to
                            // the body top (open) and one from the low to the body bottom (close).
                            if (ChartDrawingType != ChartDrawingType.Mitano)
                            {
                                gr.DrawLine(drawHighLine ? wickPen0_tr : pen0_, centerX, screenHighY, centerX, screenOpenY);
                                gr.DrawLine(drawHighLine ? wickPen0_tr : pen0_, centerX, screenLowY, centerX, screenCloseY);
                            }

                        }
                    }
                    else
                    {
                        // Rising bar: the same layout as the falling one, with close and open
                        // swapped because the close is the higher price.
                        fillBrush = BarsUpColorBrush;
                        linePen = pen1;

                        if (ChartDrawingType == ChartDrawingType.Bar)
                        {
                            rect = new Rectangle(centerX - barWidth / 2, screenHighY - 1, barWidth, screenLowY - screenHighY + 2);
                            var isMouseIn = MouseLocationIntersects(rect);
                            if (isMouseIn)
                            {
                                fillBrush = (SolidBrush)pen1_tr_barsUp.Brush;
                                highLowHighlighted = true;
                                drawHighLine = true;
                                doDrawLine = false;
                            }
                            IndicatorBarAppearance barAppearance = chartCashItemSeries.ChartScreenData[i].BarAppearance;
                            if (barAppearance != null)
                            {
                                Color tempColor = barAppearance.BarColor;
                                linePen = new Pen(isMouseIn ? Color.FromArgb(barAppearanceSolidColorBrushTransparency, tempColor) : tempColor);
                            }
                            gr.DrawLine(drawHighLine ? pen1_tr : linePen, centerX, screenHighY, centerX, screenLowY);
                            gr.DrawLine(drawHighLine ? pen1_tr : linePen, (int)x + barLeftBorder, screenOpenY, centerX, screenOpenY);
                            int rightX = (int)x + barLeftBorder + barWidth;
                            if (barWidth == 1)
                                rightX = centerX;
                            gr.DrawLine(drawHighLine ? pen1_tr : linePen, centerX, screenCloseY, rightX, screenCloseY);
                        }
                        else
                        {
                            if (barWidth == 1)
                            {
                                if (ChartDrawingType == ChartDrawingType.Mitano)
                                {
                                    gr.DrawLine(new Pen(Color.FromArgb(50, barsUpBorderColorPen.Color)), centerX, screenHighY, centerX, screenLowY);
                                }
                                int old = (int)barsUpBorderColorPen.Width;
                                barsUpBorderColorPen.Width = 1f;
                                gr.DrawLine(barsUpBorderColorPen, centerX, screenOpenY, centerX, screenCloseY);
                                barsUpBorderColorPen.Width = old;
                            }
                            else
                            {
                                // The body starts at the close Y for a rising bar. Example: close
                                // Y 80 and open Y 120 give a 40 px body.
                                int height = screenOpenY - screenCloseY + dojiFlag;
                                rect = new Rectangle((int)x + barLeftBorder, screenCloseY, barWidth, height);
                                doDrawLine = false;
                            }
                            if (MouseLocationIntersects(rect))
                            {
                                drawHighLine = true;
                                fillBrush = barsUpBarAppearanceColorBrush;
                                linePen = wickPen1_tr;
                            }
                            if (ChartDrawingType != ChartDrawingType.Mitano)
                            {
                                // Upper wick ends at the close, lower wick at the open, the mirror
                                // of the falling case.
                                gr.DrawLine(drawHighLine ? wickPen1_tr : pen1_, centerX, screenHighY, centerX, screenCloseY);
                                gr.DrawLine(drawHighLine ? wickPen1_tr : pen1_, centerX, screenLowY, centerX, screenOpenY);
                            }
                        }
                    }
                    // Bodies and hovered highlights are filled here; OHLC bars that are not
                    // hovered were fully drawn above.
                    if (!doDrawLine)
                    {
                        if (fillBrush != null)
                        {

                            // An indicator color replaces the fill; the hover is tested again so
                            // it can be dimmed to alpha 51.
                            if (charScreenDataList[i].BarAppearance != null)
                            {
                                bool mouseIn = MouseLocationIntersects(rect);
                                Color barColor = charScreenDataList[i].BarAppearance.BarColor;
                                fillBrush = new SolidBrush(mouseIn ? Color.FromArgb(barAppearanceSolidColorBrushTransparency, barColor) : barColor);
                            }
                            // Mitano first fills the whole high-low range at alpha 50, then the
                            // body over it.
                            if (ChartDrawingType == ChartDrawingType.Mitano)
                            {
                                Rectangle rect2 = new Rectangle(rect.Left, screenHighY, rect.Width, screenLowY - screenHighY);
                                gr.FillRectangle(new SolidBrush(Color.FromArgb(50, fillBrush.Color)), rect2);
                            }
                            gr.FillRectangle(fillBrush, rect);
                        }

                        // The border is skipped for hovered OHLC bars and for one-pixel bars,
                        // whose rectangle is empty.
                        if (linePen != null && !rect.IsEmpty && !highLowHighlighted)
                        {
                            var borderRect = rect;
                            var pen = linePen;
                            // The border rectangle is shrunk by the pen width so the outline stays
                            // inside the filled body. Example: width 3 moves X and Y by 1, cuts
                            // Width by 3 and Height by 3; width 2 cuts Width by 2 and Height by 3;
                            // width 1 cuts both by 1.
                            float borderOffset = pen.Width;
                            borderRect.X += (int)borderOffset / 2;
                            borderRect.Y += (int)borderOffset / 2;
                            borderRect.Width -= (int)borderOffset;
                            borderRect.Height -= (int)(borderOffset - (borderOffset % 2)) + 1;

                            gr.DrawRectangle(linePen, borderRect);

                            // A body too short for an inset border is filled with the border pen's
                            // brush while hovered, so the highlight still shows.
                            if (borderRect.Height <= 0 && drawHighLine)
                                gr.FillRectangle(linePen.Brush, rect);
                        }
                    }

                    x -= xScale;
                }
            }
            else
            {
                // Cluster mode: the up and down pens are widened to 5 px at slots of 20 px or more
                // and to 3 px from 5 px, then the cluster renderer draws all bars from the
                // rightmost slot.
                int newLineSize = barWidth;
                if (xScale >= 20)
                {
                    pen0 = new Pen(pen0.Color, 5);
                    pen1 = new Pen(pen1.Color, 5);
                }
                else if (xScale >= 5)
                {
                    pen0 = new Pen(pen0.Color, 3);
                    pen1 = new Pen(pen1.Color, 3);
                }
                x = oldX;
                evnorixChart.VolumeAnalysisRenderersSet.ClusterChartRenderer.Draw(gr, window, xScale, x, barLeftBorder, newLineSize, chartCashItemSeries, pen1, pen0, pen2);

            }
        }

        /// <summary>
        /// Tests only the X range from rect.X to rect.Right inclusive, so a bar counts as hovered
        /// anywhere in its column, whatever the mouse Y. An empty rectangle matches only X 0.
        /// </summary>
        private bool MouseLocationIntersects(Rectangle rect)
        {
            if (lasMouseLocation.X >= rect.X && lasMouseLocation.X <= rect.Right)
            {
                if (isHoverDisabled)
                    return false;
                return true;
            }
            return false;

        }
        /// <summary>
        /// Column test centred on x with half of lineLength on each side, using integer division.
        /// Example: x 100 and lineLength 9 give 96..104.
        /// </summary>
        private bool MouseLocationIntersects(int x, int lineLength)
        {
            if (lasMouseLocation.X >= (x - lineLength / 2) && lasMouseLocation.X <= (x + lineLength / 2))
            {
                if (isHoverDisabled)
                    return false;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Builds polylines of closes (and of opens on one-tick periods), dot rectangles and
        /// up/down flags while walking from the rightmost slot leftward. Each hole flushes the
        /// collected run, so lines break at gaps except on overlay renderers.
        /// </summary>
        private void ProcessDrawing_LineAndDots(Graphics gr, ChartWindow window, int xScale, double oldX, int barLeftBorder, int barWidth, ChartCashItemSeries chartCashItemSeries)
        {
            double x = oldX;
            List<ChartCashItemSeriesCacheScreenData> charScreenDataList = chartCashItemSeries.ChartScreenData;
            Period period = chartCashItemSeries.CashItem.historicalData.Period;
            List<Point> points = new List<Point>();
            List<Point> points2 = new List<Point>();
            List<Rectangle> rects = new List<Rectangle>();
            List<bool> bears = new List<bool>();
            int dotSize;
            // Dot size grows with the slot: 2 px below 3, 4 px below 6, 6 px below 16, otherwise 8
            // px.
            if (xScale < 3)
                dotSize = 2;
            else if (xScale < 6)
                dotSize = 4;
            else if (xScale < 16)
                dotSize = 6;
            else
                dotSize = 8;

            for (int i = charScreenDataList.Count - 1; i >= 0; i--)
            {
                // The run gathered so far is drawn and points, rects and bears are cleared;
                // points2 is not cleared here.
                if (charScreenDataList[i].Hole && !isOverlayRenderer)
                {
                    ProccessDrawAndEndLine(gr, window, points, points2, period, rects, bears, dotSize);
                    points.Clear();
                    rects.Clear();
                    bears.Clear();
                }

                double close = charScreenDataList[i].Close;
                double open = charScreenDataList[i].Open;
                // A zero close counts as missing, except on Relative series, where zero is a real
                // value and only a hole marks missing data.
                bool existPoint = close != 0 || (chartCashItemSeries.settings.DataType == ChartCashItemSeriesDataType.Relative && charScreenDataList[i].Hole == false);
                bool existPoint2 = open != 0 || (chartCashItemSeries.settings.DataType == ChartCashItemSeriesDataType.Relative && charScreenDataList[i].Hole == false);
                if (!existPoint && !existPoint2)
                {
                    x -= xScale;
                    continue;
                }
                int screenCloseY = (int)window.PointsConverter.GetScreenY(close);
                int screenOpenY = (int)window.PointsConverter.GetScreenY(open);
                // Points whose screen Y falls outside -1000..10000 are skipped and do not join the
                // line.
                if ((close != 0 && (screenCloseY < -1000 || screenCloseY > 10000)) || (existPoint2 && (screenOpenY < -1000 || screenOpenY > 10000)))
                {
                    x -= xScale;
                    continue;
                }

                // Unlike the bar path, a one-pixel bar is centred at x itself, without the left
                // border.
                int centerX = (int)(x + barLeftBorder + barWidth / 2);
                if (barWidth == 1)
                    centerX = (int)x;

                if (existPoint)
                    points.Add(new Point(centerX, screenCloseY));

                // Opens form a second line only on one-tick periods, where ProccessDrawAndEndLine
                // draws the two lines in separate colors.
                if (existPoint2 && period == Period.TICK1)
                {
                    points2.Add(new Point(centerX, screenOpenY));
                }

                // The index refers to points, which are added newest first, so index 0 is the
                // rightmost point of the current run. It is reset to -1 only when hover is
                // disabled, not when the mouse is merely over no point.
                if (MouseLocationIntersects(centerX, barWidth))
                    relativePointDataHoursSelectedIndex = points.Count - 1;
                else
                if (isHoverDisabled)
                    relativePointDataHoursSelectedIndex = -1;

                // Dots are recorded only for existing closes, so rects, bears and points stay
                // index-aligned for DotLine.
                if (ChartDrawingType == ChartDrawingType.Dot || ChartDrawingType == ChartDrawingType.DotLine)
                {
                    if (existPoint)
                    {
                        rects.Add(new Rectangle(centerX - dotSize / 2, screenCloseY - dotSize / 2, dotSize, dotSize));
                        bears.Add(open > close);
                    }
                }
                else if (ChartDrawingType == ChartDrawingType.Area)
                {
                    // For Area, points2 holds one point: the topmost close seen (smallest Y),
                    // which becomes the start of the fill gradient.
                    if (points2.Count == 0)
                        points2.Add(new Point(centerX, screenCloseY));
                    else if (screenCloseY < points2[0].Y)
                        points2[0] = new Point(centerX, screenCloseY);
                }
                x -= xScale;
            }

            // Only this final call gets the hover index; the calls made at holes use -1, so the
            // hover marker appears only on the last run drawn, the leftmost one.
            ProccessDrawAndEndLine(gr, window, points, points2, period, rects, bears, dotSize, relativePointDataHoursSelectedIndex);
            // Clusters are drawn on top of the line when visible on a non-overlay window, starting
            // again from the rightmost slot.
            if (evnorixChart.VolumeAnalysisRenderersSet.ClusterVisible && !(window is ChartOverlayWindow))
            {
                x = oldX;
                Pen pen0;
                pen0 = ProcessPen(window, barsDownBorderColorPen, -1);
                Pen pen1;
                pen1 = ProcessPen(window, barsUpBorderColorPen, -1);
                Pen pen2;
                pen2 = ProcessPen(window, barsHiLowColorPen, -1);
                evnorixChart.VolumeAnalysisRenderersSet.ClusterChartRenderer.Draw(gr, window, xScale, x, barLeftBorder, barWidth, chartCashItemSeries, pen1, pen0, pen2);

            }

        }

        /// <summary>
        /// Draws one collected run. It sets anti-aliasing for the run and restores the caller's
        /// smoothing mode at the end.
        /// </summary>
        private void ProccessDrawAndEndLine(Graphics gr, ChartWindow window, List<Point> points, List<Point> points2, Period period, List<Rectangle> rects, List<bool> bears, int dotSize, int relativePointDataHoursSelectedIndex = -1)
        {
            SmoothingMode allowSmoothingMode = gr.SmoothingMode;
            gr.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            // A one-tick chart is detected by the aggregation's localized name; the cast is
            // reached only after that name test.
            bool isTickChart = evnorixChart.Model.Aggregation.Name == Localization.AggregationTick
             && ((HistoryAggregationTick)evnorixChart.Model.Aggregation).TicksCount == 1;
            // Bid/ask aggregations and non-tick charts use the style's own drawing; one-tick
            // charts with other aggregations use the tick line drawing in the else branch.
            if (evnorixChart.Model.Aggregation.Name == Localization.Aggregation_BidAsk || !isTickChart)
            {
                // Every style here needs at least two points, since DrawLines cannot take fewer.
                if (points.Count > 1 && barsHiLowColorPen != null)
                {
                    switch (ChartDrawingType)
                    {
                        case ChartDrawingType.Line:
                            {
                                gr.DrawLines(ProcessPen(window, BarsLineColorPen), points.ToArray());
                                // Hover marker: a halo of diameter 2 × dotSize at alpha 127 with a
                                // solid dot of diameter dotSize on top. Example: dotSize 6 at
                                // (200, 50) gives a halo from (194, 44) 12 px wide and a dot from
                                // (197, 47) 6 px wide.
                                if (relativePointDataHoursSelectedIndex != -1 && points.Count > relativePointDataHoursSelectedIndex)
                                {
                                    gr.FillEllipse(ProcessPen(window, BarsLineColorPen, solidPriceColorBrushUpperColorTransparency).Brush, points[relativePointDataHoursSelectedIndex].X - dotSize, points[relativePointDataHoursSelectedIndex].Y - dotSize, dotSize * 2, dotSize * 2);
                                    gr.FillEllipse(BarsLineColorPen.Brush, points[relativePointDataHoursSelectedIndex].X - dotSize / 2, points[relativePointDataHoursSelectedIndex].Y - dotSize / 2, dotSize, dotSize);
                                }
                                break;
                            }
                        case ChartDrawingType.Dot:
                            {
                                // Each dot is colored by whether its bar fell (open above close).
                                for (int i = 0; i < rects.Count; i++)
                                {
                                    if (relativePointDataHoursSelectedIndex > -1 && relativePointDataHoursSelectedIndex == i)
                                    {
                                        // The halo doubles the dot's rectangle around the same
                                        // center. Example: a 4 px dot at (98, 48) gives a halo at
                                        // (96, 46), 8 px square.
                                        gr.FillEllipse(bears[i] ? ProcessPen(window, barsDownBorderColorPen, solidPriceColorBrushUpperColorTransparency).Brush : ProcessPen(window, barsUpBorderColorPen, solidPriceColorBrushUpperColorTransparency).Brush, new Rectangle(rects[i].X - rects[i].Width / 2, rects[i].Y - rects[i].Height / 2, rects[i].Width * 2, rects[i].Height * 2));
                                    }
                                    gr.FillEllipse(bears[i] ? barsDownBorderColorPen.Brush : barsUpBorderColorPen.Brush, rects[i]);
                                }
                                break;
                            }
                        case ChartDrawingType.DotLine:
                            {
                                // Pens are built once before the loop because ProcessPen makes a
                                // new pen each call.
                                Pen penDown = ProcessPen(window, barsDownBorderColorPen);
                                Pen penUp = ProcessPen(window, barsUpBorderColorPen);
                                for (int i = 0; i < rects.Count; i++)
                                {
                                    // The segment into dot i takes the color of the previous dot,
                                    // so each segment shows the direction of the bar it leaves.
                                    if ((i) > 0)
                                        gr.DrawLine(bears[i - 1] ? penDown : penUp, points[i - 1], points[i]);
                                    if (relativePointDataHoursSelectedIndex != -1 && relativePointDataHoursSelectedIndex == i)
                                    {
                                        gr.FillEllipse(bears[i] ? ProcessPen(window, barsDownBorderColorPen, solidPriceColorBrushUpperColorTransparency).Brush : ProcessPen(window, barsUpBorderColorPen, solidPriceColorBrushUpperColorTransparency).Brush, new Rectangle(rects[i].X - rects[i].Width / 2, rects[i].Y - rects[i].Height / 2, rects[i].Width * 2, rects[i].Height * 2));
                                    }
                                    gr.FillEllipse(bears[i] ? barsDownBorderColorPen.Brush : barsUpBorderColorPen.Brush, rects[i]);
                                }
                                break;
                            }

                        case ChartDrawingType.Area:
                            {
                                // Two points at the window bottom, under the last and the first
                                // point, close the line into a polygon for the fill.
                                int height = window.ClientRectangle.Bottom;
                                points.Add(new Point(points[points.Count - 1].X, height));
                                points.Add(new Point(points[0].X, height));
                                // The gradient runs from the topmost close down to the window
                                // bottom, so the stronger color sits at the highest price. This
                                // replaces the field, so SolidPriceBrushColor later reads the same
                                // colors.
                                solidPriceColorBrush = new LinearGradientBrush(new Point(points2[0].X, points2[0].Y),
                                new Point(points2[0].X, height),
                                solidPriceColorBrush.LinearColors[0], solidPriceColorBrush.LinearColors[1]);

                                if (solidPriceColorBrush != null)
                                    gr.FillPolygon(solidPriceColorBrush, points.ToArray());

                                // The two bottom points are removed again so the outline is drawn
                                // along the prices only.
                                points.RemoveAt(points.Count - 1);
                                points.RemoveAt(points.Count - 1);

                                gr.DrawLines(ProcessPen(window, BarsLineColorPen), points.ToArray());
                                if (relativePointDataHoursSelectedIndex != -1 && points.Count > relativePointDataHoursSelectedIndex)
                                {
                                    gr.FillEllipse(ProcessPen(window, BarsLineColorPen, solidPriceColorBrushUpperColorTransparency).Brush, points[relativePointDataHoursSelectedIndex].X - dotSize, points[relativePointDataHoursSelectedIndex].Y - dotSize, dotSize * 2, dotSize * 2);
                                    gr.FillEllipse(ProcessPen(window, BarsLineColorPen).Brush, points[relativePointDataHoursSelectedIndex].X - dotSize / 2, points[relativePointDataHoursSelectedIndex].Y - dotSize / 2, dotSize, dotSize);
                                }
                                break;
                            }
                    }
                }
            }
            else
            {
                // One-tick charts: Last history draws a single line of closes with
                // lineTickLastPen; otherwise closes and opens form two lines in the two wick
                // colors.
                bool isTickChartAndLine = evnorixChart.Model.HistoryType == HistoryType.Last;
                // Closes use the wick down pen, drawn over the optional outline.
                if (points.Count > 1 && !isTickChartAndLine)
                {
                    if (DrawOutlineUnderBidAskLine)
                        gr.DrawLines(this.bidAskOutlinePen, points.ToArray());

                    gr.DrawLines(wickDownBorderColorPen, points.ToArray());
                }
                // For Last history the close line uses lineTickLastPen; the else branch draws the
                // open line when there are at least two opens.
                if (points.Count > 1 && isTickChartAndLine)
                {
                    gr.DrawLines(lineTickLastPen, points.ToArray());
                }
                else if (points2.Count > 1)
                {
                    if (DrawOutlineUnderBidAskLine)
                        gr.DrawLines(this.bidAskOutlinePen, points2.ToArray());

                    // The open line uses the wick up pen. The Settings getter shows the wick up
                    // and down colors as the bid/ask pair.
                    gr.DrawLines(isTickChartAndLine ? BarsLineColorPen : wickUpBorderColorPen, points2.ToArray());
                }
            }

            // Restores the smoothing mode found on entry so later renderers draw unchanged.
            gr.SmoothingMode = allowSmoothingMode;
        }

        /// <summary>
        /// Draws a vertical line from a horizontal baseline at the newest close to each bar's
        /// close, colored with a gradient that is faint at the baseline.
        /// </summary>
        private void ProcessDrawing_Forest(Graphics gr, ChartWindow window, int xScale, double x, int barLeftBorder, int barWidth, ChartCashItemSeries chartCashItemSeries)
        {
            List<ChartCashItemSeriesCacheScreenData> charScreenDataList = chartCashItemSeries.ChartScreenData;
            double lastClose = 0;
            // Scans from the newest entry back, stopping after the first nonzero close; index 0 is
            // not checked, and lastClose stays 0 when nothing is found.
            for (int i = charScreenDataList.Count - 1; i > 0; i--)
            {
                if (lastClose != 0)
                    break;
                lastClose = charScreenDataList[i].Close;
            }

            // The baseline is drawn across the window only when its Y is in -1000..10000, but the
            // bars below are measured from it either way.
            int lastScreenY = (int)window.PointsConverter.GetScreenY(lastClose);
            if (lastScreenY >= -1000 && lastScreenY <= 10000)
                gr.DrawLine(barsHiLowColorPen, window.ClientRectangle.Left, lastScreenY, window.ClientRectangle.Right, lastScreenY);
            // Rebuilds barsForestBrush for this window before the pens are made, because
            // ProcessPen builds forest pens from that brush.
            ProcessForestColor(lastScreenY, window);
            // For Forest, ProcessPen returns a pen on the gradient brush, so the alpha given for
            // pen1 is not applied.
            Pen pen0 = ProcessPen(window, barsForestPen, -1);
            Pen pen1 = ProcessPen(window, barsForestPen, solidPriceColorBrushUpperColorTransparency);
            for (int i = charScreenDataList.Count - 1; i >= 0; i--)
            {
                double close = charScreenDataList[i].Close;

                // Bars with a zero close take their slot but are not drawn.
                if (close == 0)
                {
                    x -= xScale;
                    continue;
                }

                int screenY = (int)window.PointsConverter.GetScreenY(close);

                if (close != 0)
                    if (screenY < -1000 || screenY > 10000)
                    {
                        x -= xScale;
                        continue;
                    }

                // Same centring as the line path: one-pixel bars sit at x without the left border.
                int centerX = (int)(x + barLeftBorder + barWidth / 2);

                if (barWidth == 1)
                    centerX = (int)x;

                // A hovered bar fills a column of barWidth between the baseline and its close,
                // whichever is higher on screen.
                if (MouseLocationIntersects(centerX, barWidth))
                {
                    if (screenY < lastScreenY)
                        gr.FillRectangle(pen1.Brush, new Rectangle(centerX - barWidth / 2, screenY, barWidth, Math.Abs(lastScreenY - screenY)));
                    else
                        gr.FillRectangle(pen1.Brush, new Rectangle(centerX - barWidth / 2, lastScreenY, barWidth, Math.Abs(lastScreenY - screenY)));
                }

                gr.DrawLine(pen0, centerX, lastScreenY, centerX, screenY);
                x -= xScale;

            }

        }

        /// <summary>
        /// Draws point-and-figure columns: each bar becomes a stack of box marks stepped by the
        /// aggregation's box size, with an optional cluster pass afterwards.
        /// </summary>
        private void ProcessDrawing_PointAndFigures(Graphics gr, ChartWindow window, int xScale, double x, int barLeftBorder, int barWidth, ChartCashItemSeries chartCashItemSeries)
        {
            // Nothing is drawn unless the chart uses a points-and-figures aggregation.
            HistoryAggregationPointsAndFigures pointsAndFiguresAggregation = evnorixChart.Model.Aggregation as HistoryAggregationPointsAndFigures;
            if (pointsAndFiguresAggregation == null)
                return;

            double x2 = x;
            ChartCashItemSeriesCacheScreenDataStorage charScreenDataList = chartCashItemSeries.ChartScreenData;
            // Uses the series' own symbol and falls back to the chart model's symbol.
            Symbol symbol = chartCashItemSeries?.CashItem?.historicalData?.Symbol ?? evnorixChart.Model.Symbol;
            // Half a box, computed in decimal so the halving adds no binary rounding before the
            // value is turned back into a double.
            double delta = (double)((decimal)pointsAndFiguresAggregation.BoxSize / 2);
            for (int i = charScreenDataList.Count - 1; i >= 0; i--)
            {
                ChartCashItemSeriesCacheScreenData item = charScreenDataList[i];
                double open = item.Open;
                double close = item.Close;

                if (item.HistoryItem != null && item.HistoryItem.TryGetData(HistoryItemBarEx.str_direction, out string direction))
                {
                    // Number of boxes: whole box sizes in the tick distance from open to close,
                    // plus one. Example: 6 ticks with box size 2 give 3 + 1 = 4 boxes.
                    int boxCount = (int)(Math.Abs(CalculateTicks(symbol, open, close, chartCashItemSeries.settings)) / pointsAndFiguresAggregation.BoxSize) + 1;
                    // Direction comes from the history item's data; items without it are skipped
                    // but still use their slot.
                    if (direction == HistoryItemBarEx.str_down)
                    {
                        // Down columns start half a box below the open on the -delta side and step
                        // by +BoxSize, handing each level to CalculatePrice.
                        double calcValue = CalculatePrice(symbol, open, -delta, chartCashItemSeries.settings);
                        double calcNextValue = CalculatePrice(symbol, calcValue, pointsAndFiguresAggregation.BoxSize, chartCashItemSeries.settings);

                        for (int j = 0; j < boxCount; j++)
                        {
                            int screenY = (int)window.PointsConverter.GetScreenY(calcValue);
                            int screenNextY = (int)window.PointsConverter.GetScreenY(calcNextValue);

                            // In a down column the first box is an ellipse in the down pen when
                            // the item is flagged as a reversal box; every other box is a cross in
                            // the up pen at the next level.
                            if (j == 0 && item.HistoryItem.TryGetData(HistoryItemBarEx.str_isreversalbox, out bool reversibleBox) && reversibleBox)
                                ProcessDrawDot(gr, true, barsDownBorderColorPen, xScale, (int)x, screenY);
                            else
                                ProcessDrawDot(gr, false, barsUpBorderColorPen, xScale, (int)x, screenNextY);

                            // Advance one box: the next level becomes current and a new next level
                            // is computed.
                            calcValue = calcNextValue;
                            calcNextValue = CalculatePrice(symbol, calcValue, pointsAndFiguresAggregation.BoxSize, chartCashItemSeries.settings);
                        }
                    }
                    else
                    {
                        // Other columns mirror the down case: they start half a box on the +delta
                        // side and step by -BoxSize.
                        double calcValue = CalculatePrice(symbol, open, delta, chartCashItemSeries.settings);
                        double calcNextValue = CalculatePrice(symbol, calcValue, -pointsAndFiguresAggregation.BoxSize, chartCashItemSeries.settings);

                        for (int j = 0; j < boxCount; j++)
                        {
                            int screenY = (int)window.PointsConverter.GetScreenY(calcValue);
                            int screenNextY = (int)window.PointsConverter.GetScreenY(calcNextValue);

                            // The first box is a cross in the up pen when flagged as a reversal;
                            // the others are ellipses in the down pen at the next level.
                            if (j == 0 && item.HistoryItem.TryGetData(HistoryItemBarEx.str_isreversalbox, out bool reversibleBox) && reversibleBox)
                                ProcessDrawDot(gr, false, barsUpBorderColorPen, xScale, (int)x, screenY);
                            else
                                ProcessDrawDot(gr, true, barsDownBorderColorPen, xScale, (int)x, screenNextY);

                            calcValue = calcNextValue;
                            calcNextValue = CalculatePrice(symbol, calcValue, -pointsAndFiguresAggregation.BoxSize, chartCashItemSeries.settings);
                        }
                    }
                }

                x -= xScale;

            }

            // Clusters are drawn over the columns from the saved starting x when visible on a
            // non-overlay window.
            if (evnorixChart.VolumeAnalysisRenderersSet.ClusterVisible && !(window is ChartOverlayWindow))
            {
                x = x2;
                Pen pen0;
                pen0 = ProcessPen(window, barsDownBorderColorPen, -1);
                Pen pen1;
                pen1 = ProcessPen(window, barsUpBorderColorPen, -1);
                Pen pen2;
                pen2 = ProcessPen(window, barsHiLowColorPen, -1);
                evnorixChart.VolumeAnalysisRenderersSet.ClusterChartRenderer.Draw(gr, window, xScale, x, barLeftBorder, barWidth, chartCashItemSeries, pen1, pen0, pen2);

            }
        }

        /// <summary>
        /// Draws one box mark of width xScale at x: an ellipse when sold is true and a cross
        /// otherwise. At slots of 1 or 2 px both become a single pixel.
        /// </summary>
        private void ProcessDrawDot(Graphics gr, bool sold, Pen pen, int xScale, int x, int screenY)
        {
            if (sold)
            {
                if (xScale == 1)
                {
                    gr.FillRectangle(pen.Brush, x, screenY, 1, 1);
                    return;
                }
                else if (xScale == 2)
                {
                    gr.FillRectangle(pen.Brush, x, screenY, 1, 1);
                    return;
                }
                else if (xScale == 3)
                {
                    // A 3 px slot gets a 2 px ellipse whose height is negative, so its bounds run
                    // upward from screenY - 1.
                    gr.DrawEllipse(pen, x, screenY - 1, xScale - 1, -xScale + 1);
                    return;
                }
                else
                {
                    // Larger slots leave a 1 px border up to 8 px and 2 px beyond. Example: xScale
                    // 10 gives border 2, an ellipse at x + 2 and screenY - 2, 6 px wide and -6
                    // high.
                    int border = xScale <= 8 ? 1 : 2;
                    gr.DrawEllipse(pen, x + border, screenY - border, xScale - 2 * border, -xScale + 2 * border);
                }
            }
            else
            {
                if (xScale == 1)
                {
                    gr.FillRectangle(pen.Brush, x, screenY, 1, 1);
                    return;
                }
                else if (xScale == 2)
                {
                    gr.FillRectangle(pen.Brush, x, screenY, 1, 1);
                    return;
                }
                else if (xScale == 3)
                {
                    // A 3 px cross: two diagonals across a 3 × 3 box starting at screenY and
                    // extending downward.
                    gr.DrawLine(pen, x, screenY, x + xScale - 1, screenY + xScale - 1);
                    gr.DrawLine(pen, x, screenY + xScale - 1, x + xScale - 1, screenY);
                    return;
                }
                else
                {
                    // The same border rule as the ellipse. Example: xScale 10, border 2 gives
                    // diagonals from (x+2, y+2) to (x+8, y+8) and from (x+2, y+8) to (x+8, y+2).
                    int border = xScale <= 8 ? 1 : 2;
                    gr.DrawLine(pen, x + border, screenY + border, x + xScale - border, screenY + xScale - border);
                    gr.DrawLine(pen, x + border, screenY + xScale - border, x + xScale - border, screenY + border);
                }
            }

        }

        /// <summary>
        /// Computes symbol.CalculatePrice on real prices. For Relative and Log series the displayed
        /// value is first turned back with Revert, and the result is converted to display space
        /// again. Null settings count as Absolute, so the converters are read only when settings
        /// exist.
        /// </summary>
        private double CalculatePrice(Symbol symbol, double value, double price, ChartCashItemSeriesSettings settings)
        {
            switch (settings?.DataType ?? ChartCashItemSeriesDataType.Absolute)
            {
                case ChartCashItemSeriesDataType.Relative:
                    return settings.relativeDataConverter.Calculate(symbol.CalculatePrice(settings.relativeDataConverter.Revert(value), price));
                case ChartCashItemSeriesDataType.Log:
                    return settings.logDataConverter.Calculate(symbol.CalculatePrice(settings.logDataConverter.Revert(value), price));
                case ChartCashItemSeriesDataType.Absolute:
                default:
                    return symbol.CalculatePrice(value, price);
            }
        }

        /// <summary>
        /// Tick distance between two displayed values. Both are reverted to real prices for
        /// Relative and Log series, and the result is a count, so it is not converted back.
        /// </summary>
        private double CalculateTicks(Symbol symbol, double value, double price, ChartCashItemSeriesSettings settings)
        {
            switch (settings?.DataType ?? ChartCashItemSeriesDataType.Absolute)
            {
                case ChartCashItemSeriesDataType.Relative:
                    return symbol.CalculateTicks(settings.relativeDataConverter.Revert(value), settings.relativeDataConverter.Revert(price));
                case ChartCashItemSeriesDataType.Log:
                    return symbol.CalculateTicks(settings.logDataConverter.Revert(value), settings.logDataConverter.Revert(price));
                case ChartCashItemSeriesDataType.Absolute:
                default:
                    return symbol.CalculateTicks(value, price);
            }
        }

        /// <summary>
        /// Kagi lines are drawn oldest to newest, so x first moves to the leftmost slot. The line
        /// switches between a thick up pen and the down pen when a high breaks the previous high or
        /// a low breaks the previous low.
        /// </summary>
        private void ProcessDrawing_Kagi(Graphics gr, ChartWindow window, int xScale, double x, int barLeftBorder, int barWidth, ChartCashItemSeries chartCashItemSeries)
        {

            List<ChartCashItemSeriesCacheScreenData> charScreenDataList = chartCashItemSeries.ChartScreenData;

            // An empty series would make the starting offset negative, so it returns first.
            if (charScreenDataList.Count == 0)
                return;

            double oldX = x;


            // Up lines are three times the up pen's width on slots over 4 px, and the same width
            // otherwise.
            int barSize = xScale <= 4 ? 1 : 3;
            // Moves x to the oldest slot. Example: 5 items, xScale 10 and a starting x of 490 give
            // 450.
            x -= xScale * (charScreenDataList.Count - 1);

            // Direction state carried across iterations: true while the line is in its up phase.
            bool isPrevLinesUpValueBigerThanCurrent = false;

            for (int i = 0; i < charScreenDataList.Count; i++)
            {
                ChartCashItemSeriesCacheScreenData item = charScreenDataList[i];

                // Drawing stops at the first hole; nothing after it is drawn.
                if (item.Hole)
                    break;

                int screenOpenY = (int)window.PointsConverter.GetScreenY(item.Open);
                int screenCloseY = (int)window.PointsConverter.GetScreenY(item.Close);

                int centerX = (int)(x + barLeftBorder);
                int prevFadeLinePosY = 0;

                bool changeDirection = false; //узнаем сменилось ли направление..

                // The first item has no predecessor, so it keeps the starting down direction.
                if (i > 0)
                {
                    ChartCashItemSeriesCacheScreenData prevItem = charScreenDataList[i - 1];

                    // A higher high turns a down phase up; the previous high is the level where
                    // the color changes on this segment.
                    if (prevItem.High < item.High)
                    {
                        if (!isPrevLinesUpValueBigerThanCurrent)
                        {
                            isPrevLinesUpValueBigerThanCurrent = true;
                            changeDirection = true;
                            prevFadeLinePosY = (int)window.PointsConverter.GetScreenY(prevItem.High);
                        }
                    }
                    else if (prevItem.Low > item.Low)
                    {
                        // A lower low turns an up phase down, switching at the previous low.
                        if (isPrevLinesUpValueBigerThanCurrent)
                        {
                            isPrevLinesUpValueBigerThanCurrent = false;
                            changeDirection = true;
                            prevFadeLinePosY = (int)window.PointsConverter.GetScreenY(prevItem.Low);
                        }
                    }
                }

                // The up pen is a new thick pen; the down phase uses the shared down pen as is.
                Pen linePen = isPrevLinesUpValueBigerThanCurrent ? new Pen(barsUpBorderColorPen.Color, barsUpBorderColorPen.Width * barSize) : barsDownBorderColorPen;

                // The hover test here compares X only and does not consult isHoverDisabled, unlike
                // the other styles.
                if (lasMouseLocation.X >= centerX)
                    if (lasMouseLocation.X <= centerX + barWidth)
                    {
                        // The hovered segment gets an alpha-51 box from open to close, as wide as
                        // the bar.
                        Rectangle rect = new Rectangle(centerX, Math.Min(screenOpenY, screenCloseY), barWidth, Math.Abs(screenOpenY - screenCloseY));
                        gr.FillRectangle(ProcessPen(window, linePen, barAppearanceSolidColorBrushTransparency).Brush, rect);
                    }

                // The vertical runs at the middle of the slot; x is the slot's left edge here.
                int middleX = (int)(x + xScale / 2f);
                // On a direction change the part from the open to the old extreme keeps the
                // previous phase's pen, and the rest uses the new one.
                if (changeDirection)
                {
                    Pen fadePen = !isPrevLinesUpValueBigerThanCurrent ? new Pen(barsUpBorderColorPen.Color, barsUpBorderColorPen.Width * barSize) : barsDownBorderColorPen;

                    gr.DrawLine(fadePen, middleX, screenOpenY, middleX, prevFadeLinePosY);
                    gr.DrawLine(linePen, middleX, prevFadeLinePosY, middleX, screenCloseY);
                }
                else
                {
                    gr.DrawLine(linePen, middleX, screenOpenY, middleX, screenCloseY);
                }


                // A horizontal step at the close joins this vertical to the next slot's vertical,
                // unless the next item is a hole or this is the last item.
                if (i < charScreenDataList.Count - 1)
                    if (charScreenDataList[i + 1].Hole == false)
                    {
                        // Extending both ends by half the pen width lets the step overlap the
                        // thick verticals so the corners close.
                        int offset = (int)(linePen.Width / 2f);

                        gr.DrawLine(linePen,
                            middleX + xScale + offset,
                            screenCloseY,
                            middleX - offset,
                            screenCloseY);
                    }

                // Moving right, since the loop runs oldest first.
                x += xScale;

            }

            // Clusters start again from the rightmost slot x that Draw passed in.
            if (evnorixChart.VolumeAnalysisRenderersSet.ClusterVisible && !(window is ChartOverlayWindow))
            {
                x = oldX;
                var pen0 = ProcessPen(window, barsDownBorderColorPen, -1);
                var pen1 = ProcessPen(window, barsUpBorderColorPen, -1);
                var pen2 = ProcessPen(window, barsHiLowColorPen, -1);

                evnorixChart.VolumeAnalysisRenderersSet.ClusterChartRenderer.Draw(gr, window, xScale, x, barLeftBorder, barWidth, chartCashItemSeries, pen1, pen0, pen2);
            }
        }

        /// <summary>
        /// Each move records the position and clears the drag flag, so hover resumes after a drag
        /// once the mouse moves.
        /// </summary>
        public override bool ProcessMouseMove(ChartMouseNativeEventArgs e)
        {
            isDragEnded = false;
            lasMouseLocation = e.Location;
            return base.ProcessMouseMove(e);
        }

        /// <summary>
        /// Hover stays off from the drag until the next mouse move.
        /// </summary>
        public override bool ProcessChartDragging(ChartMouseNativeEventArgs e)
        {
            isDragEnded = true;
            return base.ProcessChartDragging(e);
        }

        /// <summary>
        /// Returns true whenever the series is a ChartCashItemSeries. If AutoCentered finds only
        /// holes, min and max stay at double.MaxValue and double.MinValue.
        /// </summary>
        public override bool FindMinMax(out double min, out double max, ChartWindow window)
        {
            min = double.MaxValue;
            max = double.MinValue;
            ChartCashItemSeries chartCashItemSeries = Series as ChartCashItemSeries;
            if (chartCashItemSeries == null)
                return false;

            // AutoCentered places the newest non-hole bar's open-close midpoint at the center. An
            // empty series falls to the else branch.
            if (window.ScaleBehavior == ChartWindowScaleBehavior.AutoCentered && chartCashItemSeries.ChartScreenData.Count > 0)
            {
                ChartCashItemSeriesCacheScreenData lastItem = chartCashItemSeries.ChartScreenData.LastOrDefault(item => !item.Hole);
                if (lastItem != null)
                {
                    double center = (lastItem.Open + lastItem.Close) / 2;
                    // The range is the larger distance to either extreme, which makes the scale
                    // symmetric. Example: open 100, close 104, MaxHigh 110, MinLow 90 give center
                    // 102, range max(8, 12) = 12, so min 90 and max 114.
                    double range = Math.Max(chartCashItemSeries.ChartScreenData.MaxHigh - center, center - chartCashItemSeries.ChartScreenData.MinLow);
                    min = center - range;
                    max = center + range;
                }
            }
            else
            {
                min = chartCashItemSeries.ChartScreenData.MinLow;
                max = chartCashItemSeries.ChartScreenData.MaxHigh;
            }
            return true;
        }

        /// <summary>
        /// Maps the slot width to a body width and a left gap. The listed steps come from a table,
        /// and other widths use the default rule. Cluster mode ignores both and uses the whole slot
        /// with no gap.
        /// </summary>
        public static void ProcessBarWidth(ChartWindow window, out int barW, out int leftBorder, bool clusterMode = false)
        {
            int xScale = (int)window.XScale;
            barW = 1;
            leftBorder = 0;
            // Listed steps, for example 12 gives gap 3 and width 7, and 50 gives gap 6 and width
            // 39.
            switch (xScale)
            {
                case 0:
                    barW = 1;
                    break;
                case 1:
                    barW = 1;
                    break;
                case 2:
                    barW = 1;
                    leftBorder = 1;
                    break;
                case 3:
                    barW = 3;
                    break;
                case 4:
                    barW = 3;
                    leftBorder = 1;
                    break;
                case 5:
                    leftBorder = 1;
                    barW = 3;
                    break;
                case 6:
                    leftBorder = 2;
                    barW = 3;
                    break;
                case 8:
                    leftBorder = 2;
                    barW = 5;
                    break;
                case 12:
                    leftBorder = 3;
                    barW = 7;
                    break;
                case 16:
                    leftBorder = 4;
                    barW = 9;
                    break;
                case 25:
                    leftBorder = 4;
                    barW = 17;
                    break;
                case 50:
                    leftBorder = 6;
                    barW = 39;
                    break;
                case 100:
                    leftBorder = 6;
                    barW = 89;
                    break;
                case 200:
                    leftBorder = 6;
                    barW = 189;
                    break;
                default:
                    // Below 50, even slots lose one pixel (10 gives width 9, gap 0) and odd slots
                    // lose one pixel on each side (11 gives gap 1, width 9).
                    if (xScale < 50)
                    {
                        if (xScale % 2 == 0)
                        {
                            barW = xScale - 1;
                        }
                        else
                        {
                            leftBorder = 1;
                            barW = xScale - 2;
                        }
                    }
                    else if (xScale % 2 == 0)
                    {
                        // From 50 up, a 5 px gap and 4 px spare on the right for even slots (60
                        // gives width 51), or 5 px for odd ones (61 gives width 51).
                        leftBorder = 5;
                        barW = xScale - 5 - 4;
                    }
                    else
                    {
                        leftBorder = 5;
                        barW = xScale - 5 - 5;
                    }
                    break;
            }
            // Cluster mode truncates XScale to an int for the width.
            if (clusterMode)
            {
                barW = (int)window.XScale;
                leftBorder = 0;
            }
        }

        /// <summary>
        /// Returns false only for a bar wholly above or below the rectangle. For a partly visible
        /// bar it clamps high to the top and close, open and low to the bottom, and it clamps close
        /// or open to the top unless both are above it. Here height holds the top edge and width
        /// the bottom edge.
        /// </summary>
        private static bool NormalizeYCoordinatesToRectightV2(Rectangle rectangle, ref int close, ref int open, ref int high, ref int low)
        {
            int height = rectangle.Top;
            int width = rectangle.Bottom;

            if (high < height || low > width)
            {
                // Screen Y grows downward, so a low above the top means the whole bar is above,
                // and a high below the bottom means the whole bar is below.
                if (low < height || high > width)
                    return false;

                // Example with top 0 and bottom 300: high -50, close -20, open 40, low 100 become
                // high 0, close 0, open 40. With close -20 and open -10 both stay, and only high
                // is clamped.
                if (!(close < height && open < height))
                {
                    if (close < height)
                        close = height;
                    if (open < height)
                        open = height;
                }
                if (high < height)
                    high = height;

                // Bottom clamping applies to close, open and low independently, with no exception
                // for both being below.
                if (close > width)
                    close = width;
                if (open > width)
                    open = width;
                if (low > width)
                    low = width;
            }
            return true;
        }

        /// <summary>
        /// Fits the forest gradient to the price range of the series in this window and puts its
        /// faint middle stop at the baseline Y.
        /// </summary>
        private void ProcessForestColor(int eventPointY, ChartWindow window)
        {
            double min, max;
            // The out arguments are given in reverse, so min receives the highest high and max the
            // lowest low.
            FindMinMax(out max, out min, window);

            var minY = (float)window.PointsConverter.GetScreenY(min);
            var maxY = (float)window.PointsConverter.GetScreenY(max);

            // A gradient needs two distinct end points, so the previous brush is kept when both
            // ends map to the same Y.
            if (minY == maxY)
                return;

            // Keeps the brush's two end colors and spans the new Ys; the three blend colors set in
            // ThemeChanged are then applied over it.
            barsForestBrush = new LinearGradientBrush(new PointF(0, minY),
                new PointF(0, maxY),
                barsForestBrush.LinearColors[0], barsForestBrush.LinearColors[1]);

            // The stop is the baseline's fraction of the way between the two screen Ys. Example:
            // ends at 400 and 100 with a baseline at 250 give (250-400)/(100-400) = 0.5. The
            // divisor is nonzero, because equal ends return early above.
            barsForestColorBlend.Positions[1] = (eventPointY - minY) / (maxY - minY);
            barsForestBrush.InterpolationColors = barsForestColorBlend;
            // The forest pen takes the new brush, which ProcessPen then passes to the pens it
            // makes for Forest.
            barsForestPen.Brush = barsForestBrush;
        }

        /// <summary>
        /// Builds a new pen from penParam for the current style and zoom step, optionally with
        /// alpha replacing the color's alpha. Callers can change the result freely; only Forest
        /// keeps penParam's brush instead of a plain color.
        /// </summary>
        private Pen ProcessPen(ChartWindow window, Pen penParam, int alpha = -1)
        {
            int xScale = (int)(window.XScale);

            float width = penParam.Width;
            Pen resultPen = null;

            // Bar and Area use LineWidth, capped by the slot width. Example: LineWidth 4 at xScale
            // 3 gives 3.
            if (ChartDrawingType == ChartDrawingType.Bar || ChartDrawingType == ChartDrawingType.Area)
            {
                if (xScale < LineWidth)
                    width = xScale;
                else
                    width = LineWidth;
            }
            else
            {
                // The other styles keep the original width below step 16. Steps 16 to 25 give
                // width 1 (Candle, Mitano) or 2, and steps 50 to 200 give 3. Steps 26 to 49 and
                // above 200 fall through and keep penParam.Width.
                if (xScale < 4 * 4)
                {

                    resultPen = penParam;
                }
                else if (4 * 4 <= xScale && xScale <= 5 * 5)
                {
                    if (ChartDrawingType == ChartDrawingType.Candle || ChartDrawingType == ChartDrawingType.Mitano)
                        width = 1;
                    else
                        width = 2;
                }
                else if (10 * 5 <= xScale && xScale <= 40 * 5)
                {
                    width = 3;
                }
            }
            // The forest pen keeps the gradient brush and its width, and the alpha argument is not
            // applied.
            if (ChartDrawingType == ChartDrawingType.Forest)
                return resultPen = new Pen(penParam.Brush, width);

            // alpha -1 means keep the color's own alpha.
            if (alpha > -1)
                resultPen = new Pen(Color.FromArgb(alpha, penParam.Color), width);
            else
                resultPen = new Pen(penParam.Color, width);

            return resultPen;
        }

        /// <summary>
        /// Lists the style selector and color and width items inside one bar-drawing group.
        /// Relations hide each item unless the chosen style, or the data kind of a tick chart,
        /// matches.
        /// </summary>
        public override IList<SettingItem> Settings
        {
            get
            {
                // The style list holds only the styles the chart model allows, with localized
                // captions.
                List<SelectItem> stylesItems = new List<SelectItem>();
                foreach (ChartDrawingType style in evnorixChart.Model.GetAllowedStyles())
                {
                    stylesItems.Add(new SelectItem(style.GetDescription(), (int)style) { Text = loc._(style.GetDescription(), null, Localization.Style) });
                }

                // Items tied to this relation show only for the Candle and Mitano styles.
                SettingItemRelationVisibility visibilityOfVisibilityRel = new SettingItemRelationVisibility(Str.barDrawingTypes,
                       stylesItems.FirstOrDefault(a => (ChartDrawingType)a.Value == ChartDrawingType.Candle),
                       stylesItems.FirstOrDefault(a => (ChartDrawingType)a.Value == ChartDrawingType.Mitano));

                // Visible when the chosen style is Area or Line and the chart's line kind equals
                // the one asked for. The line kind is read from the chart model, not from the
                // selected data-source value.
                Func<IDictionary<SettingItem, IEnumerable<object>>, RelationSettingLineType, bool> isLineTypeVisible = (parentValues, findRelationSettingLineType) =>
                {
                    bool findMitanoOrCandle = false;
                    List<RelationSettingLineType> settingLineTypeList = new List<RelationSettingLineType>();
                    foreach (var test in parentValues)
                    {
                        var parentSelectedValue = ((SelectItem)test.Key.Value).Value;
                        if (test.Key.Name == Str.mainSettingItemsDataSource)
                        {
                            // A one-tick aggregation means OneTickLast for Last history and BidAsk
                            // otherwise; any other aggregation is Normal.
                            if (evnorixChart.Model.Aggregation as HistoryAggregationTick != null && ((HistoryAggregationTick)evnorixChart.Model.Aggregation).TicksCount == 1)
                                settingLineTypeList.Add(evnorixChart.Model.HistoryType == HistoryType.Last ? RelationSettingLineType.OneTickLast : RelationSettingLineType.BidAsk);
                            else
                                settingLineTypeList.Add(RelationSettingLineType.Normal);
                        }

                        if (test.Key.Name == Str.barDrawingTypes)
                            findMitanoOrCandle = (ChartDrawingType)parentSelectedValue == ChartDrawingType.Area || (ChartDrawingType)parentSelectedValue == ChartDrawingType.Line;

                    }
                    // The non-short-circuit & is used on two bools; both sides are already
                    // computed.
                    return findMitanoOrCandle & settingLineTypeList.Contains(findRelationSettingLineType);
                };

                // Each of the three relations below shows its line-color item for a different line
                // kind: Normal, BidAsk and OneTickLast.
                SettingItemRelation tickChartLineColorOffRelation = new SettingItemRelation(new Dictionary<string, IEnumerable<object>>()
                {
                    { Str.mainSettingItemsDataSource , new List<object>{ } },
                    { Str.barDrawingTypes , new List<object>{ } }
                }, (a) =>
                {
                    a.DependentItem.Visible = isLineTypeVisible(a.RelationValuesByParentItem, RelationSettingLineType.Normal);
                    return true;
                });

                SettingItemRelation tickChartBidAskColorOffRelation = new SettingItemRelation(new Dictionary<string, IEnumerable<object>>()
                {
                    { Str.mainSettingItemsDataSource , new List<object>{ }},
                    { Str.barDrawingTypes , new List<object>{ } }
                }, (a) =>
                {
                    a.DependentItem.Visible = isLineTypeVisible(a.RelationValuesByParentItem, RelationSettingLineType.BidAsk);
                    return true;
                });

                SettingItemRelation tickChartLineRelation = new SettingItemRelation(new Dictionary<string, IEnumerable<object>>()
                {
                    { Str.mainSettingItemsDataSource , new List<object>{ }},
                    { Str.barDrawingTypes , new List<object>{ } }
                }, (a) =>
                {
                    a.DependentItem.Visible = isLineTypeVisible(a.RelationValuesByParentItem, RelationSettingLineType.OneTickLast);
                    return true;
                });

                // The line-and-fill color shows only for the Area style.
                SettingItemRelationVisibility visibilityOfSlidPriceColor = new SettingItemRelationVisibility(Str.barDrawingTypes,
                    stylesItems.FirstOrDefault(a => (ChartDrawingType)a.Value == ChartDrawingType.Area));

                IList<SettingItem> result = base.Settings;

                SelectItem selectItem;
                // If the current style is not allowed, the selector starts on the first allowed
                // style, or null when none is allowed.
                if (stylesItems.Any(a => (int)a.Value == (int)ChartDrawingType))
                {
                    selectItem = stylesItems.GetItemByValue((int)ChartDrawingType);
                }
                else
                {
                    selectItem = stylesItems.FirstOrDefault();
                }
                result.Add(new SettingItemSelectorLocalized(Str.barDrawingTypes, selectItem, stylesItems, 0) { Text = loc._(Str.settingTab_Main, null, Localization.Style) });
                // Fill colors, shown for Candle and Mitano; the setter applies them through
                // BarsUpColorBrush and BarsDownColorBrush.
                result.Add(new SettingItemPairColor(Str.barsUpDownColor,
                    new PairColor(BarsUpColorBrush.Color, BarsDownColorBrush.Color, loc._(Str.settingTab_Fill_Buy_Strg, null, Localization.Style), loc._(Str.settingTab_Fill_Sell_Strg, null, Localization.Style)), 20)
                {
                    Text = loc._(UtilStr.cStr_FillColor, null, Localization.Style),
                    Relation = visibilityOfVisibilityRel
                });

                // Border colors edit barsUpBorderColorPen and barsDownBorderColorPen, which also
                // draw OHLC bars, dots, Kagi and point-and-figure marks, so the item shows for
                // those styles as well.
                SettingItemPairColor wickColorSettingsItem = new SettingItemPairColor(Str.wickColorSettingsItem, new PairColor(barsUpBorderColorPen.Color, barsDownBorderColorPen.Color, loc._(Str.settingTab_Fill_Buy_Strg, null, Localization.Style), loc._(Str.settingTab_Fill_Sell_Strg, null, Localization.Style)), 30)
                {
                    Text = loc._(Str.settingTab_Wick_Smpl, null, Localization.Style),
                    Relation = new SettingItemRelationVisibility(Str.barDrawingTypes, stylesItems.FirstOrDefault(a => (ChartDrawingType)a.Value == ChartDrawingType.Candle), stylesItems.FirstOrDefault(a => (ChartDrawingType)a.Value == ChartDrawingType.Mitano),
                                stylesItems.FirstOrDefault(a => (ChartDrawingType)a.Value == ChartDrawingType.Bar),
                                stylesItems.FirstOrDefault(a => (ChartDrawingType)a.Value == ChartDrawingType.DotLine),
                                stylesItems.FirstOrDefault(a => (ChartDrawingType)a.Value == ChartDrawingType.PointsAndFigures),
                                stylesItems.FirstOrDefault(a => (ChartDrawingType)a.Value == ChartDrawingType.Kagi))
                };
                result.Add(wickColorSettingsItem);
                result.Add(new SettingItemPairColor(Str.wick_High_LowColorSettingItem, new PairColor(wickUpBorderColorPen.Color, wickDownBorderColorPen.Color, loc._(Str.settingTab_Fill_Buy_Strg, null, Localization.Style), loc._(Str.settingTab_Fill_Sell_Strg, null, Localization.Style)), 40)
                {
                    Text = loc._(Str.settingTab_Wick_HL, null, Localization.Style),
                    Relation = visibilityOfVisibilityRel
                });

                SettingItemColor barColorSettingsItem = new SettingItemColor(Str.barColorSettingsItem, barsHiLowColorPen.Color, 40)
                {
                    Text = loc._(Str.settingTab_BarHL, null, Localization.Style),
                    Relation = new SettingItemRelationVisibility(Str.barDrawingTypes, stylesItems.FirstOrDefault(a => (ChartDrawingType)a.Value == ChartDrawingType.Candle), stylesItems.FirstOrDefault(a => (ChartDrawingType)a.Value == ChartDrawingType.Mitano),
                            stylesItems.FirstOrDefault(a => (ChartDrawingType)a.Value == ChartDrawingType.Bar))
                };
                result.Add(barColorSettingsItem);
                result.Add(new SettingItemColor(Str.oneTickLastLineOutlineColorSettingsItem, lineTickLastPen.Color, 40)
                {
                    Text = loc._(Str.settingColor_LineChart, null, Localization.Style),
                    Relation = tickChartLineRelation
                });
                // The bid/ask pair shows the same wick pens as the high-low wick item; the setter
                // applies it only when it differs from what the pens held.
                result.Add(new SettingItemPairColor(Str.tickBidAskPriceColorSettingsItem, new PairColor(wickUpBorderColorPen.Color, wickDownBorderColorPen.Color, loc._(Str.settingColor_Bid_Strg, null, Localization.Style), loc._(Str.settingColor_Ask_Strg, null, Localization.Style)), 40)
                {
                    Text = loc._(Str.settingColor_LineChart, null, Localization.Style),
                    Relation = tickChartBidAskColorOffRelation
                });
                result.Add(new SettingItemColor(Str.barLineColorSettingsItem, BarsLineColorPen.Color, 40)
                {
                    Text = loc._(Str.settingColor_LineChart, null, Localization.Style),
                    Relation = tickChartLineColorOffRelation
                });
                // The first gradient color is shown, including its alpha of 127.
                result.Add(new SettingItemColor(Str.solidPriceColorBrushColor, solidPriceColorBrush.LinearColors[0], 40) { Text = loc._(Str.lineAndFill_Strg, null, Localization.Style), Relation = visibilityOfSlidPriceColor });

                SettingItemInteger lineWidthSettingsItem = new SettingItemInteger(Str.lineWidthSettingsItem, LineWidth, 40)
                {
                    Text = loc._(Str.settingWithDot_Strg, null, Localization.Style),
                    Minimum = 1,
                    Maximum = 10,
                    Relation = new SettingItemRelationVisibility(Str.barDrawingTypes, stylesItems.FirstOrDefault(a => (ChartDrawingType)a.Value == ChartDrawingType.Line),
                        stylesItems.FirstOrDefault(a => (ChartDrawingType)a.Value == ChartDrawingType.Area))
                };
                result.Add(lineWidthSettingsItem);
                // All items are returned nested in one group; the setter looks for this group name
                // to read them back.
                return new List<SettingItem>() { new SettingItemGroup(Str.barDrawing, result, 100) { Text = loc._(Str.barDrawing, null, Localization.Style) } };
            }
            // Applies the items read back from the bar-drawing group. Missing items leave the
            // current values, and most items are applied only when they have the expected item
            // type.
            set
            {
                SettingsHolder settings = new SettingsHolder(value);

                if (settings.TryGetValue(Str.barDrawing, out SettingItem barDrawingItem))
                {
                    Dictionary<string, SettingItem> barDrawingSettings = new SettingsHolder((IList<SettingItem>)barDrawingItem.Value);

                    if (barDrawingSettings.TryGetValue(Str.barsUpDownColor, out SettingItem upDownColorSetting))
                    {
                        if (upDownColorSetting is SettingItemPairColor upDownColorPairedItem)
                        {
                            // Through the properties, so the hover brushes follow.
                            BarsUpColorBrush = new SolidBrush(((PairColor)upDownColorPairedItem.Value).Color1);
                            BarsDownColorBrush = new SolidBrush(((PairColor)upDownColorPairedItem.Value).Color2);
                        }
                    }

                    if (barDrawingSettings.TryGetValue(Str.barDrawingTypes, out SettingItem ChartDrawingTypeSetting))
                    {
                        if (ChartDrawingTypeSetting.Value is SelectItem chartDrawingMode)
                        {
                            // The style is not set here directly; a chart command changes it.
                            OnChartDrawingTypeChanged((ChartDrawingType)chartDrawingMode.Value);
                        }
                    }

                    if (barDrawingSettings.TryGetValue(Str.wickColorSettingsItem, out SettingItem wickColorSettingsItemSetting))
                    {
                        if (wickColorSettingsItemSetting is SettingItemPairColor wickColorSettingsItemPariedItem)
                        {
                            // The existing pens are recolored in place, so any pen variants made
                            // later by ProcessPen use the new colors.
                            barsUpBorderColorPen.Color = ((PairColor)wickColorSettingsItemPariedItem.Value).Color1;
                            barsDownBorderColorPen.Color = ((PairColor)wickColorSettingsItemPariedItem.Value).Color2;
                        }
                    }

                    // The bid/ask pair below shows the same pens; it is applied only where it differs from them as
                    // they were, so the old pair handed back beside an edited wick pair does not undo the edit.
                    int wickUpArgb = wickUpBorderColorPen.Color.ToArgb(), wickDownArgb = wickDownBorderColorPen.Color.ToArgb();
                    if (barDrawingSettings.TryGetValue(Str.wick_High_LowColorSettingItem, out SettingItem wickColorSettingsItem))
                    {
                        if (wickColorSettingsItem is SettingItemPairColor wickColorPairedItem)
                        {
                            wickUpBorderColorPen.Color = ((PairColor)wickColorPairedItem.Value).Color1;
                            wickDownBorderColorPen.Color = ((PairColor)wickColorPairedItem.Value).Color2;
                        }
                    }

                    if (barDrawingSettings.TryGetValue(Str.barColorSettingsItem, out SettingItem barColorSettingsItem))
                    {
                        if (barColorSettingsItem is SettingItemColor barColorItem)
                        {
                            // Recolors the high-low pen used for OHLC bars, dojis and the forest
                            // baseline.
                            barsHiLowColorPen.Color = (Color)barColorItem.Value;
                        }
                    }

                    if (barDrawingSettings.TryGetValue(Str.barLineColorSettingsItem, out SettingItem barLineColorSettingsItem))
                    {
                        if (barLineColorSettingsItem is SettingItemColor barLienColorItem)
                        {
                            // A new pen with the default width; ProcessPen sets the width again
                            // when lines are drawn.
                            BarsLineColorPen = new Pen((Color)barLienColorItem.Value);
                        }
                    }

                    if (barDrawingSettings.TryGetValue(Str.tickBidAskPriceColorSettingsItem, out SettingItem wickColorSettingsItemSetting2))
                    {
                        // Applied only if at least one color differs from the snapshot taken
                        // before the wick pair above was applied.
                        if (wickColorSettingsItemSetting2 is SettingItemPairColor wickColorSettingsItemPariedItem && (((PairColor)wickColorSettingsItemPariedItem.Value).Color1.ToArgb() != wickUpArgb || ((PairColor)wickColorSettingsItemPariedItem.Value).Color2.ToArgb() != wickDownArgb))
                        {
                            wickUpBorderColorPen.Color = ((PairColor)wickColorSettingsItemPariedItem.Value).Color1;
                            wickDownBorderColorPen.Color = ((PairColor)wickColorSettingsItemPariedItem.Value).Color2;
                        }
                    }

                    if (barDrawingSettings.TryGetValue(Str.oneTickLastLineOutlineColorSettingsItem, out SettingItem oneTickLastLineOutlineColorSettingsItem))
                    {
                        // The value is cast straight to Color, with no check of the item type.
                        lineTickLastPen.Color = (Color)oneTickLastLineOutlineColorSettingsItem.Value;
                    }

                    if (barDrawingSettings.TryGetValue(Str.solidPriceColorBrushColor, out SettingItem solidPriceBrushColor))
                    {
                        if (solidPriceBrushColor is SettingItemColor solidPriceBrushColorItem)
                        {
                            // Rebuilds the Area gradient from this color, at alpha 127 fading to
                            // 0.
                            SolidPriceBrushColor = (Color)solidPriceBrushColorItem.Value;
                        }
                    }

                    if (barDrawingSettings.TryGetValue(Str.lineWidthSettingsItem, out SettingItem lineWidthSettinsItem))
                    {
                        // The value is cast straight to int; the editor limits it to 1..10.
                        LineWidth = (int)lineWidthSettinsItem.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Routes style changes through the chart's command processor.
        /// </summary>
        protected virtual void OnChartDrawingTypeChanged(ChartDrawingType chartDrawingType)
        {
            evnorixChart.CommandProcessor.ExecuteCommand(new Commands.General.ChangeStyleChartCommand(evnorixChart, chartDrawingType));
        }

        /// <summary>
        /// Disposes the series and drops the chart reference; drawing after this would dereference
        /// a null chart.
        /// </summary>
        public override void Dispose()
        {
            evnorixChart = null;
            if (Series != null)
            {
                Series.Dispose();
                Series = null;
            }
            base.Dispose();
        }
    }
}
