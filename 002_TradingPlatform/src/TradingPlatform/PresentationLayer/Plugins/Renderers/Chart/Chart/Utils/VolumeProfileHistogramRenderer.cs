/*
 * Draws one or more volume profile histograms for a chart window onto a GDI+ surface. The public
 * draw method first derives a row height in pixels from the price step. It then loads every
 * profile to find one shared maximum, so bar widths are comparable across histograms. Next it
 * walks each profile's items, turning prices into screen Y, merging rows that share a pixel, and
 * drawing bars, POC highlights, labels, grid, value area borders, a side line and a total. The
 * rectangle fields are reused for each item and across calls, so concurrent calls on one instance
 * would overwrite each other's geometry. POCIntersectionInfo carries recorded POC rectangles back
 * to the caller.
 */
namespace TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Utils
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.PresentationLayer.Renderers.Chart;
    using TradingPlatform.PresentationLayer.Plugins.VolumeProfile;

    /// <summary>
    /// Renders volume profile histogram.
    /// </summary>
    public class VolumeProfileHistogramRenderer
    {
        #region Static fields

        /// <summary>
        /// Used as a one-pixel gap: a bar is two pixels shorter than its row and a label one pixel
        /// shorter. It is also the default pen width.
        /// </summary>
        private const int OnePixel = 1;
        /// <summary>
        /// Rows shorter than this are clamped up to it, and the clamp switches on merging of items
        /// that fall on the same pixel row.
        /// </summary>
        private const int MinItemHeight = 3;
        /// <summary>
        /// Widens the drawable horizontal band 50 pixels beyond each side of the client area. Bars
        /// outside that band are clipped or skipped.
        /// </summary>
        private const int PureAreaMargin = 50;

        private const string TotalPrefix = "Total: ";
        private const string Separator = "/";

        #endregion

        #region Fields

        /// <summary>
        /// Centers item labels both horizontally and vertically inside labelRect.
        /// </summary>
        private StringFormat centerStringFormat;
        /// <summary>
        /// Centers the total text horizontally only.
        /// </summary>
        private StringFormat totalStringFormat;
        private Font totalFont;

        /// <summary>
        /// Reused for every drawn item. Its Height is set once per call, and X, Y and Width are set
        /// per item. After the item loop it still holds the last drawn bar, which the closing grid
        /// lines rely on.
        /// </summary>
        private RectangleF histogramRect;
        /// <summary>
        /// Receives a copy of histogramRect after each drawn item.
        /// </summary>
        private RectangleF lastHistogramRect;
        private RectangleF labelRect;
        /// <summary>
        /// Only X, Y and Width change per total label; the height stays at the 20 set in the
        /// constructor.
        /// </summary>
        private RectangleF totalRect;

        #endregion

        #region Constructor, destructor, initialization

        /// <summary>
        /// Initializes new instance of <see cref="VolumeProfileHistogramRenderer"/>.
        /// </summary>
        public VolumeProfileHistogramRenderer()
        {
            this.centerStringFormat = new StringFormat
            {
                Alignment = StringAlignment.Center,
                LineAlignment = StringAlignment.Center,
            };

            this.totalStringFormat = new StringFormat
            {
                Alignment = StringAlignment.Center,
            };

            // Shared font resource; this class only reads it.
            this.totalFont = Resources.Fonts.UbuntuMedium10;

            this.histogramRect = new RectangleF();
            this.lastHistogramRect = new RectangleF();
            this.labelRect = new RectangleF();
            // Total labels are always 20 pixels tall.
            this.totalRect = new RectangleF { Height = 20 };
        }

        #endregion

        #region Methods

        /// <summary>
        /// Determines histogram rectangles, and draws items labels and total labels.
        /// </summary>
        public void DrawVolumeProfileHistogram(
            VolumeProfileHistogramParameters[] histogramsParameters,
            Symbol symbol,
            Graphics gr,
            ChartWindow ww,
            ChartSeriesDataConverter priceConverter,
            RectangleF rectangle,
            int customStep,
            double symbolTickSize,
            List<DrawPointer> pointersCache = null,
            double volumeAnalysisForcedAggregationLevel = 1,
            List<POCIntersectionInfo> pocIntersectionInfo = null,
            bool onlyPOCDrawing = false,
            IFormattedValueProvider formattedValueProvider = null,
            double minPrice = double.MaxValue,
            double maxPrice = double.MinValue)
        {
            // Items and bars are judged against this widened band rather than the exact client
            // edges.
            var leftPureArea = ww.ClientRectangle.Left - PureAreaMargin;
            var rightPureArea = ww.ClientRectangle.Right + PureAreaMargin;
            // The client bottom is handed to GetScreenYFast with every price conversion.
            var axesBuffer = ww.ClientRectangle.Bottom;

            // The caller's smoothing mode is restored in finally, so the rest of the chart keeps
            // it even if drawing throws. Smoothing is off so rows stay pixel-aligned.
            var oldSmoothingMode = gr.SmoothingMode;
            gr.SmoothingMode = SmoothingMode.None;
            try
            {
                // Row step is tick size times customStep, raised to the symbol's minimum volume
                // analysis tick when that is defined, then multiplied by the forced aggregation
                // level. Example: tick 0.25 and step 4 give 1.0; a minimum of 2 raises it to 2.0;
                // aggregation 1 leaves 2.0.
                var currentStepSize = symbolTickSize * customStep;
                if (!double.IsNaN(symbol.MinVolumeAnalysisTickSize) && currentStepSize < symbol.MinVolumeAnalysisTickSize)
                {
                    currentStepSize = symbol.MinVolumeAnalysisTickSize;
                }

                currentStepSize = currentStepSize * volumeAnalysisForcedAggregationLevel;

                // The two values differ by exactly one step, so the distance between their screen
                // Ys is the height of one row.
                var lowerLevelPrice = currentStepSize * 2;
                var upperLevelPrice = currentStepSize;

                // GetY applies the converter's Calculate to every price. Reverting first means the
                // pair reaches the screen conversion as the raw step values, even on a log scale.
                if (priceConverter is ChartSeriesLogDataConverter converter)
                {
                    lowerLevelPrice = converter.Revert(lowerLevelPrice);
                    upperLevelPrice = converter.Revert(upperLevelPrice);
                }

                // Example: if one step spans 7.6 pixels, h is 8.
                var h = (int)Math.Round(Math.Abs((float)(GetY(upperLevelPrice, ww, priceConverter, axesBuffer) - GetY(lowerLevelPrice, ww, priceConverter, axesBuffer))));

                // When rows would be under 3 pixels, h becomes 3 and adjacent items on one pixel
                // row are merged into one drawn item, the largest of them.
                var wasLittleHeigh = false;
                if (h < MinItemHeight)
                {
                    wasLittleHeigh = true;
                    h = MinItemHeight;
                }

                // Font is picked from the row height alone; width is unlimited.
                var font = VolumeAnalysisUtils.GetFontBySize(int.MaxValue, h, false);

                // First pass: load all profiles, limited to the given price range, and find the
                // largest item over all of them.
                var volumeAnalysisDataInfos = new VolumeAnalysisProfileData[histogramsParameters.Length];
                var maxItemAmongAllHistograms = double.MinValue;

                for (var h1i = 0; h1i < histogramsParameters.Length; h1i++)
                {
                    volumeAnalysisDataInfos[h1i] = VolumeAnalysisProfileData.Load(
                        histogramsParameters[h1i].VolumeAnalysisData,
                        histogramsParameters[h1i].Settings.Field,
                        true,
                        minPrice,
                        maxPrice);
                    // The shared maximum scales every histogram the same way: width = |value| *
                    // rectangle.Width / shared max. Example: width 200, max 500, value 125 gives
                    // 50 pixels.
                    maxItemAmongAllHistograms = Math.Max(volumeAnalysisDataInfos[h1i].MaxItem, maxItemAmongAllHistograms);
                }

                // With the minimum h of 3, bars are 1 pixel high, and such bars are drawn as lines
                // further on.
                histogramRect.Height = h - OnePixel - OnePixel;
                labelRect.Height = h - OnePixel;

                for (var h1i = 0; h1i < volumeAnalysisDataInfos.Length; h1i++)
                {
                    var settings = histogramsParameters[h1i].Settings;

                    // Record the Y of the first and last item drawn for this histogram.
                    var yHistMaxHeighestPos = float.NaN; ////new top for total rect
                    var yHistMaxLowestPos = float.NaN; //// new bottom for total rect

                    var maxItemIndex = volumeAnalysisDataInfos[h1i].MaxItemIndex;
                    // Without ShowValueArea, the value area collapses to the row with the largest
                    // item; with it, Limit supplies the bottom and top indexes for ValueAreaPerc.
                    var valueAreaTopItemIndex = maxItemIndex;
                    var valueAreaBottomItemIndex = maxItemIndex;
                    if (settings.ShowValueArea)
                    {
                        var indexes = volumeAnalysisDataInfos[h1i].Limit(settings.ValueAreaPerc);
                        valueAreaBottomItemIndex = indexes.BottomPriceIndex;
                        valueAreaTopItemIndex = indexes.TopPriceIndex;
                    }

                    // If either index is beyond the item count, the whole call returns, so later
                    // histograms are not drawn either. An empty item array with index 0 also ends
                    // here.
                    if (volumeAnalysisDataInfos[h1i].DataItems.Length <= valueAreaTopItemIndex
                        || volumeAnalysisDataInfos[h1i].DataItems.Length <= valueAreaBottomItemIndex)
                    {
                        return;
                    }

                    // Merge state: largest value in the current pixel group, its index, and the Y
                    // the group is compared against.
                    var maxItemForOnePixel = double.MinValue;
                    var maxItemIndexForOnePixel = int.MinValue;
                    var yMaxItemForOnePixel = float.NaN;

                    // Vertical grid lines are drawn only when bars are wider than 4 pixels and
                    // rows taller than 3. One line per bar runs from the first visible bar to the
                    // right edge, reaching half a row past the lowest and highest prices.
                    if (settings.DrawGrid && ww.XScale > 4 && histogramRect.Height > 3)
                    {
                        var firstVisibleBarIndex = (int)Math.Floor(ww.PointsConverter.GetBarIndexByScreenX(rectangle.X));
                        var x = (int)ww.PointsConverter.GetScreenX(firstVisibleBarIndex);
                        var y1 = (int)(ww.PointsConverter.GetScreenY(volumeAnalysisDataInfos[h1i].LowestPrice) + (h / 2));
                        var y2 = (int)ww.PointsConverter.GetScreenY(volumeAnalysisDataInfos[h1i].HighestPrice) - (h / 2);

                        while (x < rectangle.Right)
                        {
                            gr.DrawLine(settings.gridPen, x, y1, x, y2);

                            x += (int)ww.XScale;
                        }
                    }

                    // gridLineY becomes the bottom of the first gridded row; after the loop it
                    // closes the grid.
                    var isFirstHorizontalGirdLineNeedToDraw = true;
                    var gridLineY = float.MinValue;
                    for (var i = 0; i < volumeAnalysisDataInfos[h1i].DataItems.Length; i++)
                    {
                        var itemIndex = i;
                        var item = volumeAnalysisDataInfos[h1i].DataItems[itemIndex];

                        var itemValue = item.Item.GetValue(settings.Field);

                        var item_y = (float)Math.Round(GetY(item.Price, ww, priceConverter, axesBuffer));

                        // Each item updates the group maximum. The group continues while the next
                        // item's Y is within 1 pixel of the group Y or equal to this item's Y.
                        // When the next item leaves the group, or this is the last item, the
                        // group's largest item is drawn in this item's place. Example: rounded Ys
                        // 100, 100, 101. The first item is skipped; the second ends the group, so
                        // the larger of the first two is drawn.
                        if (wasLittleHeigh)
                        {
                            if (itemValue > maxItemForOnePixel)
                            {
                                maxItemForOnePixel = itemValue;
                                maxItemIndexForOnePixel = itemIndex;
                            }

                            var isLastItem = i >= volumeAnalysisDataInfos[h1i].DataItems.Length - 1;
                            var isIntersection = false;
                            if (float.IsNaN(yMaxItemForOnePixel))
                            {
                                yMaxItemForOnePixel = item_y;
                            }

                            if (!isLastItem)
                            {
                                var plusOne = volumeAnalysisDataInfos[h1i].DataItems[i + 1];
                                var plusOne_y = (float)Math.Round(GetY(plusOne.Price, ww, priceConverter, axesBuffer));
                                isIntersection = Math.Abs(plusOne_y - yMaxItemForOnePixel) >= 1 && plusOne_y != item_y;
                            }

                            if (!isLastItem && !isIntersection)
                            {
                                continue;
                            }

                            // From here on the merged item's index and value decide value area and
                            // POC membership.
                            itemIndex = maxItemIndexForOnePixel;
                            item = volumeAnalysisDataInfos[h1i].DataItems[itemIndex];
                            itemValue = item.Item.GetValue(settings.Field);
                            item_y = (float)Math.Round(GetY(item.Price, ww, priceConverter, axesBuffer));

                            // Reset the group; the drawn item's Y becomes the new comparison
                            // point.
                            maxItemForOnePixel = double.MinValue;
                            maxItemIndexForOnePixel = int.MinValue;
                            yMaxItemForOnePixel = item_y;
                        }

                        // Items above the window, below the client area or outside the target
                        // rectangle are skipped, but the loop goes on.
                        if (item_y < 0)
                        {
                            continue;
                        }

                        if (item_y > ww.ClientRectangle.Bottom || item_y < rectangle.Y || item_y > rectangle.Bottom)
                        {
                            continue;
                        }

                        // The first item to pass the bounds checks sets the top position.
                        if (float.IsNaN(yHistMaxHeighestPos))
                        {
                            yHistMaxHeighestPos = item_y;
                        }

                        var value = FormatItemValue(item.Item, settings.Field, settings.Position, symbol, formattedValueProvider);

                        // Abs makes negative values, such as delta, produce positive widths.
                        var w = (float)(Math.Abs(itemValue) * rectangle.Width / maxItemAmongAllHistograms);

                        var size = gr.MeasureString(value, font);
                        // The side line takes one pixel of bar width. A Right histogram grows
                        // leftward from the right edge and a Left one grows rightward from
                        // rectangle.X, each moved one pixel off the side line.
                        if (settings.ShowSideLine)
                        {
                            w--;
                        }

                        if (settings.Position == HistogramPosition.Right)
                        {
                            histogramRect.X = rectangle.Right - w;
                            if (settings.ShowSideLine)
                            {
                                histogramRect.X -= 1;
                            }
                        }
                        else
                        {
                            histogramRect.X = rectangle.X;
                            if (settings.ShowSideLine)
                            {
                                histogramRect.X += 1;
                            }
                        }

                        // The bar is centered on the item's Y using integer h/2. Example: h 8 and
                        // Y 100 give top 96.
                        histogramRect.Y = (int)Math.Round(item_y - (h / 2));

                        labelRect.Y = histogramRect.Y;
                        histogramRect.Width = w;

                        // Label width is the text width plus 3 pixels of padding on each side.
                        labelRect.Width = 3 + size.Width + 3;

                        // Right/Outside starts after the bar's end; Right/Inside starts at the
                        // bar's left. Left/Outside ends before the bar's left; Left/Inside ends at
                        // the bar's right. Each position is shifted by LabelOffset.
                        if (settings.LabelPosition == LabelPosition.Right)
                        {
                            if (settings.LabelToBarPosition == LabelToBarPosition.Outside)
                            {
                                labelRect.X = histogramRect.Right + settings.LabelOffset;
                            }
                            else
                            {
                                labelRect.X = histogramRect.Left + settings.LabelOffset;
                            }
                        }
                        else if (settings.LabelPosition == LabelPosition.Left)
                        {
                            if (settings.LabelToBarPosition == LabelToBarPosition.Outside)
                            {
                                labelRect.X = histogramRect.X - labelRect.Width - settings.LabelOffset;
                            }
                            else
                            {
                                labelRect.X = histogramRect.Right - labelRect.Width - settings.LabelOffset;
                            }
                        }

                        // Inclusive index range check, combined with ShowValueArea and a view of
                        // FullView or AreaOnly.
                        var isItemInValueArea = itemIndex >= valueAreaBottomItemIndex
                                                    && itemIndex <= valueAreaTopItemIndex
                                                    && settings.ShowValueArea
                                                    && (settings.ValueAreaView == VolumeProfileValueAreaView.FullView
                                                         || settings.ValueAreaView
                                                         == VolumeProfileValueAreaView.AreaOnly);
                        // Exact comparison of the absolute value with the profile's first and
                        // second maxima. Zero values are never flagged, and tied items are all
                        // flagged.
                        var isItemMax = itemValue != 0 && Math.Abs(itemValue).Equals(volumeAnalysisDataInfos[h1i].MaxItem);
                        var isItemMax2 = itemValue != 0 && Math.Abs(itemValue).Equals(volumeAnalysisDataInfos[h1i].MaxItem2);

                        // Picks the base pen and brush. The pens belong to settings and are
                        // changed in place.
                        this.GetHistogramStyle(itemValue, isItemInValueArea, settings, out var histPen, out var fontBrush);

                        // The first bar whose left edge is past the band returns from the whole
                        // call, ending this and all later histograms.
                        if (histogramRect.Left > rightPureArea)
                        {
                            return;
                        }

                        // POC ray from the bar start to the right band edge: a line for 1-pixel
                        // bars, else a filled band. It is drawn before the bar, so the bar paints
                        // over it. A price pointer is added when a cache is supplied.
                        if (isItemMax && settings.ShowPOCRay)
                        {
                            if (histogramRect.Height == 1)
                            {
                                gr.DrawLine(settings.MaxBackPen, histogramRect.X, histogramRect.Y, rightPureArea, histogramRect.Y);
                            }
                            else
                            {
                                gr.FillRectangle(settings.MaxBackPen.Brush, histogramRect.X, histogramRect.Y, rightPureArea - histogramRect.X, histogramRect.Height);
                            }

                            pointersCache?.Add(new DrawPointer(
                                DrawPointerTypeEnum.Indicator,
                                item.Price,
                                settings.MaxBackBrush,
                                null,
                                symbol.FormatPrice(item.Price)));
                        }

                        if (settings.Style == VolumeProfileStyle.Histogram)
                        {
                            // Bars wholly left of the band are skipped, unless the POC is
                            // highlighted and set to extend until intersection. Kept bars are
                            // clipped to the band. Example: band left -50, X -80, width 100 gives
                            // X -50, width 70.
                            if (histogramRect.Right < leftPureArea && (!settings.DrawMaxValueUntilIntersection || !isItemMax || !settings.HighlightMaxValue))
                            {
                                continue;
                            }

                            if (histogramRect.Left < leftPureArea)
                            {
                                histogramRect.Width -= leftPureArea - histogramRect.X;
                                histogramRect.X = leftPureArea;
                            }

                            if (histogramRect.Right > rightPureArea)
                            {
                                histogramRect.Width -= histogramRect.Right - rightPureArea;
                            }
                        }

                        if (settings.Style == VolumeProfileStyle.Histogram)
                        {
                            // A horizontal grid line goes on each bar's top, then the bar moves
                            // down one pixel so the line stays visible.
                            if (settings.DrawGrid && histogramRect.Height > 3)
                            {
                                if (isFirstHorizontalGirdLineNeedToDraw)
                                {
                                    isFirstHorizontalGirdLineNeedToDraw = false;
                                    gridLineY = histogramRect.Y + h;
                                }

                                gr.DrawLine(settings.gridPen, histogramRect.X, (int)histogramRect.Top, rectangle.Right, (int)histogramRect.Top);

                                histogramRect.Y += OnePixel;
                            }

                            // POC highlighting overrides pen and text brush. RectangleF is a
                            // struct, so the recorded rectangle is a copy of the current bar.
                            var poc = isItemMax && settings.HighlightMaxValue;

                            if (poc)
                            {
                                histPen = settings.MaxBackPen;
                                fontBrush = settings.MaxTextPen.Brush;

                                if (settings.DrawMaxValueUntilIntersection && pocIntersectionInfo != null)
                                {
                                    pocIntersectionInfo.Add(new POCIntersectionInfo
                                    {
                                        Rectangle = histogramRect,
                                        Price = item.Price,
                                        Pen = histPen,
                                        Brush = settings.MaxBackBrush,
                                    });
                                }
                            }

                            // The second POC is suppressed when it falls too far below the POC in
                            // percent, or sits too close in ticks. Example: maxima 1000 and 850
                            // differ by 15%, so a 10% limit suppresses it. Prices 100.00 and
                            // 100.50 with tick 0.25 are 2 ticks apart, so a 3-tick minimum
                            // suppresses it.
                            var isPoc2 = isItemMax2 && settings.HighlightMaxValue2;

                            if (isPoc2 && settings.MaximumAllowedDeviationFromPOCPercent > 0
                                && 100d - volumeAnalysisDataInfos[h1i].MaxItem2 / volumeAnalysisDataInfos[h1i].MaxItem * 100d > settings.MaximumAllowedDeviationFromPOCPercent)
                            {
                                isPoc2 = false;
                            }

                            if (isPoc2 && settings.MinimumDeviationPOCTicks > 1 &&
                                Math.Abs(volumeAnalysisDataInfos[h1i].DataItems[volumeAnalysisDataInfos[h1i].MaxItemIndex].Price - volumeAnalysisDataInfos[h1i].DataItems[volumeAnalysisDataInfos[h1i].MaxItemIndex2].Price) / symbolTickSize < settings.MinimumDeviationPOCTicks)
                            {
                                isPoc2 = false;
                            }

                            if (isPoc2)
                            {
                                histPen = settings.MaxBackPen2;
                                fontBrush = settings.MaxTextPen2.Brush;
                            }

                            // With onlyPOCDrawing, bars and labels are skipped but the POC ray and
                            // intersection info are still produced.
                            if (!onlyPOCDrawing)
                            {
                                // Plain Total rows are split by BuyPercentage. Example: width 100
                                // at 60% gives 60 buy and 40 sell. A Right histogram puts sell on
                                // the left and buy on the right; a Left histogram puts buy first.
                                // Outside the value area both colors drop to 30% alpha.
                                if (settings.Field == VolumeAnalysisField.Total && !poc && !isPoc2)
                                {
                                    if (settings.ShowProfile || (isItemMax && settings.HighlightMaxValue || isItemMax2 && settings.HighlightMaxValue2))
                                    {
                                        var prcOfBuyingVolume = (float)item.Item.GetValue(VolumeAnalysisField.BuyPercentage);
                                        var buyingRectWidth = histogramRect.Width * prcOfBuyingVolume / 100;
                                        var sellingRect = histogramRect.Width - buyingRectWidth;

                                        var buyingX = settings.Position == HistogramPosition.Right ? sellingRect : 0;
                                        var sellingX = settings.Position == HistogramPosition.Right ? buyingRectWidth : 0;

                                        var positiveColor = !isItemInValueArea && settings.ShowValueArea ? WithAlpha(settings.PositiveColor, 0.3) : settings.PositiveColor;
                                        var negativeColor = !isItemInValueArea && settings.ShowValueArea ? WithAlpha(settings.NegativeColor, 0.3) : settings.NegativeColor;

                                        if (histogramRect.Height == 1)
                                        {
                                            // The color is written into the shared pen, so it
                                            // stays set after this item.
                                            histPen.Color = positiveColor;
                                            gr.DrawLine(histPen, histogramRect.X + buyingX, histogramRect.Y, histogramRect.X + buyingRectWidth + buyingX, histogramRect.Y);
                                            histPen.Color = negativeColor;
                                            gr.DrawLine(histPen, histogramRect.X + buyingRectWidth - sellingX, histogramRect.Y, histogramRect.Right - sellingX, histogramRect.Y);
                                        }
                                        else
                                        {
                                            histPen.Color = positiveColor;
                                            gr.FillRectangle(histPen.Brush, histogramRect.X + buyingX, histogramRect.Y, buyingRectWidth, histogramRect.Height);

                                            histPen.Color = negativeColor;
                                            gr.FillRectangle(histPen.Brush, histogramRect.X + buyingRectWidth - sellingX, histogramRect.Y, sellingRect, histogramRect.Height);
                                        }
                                    }
                                }
                                else
                                {
                                    // Other fields and highlighted rows are drawn in a single
                                    // color from histPen.
                                    if (settings.ShowProfile || (isItemMax && settings.HighlightMaxValue || isItemMax2 && settings.HighlightMaxValue2))
                                    {
                                        if (histogramRect.Height == 1)
                                        {
                                            gr.DrawLine(histPen, histogramRect.X, histogramRect.Y, histogramRect.Right, histogramRect.Y);
                                        }
                                        else
                                        {
                                            gr.FillRectangle(histPen.Brush, histogramRect);
                                        }
                                    }
                                }
                            }
                        }

                        // Labels appear only when the text height fits inside the row. They use
                        // fontBrush, which may be the POC text brush.
                        if (settings.LabelPosition != LabelPosition.None && size.Height < labelRect.Height && !onlyPOCDrawing)
                        {
                            gr.FillRectangle(settings.LabelBackBrush, labelRect);
                            gr.DrawString(value, font, fontBrush, labelRect, centerStringFormat);
                        }

                        // The last drawn item's Y and rectangle are kept for the code after the
                        // loop.
                        yHistMaxLowestPos = item_y;

                        lastHistogramRect = histogramRect;
                    }

                    // With onlyPOCDrawing, the grid outline, value area borders, side line and
                    // total are skipped.
                    if (onlyPOCDrawing)
                    {
                        continue;
                    }

                    // Closes the grid with vertical lines at both rectangle edges, from the last
                    // bar's top to gridLineY, and a horizontal line at gridLineY.
                    if (settings.DrawGrid && gridLineY != float.MinValue)
                    {
                        gr.DrawLine(settings.gridPen, rectangle.Right, histogramRect.Top, rectangle.Right, gridLineY);
                        gr.DrawLine(settings.gridPen, rectangle.Left, histogramRect.Top, rectangle.Left, gridLineY);
                        gr.DrawLine(settings.gridPen, rectangle.X, gridLineY, rectangle.Right, gridLineY);
                    }

                    // Borders need a value area spanning more than one index, and are clipped
                    // horizontally to the band.
                    if (settings.ShowValueArea && valueAreaBottomItemIndex != valueAreaTopItemIndex)
                    {
                        var x1 = Math.Max(rectangle.X, leftPureArea);
                        var x2 = Math.Min(rectangle.Right, rightPureArea);

                        var valueTop = (float)GetY(volumeAnalysisDataInfos[h1i].DataItems[valueAreaTopItemIndex].Price, ww, priceConverter, axesBuffer);
                        var valueBottom = (float)GetY(volumeAnalysisDataInfos[h1i].DataItems[valueAreaBottomItemIndex].Price, ww, priceConverter, axesBuffer);

                        // Expand the value area so that it fully covers the edge bars.
                        if (settings.Style == VolumeProfileStyle.Histogram || settings.Style == VolumeProfileStyle.LineHistogram || settings.Style == VolumeProfileStyle.TransparentHistogram)
                        {
                            valueBottom = valueBottom + histogramRect.Height / 2;
                            valueTop = valueTop - histogramRect.Height / 2;
                            yHistMaxHeighestPos = yHistMaxHeighestPos + histogramRect.Height / 2;
                            yHistMaxLowestPos = yHistMaxLowestPos - histogramRect.Height / 2;
                        }

                        // Drawn only when the area overlaps the rectangle vertically; each border
                        // line is drawn only while inside it.
                        if (rectangle.Y < valueBottom && rectangle.Bottom > valueTop && settings.ShowValueAreaBorders)
                        {
                            if (valueBottom < rectangle.Bottom)
                            {
                                ToolView.DrawLineWithRay(gr, ww, x1, valueBottom, x2, valueBottom, DrawingRayType.NoRay, settings.ValueAreaBordersPen);
                            }

                            if (valueTop > rectangle.Top)
                            {
                                ToolView.DrawLineWithRay(gr, ww, x1, valueTop, x2, valueTop, DrawingRayType.NoRay, settings.ValueAreaBordersPen);
                            }
                        }
                    }

                    if ((settings.ShowSideLine || settings.ShowTotalInfo))
                    {
                        var pen = GetSideLinePen(settings);

                        // The side line sits on the histogram's base edge: left edge for Left,
                        // right edge for Right.
                        var x = settings.Position == HistogramPosition.Left ? rectangle.Left : rectangle.Right;

                        //// Вот эот проверка позволяет закрыть артефакт, когда горизонтальная ось остается при выходе индикатора за пределы экрана.
                        if (x < leftPureArea || x > rightPureArea)
                        {
                            continue;
                        }

                        // The total span runs from half a row above the highest price to half a
                        // row below the lowest, inset 1 pixel. The top is clamped to 0, the
                        // histogram is skipped if the top is below the visible bottom, and the
                        // bottom is clamped to the visible bottom.
                        var yTotalTop = (float)GetY(volumeAnalysisDataInfos[h1i].HighestPrice, ww, priceConverter, axesBuffer) - (h / 2) + 1;
                        var yTotalBottom = (float)GetY(volumeAnalysisDataInfos[h1i].LowestPrice, ww, priceConverter, axesBuffer) + (h / 2) - 1;

                        if (yTotalTop < 0)
                        {
                            yTotalTop = 0;
                        }
                        else if (yTotalTop > ww.ClientRectangle.Bottom || yTotalTop > rectangle.Bottom)
                        {
                            continue;
                        }

                        var maxBottom = Math.Min(ww.ClientRectangle.Bottom, rectangle.Bottom);
                        if (yTotalBottom > maxBottom)
                        {
                            yTotalBottom = maxBottom;
                        }

                        // The side line also requires ShowProfile and a bottom below the window
                        // top.
                        if (settings.ShowSideLine && yTotalBottom > 0 && settings.ShowProfile)
                        {
                            gr.DrawLine(pen, x, yTotalTop, x, yTotalBottom);
                        }

                        if (settings.ShowTotalInfo)
                        {
                            // The total label sits 1 pixel below the span, is 10 pixels wider than
                            // its text, and starts at the side line for Left or ends at it for
                            // Right.
                            var totalStr = TotalPrefix + VolumeAnalysisUtils.GetValueString(volumeAnalysisDataInfos[h1i].Total, settings.Field, symbol, formattedValueProvider);

                            var totalStrSize = gr.MeasureString(totalStr, totalFont);
                            totalRect.Width = totalStrSize.Width + 10;
                            totalRect.Y = (int)yTotalBottom + 1;
                            totalRect.X = settings.Position == HistogramPosition.Left ? x : x - totalRect.Width;

                            DrawingUtils.DrawTextRectangle(gr, Rectangle.Round(totalRect), 10, totalStr, settings.LabelBackBrush, pen.Color, null, false, totalStringFormat, totalFont);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, which stops drawing any remaining items and
                // histograms.
                Core.Instance.Loggers.Log(ex);
            }
            finally
            {
                gr.SmoothingMode = oldSmoothingMode;
            }
        }

        /// <summary>
        /// For Total, returns "ask/bid" on Left and "bid/ask" on Right, and an empty string for any
        /// other position. Other fields give their single formatted value.
        /// </summary>
        private string FormatItemValue(VolumeAnalysisItem item, VolumeAnalysisField field, HistogramPosition histogramPosition, Symbol symbol, IFormattedValueProvider formattedValueProvider)
        {
            if (field == VolumeAnalysisField.Total)
            {
                var ask = VolumeAnalysisUtils.GetValueString(item.GetValue(VolumeAnalysisField.Ask), VolumeAnalysisField.Ask, symbol, formattedValueProvider);
                var bid = VolumeAnalysisUtils.GetValueString(item.GetValue(VolumeAnalysisField.Bid), VolumeAnalysisField.Bid, symbol, formattedValueProvider);
                if (histogramPosition == HistogramPosition.Left)
                {
                    return ask + Separator + bid;
                }

                if (histogramPosition == HistogramPosition.Right)
                {
                    return bid + Separator + ask;
                }
            }
            else
            {
                return VolumeAnalysisUtils.GetValueString(item.GetValue(field), field, symbol, formattedValueProvider);
            }

            return string.Empty;
        }

        /// <summary>
        /// Applies the converter's Calculate when one is given, then maps the value to a screen Y
        /// against the axes buffer.
        /// </summary>
        private double GetY(double price, ChartWindow chartWindow, ChartSeriesDataConverter priceConverter, int axesBuffer)
        {
            var priceCalculated = price;
            if (priceConverter != null)
            {
                priceCalculated = priceConverter.Calculate(price);
            }

            return chartWindow.PointsConverter.GetScreenYFast(priceCalculated, axesBuffer);
        }

        /// <summary>
        /// Picks the pen and color by field group: Trade, Volume/Undefined, or Delta by sign. Any
        /// other group keeps VolumePen with Color.Empty. Outside the value area, under FullView or
        /// AreaOnly, alpha drops to 30% at width 1; otherwise Line styles get width 2. Example:
        /// alpha 255 becomes 76.
        /// </summary>
        private void GetHistogramStyle(double itemValue, bool isInValueArea, VolumeProfileHistogramSettings settings, out Pen histPen, out Brush fontBrush)
        {
            var group = VolumeAnalysisUtils.GetGroup(settings.Field);

            fontBrush = settings.FontBrush;
            histPen = settings.VolumePen;
            var color = Color.Empty;

            if (group == VolumeAnalysisResultItemFieldTypeGroup.Trade)
            {
                histPen = settings.TradePen;
                color = settings.TradeColor;
            }
            else if (group == VolumeAnalysisResultItemFieldTypeGroup.Volume || group == VolumeAnalysisResultItemFieldTypeGroup.Undefined)
            {
                histPen = settings.VolumePen;
                color = settings.VolumeColor;
            }
            else if (group == VolumeAnalysisResultItemFieldTypeGroup.Delta)
            {
                if (itemValue < 0)
                {
                    histPen = settings.NegativPen;
                    color = settings.NegativeColor;
                }
                else
                {
                    histPen = settings.PositivePen;
                    color = settings.PositiveColor;
                }
            }

            histPen.Width = OnePixel;
            histPen.Color = color;

            if (settings.ValueAreaView == VolumeProfileValueAreaView.FullView
                || settings.ValueAreaView == VolumeProfileValueAreaView.AreaOnly)
            {
                if (!isInValueArea)
                {
                    if (settings.Style == VolumeProfileStyle.Line
                        || settings.Style == VolumeProfileStyle.LineHistogram)
                    {
                        histPen.Width = OnePixel;
                    }

                    // FromArgb with a base color keeps its RGB and replaces only the alpha.
                    histPen.Color = Color.FromArgb((int)(color.A * 0.3), histPen.Color);
                    return;
                }
            }

            if (settings.Style == VolumeProfileStyle.Line
                || settings.Style == VolumeProfileStyle.LineHistogram)
            {
                histPen.Width = 2;
            }
        }

        /// <summary>
        /// Scales only the alpha channel. Example: alpha 200 with factor 0.3 gives 60.
        /// </summary>
        private Color WithAlpha(Color color, double factor)
        {
            return Color.FromArgb((int)(color.A * factor), color);
        }

        /// <summary>
        /// Chooses TradePen for Trade, DeltaDefaultPen for Delta, and VolumePen otherwise. Unlike
        /// GetHistogramStyle, it sets no color or width.
        /// </summary>
        private Pen GetSideLinePen(VolumeProfileHistogramSettings ds)
        {
            var group = VolumeAnalysisUtils.GetGroup(ds.Field);
            if (group == VolumeAnalysisResultItemFieldTypeGroup.Trade)
            {
                return ds.TradePen;
            }

            if (group == VolumeAnalysisResultItemFieldTypeGroup.Delta)
            {
                return ds.DeltaDefaultPen;
            }

            return ds.VolumePen;
        }

        #endregion
    }

    /// <summary>
    /// Информация о пересечении POC.
    /// </summary>
    public class POCIntersectionInfo
    {
        /// <summary>
        /// Copy of the POC bar rectangle at the time it was recorded.
        /// </summary>
        public RectangleF Rectangle;

        /// <summary>
        /// Not assigned by the renderer.
        /// </summary>
        public POCIntersectionState State;

        public double Price;

        public Brush Brush;

        public Pen Pen;
    }
}
