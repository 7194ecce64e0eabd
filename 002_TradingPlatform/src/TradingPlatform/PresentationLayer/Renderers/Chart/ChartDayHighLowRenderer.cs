/*
 * Draws horizontal reference lines with text labels for the symbol's day high and low, previous
 * close, price limits and previous settlement, and reports the instrument's day range for
 * autoscaling. On each Draw call the renderer clears its item list. The per-type Draw overload
 * converts each price into the series' data type, draws its line at once and queues a
 * DayHighLowItem label. A second pass then shifts overlapping left-side labels and paints every
 * label over the lines with antialiasing. Colors come from the theme in ThemeChanged and can be
 * replaced through the Settings setter.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Linq;
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.BusinessLayer.Utils;
    using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General.View;

    public class ChartDayHighLowRenderer : ChartBaseRenderer
    {
        #region Fields
        private string prevCloseText;
        private string highText;
        private string lowText;
        private string settlementPriceText;
        private string prevSettlementPriceText;
        private string limitsText;

        private SolidBrush highBrush;
        private Pen highPen;
        private SolidBrush prevCloseBrush;
        private Pen prevClosePen;
        private SolidBrush settlementPriceBrush;
        private Pen settlementPricePen;
        private SolidBrush prevSettlementPriceBrush;
        private Pen prevSettlementPricePen;
        private SolidBrush limitsBrush;
        private Pen limitsPen;
        /// <summary>
        /// Set by Check when the point lies inside a High or Low label; Draw resets both to false
        /// at the start of every frame.
        /// </summary>
        private bool dayHighHover;
        private bool dayLowHover;
        /// <summary>
        /// Last pointer position, stored by ProcessMouseMove when any of the day high/low or
        /// previous-close layers is visible.
        /// </summary>
        private Point mouseLocation;
        private bool useInAutoScale;
        /// <summary>
        /// Source of the instrument, the series data-type settings, the main series and the overlay
        /// used for label placement; Dispose sets it to null.
        /// </summary>
        private Chart chart;
        #endregion

        #region Properties

        /// <summary>
        /// Backed by a plain field, so the renderer's autoscale participation is whatever the host
        /// last assigned.
        /// </summary>
        public override bool UseInAutoScale { get => useInAutoScale; set => useInAutoScale = value; }


        /// <summary>
        /// The getter also requires Enabled, so a hidden base renderer hides the day high/low lines
        /// even if the setter received true.
        /// </summary>
        public override bool Visible
        {
            get => base.Visible && Enabled;
            set => base.Visible = value;
        }
        public bool PrevCloseVisible { get => this.prevCloseVisible && Enabled; set => this.prevCloseVisible = value; }
        private LineStyle highLineStyle = LineStyle.Dash;
        private int highBorderWidth = 1;
        private LineStyle prevCloseLineStyle = LineStyle.Dash;
        private int prevCloseBorderWidth = 1;
        private LineStyle settlementPriceLineStyle = LineStyle.Dash;
        private int settlementPriceBorderWidth = 1;
        private LineStyle prevSettlementPriceLineStyle = LineStyle.Dash;
        private int prevSettlementPriceBorderWidth = 1;
        private LineStyle limitsLineStyle = LineStyle.Dash;
        private int limitsBorderWidth = 1;

        /// <summary>
        /// Constant true, so every visibility property that ANDs with it reduces to its own backing
        /// field.
        /// </summary>
        public bool Enabled => true;
        public bool SettlementPriceVisible { get => this.settlementPriceVisible && Enabled; set => this.settlementPriceVisible = value; }
        public bool PrevSettlementPriceVisible { get => prevSettlementPriceVisible && Enabled; set => prevSettlementPriceVisible = value; }
        public bool PriceLimitsVisible { get => pricelimitsVisible && Enabled; set => pricelimitsVisible = value; }
        #endregion

        /// <summary>
        /// Label queue rebuilt on each Draw. Items are appended in drawing order (Low, High,
        /// PrevClose, limits, PrevSettlement), so High and Low labels are always earlier in the
        /// list than the left-side labels checked against them.
        /// </summary>
        List<DayHighLowItem> items = new List<DayHighLowItem>();

        #region .ctor


        #endregion



        #region Constructors
        /// <summary>
        /// ThemeChanged runs before the chart is stored; this works because it reads only
        /// ThemeManager. Visible = false leaves the day high/low lines off until settings or a
        /// command enable them.
        /// </summary>
        public ChartDayHighLowRenderer(Chart chart)
        {
            this.ThemeChanged(true);
            this.Localize();
            this.chart = chart;
            Visible = false;
        }
        #endregion
        #region Other
        /// <summary>
        /// Each caption is passed through loc._ so that a language change only needs another call
        /// here. The high and low keys carry an extra suffix before lookup.
        /// </summary>
        public override void Localize()
        {

            this.highText = loc._(LangItem.DayHigh + "(&D)");
            this.lowText = loc._(LangItem.DayLow + "(&L)");
            this.prevCloseText = loc._(LangItem.PreviousClose);

            this.limitsText = loc._(LangItem.PriceLimit);
            this.settlementPriceText = loc._(LangItem.Settlement);
            this.prevSettlementPriceText = loc._(LangItem.PrevDaysSettlement);
        }
        /// <summary>
        /// Rebuilds all five brush/pen pairs in the theme accent color and reapplies each stored
        /// line style. Any colors chosen through the Settings setter are therefore overwritten on a
        /// theme change.
        /// </summary>
        public override void ThemeChanged(bool apply)
        {
            this.highBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.AccentColor);
            this.highPen = new Pen(ThemeManager.Instance.CurrentTheme.AccentColor);
            Utils.ProcessPen(this.highPen, this.highLineStyle);
            this.prevCloseBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.AccentColor);
            this.prevClosePen = new Pen(ThemeManager.Instance.CurrentTheme.AccentColor);
            Utils.ProcessPen(this.prevClosePen, this.prevCloseLineStyle);
            this.settlementPriceBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.AccentColor);
            this.settlementPricePen = new Pen(ThemeManager.Instance.CurrentTheme.AccentColor);
            Utils.ProcessPen(this.settlementPricePen, this.settlementPriceLineStyle);
            this.prevSettlementPriceBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.AccentColor);
            this.prevSettlementPricePen = new Pen(ThemeManager.Instance.CurrentTheme.AccentColor);
            Utils.ProcessPen(this.prevSettlementPricePen, this.prevSettlementPriceLineStyle);
            this.limitsBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.AccentColor);
            this.limitsPen = new Pen(ThemeManager.Instance.CurrentTheme.AccentColor);
            Utils.ProcessPen(this.limitsPen, this.limitsLineStyle);
        }
        /// <summary>
        /// Only records the pointer and requests a redraw; hover detection itself happens in Check.
        /// The base handler always runs, and its result is returned.
        /// </summary>
        public override bool ProcessMouseMove(TradingPlatform.BusinessLayer.Chart.ChartMouseNativeEventArgs e)
        {
            if(!Visible && !PrevCloseVisible)
                return base.ProcessMouseMove(e);

            this.mouseLocation = new Point(e.X, e.Y);
            e.NeedRedraw = true;
            return base.ProcessMouseMove(e);
        }

        /// <summary>
        /// Maps a raw price into the main series' display space and builds its label text. Absolute
        /// keeps the price and formats it. Relative replaces it with the converter's value, so a
        /// result of 1.234 yields "1.23%". Log replaces it with the log value for vertical
        /// placement, but the text shows the price reverted back to normal units. An unknown data
        /// type leaves the price as is and the text empty.
        /// </summary>
        private void TransformValue1(ChartCashItemSeries series, ref double lastPrice, out string toolTip)
        {
            toolTip = String.Empty;
            switch (this.chart.cashItemSeriesSettings.DataType)
            {
                case ChartCashItemSeriesDataType.Absolute:
                {
                    toolTip = this.chart.Instrument.FormatPrice(lastPrice);
                    return;
                }
                case ChartCashItemSeriesDataType.Relative:
                {
                    lastPrice = series.settings.relativeDataConverter.Calculate(lastPrice);
                    toolTip = lastPrice.ToString("F2") + "%";
                    return;
                }
                case ChartCashItemSeriesDataType.Log:
                {
                    lastPrice = series.settings.logDataConverter.Calculate(lastPrice);
                    toolTip = chart.Instrument.FormatPrice(series.settings.logDataConverter.Revert(lastPrice));
                    return;
                }
                default:
                    toolTip = string.Empty;
                    break;
            }   
        }

        /// <summary>
        /// Wrapper that keeps only the converted price and discards the label text.
        /// </summary>
        private void TransformValue(ChartCashItemSeries series, ref double lastPrice)
        {
            string toolTip;
            TransformValue1(series, ref lastPrice, out toolTip);
        }

        /// <summary>
        /// Two passes. First, each enabled, available price draws its line and queues a label in
        /// items. Second, the labels are filtered for overlap and painted, so they sit on top of
        /// every line.
        /// </summary>
        public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
            // Returns early only when every layer is off; each layer is tested again below.
            if(!Visible && !PrevCloseVisible && !SettlementPriceVisible && !PrevSettlementPriceVisible && !PriceLimitsVisible)
                return;

            // advParams must be a ChartRendererDrawingAdvancedParams. Without it there is no
            // symbol, font or price renderer, so nothing is drawn.
            var prms = (ChartRendererDrawingAdvancedParams)advParams;
            if(prms == null)
                return;
            // Hover flags are per frame and are cleared before anything can set them again.
            this.dayHighHover = false; this.dayLowHover = false;

            var priceRenderer = prms.MainPriceRenderer;
            var dataType = this.chart.cashItemSeriesSettings.DataType;
            var series = this.chart.MainCashItemSeries;

            if(priceRenderer != null && prms.Symbol != null && series != null)
            {
                var rect = window.ClientRectangle;
                // Labels from the previous frame are discarded here; the overlap checks below only
                // see labels from this frame.
                this.items.Clear();
                int distanceBar = (int)window.XScale;

                int rightPriceBorder = rect.Right;
                int barWidth = 1;
                double priceDH = prms.Symbol.High;
                double priceDL = prms.Symbol.Low;
                ChartMainPriceRenderer.ProcessBarWidth(window, out barWidth, out distanceBar);
                var rates = series.ChartScreenData;
               

                // Clips to the window's client area so lines and labels cannot spill into other
                // panes. ResetClip at the end undoes this.
                gr.SetClip(rect);

                // A NaN high or low means the symbol has no value yet, so that line is skipped.
                if (this.Visible)
                {
                    if (!double.IsNaN(priceDL))
                        Draw(HighLowType.Low, gr, window, prms, priceDL);

                    if (!double.IsNaN(priceDH))
                        Draw(HighLowType.High, gr, window, prms, priceDH);
                }

                // A previous close of exactly 0 is treated as absent. The other prices use NaN for
                // that.
                if (this.PrevCloseVisible)
                    if (prms.Symbol.PrevClose != 0)
                        Draw(HighLowType.PrevClose, gr, window, prms);

                if (this.PriceLimitsVisible)
                {
                    if (!double.IsNaN(prms.Symbol.TopPriceLimit))
                        Draw(HighLowType.TopPriceLimit, gr, window, prms);

                    if (!double.IsNaN(prms.Symbol.BottomPriceLimit))
                        Draw(HighLowType.BottomPriceLimit, gr, window, prms);
                }

                if (this.prevSettlementPriceVisible)
                    if (!double.IsNaN(prms.Symbol.PrevSettlement))
                        Draw(HighLowType.PrevSettlementPrice, gr, window, prms);
                // The old smoothing mode is saved and restored after the label loop. Lines drawn
                // above stay without antialiasing; only the labels are smoothed.
                var smt=gr.SmoothingMode;
                gr.SmoothingMode = SmoothingMode.AntiAlias;


                // Left edges of the drawn High and Low labels, or -1 when none has been drawn yet
                // in this loop.
                int highLeft = -1;
                int lowLeft = -1;
                // Walks the labels in insertion order. High, Low and limit labels always draw.
                // Left-side labels go through the overlap check first.
                for (int i = 0; i < this.items.Count; i++)
                {
                    bool draw = false;
                    switch (this.items[i].Type)
                    {



                        case HighLowType.High:
                            draw = true;
                            break;
                        case HighLowType.Low:
                            draw = true;
                            break;
                        case HighLowType.PrevClose:
                        case HighLowType.SettlementPrice:
                        case HighLowType.PrevSettlementPrice:
                            // The check runs twice. The first call may move the label vertically,
                            // and the second call tests the moved position against the list again.
                            var firstCheck = CheckDayDPrevAndDLprev(highLeft, this.items[i]);
                            var secondCheck = CheckDayDPrevAndDLprev(lowLeft, this.items[i]);
                       

                            draw = firstCheck && secondCheck;
                            break;
                        case HighLowType.TopPriceLimit:
                        case HighLowType.BottomPriceLimit:
                            draw = true;
                            break;
                    }

                    if (draw)
                    {

                        
                        Draw(gr, this.items[i], prms.Font);

                        // Records where the right-aligned High/Low labels begin, so later checks
                        // can compare against those left edges.
                        if (this.items[i].Type == HighLowType.High)
                            highLeft = this.items[i].LeftBorder;
                        else if (this.items[i].Type == HighLowType.Low)
                            lowLeft = this.items[i].LeftBorder;
                    }
                }

                gr.SmoothingMode = smt;


                

                gr.ResetClip();

            }
        }

        /// <summary>
        /// Resolves price, caption and pen for one layer, converts the price, draws the full-width
        /// line and queues the label. The price argument is read only for High and Low; the other
        /// types read their value from prms.Symbol.
        /// </summary>
        private void Draw(HighLowType type, Graphics gr, ChartWindow window, ChartRendererDrawingAdvancedParams prms, double? price = null)
        {
            var series = this.chart.MainCashItemSeries;
            var priceVal = double.NaN;
            var txt = string.Empty;
            var txt2 = string.Empty;
            var pen = Pens.Transparent;
            switch (type)
            {
                case HighLowType.PrevClose:
                    priceVal = prms.Symbol.PrevClose;
                    txt2 = prevCloseText;
                    pen = this.prevClosePen;
                    break;
                case HighLowType.PrevSettlementPrice:
                    priceVal = prms.Symbol.PrevSettlement; ;
                    txt2 = this.prevSettlementPriceText;
                    pen = this.prevSettlementPricePen;
                    break;
                case HighLowType.Low:
                    // For High and Low the nullable price is unwrapped with a cast, so callers
                    // must pass it for these two types.
                    priceVal = (double)price;
                    txt2 = this.lowText;
                    pen = this.highPen;
                    break;
                case HighLowType.High:
                    priceVal = (double)price;
                    txt2 = this.highText;
                    pen = this.highPen;
                    break;
                case HighLowType.TopPriceLimit:
                    priceVal = prms.Symbol.TopPriceLimit;
                    txt2 = this.limitsText;
                    pen = this.limitsPen;
                    break;
                case HighLowType.BottomPriceLimit:
                    priceVal = prms.Symbol.BottomPriceLimit;
                    txt2 = this.limitsText;
                    pen = this.limitsPen;
                    break;
            }

            // Conversion happens before the NaN test, so a value that converts to NaN, such as
            // from a log converter, is also dropped without a line or label.
            TransformValue1(series, ref priceVal, out txt);
            if(double.IsNaN(priceVal))
                return;
            // Label text is the caption, then Uid.符doubleDot, then the formatted price.
            txt = txt2 + Uid.符doubleDot + txt;
            // The vertical pixel comes from the converted price, so the line matches the series
            // scale in every data type.
            var y = window.PointsConverter.GetScreenY(priceVal);

            var width = (int)gr.MeasureString(txt, prms.Font).Width;

            // Horizontal offset for left-side labels. It starts at 1px, becomes the overlay's
            // price-scale width when the active overlay has its own scale, and grows by 30 when
            // the trading zone is visible. Example: an overlay scale 50px wide plus the trading
            // zone gives X + 80.
            var scale = 1;
            if (chart.ActiveOverlay != null && chart.ActiveOverlay.SeparateScale && chart.ActiveOverlay.PriceScaleRenderer != null)
                scale = chart.ActiveOverlay.PriceScaleRenderer.Rectangle.Width;

            if (chart.EvnorixChartTradingToolsRenderer != null && chart.EvnorixChartTradingToolsRenderer.TradingZoneVisible == true)
                scale += 30;

            // High, Low and limit labels are right-aligned against the price scale. Example: right
            // 800, scale width 60, text width 90 gives 800 − 60 − 90 − 3 = 647, so the label spans
            // 647 to 737. Other labels start at the left offset computed above.
            var rect = (type == HighLowType.Low || type == HighLowType.High || type == HighLowType.TopPriceLimit || type == HighLowType.BottomPriceLimit)
                ? (window.Rectangle.Right - window.PriceScaleRenderer.Rectangle.Width - width - 3) 
                : (window.Rectangle.X + scale);
                
           
            // Y is stored before rounding of the label box; the box is derived later from Y,
            // Height and deltaY.
            this.items.Add(new DayHighLowItem(type, rect , rect + width, txt, (int)y));
            // Height is the text height plus 3px of padding. It is set after construction because
            // the item constructor has no height parameter.
            int height = (int)gr.MeasureString(txt, prms.Font).Height + 3;
            this.items.Last().Height = height;
            // The line spans the window with 1px inset on each side. It is drawn now, so a label
            // moved later in the overlap check no longer sits exactly on its line.
            gr.DrawLine(pen, window.Rectangle.X + 1, (int)y, window.Rectangle.Right - 1, (int)y);

        }

        /// <summary>
        /// For left-side types, the label is shifted off the first label it overlaps, then reported
        /// as drawable. For any other type, it is drawable only when check is -1 or its right edge
        /// ends more than 5px left of check.
        /// </summary>
        private bool CheckDayDPrevAndDLprev(int check, DayHighLowItem item)
        {
            if (item.Type == HighLowType.PrevClose
                || item.Type == HighLowType.SettlementPrice
                || item.Type == HighLowType.PrevSettlementPrice)
            {
                // The list includes the item itself. Its own band never matches the strict
                // inequalities below, so it cannot move itself.
                foreach(var it in items)
                {
                    // GetYTop and GetYBottom compute bands only for High, PrevClose and Low; every
                    // other type yields 0 for both.
                    var itemYtop = item.GetYTop();
                    var itemYbottom = item.GetYBottom();
                    var itYbottom = it.GetYBottom();
                    var itYtop = it.GetYTop();

                    // Horizontal overlap test with a 5px margin: the label's right edge reaches to
                    // within 5px of the other label's left edge or beyond it.
                    if (item.RightBorder > it.LeftBorder - 5)
                    {
                        // If the label's top lies strictly inside the other band, Y moves down by
                        // the overlap, so its top lands on the other label's bottom. Example: top
                        // 190 inside 180..195 moves Y down by 5.
                        if (itemYtop > itYtop && itemYtop < itYbottom)
                        {
                            item.Y += itYbottom - itemYtop;
                            return true;
                        }
                        // If the label's bottom lies strictly inside the other band, Y moves up so
                        // its bottom meets the other label's top. Only the first conflict found is
                        // resolved.
                        if (itemYbottom > itYtop && itemYbottom < itYbottom)
                        {
                            item.Y -= itemYbottom - itYtop;
                            return true;
                        }
                    }
                }
                // No overlap was found, so the label stays where it is and is marked shown.
                item.isShown = true;
                return true;
            }
            
                

                if (check == -1 || item.RightBorder < check - 5)
                {
                  item.isShown = true;
                  return true;
                }

                item.isShown = false;
                return false;
            
            }

     

        /// <summary>
        /// Paints one queued label as a filled text block. Labels above their line (High,
        /// TopPriceLimit and the left-side types) start at Y − Height − deltaY; Low and
        /// BottomPriceLimit start deltaY below Y. The width adds 6px of padding to the measured
        /// text.
        /// </summary>
        private void Draw(Graphics gr, DayHighLowItem item, Font font)
        {
            int opacity = 0;
                // Alpha is forced to 179 on four of the brushes while their RGB is kept. The
                // limits brush is not modified, so it keeps the alpha it was created with.
                opacity = 179;

            var sf = new StringFormat();
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;

            this.highBrush.Color = Color.FromArgb(opacity, this.highBrush.Color.R, this.highBrush.Color.G, this.highBrush.Color.B);
            this.prevCloseBrush.Color = Color.FromArgb(opacity, this.prevCloseBrush.Color.R, this.prevCloseBrush.Color.G, this.prevCloseBrush.Color.B);
            this.settlementPriceBrush.Color = Color.FromArgb(opacity, this.settlementPriceBrush.Color.R, this.settlementPriceBrush.Color.G, this.settlementPriceBrush.Color.B);
            this.prevSettlementPriceBrush.Color = Color.FromArgb(opacity, this.prevSettlementPriceBrush.Color.R, this.prevSettlementPriceBrush.Color.G, this.prevSettlementPriceBrush.Color.B);

            switch (item.Type)
            {
                case HighLowType.High:
                    {
                        // Example: Y 200, Height 17, deltaY 5 gives a box from 178 to 195, which
                        // ends 5px above the line.
                        Rectangle rect = new Rectangle(item.LeftBorder, item.Y - item.Height - item.deltaY,
                            item.RightBorder - item.LeftBorder + 6, item.Height);


                        GraphicsHelper.DrawAndFillTextBlock(gr, rect, 5, item.Text, this.highBrush,
                                ThemeManager.Instance.CurrentTheme.PrimaryTextColor,
                                null, false, sf, font, RectangleEdgeFilter.TopLeft | RectangleEdgeFilter.TopRight | RectangleEdgeFilter.BottomRight);

                            break;
                        
                    }
                case HighLowType.TopPriceLimit:
                    {
                        Rectangle rect = new Rectangle(item.LeftBorder, item.Y - item.Height - item.deltaY,
                            item.RightBorder - item.LeftBorder + 6, item.Height);
                        GraphicsHelper.DrawAndFillTextBlock(gr, rect, 5, item.Text, this.limitsBrush,
                                ThemeManager.Instance.CurrentTheme.PrimaryTextColor,
                                null, false, sf, font, RectangleEdgeFilter.TopLeft | RectangleEdgeFilter.TopRight | RectangleEdgeFilter.BottomRight);
                        break;
                        
                    }
                case HighLowType.Low:
                    {
                        // Example: Y 200, deltaY 5, Height 17 gives a box from 205 to 222, 5px
                        // below the line.
                        Rectangle rect = new Rectangle(item.LeftBorder, item.Y + item.deltaY, item.RightBorder - item.LeftBorder + 6, item.Height);

                        GraphicsHelper.DrawAndFillTextBlock(gr, rect, 5, item.Text, this.highBrush,
                                ThemeManager.Instance.CurrentTheme.PrimaryTextColor,
                                null, false, sf, font, RectangleEdgeFilter.TopRight | RectangleEdgeFilter.BottomLeft | RectangleEdgeFilter.BottomRight);
                        break;
                        
               
                    }
                
                case HighLowType.BottomPriceLimit:
                    {
                        Rectangle rect = new Rectangle(item.LeftBorder, item.Y + item.deltaY, item.RightBorder - item.LeftBorder + 6, item.Height);

                        GraphicsHelper.DrawAndFillTextBlock(gr, rect, 5, item.Text, this.limitsBrush,
                                ThemeManager.Instance.CurrentTheme.PrimaryTextColor,
                                null, false, sf, font, RectangleEdgeFilter.TopRight | RectangleEdgeFilter.BottomLeft | RectangleEdgeFilter.BottomRight);
                        break;
                    }
                case HighLowType.PrevClose:
                    {
                        // The left-side labels pass RectangleEdgeFilter.All and extra point and
                        // number arguments. Right-side labels pass only three edge flags, which
                        // differ between boxes above and below the line.
                        Rectangle rect = new Rectangle(item.LeftBorder, item.Y - item.Height - item.deltaY, item.RightBorder - item.LeftBorder + 6, item.Height);
                        GraphicsHelper.DrawAndFillTextBlock(gr, rect, 5, item.Text, this.prevCloseBrush,
                                ThemeManager.Instance.CurrentTheme.PrimaryTextColor,
                                null, false, sf, font, RectangleEdgeFilter.All, Point.Empty, 0);
                        break;
                    }
                case HighLowType.SettlementPrice:
                    {
                        Rectangle rect = new Rectangle(item.LeftBorder, item.Y - item.Height - item.deltaY, item.RightBorder - item.LeftBorder + 6, item.Height);
                        GraphicsHelper.DrawAndFillTextBlock(gr, rect, 5, item.Text, this.settlementPriceBrush,
                                ThemeManager.Instance.CurrentTheme.PrimaryTextColor,
                                null, false, sf, font, RectangleEdgeFilter.All, Point.Empty, 0);
                        break;
                    }
                case HighLowType.PrevSettlementPrice:
                    {
                        Rectangle rect = new Rectangle(item.LeftBorder, item.Y - item.Height - item.deltaY, item.RightBorder - item.LeftBorder + 6, item.Height);
                        GraphicsHelper.DrawAndFillTextBlock(gr, rect, 5, item.Text, this.prevSettlementPriceBrush,
                                ThemeManager.Instance.CurrentTheme.PrimaryTextColor,
                                null, false, sf, font, RectangleEdgeFilter.All, Point.Empty, 0);
                        break;
                    }
            }
        }


        /// <summary>
        /// Hit test against a label's horizontal span and its GetYTop/GetYBottom band. A hit on
        /// High or Low sets the matching hover flag. A hit on a left-side label returns false.
        /// Other types, such as limits, return true without setting a flag.
        /// </summary>
        private bool Check(DayHighLowItem item, int x, int y)
        {
            if (x <= item.RightBorder && x >= item.LeftBorder && y >= item.GetYTop() && y <= item.GetYBottom())
            {
                switch (item.Type)
                {
                    case HighLowType.High:
                        this.dayHighHover = true;
                        break;
                    case HighLowType.Low:
                        this.dayLowHover = true;
                        break;
                    case HighLowType.PrevClose:
                    case HighLowType.SettlementPrice:
                    case HighLowType.PrevSettlementPrice:
                        return false;
                }
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Gives autoscale the instrument's day high and low, converted with the chart's series
        /// settings into the active data type, so the visible price range includes the day
        /// extremes. It always returns true.
        /// </summary>
        public override bool FindMinMax(out double min, out double max, ChartWindow window)
        {
            var maxbar = this.chart.Instrument.High;
            var minbar = this.chart.Instrument.Low;
            switch (this.chart.cashItemSeriesSettings.DataType)
            {
                case ChartCashItemSeriesDataType.Absolute:
                    min = minbar;
                    max = maxbar;
                    break;
                case ChartCashItemSeriesDataType.Relative:
                    min = this.chart.cashItemSeriesSettings.relativeDataConverter.Calculate(minbar);
                    max = this.chart.cashItemSeriesSettings.relativeDataConverter.Calculate(maxbar);
                    break;
                case ChartCashItemSeriesDataType.Log:
                    min = this.chart.cashItemSeriesSettings.logDataConverter.Calculate(minbar);
                    max = this.chart.cashItemSeriesSettings.logDataConverter.Calculate(maxbar);
                    break;
                default:
                    min = minbar;
                    max = maxbar;
                    break;
            }

            return true;
        }

        /// <summary>
        /// Drops the chart reference before the base cleanup; after this the renderer cannot draw
        /// or build settings.
        /// </summary>
        public override void Dispose()
        {
            this.chart = null;

            base.Dispose();
        }

        #region Settings
        /// <summary>
        /// Each get builds a fresh list. The base settings receive one line-options entry per
        /// command that reports Visible, and everything is wrapped in a single group keyed
        /// LangItem.DayStyle_Old, which the setter looks up.
        /// </summary>
        public override IList<SettingItem> Settings
        {
            get
            {
                IList<SettingItem> dayHighLowSettings = base.Settings;

                // The command's checked state becomes each entry's Enabled flag, and its Enabled
                // becomes whether the entry can be edited.
                IChartCommand command = new ShowDayHighLowChartCommand(this);
                var separator = new SettingItemSeparatorGroup(loc._("Day High/Low"), 50);
                if(command.Visible == true)
                {
                    LineOptions viewLineOptions = new LineOptions
                    {
                        Color = this.highPen.Color,
                        LineStyle = highLineStyle,
                        Width = this.highBorderWidth,
                        Enabled = (command as ICheckable)?.IsActive ?? false
                    };
                    dayHighLowSettings.Add(new SettingItemLineOptions(LangItem.Daily_High_Low, viewLineOptions, 60)
                    {
                        Enabled = command.Enabled,
                        SeparatorGroup = separator,
                        Text = loc._(command.VisualName)
                    });
                }
                // Built from the chart rather than from this renderer, unlike the day high/low
                // command above.
                command = new ShowPreviousCloseLineChartCommand(this.chart);
                if(command.Visible == true)
                {
                    LineOptions viewLineOptions = new LineOptions
                    {
                        Color = this.prevClosePen.Color,
                        LineStyle = prevCloseLineStyle,
                        Width = this.prevCloseBorderWidth,
                        Enabled = (command as ICheckable)?.IsActive ?? false,
                    };
                    dayHighLowSettings.Add(new SettingItemLineOptions(LangItem.Previous_Close, viewLineOptions, 50)
                    {
                        Enabled = command.Enabled,
                        SeparatorGroup = separator,
                        Text = loc._(command.VisualName)
                    });
                }
                command = new ShowPriceRangeChartCommand(this.chart);
                if(command.Visible == true)
                {
                    LineOptions viewLineOptions = new LineOptions
                    {
                        Color = this.limitsPen.Color,
                        LineStyle = limitsLineStyle,
                        Width = this.limitsBorderWidth,
                        Enabled = (command as ICheckable)?.IsActive ?? false,
                    };
                    // Keyed by the literal "Price Range" but shown with the localized PriceRange
                    // text; the setter looks the entry up by the same literal.
                    dayHighLowSettings.Add(new SettingItemLineOptions("Price Range", viewLineOptions, 50)
                    {
                        Enabled = command.Enabled,
                        SeparatorGroup = separator,
                        Text = loc._(LangItem.PriceRange)
                    });
                }

                SettingItemGroup signalStarSettings = new SettingItemGroup(LangItem.DayStyle_Old, dayHighLowSettings);

                return new System.Collections.Generic.List<SettingItem>() { signalStarSettings };
            }

            // Reads back the group written by the getter. Keys that are missing leave the current
            // style unchanged, so a partial settings list updates only the layers it contains.
            set
            {
                SettingsHolder holder = new SettingsHolder(value);
                if(holder.TryGetValue(LangItem.DayStyle_Old, out SettingItem item))
                {
                    SettingsHolder viewSend = new SettingsHolder((IList<SettingItem>)item.Value);
                    if(viewSend.TryGetValue(LangItem.Daily_High_Low, out SettingItem item2))
                    {
                        LineOptions options = (LineOptions)item2.Value;
                        // The brush and pen are replaced from the stored options; the pen is
                        // rebuilt through Utils.ProcessPen with color, width and style.
                        this.highBrush = new SolidBrush(options.Color);
                        this.highLineStyle = options.LineStyle;
                        this.highBorderWidth = options.Width;
                        this.highPen = Utils.ProcessPen(options.Color, options.Width, options.LineStyle);
                        // The option's Enabled flag toggles the day high/low layer through the
                        // Visible setter.
                        this.Visible = options.Enabled;
                    }
                    if(viewSend.TryGetValue(LangItem.Previous_Close, out item2))
                    {
                        LineOptions options = (LineOptions)item2.Value;
                        this.prevCloseBrush = new SolidBrush(options.Color);
                        this.prevCloseLineStyle = options.LineStyle;
                        this.prevCloseBorderWidth = options.Width;
                        this.prevClosePen = Utils.ProcessPen(options.Color, options.Width, options.LineStyle);
                        this.PrevCloseVisible = options.Enabled;
                    }
                    if(viewSend.TryGetValue("Price Range", out item2))
                    {
                        LineOptions options = (LineOptions)item2.Value;
                        this.limitsBrush = new SolidBrush(options.Color);
                        this.limitsLineStyle = options.LineStyle;
                        this.limitsBorderWidth = options.Width;
                        this.limitsPen = Utils.ProcessPen(options.Color, options.Width, options.LineStyle);
                        // Writes the backing field directly; PriceLimitsVisible reads the same
                        // field.
                        this.pricelimitsVisible = options.Enabled;
                    }
                }
            }
        }
        #endregion

        private bool prevCloseVisible;
        private bool settlementPriceVisible;
        private bool prevSettlementPriceVisible;
        private bool pricelimitsVisible;
    }

    /// <summary>
    /// One queued label: its type, horizontal span, text, anchor line Y and measured Height. Y may
    /// be moved by the overlap check before painting.
    /// </summary>
    public class DayHighLowItem
    {
        public HighLowType Type;
        public int LeftBorder;
        public int RightBorder;
        public string Text;
        public int Y;
        public bool IsHover;
        public int Height;
        public bool isShown;
        /// <summary>
        /// Gap in pixels between the line and the label box; used both by painting and by the band
        /// methods.
        /// </summary>
        public int deltaY = 5;
        public DayHighLowItem(HighLowType type, int LeftBorder, int RightBorder, string Text, int y)
        {
            this.Type = type;
            this.LeftBorder = LeftBorder;
            this.RightBorder = RightBorder;
            this.Text = Text;
            this.Y = y;
        }

        /// <summary>
        /// Top of the label's vertical band. High and PrevClose sit above Y, Low sits below, and
        /// other types return 0.
        /// </summary>
        public int GetYTop()
        {
            int value = 0;
            switch (this.Type)
            {
                case HighLowType.High:
                case HighLowType.PrevClose:
                    value = Y - deltaY - Height;
                    break;
                case HighLowType.Low:
                    value = Y + deltaY;
                    break;
            }
            return value;
        }

        /// <summary>
        /// Bottom of the same band. With Y 200, deltaY 5 and Height 17, High gives 195 and Low
        /// gives 222.
        /// </summary>
        public int GetYBottom()
        {
            int value = 0;
            switch (this.Type)
            {
                case HighLowType.High:
                case HighLowType.PrevClose:
                    value = Y - deltaY;
                    break;
                case HighLowType.Low:
                    value = Y + deltaY + Height;
                    break;
            }
            return value;
        }

    }

}
