/*
 * Draws the bid, ask and last or mark price indicators for a chart window's main cash-item series,
 * and exposes their settings. Draw reads the symbol's current bid, ask and last or mark price and
 * converts them through the series' absolute, relative or log scale. It then queues scale markers
 * on the caller's DrawPointers list and draws horizontal lines, a filled spread band or price
 * labels. Which of these appear depends on the history type, the indicator drawing type and the
 * spread type. Colors live in paired brush and pen fields that property setters rebuild, and both
 * ThemeChanged and the Settings setter go through those setters. The Settings getter builds a
 * grouped list whose relation callbacks show or hide items as the drawing type changes, and the
 * Settings setter reads the same keys back.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Drawing;
    using static TradingPlatform.PresentationLayer.Plugins.Resources;
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.BusinessLayer.Utils;

    /// <summary>
    /// Class contained renderer methods for spread visual layer.
    /// </summary>
    public class ChartSpreadRenderer : ChartBaseRenderer
    {
        #region Internal Types

        /// <summary>
        /// Bundles the symbol and its cash-item series for the helpers. Draw assigns both fields
        /// before passing it by ref to GetLastOrMarkValue.
        /// </summary>
        private struct SpreadParams
        {
            public ChartCashItemSeries CashItemSeries;
            public Symbol Symbol;
        }

        #endregion Internal Types

        #region Constants

        /// <summary>
        /// Smallest screen Y a bid/ask marker is given. CorrectIndicatorHight raises any positive Y
        /// below 27 to 27, so no marker sits in the top 27 pixels.
        /// </summary>
        private const int minSpreadHeight = 27;

        #endregion Constants

        #region Parameters

        /// <summary>
        /// Supplies the cash-item data type and the Model passed to FormatPrice. Dispose sets it to
        /// null, and Draw dereferences it, so Draw expects not to be called after Dispose.
        /// </summary>
        protected Chart chart;

        /// <summary>
        /// Fills the spread band in Area mode. The SpreadIndicatorColor setter replaces it with a
        /// new brush each time the color is set.
        /// </summary>
        private SolidBrush spreadAreaLinesBrush;

        /// <summary>
        /// Ask brush and pen: the brush fills ask markers and labels, and the pen draws the ask
        /// line. AskLineOptions replaces both, and AskIndicatorColor recolors them in place.
        /// </summary>
        private SolidBrush askBrush;

        private Pen askPen;

        /// <summary>
        /// Bid counterparts of the ask brush and pen, replaced by BidLineOptions and recolored by
        /// BidIndicatorColor.
        /// </summary>
        private SolidBrush bidBrush;

        private Pen bidPen;

        /// <summary>
        /// Fills the last or mark marker, while the pen draws the last/mark line in mark mode.
        /// LastLineOptions replaces both.
        /// </summary>
        private SolidBrush lastBrush;

        private Pen lastPen;

        /// <summary>
        /// Caption brushes for the markers. Each matching text-color setter rebuilds its brush
        /// rather than recoloring it.
        /// </summary>
        private SolidBrush lastTextBrush;
        private SolidBrush bidTextBrush;
        private SolidBrush askTextBrush;
        private SolidBrush spreadAreaBrush;

        /// <summary>
        /// Settings key shared by the drawing-type selector, every relation keyed on it, and the
        /// Settings setter. Stored settings are matched against this exact text.
        /// </summary>
        private const string keyPriceIndicatorDrawingType = "PriceIndicatorDrawingType";

        /// <summary>
        /// Starts as None, which draws no extra spread lines, no band and no price labels.
        /// </summary>
        private ChartSpreadType spreadType;
        /// <summary>
        /// With None, Draw skips every marker, line, band and label and only sets and resets the
        /// clip.
        /// </summary>
        private ChartPriceIndicatorType priceIndicatorDrawingType;

        /// <summary>
        /// These same LineOptions objects are handed to the SettingItemLineOptions items, and the
        /// indicator color setters write into them.
        /// </summary>
        private LineOptions bidLineOptions;

        private LineOptions askLineOptions;

        private LineOptions lastLineOptions;
        /// <summary>
        /// Created once in the constructor and used both to measure and to draw the price labels.
        /// </summary>
        private readonly Font font;
        private Color spreadIndicatorColor;
        private Color lastTextIndicatorColor;

        #endregion Parameters

        #region Properties

        /// <summary>
        /// Read by Draw and by both relation callbacks. The setter only stores the value; it
        /// neither redraws nor updates settings items.
        /// </summary>
        public ChartPriceIndicatorType PriceIndicatorDrawingType
        {
            get { return this.priceIndicatorDrawingType; }
            set { priceIndicatorDrawingType = value; }
        }

        /// <summary>
        /// Keeps three copies of the bid color in step: the LineOptions, the brush and the pen. It
        /// needs all three to exist, so BidLineOptions must be assigned first, and the constructor
        /// does this before calling ThemeChanged.
        /// </summary>
        private Color BidIndicatorColor
        {
            get { return BidLineOptions.Color; }
            set
            {
                BidLineOptions.Color = value;
                bidBrush.Color = value;
                bidPen.Color = value;
            }
        }
        /// <summary>
        /// Replaces the bid brush and pen with new ones built from the options' width and line
        /// style. It then pushes the options' own color through BidIndicatorColor, so assigning new
        /// options overrides any bid color set earlier.
        /// </summary>
        private LineOptions BidLineOptions
        {
            get { return this.bidLineOptions; }
            set
            {
                this.bidLineOptions = value;
                this.bidBrush = new SolidBrush(Color.Empty);
                this.bidPen = new Pen(Color.Empty, value.Width);
                Utils.ProcessPen(this.bidPen, value.LineStyle);
                BidIndicatorColor = value.Color;
            }
        }

        /// <summary>
        /// Ask version of BidIndicatorColor. It fails if AskLineOptions has not yet created
        /// askBrush and askPen.
        /// </summary>
        private Color AskIndicatorColor
        {
            get { return AskLineOptions.Color; }
            set
            {
                AskLineOptions.Color = value;
                askBrush.Color = value;
                askPen.Color = value;
            }
        }
        /// <summary>
        /// Builds a fresh ask brush and pen from width and style, then takes the color held in the
        /// new options.
        /// </summary>
        private LineOptions AskLineOptions
        {
            get { return this.askLineOptions; }
            set
            {
                this.askLineOptions = value;
                this.askBrush = new SolidBrush(Color.Empty);
                this.askPen = new Pen(Color.Empty, value.Width);
                Utils.ProcessPen(this.askPen, value.LineStyle);
                AskIndicatorColor = value.Color;
            }
        }

        /// <summary>
        /// Writes the last/mark color into LastLineOptions, lastBrush and lastPen. All three must
        /// already exist.
        /// </summary>
        private Color LastIndicatorColor
        {
            get { return LastLineOptions.Color; }
            set
            {
                LastLineOptions.Color = value;
                lastBrush.Color = value;
                lastPen.Color = value;
            }
        }

        /// <summary>
        /// Builds a fresh last/mark brush and pen, then applies the color held in the new options.
        /// </summary>
        private LineOptions LastLineOptions
        {
            get { return this.lastLineOptions; }
            set
            {
                this.lastLineOptions = value;
                this.lastBrush = new SolidBrush(Color.Empty);
                this.lastPen = new Pen(Color.Empty, value.Width);
                Utils.ProcessPen(this.lastPen, value.LineStyle);
                LastIndicatorColor = value.Color;
            }
        }

        private Color bidTextIndicatorColor;
        /// <summary>
        /// Text color for bid marker captions. Each assignment allocates a new bidTextBrush.
        /// </summary>
        private Color BidTextIndicatorColor
        {
            get { return bidTextIndicatorColor; }
            set
            {
                bidTextIndicatorColor = value;
                this.bidTextBrush = new SolidBrush(bidTextIndicatorColor);

            }
        }

        private Color askTextIndicatorColor;
        private Color AskTextIndicatorColor
        {
            get { return askTextIndicatorColor; }
            set
            {
                askTextIndicatorColor = value;
                this.askTextBrush = new SolidBrush(askTextIndicatorColor);

            }
        }

        /// <summary>
        /// Color of the translucent spread band. ThemeChanged sets it to the accent color with
        /// alpha 40.
        /// </summary>
        private Color SpreadIndicatorColor
        {
            get { return this.spreadIndicatorColor; }
            set
            {
                this.spreadIndicatorColor = value;
                this.spreadAreaLinesBrush = new SolidBrush(spreadIndicatorColor);
            }
        }

        /// <summary>
        /// Caption color for the last/mark marker. Each assignment allocates a new lastTextBrush.
        /// </summary>
        internal Color LastTextIndicatorColor
        {
            get { return lastTextIndicatorColor; }
            set
            {
                this.lastTextIndicatorColor = value;
                this.lastTextBrush = new SolidBrush(lastTextIndicatorColor);
            }
        }

        #endregion Properties

        /// <summary>
        /// The three LineOptions must be assigned before ThemeChanged(true), because the indicator
        /// color setters write into those options and into the brushes and pens the options setters
        /// create. If ThemeChanged returns early, each color stays whatever a new LineOptions
        /// holds.
        /// </summary>
        public ChartSpreadRenderer(Chart chart)
        {
            this.chart = chart;

            this.spreadType = ChartSpreadType.None;
            PriceIndicatorDrawingType = ChartPriceIndicatorType.ScaleMarkerWithLine;
            this.AskLineOptions = new LineOptions
            {
                WithCheckBox = false,
                Enabled = true
            };
            this.BidLineOptions = new LineOptions
            {
                WithCheckBox = false,
                Enabled = true
            };
            this.LastLineOptions = new LineOptions
            {
                WithCheckBox = false,
                Enabled = true
            };

            font = new(Fonts.Regular9F, FontStyle.Regular);
            this.ThemeChanged(true);
            Localize();
        }

        /// <summary>
        /// Runs on each paint of a chart window. It returns without drawing when the renderer is
        /// hidden, when advParams is not ChartRendererDrawingAdvancedParams, when the symbol is
        /// null, or when the main price series is not a ChartCashItemSeries or has no screen data.
        /// Scale markers are not painted here; they are appended to param.DrawPointers.
        /// </summary>
        public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
            if (!Visible)
                return;

            ChartRendererDrawingAdvancedParams param = advParams as ChartRendererDrawingAdvancedParams;
            if (param == null)
                return;

            SpreadParams spreadParams;
            spreadParams.Symbol = param.Symbol;

            if ((spreadParams.Symbol == null) || !(param.MainPriceRenderer.Series is ChartCashItemSeries))
                return;

            // Absolute, Relative and Log each pick a converter in the switch below. Any other
            // value leaves every number at 0 and every text empty.
            ChartCashItemSeriesDataType cashDataType = chart.cashItemSeriesSettings.DataType;

            // The clip set below runs from the window's top-left corner to the main price scale's
            // right and bottom edges, so drawing can extend into the scale area beside the plot.
            Rectangle scaleRect = windowsContainer.mainWindow.PriceScaleRenderer.Rectangle;
            Rectangle rect = window.ClientRectangle;
            // left is where the bid/ask lines start in tick history. The loop below moves it to
            // the last bar that is not a hole.
            int left = rect.Left + 2;
            int right = rect.Right;

            spreadParams.CashItemSeries = (ChartCashItemSeries)param.MainPriceRenderer.Series;

            if (spreadParams.CashItemSeries.ChartScreenData == null)
                return;

            gr.SetClip(new Rectangle(rect.Left, rect.Top, scaleRect.Right - rect.Left, scaleRect.Bottom - rect.Top));

            // Walks back from the newest screen bar, moving right one bar width (XScale) to the
            // left for each trailing hole. It stops at the first real bar, whose position becomes
            // left. With rect.Right = 500, XScale = 8 and three trailing holes, right goes 492,
            // 484, 476 and left becomes 476. If every bar is a hole, left keeps rect.Left + 2.
            for (int i = spreadParams.CashItemSeries.ChartScreenData.Count - 1; i >= 0; i--)
            {
                if (spreadParams.CashItemSeries.ChartScreenData[i].Hole)
                    right -= (int)window.XScale;
                else
                {
                    left = right;
                    break;
                }
            }
            // tickHistory is true only for tick aggregation with exactly one tick per bar. A null
            // or non-tick aggregation fails the property pattern and gives false.
            var aggregation = spreadParams.CashItemSeries.CashItem.historicalData.Aggregation as HistoryAggregationTick;
            bool tickHistory = aggregation is { TicksCount: 1 };
            // Every history type except Ask counts as allDataIsDown. In that case bid is the top
            // value and ask the bottom one; for Ask history the two swap.
            bool allDataIsDown = spreadParams.CashItemSeries.CashItem.historicalData.HistoryType != HistoryType.Ask;
            // Mark and MarkMinusBid history send Draw down the single last/mark marker path
            // instead of the bid/ask markers.
            bool markDataIsFill = spreadParams.CashItemSeries.CashItem.historicalData.HistoryType == HistoryType.Mark
                                  || spreadParams.CashItemSeries.CashItem.historicalData.HistoryType == HistoryType.MarkMinusBid;
            // The Abs values hold bid (yTopAbs) and ask (yBottomAbs) in series units, and the yp
            // variables hold their screen Y. topData, bottomData, ypTop and ypBottom are the same
            // pair reordered by allDataIsDown.
            double topData = 0;
            double ypTop = 0;
            double bottomData = 0;
            double ypBottom = 0;
            double yBottomAbs = 0;
            double ypBottomAbs = 0;
            double yTopAbs = 0;
            double ypTopAbs = 0;
            double yLast = 0;
            double ypLast = 0;

            string textTop = string.Empty,
                   textLast = string.Empty,
                   textBottom = string.Empty;

            double bid;
            double ask;
            // Quotes come through the virtual GetBidAsk, which a derived renderer can override to
            // return other values.
            GetBidAsk(spreadParams.Symbol, out bid, out ask);
            switch (cashDataType)
            {
                // Absolute: prices are plotted as they are and formatted by the symbol with the
                // chart model.
                case ChartCashItemSeriesDataType.Absolute:
                    yTopAbs = bid;
                    yBottomAbs = ask;
                    ypTopAbs = window.PointsConverter.GetScreenY(yTopAbs);
                    ypBottomAbs = window.PointsConverter.GetScreenY(yBottomAbs);
                    yLast = GetLastOrMarkValue(ref spreadParams);
                    ypLast = window.PointsConverter.GetScreenY(yLast);

                    textLast = spreadParams.Symbol.FormatPrice(yLast, this.chart.Model);

                    // When allDataIsDown is true, the top is bid and the bottom is ask; otherwise
                    // the top is ask and the bottom is bid.
                    topData = allDataIsDown ? yTopAbs : yBottomAbs;
                    ypTop = allDataIsDown ? ypTopAbs : ypBottomAbs;

                    bottomData = allDataIsDown ? yBottomAbs : yTopAbs;
                    ypBottom = allDataIsDown ? ypBottomAbs : ypTopAbs;
                    textTop = spreadParams.Symbol.FormatPrice(topData, this.chart.Model);
                    textBottom = spreadParams.Symbol.FormatPrice(bottomData, this.chart.Model);
                    break;
                // Relative: each price goes through the series' relative converter. Labels use the
                // f8F4 format followed by the percent symbol instead of FormatPrice.
                case ChartCashItemSeriesDataType.Relative:
                    yTopAbs = spreadParams.CashItemSeries.settings.relativeDataConverter.Calculate(bid);
                    yBottomAbs = spreadParams.CashItemSeries.settings.relativeDataConverter.Calculate(ask);
                    ypTopAbs = window.PointsConverter.GetScreenY(yTopAbs);
                    ypBottomAbs = window.PointsConverter.GetScreenY(yBottomAbs);
                    yLast = spreadParams.CashItemSeries.settings.relativeDataConverter.Calculate(GetLastOrMarkValue(ref spreadParams));
                    ypLast = window.PointsConverter.GetScreenY(yLast);
                    textLast = string.Format("{0}{1}", yLast.ToString(Messages.f8F4), Messages.MessageSymbolPercent);
                    topData = allDataIsDown ? yTopAbs : yBottomAbs;
                    bottomData = allDataIsDown ? yBottomAbs : yTopAbs;
                    textTop = string.Format("{0}{1}", topData.ToString(Messages.f8F4), Messages.MessageSymbolPercent);
                    textBottom = string.Format("{0}{1}", bottomData.ToString(Messages.f8F4), Messages.MessageSymbolPercent);
                    ypTop = allDataIsDown ? ypTopAbs : ypBottomAbs;
                    ypBottom = allDataIsDown ? ypBottomAbs : ypTopAbs;
                    break;
                // Log: prices are mapped through the log converter to get screen Y, and Revert
                // turns them back into prices for the labels.
                case ChartCashItemSeriesDataType.Log:
                    yTopAbs = spreadParams.CashItemSeries.settings.logDataConverter.Calculate(bid);
                    yBottomAbs = spreadParams.CashItemSeries.settings.logDataConverter.Calculate(ask);
                    ypTopAbs = window.PointsConverter.GetScreenY(yTopAbs);
                    ypBottomAbs = window.PointsConverter.GetScreenY(yBottomAbs);
                    yLast = spreadParams.CashItemSeries.settings.logDataConverter.Calculate(GetLastOrMarkValue(ref spreadParams));
                    ypLast = window.PointsConverter.GetScreenY(yLast);
                    textLast = spreadParams.Symbol.FormatPrice(spreadParams.CashItemSeries.settings.logDataConverter.Revert(yLast), this.chart.Model);
                    topData = allDataIsDown ? yTopAbs : yBottomAbs;
                    bottomData = allDataIsDown ? yBottomAbs : yTopAbs;

                    textTop = spreadParams.Symbol.FormatPrice(spreadParams.CashItemSeries.settings.logDataConverter.Revert(topData), this.chart.Model);
                    textBottom = spreadParams.Symbol.FormatPrice(spreadParams.CashItemSeries.settings.logDataConverter.Revert(bottomData), this.chart.Model);
                    ypTop = allDataIsDown ? ypTopAbs : ypBottomAbs;
                    ypBottom = allDataIsDown ? ypBottomAbs : ypTopAbs;
                    break;
            }

            // In mark mode, a NaN last/mark value stops drawing. In bid/ask mode, a NaN top value
            // always stops it, and in tick history a NaN bottom value stops it too.
            if (markDataIsFill && double.IsNaN(yLast))
                return;

            if (!markDataIsFill)
            {
                if ((tickHistory && (double.IsNaN(topData) || double.IsNaN(bottomData))) || (double.IsNaN(topData)))
                    return;
            }

            // None skips all markers, lines, the band and labels.
            if (this.PriceIndicatorDrawingType != ChartPriceIndicatorType.None)
            {
                if (!markDataIsFill)
                {
                    // Tick history queues two markers, top then bottom, each with its Y raised by
                    // CorrectIndicatorHight. Other bid/ask history queues only the top value,
                    // colored bid when allDataIsDown and ask otherwise.
                    if (tickHistory)
                    {
                        param.DrawPointers.Add(new DrawPointer(DrawPointerTypeEnum.BidAsk, topData, this.bidBrush, this.bidTextBrush, textTop, null, null, null, (int)CorrectIndicatorHight(ypTop), -1));
                        param.DrawPointers.Add(new DrawPointer(DrawPointerTypeEnum.BidAsk, bottomData, this.askBrush, this.askTextBrush, textBottom, null, null, null, (int)CorrectIndicatorHight(ypBottom), -1));
                    }
                    else
                    {
                        var bg = allDataIsDown ? this.bidBrush : this.askBrush;
                        var fg = allDataIsDown ? this.bidTextBrush : this.askTextBrush;
                        param.DrawPointers.Add(new DrawPointer(DrawPointerTypeEnum.BidAsk, topData, bg, fg, textTop, null, null, null, (int)CorrectIndicatorHight(ypTop), -1));
                    }
                }
                else
                {
                    if (this.PriceIndicatorDrawingType == ChartPriceIndicatorType.ScaleMarkerWithLine)
                    {
                        // The line is drawn only when both ends lie inside the window rectangle,
                        // so a last/mark value outside the visible range draws no line.
                        Point leftCoord = new Point(rect.Left + 2, (int)ypLast);
                        Point rightCoord = new Point(rect.Right - 1, (int)ypLast);
                        if (rect.Contains(leftCoord) && rect.Contains(rightCoord))
                            gr.DrawLine(this.lastPen, leftCoord, rightCoord);
                    }

                    // Where the bid/ask markers pass the corrected screen Y, this marker passes
                    // -1, so CorrectIndicatorHight is not applied to it.
                    param.DrawPointers.Add(new DrawPointer(DrawPointerTypeEnum.BidAsk, yLast, this.lastBrush, this.lastTextBrush, textLast, null, null, null, -1, -1));
                }

                // Line selection depends on history type. Tick history draws bid and ask lines
                // from left only for ScaleMarkerWithLine. Mark history draws them only for the
                // Lines spread types. Other history draws the line of the top value for
                // ScaleMarkerWithLine and the opposite line for the Lines spread types. Outside
                // tick history, lines start at rect.Left + 2.
                if (tickHistory && !markDataIsFill)
                {
                    if (this.PriceIndicatorDrawingType == ChartPriceIndicatorType.ScaleMarkerWithLine && !double.IsNaN(ypTopAbs))
                    {
                        gr.DrawLine(this.bidPen, left, (int)ypTopAbs, rect.Right - 1, (int)ypTopAbs);
                    }

                    if (this.PriceIndicatorDrawingType == ChartPriceIndicatorType.ScaleMarkerWithLine && !double.IsNaN(ypBottomAbs))
                    {
                        gr.DrawLine(this.askPen, left, (int)ypBottomAbs, rect.Right - 1, (int)ypBottomAbs);
                    }
                }
                else if (markDataIsFill)
                {
                    if ((this.spreadType == ChartSpreadType.Lines || this.spreadType == ChartSpreadType.LinesWithPrices) && !double.IsNaN(ypTopAbs))
                        gr.DrawLine(this.bidPen, rect.Left + 2, (int)ypTopAbs, rect.Right - 1, (int)ypTopAbs);
                    if ((this.spreadType == ChartSpreadType.Lines || this.spreadType == ChartSpreadType.LinesWithPrices) && !double.IsNaN(ypBottomAbs))
                        gr.DrawLine(this.askPen, rect.Left + 2, (int)ypBottomAbs, rect.Right - 1, (int)ypBottomAbs);
                }
                else if (allDataIsDown)
                {
                    if (this.PriceIndicatorDrawingType == ChartPriceIndicatorType.ScaleMarkerWithLine && !double.IsNaN(ypTopAbs))
                    {
                        gr.DrawLine(this.bidPen, rect.Left + 2, (int)ypTopAbs, rect.Right - 1, (int)ypTopAbs);
                    }

                    if ((this.spreadType == ChartSpreadType.Lines || this.spreadType == ChartSpreadType.LinesWithPrices) && !double.IsNaN(ypBottomAbs))
                    {
                        gr.DrawLine(this.askPen, rect.Left + 2, (int)ypBottomAbs, rect.Right - 1, (int)ypBottomAbs);
                    }
                }
                else
                {
                    if (this.PriceIndicatorDrawingType == ChartPriceIndicatorType.ScaleMarkerWithLine && !double.IsNaN(ypBottomAbs))
                    {
                        gr.DrawLine(this.askPen, rect.Left + 2, (int)ypBottomAbs, rect.Right - 1, (int)ypBottomAbs);
                    }

                    if (this.spreadType == ChartSpreadType.Lines || this.spreadType == ChartSpreadType.LinesWithPrices)
                    {
                        if (!double.IsNaN(ypTopAbs))
                        {
                            gr.DrawLine(this.bidPen, rect.Left + 2, (int)ypTopAbs, rect.Right - 1, (int)ypTopAbs);
                        }
                    }
                }

                // The band and price labels apply only outside tick history.
                if (!tickHistory)
                {
                    if (this.spreadType == ChartSpreadType.Area)
                    {
                        // Screen Y grows downward, so the rectangle starts at the smaller Y. For
                        // example, bid at y = 100 and ask at y = 130 fill 30 pixels from y = 100.
                        // Both sides use the same see-through spread brush.
                        if (ypBottomAbs > ypTopAbs)
                            gr.FillRectangle(this.spreadAreaLinesBrush, rect.Left + 1, (int)ypTopAbs, rect.Width - 1, (int)(ypBottomAbs - ypTopAbs));
                        else
                            gr.FillRectangle(this.spreadAreaLinesBrush, rect.Left + 1, (int)ypBottomAbs, rect.Width - 1, (int)(ypTopAbs - ypBottomAbs));
                    }

                    // Price and LinesWithPrices print textBottom right-aligned at the window edge.
                    // When allDataIsDown is true, it goes above the ask line by one font height
                    // plus 2 pixels; otherwise it goes 2 pixels below the bid line. With a
                    // 15-pixel font and ask at y = 200, the label starts at y = 183.
                    if (this.spreadType == ChartSpreadType.LinesWithPrices || this.spreadType == ChartSpreadType.Price)
                    {
                        string str = textBottom;
                        gr.DrawString(str,
                            font,
                            allDataIsDown ? this.askBrush : this.bidBrush,
                            rect.Right - gr.MeasureString(str, font).Width,
                            (float)((int)(allDataIsDown ? ypBottomAbs : ypTopAbs) + (allDataIsDown ? -(font.Height + 2) : 2)));

                        // In mark mode, a second label shows the top-side value on the other side
                        // of its line. For Absolute it uses FormatPrice without the chart model;
                        // every other data type uses f8F4 followed by the percent symbol.
                        if (markDataIsFill)
                        {
                            str = chart.cashItemSeriesSettings.DataType == ChartCashItemSeriesDataType.Absolute ? spreadParams.Symbol.FormatPrice(allDataIsDown ? yTopAbs : yBottomAbs)
                                        : (allDataIsDown ? yTopAbs : yBottomAbs).ToString(Messages.f8F4) + Messages.MessageSymbolPercent;
                            gr.DrawString(str,
                                this.font,
                                allDataIsDown ? this.bidBrush : this.askBrush,
                                rect.Right - gr.MeasureString(str, this.font).Width,
                                (float)((int)(allDataIsDown ? ypTopAbs : ypBottomAbs) + (allDataIsDown ? 2 : -(font.Height + 2))));
                        }
                    }
                }
            }

            // Clears the clip set near the start of Draw once drawing completes.
            gr.ResetClip();
        }

        /// <summary>
        /// Supplies the symbol's current Bid and Ask. Draw calls this once per paint.
        /// </summary>
        protected virtual void GetBidAsk(Symbol symbol, out double bid, out double ask)
        {
            bid = symbol.Bid;
            ask = symbol.Ask;
        }

        /// <summary>
        /// Raises Y values strictly between 0 and 27 to 27. For example, 10 becomes 27, while 0, -5
        /// and 40 pass through unchanged.
        /// </summary>
        private static double CorrectIndicatorHight(double y)
        {
            if (y > 0 && y < minSpreadHeight)
                return minSpreadHeight;
            return y;
        }

        /// <summary>
        /// Mark history uses Symbol.Mark. Every other history type, MarkMinusBid included, uses
        /// Symbol.Last. The ref parameter passes the struct without copying it.
        /// </summary>
        private static double GetLastOrMarkValue(ref SpreadParams spreadParams)
        {
            return spreadParams.CashItemSeries.CashItem.historicalData.HistoryType == HistoryType.Mark ? spreadParams.Symbol.Mark : spreadParams.Symbol.Last;
        }

        /// <summary>
        /// Has nothing to localize; the Settings getter localizes its texts each time it builds
        /// them.
        /// </summary>
        public override void Localize()
        {
        }

        /// <summary>
        /// Does nothing unless Utils.ResetLayouts is true, and ignores apply. Otherwise the band
        /// becomes the accent color at alpha 40 of 255, ask and bid take the sell and buy colors
        /// with the secondary back color for text, and last takes the accent color with the primary
        /// text color. Because the indicator color setters write into the LineOptions, a theme
        /// change also changes the colors stored in those options.
        /// </summary>
        public override void ThemeChanged(bool apply)
        {
            if (!Utils.ResetLayouts)
                return;
            SpreadIndicatorColor = Color.FromArgb(40, ThemeManager.Instance.CurrentTheme.AccentColor);
            spreadAreaBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.DangerColor);
            AskIndicatorColor = ThemeManager.Instance.CurrentTheme.SellColor;
            AskTextIndicatorColor = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
            BidIndicatorColor = ThemeManager.Instance.CurrentTheme.BuyColor;
            BidTextIndicatorColor = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
            LastIndicatorColor = ThemeManager.Instance.CurrentTheme.AccentColor;
            LastTextIndicatorColor = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
        }

        /// <summary>
        /// Drops the chart reference, then runs the base cleanup.
        /// </summary>
        public override void Dispose()
        {
            this.chart = null;
            base.Dispose();
        }

        /// <summary>
        /// The getter returns one SettingItemGroup named Messages.MessageIndicators that wraps the
        /// base items plus this renderer's items. The setter expects the same shape.
        /// </summary>
        public override IList<SettingItem> Settings
        {
            get
            {
                IList<SettingItem> settings = base.Settings;
                SettingItemSeparatorGroup separator = new SettingItemSeparatorGroup(Messages.MessageIndicators.Localize(), 50);
                // Offers three drawing types. First with IsPriceSpreadType picks the current one,
                // and First throws InvalidOperationException if PriceIndicatorDrawingType holds
                // any value outside these three.
                List<SelectItem> valuesLineCrossTypeSelect = new List<SelectItem>
                {
                    new (ChartPriceIndicatorType.ScaleMarker.Localize() ,(int)ChartPriceIndicatorType.ScaleMarker) { Text = ChartPriceIndicatorType.ScaleMarker.Localize() }
                    ,new (ChartPriceIndicatorType.ScaleMarkerWithLine.Localize(),(int)ChartPriceIndicatorType.ScaleMarkerWithLine) { Text=ChartPriceIndicatorType.ScaleMarkerWithLine.Localize() }
                    ,new (ChartPriceIndicatorType.None.Localize(),(int)ChartPriceIndicatorType.None) { Text = ChartPriceIndicatorType.None.Localize() }
                };
                settings.Add(new SettingItemSelectorLocalized(keyPriceIndicatorDrawingType,
                        valuesLineCrossTypeSelect
                            .First(this.IsPriceSpreadType),
                        valuesLineCrossTypeSelect, sortIndex: 10)
                {
                    SeparatorGroup = separator,
                    Text = Messages.MessageSelectedLineType.Localize()
                });
                // Enables the spread-type selector below only while the drawing type is
                // ScaleMarker or ScaleMarkerWithLine.
                SettingItemRelationEnability settingItemRelationBidColorText = new SettingItemRelationEnability(keyPriceIndicatorDrawingType,
                                new[] {
                                    valuesLineCrossTypeSelect.First(f => (ChartPriceIndicatorType)f.Value == ChartPriceIndicatorType.ScaleMarker),
                                    valuesLineCrossTypeSelect.First(f => (ChartPriceIndicatorType)f.Value == ChartPriceIndicatorType.ScaleMarkerWithLine)
                                });
                // The pair-color items (line color plus text color) are shown only while
                // IsMarkSpreadActive finds ScaleMarker selected.
                settings.Add(new SettingItemPairColor("BidIndicatorColor", new PairColor(this.BidIndicatorColor, this.BidTextIndicatorColor, Messages.MessageLineColor.Localize(), Messages.MessageTextColor.Localize()), 40)
                {
                    Text = Messages.MessageBidTitle.Localize(),
                    SeparatorGroup = separator,
                    Relation = new SettingItemRelation(new Dictionary<string, IEnumerable<object>> {
                        { keyPriceIndicatorDrawingType, new List<object> { } }
                    }, this.IsMarkSpreadActive)
                });
                settings.Add(new SettingItemPairColor("AskIndicatorColor", new PairColor(this.AskIndicatorColor, this.AskTextIndicatorColor, Messages.MessageLineColor.Localize(), Messages.MessageTextColor.Localize()), 20)
                {
                    Text = Messages.MessageAskTitle.Localize(),
                    SeparatorGroup = separator,
                    Relation = new SettingItemRelation(new Dictionary<string, IEnumerable<object>> {
                        { keyPriceIndicatorDrawingType, new List<object> { } }
                    }, this.IsMarkSpreadActive)
                });
                settings.Add(new SettingItemPairColor("LastIndicatorColor", new PairColor(this.LastIndicatorColor, this.LastTextIndicatorColor, Messages.MessageLineColor.Localize(), Messages.MessageTextColor.Localize()), 30)
                {
                    Text = Messages.MessageLastTitle.Localize(),
                    SeparatorGroup = separator,
                    Relation = new SettingItemRelation(new Dictionary<string, IEnumerable<object>> {
                        { keyPriceIndicatorDrawingType, new List<object> { } }
                    }, this.IsMarkSpreadActive)
                });
                // Line options and separate text colors are shown only while
                // IsLineSpreadActiveLinesPrice finds ScaleMarkerWithLine. Since that excludes
                // ScaleMarker, at most one of the two color sets is visible at a time.
                settings.Add(new SettingItemLineOptions("AskIndicatorOptions", this.AskLineOptions, 20)
                {
                    Text = Messages.MessageAskIndicatorOptions.Localize(),
                    SeparatorGroup = separator,
                    Relation = new SettingItemRelation(new Dictionary<string, IEnumerable<object>> {
                        { keyPriceIndicatorDrawingType, new List<object> { } }
                    }, this.IsLineSpreadActiveLinesPrice)
                });
                settings.Add(new SettingItemColor("AskLineTextColor", this.AskTextIndicatorColor, sortIndex: 20)
                {
                    ColorText = Messages.MessageText.Localize(),
                    SeparatorGroup = separator,
                    Text = Messages.MessageAskLineTextColor.Localize(),
                    Relation = new SettingItemRelation(new Dictionary<string, IEnumerable<object>> {
                        { keyPriceIndicatorDrawingType, new List<object> { } }
                    }, this.IsLineSpreadActiveLinesPrice)
                });
                settings.Add(new SettingItemLineOptions("LastLineOptions", this.LastLineOptions, 30)
                {
                    Text = Messages.MessageLastIndicatorOptions.Localize(),
                    SeparatorGroup = separator,
                    Relation = new SettingItemRelation(new Dictionary<string, IEnumerable<object>> {
                        { keyPriceIndicatorDrawingType, new List<object> { } }
                    }, this.IsLineSpreadActiveLinesPrice)
                });
                settings.Add(new SettingItemColor("LastLineTextColor", this.LastTextIndicatorColor, sortIndex: 30)
                {
                    ColorText = Messages.MessageText.Localize(),
                    SeparatorGroup = separator,
                    Text = Messages.MessageTextLineColor.Localize(),
                    Relation = new SettingItemRelation(new Dictionary<string, IEnumerable<object>> {
                        { keyPriceIndicatorDrawingType, new List<object> { } }
                    }, this.IsLineSpreadActiveLinesPrice)
                });
                settings.Add(new SettingItemLineOptions("BidLineOptions", this.BidLineOptions, 40)
                {
                    Text = Messages.MessageBidIndicatorOptions.Localize(),
                    SeparatorGroup = separator,
                    Relation = new SettingItemRelation(new Dictionary<string, IEnumerable<object>> {
                        { keyPriceIndicatorDrawingType, new List<object> { } }
                    }, this.IsLineSpreadActiveLinesPrice)
                });
                // Reads the backing field; it holds the same value as BidTextIndicatorColor.
                settings.Add(new SettingItemColor("BidLineTextColor", this.bidTextIndicatorColor, sortIndex: 40)
                {
                    ColorText = Messages.MessageText.Localize(),
                    SeparatorGroup = separator,
                    Text = Messages.MessageBidLineTextColor.Localize(),
                    Relation = new SettingItemRelation(new Dictionary<string, IEnumerable<object>> {
                        { keyPriceIndicatorDrawingType, new List<object> { } }
                    }, this.IsLineSpreadActiveLinesPrice)
                });
                // Lists the five spread types; GetItemByValue selects the current spreadType.
                List<SelectItem> valuesSpreadType = new List<SelectItem>
                {
                    new (ChartSpreadType.None.Localize(),(int)ChartSpreadType.None) { Text = ChartSpreadType.None.Localize() }
                    ,new (ChartSpreadType.Area.Localize() ,(int)ChartSpreadType.Area) { Text = ChartSpreadType.Area.Localize() }
                    ,new (ChartSpreadType.Lines.Localize(),(int)ChartSpreadType.Lines) { Text=ChartSpreadType.Lines.Localize() }
                    ,new (ChartSpreadType.Price.Localize(),(int)ChartSpreadType.Price) { Text=ChartSpreadType.Price.Localize() }
                    ,new (ChartSpreadType.LinesWithPrices.Localize(),(int)ChartSpreadType.LinesWithPrices) { Text=ChartSpreadType.LinesWithPrices.Localize() }
                };
                settings.Add(new SettingItemSelectorLocalized("SpreadType",
                     valuesSpreadType.GetItemByValue((int)this.spreadType),
                     valuesSpreadType, sortIndex: 42)
                {
                    SeparatorGroup = separator,
                    Text = Messages.MessageSpreadType.Localize(),
                    Relation = settingItemRelationBidColorText
                });
                // The spread color is enabled when the spread type is Area or, through the Or
                // condition, when the drawing type is ScaleMarker or ScaleMarkerWithLine.
                SettingItemRelationEnability usingSpreadIndicatorColor = new SettingItemRelationEnability(new Dictionary<string, IEnumerable<object>>
                {
                    { "SpreadType", new List<object> { valuesSpreadType.First((item)=> (ChartSpreadType)item.Value == ChartSpreadType.Area) } },
                    { keyPriceIndicatorDrawingType, new List<object> { valuesLineCrossTypeSelect.First((item)=> (ChartPriceIndicatorType)item.Value == ChartPriceIndicatorType.ScaleMarker),
                    valuesLineCrossTypeSelect.First((item)=> (ChartPriceIndicatorType)item.Value == ChartPriceIndicatorType.ScaleMarkerWithLine)} } })
                {
                    MultipleRelationCondition = MultipleRelationCondition.Or
                }
                ;
                settings.Add(new SettingItemColor("IndicatorOptions", this.SpreadIndicatorColor, 44)
                {
                    SortIndex = 44,
                    Relation = usingSpreadIndicatorColor,
                    SeparatorGroup = separator,
                    Text = Messages.MessageSpreadColor.Localize()
                });
                return new System.Collections.Generic.List<SettingItem>() { new SettingItemGroup(Messages.MessageIndicators, settings) };
            }

            set
            {
                // Each key is optional, and a missing key leaves its current value. Order matters
                // because later items override earlier ones. The pair colors set line and text
                // colors, the separate text colors then replace the text colors, and the
                // LineOptions items come last and rebuild the pens and brushes with their own
                // color. If BidIndicatorColor holds red and BidLineOptions holds green, the bid
                // line ends up green.
                SettingsHolder settingsCol = new SettingsHolder(value);
                if (settingsCol.TryGetValue(Messages.MessageIndicators, out var settings))
                {
                    var sub = new SettingsHolder((IList<SettingItem>)settings.Value);
                    if (sub.TryGetValue(keyPriceIndicatorDrawingType, out var item))
                    {
                        // Selector values arrive as a SelectItem whose Value is the enum's int, as
                        // the getter built them.
                        this.PriceIndicatorDrawingType = (ChartPriceIndicatorType)((SelectItem)item.Value).Value;
                    }
                    if (sub.TryGetValue("SpreadType", out item))
                    {
                        this.spreadType = (ChartSpreadType)((SelectItem)item.Value).Value;
                    }
                    if (sub.TryGetValue("BidIndicatorColor", out item))
                    {
                        // The as cast skips a null item or a non-PairColor value instead of
                        // throwing.
                        PairColor pc = item?.Value as PairColor;
                        if (pc != null)
                        {
                            BidIndicatorColor = pc.Color1;
                            BidTextIndicatorColor = pc.Color2;
                        }
                    }
                    if (sub.TryGetValue("AskIndicatorColor", out item))
                    {
                        PairColor pc = item?.Value as PairColor;
                        if (pc != null)
                        {
                            AskIndicatorColor = pc.Color1;
                            AskTextIndicatorColor = pc.Color2;
                        }
                    }
                    if (sub.TryGetValue("LastIndicatorColor", out item))
                    {
                        PairColor pc = item?.Value as PairColor;
                        if (pc != null)
                        {
                            LastIndicatorColor = pc.Color1;
                            LastTextIndicatorColor = pc.Color2;
                        }
                    }
                    if (sub.TryGetValue("IndicatorOptions", out item))
                    {
                        // Direct casts expect a Color here and a LineOptions below; a value of
                        // another type throws InvalidCastException.
                        this.SpreadIndicatorColor = (Color)item.Value;
                    }
                    if (sub.TryGetValue("LastLineTextColor", out item))
                    {
                        this.LastTextIndicatorColor = (Color)item.Value;
                    }
                    if (sub.TryGetValue("AskLineTextColor", out item))
                    {
                        this.AskTextIndicatorColor = (Color)item.Value;
                    }
                    if (sub.TryGetValue("BidLineTextColor", out item))
                    {
                        this.BidTextIndicatorColor = (Color)item.Value;
                    }

                    if (sub.TryGetValue("AskIndicatorOptions", out item))
                    {
                        // Goes through the options setter, so the ask pen and brush are rebuilt
                        // with this options' width, style and color.
                        this.AskLineOptions = (LineOptions)item.Value;
                    }
                    if (sub.TryGetValue("LastLineOptions", out item))
                    {
                        this.LastLineOptions = (LineOptions)item.Value;
                    }
                    if (sub.TryGetValue("BidLineOptions", out item))
                    {
                        this.BidLineOptions = (LineOptions)item.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Relation callback for the line options and line text colors. It shows the item only for
        /// ScaleMarkerWithLine and, while the item is visible, copies the renderer's current colors
        /// into it. Exceptions are logged rather than thrown. Update runs, and true is returned,
        /// only when visibility changed, not when only values were refreshed.
        /// </summary>
        private bool IsLineSpreadActiveLinesPrice(SettingItemRelationParameters pars)
        {
            bool changed = false;
            try
            {
                bool visible = this.PriceIndicatorDrawingType == ChartPriceIndicatorType.ScaleMarkerWithLine;
                changed = visible != pars.DependentItem.Visible;
                pars.DependentItem.Visible = visible;
                if (visible)
                {
                    if (pars.DependentItem.Name == "BidLineTextColor")
                        pars.DependentItem.Value = this.BidTextIndicatorColor;
                    if (pars.DependentItem.Name == "AskLineTextColor")
                        pars.DependentItem.Value = this.AskTextIndicatorColor;
                    if (pars.DependentItem.Name == "LastLineTextColor")
                        pars.DependentItem.Value = this.LastTextIndicatorColor;
                    // LineOptions values are recolored in place, not replaced.
                    if (pars.DependentItem.Name == "LastLineOptions")
                        ((LineOptions)pars.DependentItem.Value).Color = this.LastIndicatorColor;
                    if (pars.DependentItem.Name == "AskIndicatorOptions")
                        ((LineOptions)pars.DependentItem.Value).Color = this.AskIndicatorColor;
                    if (pars.DependentItem.Name == "BidLineOptions")
                        ((LineOptions)pars.DependentItem.Value).Color = this.BidIndicatorColor;
                }
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }

            if (changed)
                pars.DependentItem.Update();
            return changed;
        }
        /// <summary>
        /// Same pattern for the pair-color items, which are visible only for ScaleMarker. Both
        /// halves of each PairColor are refreshed from the renderer's fields.
        /// </summary>
        private bool IsMarkSpreadActive(SettingItemRelationParameters pars)
        {
            bool changed = false;
            try
            {
                bool visible = this.PriceIndicatorDrawingType == ChartPriceIndicatorType.ScaleMarker;
                changed = visible != pars.DependentItem.Visible;
                pars.DependentItem.Visible = visible;
                if (visible)
                {
                    if (pars.DependentItem.Name == "LastIndicatorColor")
                    {
                        ((PairColor)pars.DependentItem.Value).Color1 = this.LastIndicatorColor;
                        ((PairColor)pars.DependentItem.Value).Color2 = this.LastTextIndicatorColor;
                    }
                    if (pars.DependentItem.Name == "AskIndicatorColor")
                    {
                        ((PairColor)pars.DependentItem.Value).Color1 = this.AskIndicatorColor;
                        ((PairColor)pars.DependentItem.Value).Color2 = this.AskTextIndicatorColor;
                    }
                    if (pars.DependentItem.Name == "BidIndicatorColor")
                    {
                        ((PairColor)pars.DependentItem.Value).Color1 = this.BidIndicatorColor;
                        ((PairColor)pars.DependentItem.Value).Color2 = this.BidTextIndicatorColor;
                    }
                }
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }

            if (changed)
                pars.DependentItem.Update();
            return changed;
        }
        /// <summary>
        /// Matches a selector item whose int value equals the current drawing type. The getter uses
        /// it to choose the selected item.
        /// </summary>
        private bool IsPriceSpreadType(SelectItem a)
        {
            return (int)a.Value == (int)this.PriceIndicatorDrawingType;
        }
    }
}
