/*
 * Paints a depth-of-market history as horizontal price bands, coloring each band by its resting
 * size. Draw rebuilds the heatmap, monochrome and bid/ask palettes only when the settings they
 * depend on differ from cached copies. It then measures the visible size range with GetSizeRange
 * and walks bars from newest to oldest, letting ProcessLevels merge runs of equal size at one
 * price into a single band that grows leftward. A band ends when its size changes or its price
 * drops out of a bar; finished bands are painted in one pass, with a hover test feeding
 * HoveredSize. LevelItem objects come from a pool that Draw rewinds every frame and that assigning
 * Instrument empties.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow;

/// <summary>
/// Palettes, pens and the item pool persist between Draw calls, while the per-frame lookup
/// structures and the draw list are locals of Draw.
/// </summary>
public class DOMSurfaceRenderer : ChartBaseRenderer
{
    private Symbol instrument;
    private DomSurfaceSettings orderFlowRendererSettings;
    private readonly Chart ownerChart;
    private readonly LevelItemPool itemPool;

    public bool AbbreviateVolumes;

    /// <summary>
    /// Backing field for HoveredSize; Draw tracks the hovered size in a local of the same name and
    /// copies it here only after the whole scan.
    /// </summary>
    private double hoveredSize;
    private Pen hoverPen;
    private Pen extendLinePen;
    private Pen extendLineBackPen;
    /// <summary>
    /// Snapshots of the settings heatmapBrushes was built from; Draw compares them with the live
    /// settings each frame and rebuilds the palette on any difference.
    /// </summary>
    private Color cachedHeatmapColor1;
    private Color cachedHeatmapColor2;
    private Color cachedHeatmapColor3;
    private Color cachedHeatmapColor4;
    private Color cachedHeatmapColor5;
    /// <summary>
    /// Stored already clamped to at least 1, the same value BuildHeatmapPalette uses to derive its
    /// alpha.
    /// </summary>
    private int cachedContrast;
    private int cachedColorSet1;
    private int cachedColorSet2;
    private int cachedColorSet3;
    private int cachedColorSet4;
    /// <summary>
    /// Colors the bichrome and monochrome palettes were last built from, used the same way for
    /// change detection.
    /// </summary>
    private Color cachedBuyColor;
    private Color cachedSellColor;
    private Color cachedMonochromeColor;
    /// <summary>
    /// Heatmap gradient with one brush and one pen per step; its length is the sum of the four
    /// HeatmapColorSet counts.
    /// </summary>
    private SolidBrush[] heatmapBrushes;
    private Pen[] heatmapPens;
    /// <summary>
    /// 256-entry palettes indexed directly by alpha, so entry n carries alpha n.
    /// </summary>
    private ColorPalette buyPalette;
    private ColorPalette sellPalette;
    private ColorPalette monochromePalette;

    public Symbol Instrument
    {
        get
        {
            return instrument;
        }
        set
        {
            // Changing the instrument drops every pooled LevelItem instead of only rewinding the
            // pool.
            instrument = value;
            itemPool.Reset(true);
        }
    }

    public DomSurfaceSettings OrderFlowRendererSettings
    {
        get
        {
            return orderFlowRendererSettings;
        }
        set
        {
            orderFlowRendererSettings = value;
        }
    }

    /// <summary>
    /// Size of the band under the cursor from the last Draw pass that reached the hover test, or 0
    /// when none was hit; early returns from Draw leave it unchanged.
    /// </summary>
    public double HoveredSize
    {
        get
        {
            return hoveredSize;
        }
        private set
        {
            hoveredSize = value;
        }
    }

    public DOMSurfaceRenderer(Chart chart)
    {
        itemPool = new LevelItemPool();
        UseInAutoScale = true;
        ownerChart = chart;
        // Creates the hover and extend-line pens up front, so Draw never finds them null.
        ThemeChanged(applyToTable: true);
    }

    public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
    {
        // Nothing is drawn until both an instrument and settings have been assigned.
        if (Instrument == null || OrderFlowRendererSettings == null)
        {
            return;
        }
        ChartRendererDrawingAdvancedParams chartRendererDrawingAdvancedParams = advParams as ChartRendererDrawingAdvancedParams;
        if (chartRendererDrawingAdvancedParams == null || chartRendererDrawingAdvancedParams.EvnorixChart == null)
        {
            return;
        }
        if (!OrderFlowRendererSettings.ShowDomLevels)
        {
            return;
        }
        // Palettes are built lazily and reused across frames; each one is rebuilt only when it is
        // missing or a setting it depends on has changed.
        if (heatmapBrushes == null || cachedHeatmapColor1 != OrderFlowRendererSettings.HeatmapColor1 || cachedHeatmapColor2 != OrderFlowRendererSettings.HeatmapColor2 || cachedHeatmapColor3 != OrderFlowRendererSettings.HeatmapColor3 || cachedHeatmapColor4 != OrderFlowRendererSettings.HeatmapColor4 || cachedHeatmapColor5 != OrderFlowRendererSettings.HeatmapColor5 || cachedContrast != OrderFlowRendererSettings.DOMLevelsContrast || cachedColorSet1 != OrderFlowRendererSettings.HeatmapColorSet1 || cachedColorSet2 != OrderFlowRendererSettings.HeatmapColorSet2 || cachedColorSet3 != OrderFlowRendererSettings.HeatmapColorSet3 || cachedColorSet4 != OrderFlowRendererSettings.HeatmapColorSet4)
        {
            BuildHeatmapPalette();
        }
        if (monochromePalette == null || cachedMonochromeColor != OrderFlowRendererSettings.MonochromeColor.Color)
        {
            this.BuildMonochromePalette();
        }
        if (buyPalette == null || cachedBuyColor != OrderFlowRendererSettings.BichromeBuyColor.Color || cachedSellColor != OrderFlowRendererSettings.BichromeSellColor.Color)
        {
            this.BuildBichromePalette();
        }
        // The caller's clip is saved here and restored in the finally block, including after an
        // early return inside the try.
        RectangleF clipBounds = gr.ClipBounds;
        // Exceptions inside the drawing pass are swallowed by the empty catch, so a failed frame
        // keeps whatever was painted before the failure.
        try
        {
            List<ChartCashItemSeriesCacheScreenData> chartScreenData = chartRendererDrawingAdvancedParams.EvnorixChart.MainCashItemSeries.ChartScreenData;
            Rectangle clientRectangle = window.ClientRectangle;
            gr.SetClip(clientRectangle);
            // Each bar occupies intScale pixels; barX starts at the slot ending at the client
            // area's right edge and moves left one slot per history item.
            int intScale = (int)window.XScale;
            int barX = clientRectangle.Right - intScale;
            ChartMainPriceRenderer.ProcessBarWidth(window, out var _, out var _);
            double currentSymbolTickSize = ownerChart.Model.CurrentSymbolTickSize;
            // Band height is one tick in pixels, at least 1; for example, tick 0.25 and YScale 8
            // give 2 pixels and halfLevelHeight 1, so those bands are drawn as lines.
            int levelHeight = (int)((double)currentSymbolTickSize * window.YScale);
            levelHeight = Math.Max(1, levelHeight);
            int halfLevelHeight = (int)(levelHeight / 2.0);
            TradesOrderFlowLevel2ColoringMode level2ColoringMode = OrderFlowRendererSettings.Level2ColoringMode;
            // The visible range is widened by one tick on each side so that bands cut by the top
            // or bottom edge are still processed.
            double minPrice = Instrument.RoundPriceToTickSize(window.FminFloatY) - currentSymbolTickSize;
            double maxPrice = Instrument.RoundPriceToTickSize(window.FmaxFloatY) + currentSymbolTickSize;
            int right = clientRectangle.Right;
            double[] sizeRange = this.GetSizeRange(chartScreenData, minPrice, maxPrice);
            if (OrderFlowRendererSettings.Level2SizeMode == Level2OrderFlowSizeMode.Custom)
            {
                sizeRange[0] = OrderFlowRendererSettings.CustomLevel2MinSize;
                sizeRange[1] = OrderFlowRendererSettings.CustomLevel2MaxSize;
            }
            // With no visible levels, GetSizeRange returns MaxValue and MinValue, so this test
            // also ends the frame when there is nothing to draw or when every size is equal.
            if (sizeRange[0] > sizeRange[1] || sizeRange[1] - sizeRange[0] == 0.0)
            {
                return;
            }
            // Rewinds the pool without discarding objects: items from the previous frame are
            // handed out again, and ProcessLevels overwrites every field of each one.
            itemPool.Reset(clear: false);
            List<LevelItem> drawList = new List<LevelItem>();
            Dictionary<double, LevelItem> levelsByPrice = new Dictionary<double, LevelItem>();
            // Counts tick slots in the widened range plus a margin; for example, 99.0 to 101.0
            // with tick 0.25 gives 8 + 2 = 10. Up to 9999 slots use an array indexed by tick
            // distance from maxPrice, and larger ranges fall back to a dictionary keyed by exact
            // price.
            int levelCount = (int)((maxPrice - minPrice) / currentSymbolTickSize) + 2;
            LevelItem[] levelsByIndex = null;
            if (levelCount < 10000)
            {
                levelsByIndex = new LevelItem[levelCount];
            }
            // Only the first non-gap bar processed, which is the newest, sees this flag as true,
            // letting its new bands reach the right edge.
            bool extendLevels = OrderFlowRendererSettings.ExtendPriceLevels;
            int extendLineX = -1;
            // Bars are walked from newest to oldest, so a run of equal size keeps extending
            // leftward from the bar where it was first seen.
            for (int index = chartScreenData.Count - 1; index >= 0; index--)
            {
                ChartCashItemSeriesCacheScreenData chartCashItemSeriesCacheScreenData = chartScreenData[index];
                if (chartCashItemSeriesCacheScreenData.HistoryItem is DomSurfaceHistoryItem domSurfaceHistoryItem && !domSurfaceHistoryItem.Gap)
                {
                    if (domSurfaceHistoryItem.Bids != null)
                    {
                        this.ProcessLevels(window, domSurfaceHistoryItem.Bids, isBid: true, sizeRange[1], sizeRange[0], level2ColoringMode, minPrice, maxPrice, levelsByPrice, barX, intScale, drawList, halfLevelHeight, clientRectangle.Bottom, levelsByIndex, currentSymbolTickSize, extendLevels, right);
                    }
                    if (domSurfaceHistoryItem.Asks != null)
                    {
                        this.ProcessLevels(window, domSurfaceHistoryItem.Asks, isBid: false, sizeRange[1], sizeRange[0], level2ColoringMode, minPrice, maxPrice, levelsByPrice, barX, intScale, drawList, halfLevelHeight, clientRectangle.Bottom, levelsByIndex, currentSymbolTickSize, extendLevels, right);
                    }
                    // A tracked band not touched in this bar still has an older Left, because its
                    // price was absent or out of range here, so it is finished and moved to the
                    // draw list.
                    if (levelsByIndex == null)
                    {
                        int firstFinished = drawList.Count;
                        // Finished items are gathered first and removed afterwards, because a
                        // Dictionary cannot be modified while it is being enumerated.
                        foreach (KeyValuePair<double, LevelItem> item in levelsByPrice)
                        {
                            if (item.Value.Left != barX)
                            {
                                drawList.Add(item.Value);
                            }
                        }
                        for (int i = firstFinished; i < drawList.Count; i++)
                        {
                            levelsByPrice.Remove(drawList[i].Price);
                        }
                    }
                    else
                    {
                        for (int j = 0; j < levelsByIndex.Length; j++)
                        {
                            if (levelsByIndex[j] != null && levelsByIndex[j].Left != barX)
                            {
                                drawList.Add(levelsByIndex[j]);
                                levelsByIndex[j] = null;
                            }
                        }
                    }
                    if (extendLevels && OrderFlowRendererSettings.ExtendPriceLevels)
                    {
                        // Records the right edge of the newest non-gap bar as the x position of
                        // the extension line.
                        extendLineX = barX + intScale;
                    }
                    extendLevels = false;
                }
                // barX also moves left for gap bars, and gap bars finish no bands, so a band with
                // the same size on both sides of a gap is drawn straight across it.
                barX -= intScale;
            }
            // Bands still open after the oldest bar are added last.
            if (levelsByIndex == null)
            {
                foreach (KeyValuePair<double, LevelItem> item2 in levelsByPrice)
                {
                    drawList.Add(item2.Value);
                }
            }
            else
            {
                for (int k = 0; k < levelsByIndex.Length; k++)
                {
                    if (levelsByIndex[k] != null)
                    {
                        drawList.Add(levelsByIndex[k]);
                    }
                }
            }
            Rectangle empty = Rectangle.Empty;
            double hoveredSize = 0.0;
            for (int l = 0; l < drawList.Count; l++)
            {
                LevelItem level = drawList[l];
                // Bands under 3 pixels high are drawn as a single line at Top with the palette
                // pen.
                if (levelHeight < 3)
                {
                    gr.DrawLine(level.Pen, level.Left, level.Top, level.Right, level.Top);
                }
                else
                {
                    gr.FillRectangle(level.Brush, level.Left, level.Top, level.Right - level.Left, levelHeight);
                }
                // The hit test includes every edge; where bands overlap, the last one in the draw
                // list wins.
                if (chartRendererDrawingAdvancedParams.CursorPosition.X >= level.Left && chartRendererDrawingAdvancedParams.CursorPosition.X <= level.Left + (level.Right - level.Left) && chartRendererDrawingAdvancedParams.CursorPosition.Y >= level.Top && chartRendererDrawingAdvancedParams.CursorPosition.Y <= level.Top + levelHeight)
                {
                    empty = new Rectangle(level.Left, level.Top, level.Right - level.Left, levelHeight);
                    hoveredSize = level.Size;
                }
            }
            if (!empty.IsEmpty)
            {
                gr.DrawRectangle(hoverPen, empty);
                HoveredSize = hoveredSize;
            }
            else
            {
                HoveredSize = 0.0;
            }
            // No line is drawn when the newest non-gap bar sits in the rightmost slot, since its
            // edge then equals the client area's Right. For example, with Right 800, slot width 10
            // and the newest bar third from the right, the line falls at 780.
            if (extendLineX > 0 && extendLineX < clientRectangle.Right)
            {
                // The wider solid pen is drawn first as a backing under the dashed pen.
                gr.DrawLine(extendLineBackPen, extendLineX, clientRectangle.Top, extendLineX, clientRectangle.Bottom);
                gr.DrawLine(extendLinePen, extendLineX, clientRectangle.Top, extendLineX, clientRectangle.Bottom);
            }
        }
        catch
        {
        }
        finally
        {
            gr.SetClip(clipBounds);
        }
    }

    /// <summary>
    /// Returns the minimum and maximum size at visible prices across all non-gap bars, or MaxValue
    /// and MinValue when nothing is visible, which Draw treats as empty.
    /// </summary>
    private double[] GetSizeRange(List<ChartCashItemSeriesCacheScreenData> screenData, double minPrice, double maxPrice)
    {
        double[] range = new double[2];
        range[0] = double.MaxValue;
        range[1] = double.MinValue;
        for (int index = screenData.Count - 1; index >= 0; index--)
        {
            ChartCashItemSeriesCacheScreenData chartCashItemSeriesCacheScreenData = screenData[index];
            if (!(chartCashItemSeriesCacheScreenData.HistoryItem is DomSurfaceHistoryItem domSurfaceHistoryItem) || domSurfaceHistoryItem.Gap)
            {
                continue;
            }
            if (domSurfaceHistoryItem.Bids != null)
            {
                for (int i = 0; i < domSurfaceHistoryItem.Bids.Length; i++)
                {
                    DomSurfaceHistoryItemBidAskItem domSurfaceHistoryItemBidAskItem = domSurfaceHistoryItem.Bids[i];
                    // The break relies on bids being ordered from highest to lowest price, since
                    // every bid after the first one below the range is skipped.
                    if (domSurfaceHistoryItemBidAskItem.Price < minPrice)
                    {
                        break;
                    }
                    if (domSurfaceHistoryItemBidAskItem.Price > maxPrice)
                    {
                        continue;
                    }
                    if (domSurfaceHistoryItemBidAskItem.Size < range[0])
                    {
                        range[0] = domSurfaceHistoryItemBidAskItem.Size;
                    }
                    if (domSurfaceHistoryItemBidAskItem.Size > range[1])
                    {
                        range[1] = domSurfaceHistoryItemBidAskItem.Size;
                    }
                }
            }
            if (domSurfaceHistoryItem.Asks == null)
            {
                continue;
            }
            for (int j = 0; j < domSurfaceHistoryItem.Asks.Length; j++)
            {
                DomSurfaceHistoryItemBidAskItem domSurfaceHistoryItemBidAskItem2 = domSurfaceHistoryItem.Asks[j];
                // The break relies on asks being ordered from lowest to highest price, mirroring
                // the bid loop.
                if (domSurfaceHistoryItemBidAskItem2.Price > maxPrice)
                {
                    break;
                }
                if (domSurfaceHistoryItemBidAskItem2.Price < minPrice)
                {
                    continue;
                }
                if (domSurfaceHistoryItemBidAskItem2.Size < range[0])
                {
                    range[0] = domSurfaceHistoryItemBidAskItem2.Size;
                }
                if (domSurfaceHistoryItemBidAskItem2.Size > range[1])
                {
                    range[1] = domSurfaceHistoryItemBidAskItem2.Size;
                }
            }
        }
        return range;
    }

    /// <summary>
    /// Updates the open bands for one side of one bar. A level whose size equals the open band at
    /// its price only extends that band left. Otherwise a new band is rented, the older band at
    /// that price (if any) is finished into drawList, and the new band is colored by the chosen
    /// mode.
    /// </summary>
    private void ProcessLevels(ChartWindow window, DomSurfaceHistoryItemBidAskItem[] levels, bool isBid, double maxSize, double minSize, TradesOrderFlowLevel2ColoringMode coloringMode, double minPrice, double maxPrice, Dictionary<double, LevelItem> levelsByPrice, int barX, int barWidth, List<LevelItem> drawList, int halfLevelHeight, int bottom, LevelItem[] levelsByIndex, double tickSize, bool extendLevels, int rightEdge)
    {
        // Contrast is clamped to at least 1, so the contrast >= 0 test below always holds.
        // contrastThreshold is the size ratio at or below which bands are dimmed further; contrast
        // 50 gives 0.5.
        int contrast = Math.Max(OrderFlowRendererSettings.DOMLevelsContrast, 1);
        double contrastThreshold = (100 - contrast) / 100.0;
        for (int i = 0; i < levels.Length; i++)
        {
            DomSurfaceHistoryItemBidAskItem domSurfaceHistoryItemBidAskItem = levels[i];
            double price = domSurfaceHistoryItemBidAskItem.Price;
            double size = domSurfaceHistoryItemBidAskItem.Size;
            if (isBid)
            {
                if (price < minPrice)
                {
                    break;
                }
                if (price > maxPrice)
                {
                    continue;
                }
            }
            else
            {
                if (price > maxPrice)
                {
                    break;
                }
                if (price < minPrice)
                {
                    continue;
                }
            }
            // Slot index counted down from maxPrice in ticks, rounded to absorb floating-point
            // error; maxPrice 101.0, price 100.5 and tick 0.25 give 2.
            int levelIndex = (int)Math.Round((maxPrice - price) / tickSize);
            LevelItem previous = null;
            LevelItem level;
            if (levelsByIndex != null)
            {
                previous = levelsByIndex[levelIndex];
            }
            else
            {
                levelsByPrice.TryGetValue(price, out previous);
            }
            // Same size as the open band: only its left edge moves to this bar, so the whole run
            // is drawn as one rectangle.
            if (previous != null && previous.Size == size)
            {
                previous.Left = barX;
                continue;
            }
            level = itemPool.Rent();
            level.Price = price;
            level.Size = size;
            level.Right = barX + barWidth;
            level.Left = barX;
            // On the newest bar, new bands stretch to the client area's right edge instead of
            // ending at the bar's right side.
            if (extendLevels && barX < rightEdge)
            {
                level.Right = rightEdge;
            }
            if (levelsByIndex != null)
            {
                levelsByIndex[levelIndex] = level;
            }
            else
            {
                levelsByPrice[price] = level;
            }
            // A size change at an already open price closes the older band and reuses its Top,
            // skipping the screen conversion.
            if (previous != null)
            {
                level.Top = previous.Top;
                drawList.Add(previous);
            }
            else
            {
                // Centers the band vertically on the screen y of its price.
                level.Top = (int)window.PointsConverter.GetScreenYFast(price, bottom) - halfLevelHeight;
            }
            // Alpha scales with size relative to the range maximum and is clamped to 1..255 so it
            // can index the 256-entry palettes; size 20 with maxSize 100 gives ratio 0.2 and alpha
            // 51.
            double ratio = size / maxSize;
            int alpha = (int)(ratio * 255.0);
            if (alpha > 255)
            {
                alpha = 255;
            }
            else if (alpha < 1)
            {
                alpha = 1;
            }
            // At or below the threshold, alpha is divided by a divisor that runs from 6 at ratio 0
            // down to 2 at the threshold. With contrast 50, ratio 0.2 gives a divisor of 6 - 1.6 =
            // 4.4 and alpha 51 / 4.4 = 11; ratio 0.6 is above the threshold and keeps 153.
            if (contrast >= 0 && ratio <= contrastThreshold)
            {
                double divider = ratio / contrastThreshold * 4.0;
                divider = 5.0 - divider + 1.0;
                alpha = (int)(alpha / divider);
                alpha = Math.Max(1, alpha);
            }
            if (coloringMode == TradesOrderFlowLevel2ColoringMode.Bichrome)
            {
                level.Brush = (isBid ? buyPalette.Brushes[alpha] : sellPalette.Brushes[alpha]);
                level.Pen = (isBid ? buyPalette.Pens[alpha] : sellPalette.Pens[alpha]);
            }
            else if (coloringMode == TradesOrderFlowLevel2ColoringMode.Monochrome)
            {
                level.Brush = monochromePalette.Brushes[alpha];
                level.Pen = monochromePalette.Pens[alpha];
            }
            else
            {
                // Heatmap mode ignores alpha and picks a gradient step from where size falls
                // between minSize and maxSize; min 10, max 110, size 60 and 40 steps give 0.5 * 39
                // = 19.5, truncated to step 19.
                int colorIndex = (int)(Math.Max(0.0, Math.Min(1.0, (size - minSize) / (maxSize - minSize))) * (heatmapBrushes.Length - 1));
                level.Brush = heatmapBrushes[colorIndex];
                level.Pen = heatmapPens[colorIndex];
            }
        }
    }

    /// <summary>
    /// Builds a four-segment gradient through the five heatmap colors, with HeatmapColorSet1 to
    /// HeatmapColorSet4 steps per segment, and records the settings it was built from.
    /// </summary>
    private void BuildHeatmapPalette()
    {
        // Each color is unpacked into an A, R, G, B int array, the form
        // ChartUtils.GetGradientColor takes.
        int[][] colors = new int[5][];
        int[] color1 = new int[4]
        {
            OrderFlowRendererSettings.HeatmapColor1.A,
            OrderFlowRendererSettings.HeatmapColor1.R,
            OrderFlowRendererSettings.HeatmapColor1.G,
            OrderFlowRendererSettings.HeatmapColor1.B
        };
        colors[0] = color1;
        int[] color2 = new int[4]
        {
            OrderFlowRendererSettings.HeatmapColor2.A,
            OrderFlowRendererSettings.HeatmapColor2.R,
            OrderFlowRendererSettings.HeatmapColor2.G,
            OrderFlowRendererSettings.HeatmapColor2.B
        };
        colors[1] = color2;
        int[] color3 = new int[4]
        {
            OrderFlowRendererSettings.HeatmapColor3.A,
            OrderFlowRendererSettings.HeatmapColor3.R,
            OrderFlowRendererSettings.HeatmapColor3.G,
            OrderFlowRendererSettings.HeatmapColor3.B
        };
        colors[2] = color3;
        int[] color4 = new int[4]
        {
            OrderFlowRendererSettings.HeatmapColor4.A,
            OrderFlowRendererSettings.HeatmapColor4.R,
            OrderFlowRendererSettings.HeatmapColor4.G,
            OrderFlowRendererSettings.HeatmapColor4.B
        };
        colors[3] = color4;
        int[] color5 = new int[4]
        {
            OrderFlowRendererSettings.HeatmapColor5.A,
            OrderFlowRendererSettings.HeatmapColor5.R,
            OrderFlowRendererSettings.HeatmapColor5.G,
            OrderFlowRendererSettings.HeatmapColor5.B
        };
        colors[4] = color5;
        int[][] gradientColors = colors;
        cachedHeatmapColor1 = OrderFlowRendererSettings.HeatmapColor1;
        cachedHeatmapColor2 = OrderFlowRendererSettings.HeatmapColor2;
        cachedHeatmapColor3 = OrderFlowRendererSettings.HeatmapColor3;
        cachedHeatmapColor4 = OrderFlowRendererSettings.HeatmapColor4;
        cachedHeatmapColor5 = OrderFlowRendererSettings.HeatmapColor5;
        cachedContrast = Math.Max(OrderFlowRendererSettings.DOMLevelsContrast, 1);
        cachedColorSet1 = OrderFlowRendererSettings.HeatmapColorSet1;
        cachedColorSet2 = OrderFlowRendererSettings.HeatmapColorSet2;
        cachedColorSet3 = OrderFlowRendererSettings.HeatmapColorSet3;
        cachedColorSet4 = OrderFlowRendererSettings.HeatmapColorSet4;
        int count = OrderFlowRendererSettings.HeatmapColorSet1 + OrderFlowRendererSettings.HeatmapColorSet2 + OrderFlowRendererSettings.HeatmapColorSet3 + OrderFlowRendererSettings.HeatmapColorSet4;
        SolidBrush[] brushes = new SolidBrush[count];
        Pen[] pens = new Pen[count];
        // One alpha shared by every step, taken from the contrast percentage and capped at 180;
        // contrast 50 gives 127.5, rounded to 128, and contrast 80 gives 204, capped to 180.
        int alpha = (int)Math.Round(Math.Max(OrderFlowRendererSettings.DOMLevelsContrast, 1) / 100.0 * 255.0);
        if (alpha > 180)
        {
            alpha = 180;
        }
        // position runs on through all four segments, so the arrays stay in gradient order from
        // HeatmapColor1 to HeatmapColor5.
        int position = 0;
        for (int i = 0; i < OrderFlowRendererSettings.HeatmapColorSet1; i++)
        {
            // Step i of the segment between colors 1 and 2; the pen copies the brush color so thin
            // and filled bands match.
            SolidBrush solidBrush = ChartUtils.GetGradientColor(gradientColors[0], gradientColors[1], i, alpha);
            brushes[position] = solidBrush;
            pens[position] = new Pen(solidBrush.Color);
            position++;
        }
        for (int j = 0; j < OrderFlowRendererSettings.HeatmapColorSet2; j++)
        {
            SolidBrush solidBrush2 = ChartUtils.GetGradientColor(gradientColors[1], gradientColors[2], j, alpha);
            brushes[position] = solidBrush2;
            pens[position] = new Pen(solidBrush2.Color);
            position++;
        }
        for (int k = 0; k < OrderFlowRendererSettings.HeatmapColorSet3; k++)
        {
            SolidBrush solidBrush3 = ChartUtils.GetGradientColor(gradientColors[2], gradientColors[3], k, alpha);
            brushes[position] = solidBrush3;
            pens[position] = new Pen(solidBrush3.Color);
            position++;
        }
        for (int l = 0; l < OrderFlowRendererSettings.HeatmapColorSet4; l++)
        {
            SolidBrush solidBrush4 = ChartUtils.GetGradientColor(gradientColors[3], gradientColors[4], l, alpha);
            brushes[position] = solidBrush4;
            pens[position] = new Pen(solidBrush4.Color);
            position++;
        }
        // The fields are replaced only after both arrays are fully filled.
        heatmapBrushes = brushes;
        heatmapPens = pens;
    }

    /// <summary>
    /// Fills 256 brushes and pens with the monochrome color at alphas 0 to 255, so ProcessLevels
    /// can index them by alpha.
    /// </summary>
    private void BuildMonochromePalette()
    {
        ColorPalette palette = new ColorPalette();
        for (int i = 0; i < 256; i++)
        {
            SolidBrush solidBrush = new SolidBrush(Color.FromArgb(i, OrderFlowRendererSettings.MonochromeColor.Color));
            palette.Brushes[i] = solidBrush;
            palette.Pens[i] = new Pen(solidBrush);
        }
        cachedMonochromeColor = OrderFlowRendererSettings.MonochromeColor.Color;
        monochromePalette = palette;
    }

    /// <summary>
    /// Builds the buy and sell palettes together in the same way; bids draw from the buy palette
    /// and asks from the sell palette.
    /// </summary>
    private void BuildBichromePalette()
    {
        ColorPalette buy = new ColorPalette();
        ColorPalette sell = new ColorPalette();
        for (int i = 0; i < 256; i++)
        {
            SolidBrush solidBrush = new SolidBrush(Color.FromArgb(i, OrderFlowRendererSettings.BichromeBuyColor.Color));
            buy.Brushes[i] = solidBrush;
            buy.Pens[i] = new Pen(solidBrush);
            solidBrush = new SolidBrush(Color.FromArgb(i, OrderFlowRendererSettings.BichromeSellColor.Color));
            sell.Brushes[i] = solidBrush;
            sell.Pens[i] = new Pen(solidBrush);
        }
        cachedBuyColor = OrderFlowRendererSettings.BichromeBuyColor.Color;
        cachedSellColor = OrderFlowRendererSettings.BichromeSellColor.Color;
        buyPalette = buy;
        sellPalette = sell;
    }

    /// <summary>
    /// Recreates the hover and extend-line pens from the current theme; the constructor also calls
    /// this.
    /// </summary>
    public override void ThemeChanged(bool applyToTable)
    {
        base.ThemeChanged(applyToTable);
        hoverPen = new Pen(ThemeManager.Instance.CurrentTheme.WarningColor)
        {
            Width = 1f,
            DashStyle = System.Drawing.Drawing2D.DashStyle.Dash
        };
        extendLinePen = new Pen(ThemeManager.Instance.CurrentTheme.AccentTextColor)
        {
            DashStyle = System.Drawing.Drawing2D.DashStyle.Dash
        };
        extendLineBackPen = new Pen(ThemeManager.Instance.CurrentTheme.SecondaryBackColor)
        {
            DashStyle = System.Drawing.Drawing2D.DashStyle.Solid,
            Width = 3f
        };
    }

    /// <summary>
    /// Parallel brush and pen arrays indexed by alpha.
    /// </summary>
    private class ColorPalette
    {
        public SolidBrush[] Brushes = new SolidBrush[256];
        public Pen[] Pens = new Pen[256];
    }

    /// <summary>
    /// One band: a price and size spanning screen columns Left to Right at row Top, with the brush
    /// and pen chosen for it.
    /// </summary>
    private class LevelItem
    {
        public double Price;
        public double Size;
        public SolidBrush Brush;
        public Pen Pen;
        public int Top;
        public int Right = -1;
        public int Left = -1;
    }

    /// <summary>
    /// Preallocated LevelItems handed out in order; every call is serialized on syncRoot.
    /// </summary>
    private class LevelItemPool
    {
        private const int GrowStep = 1000;
        private int nextIndex;
        private readonly object syncRoot = new object();
        private LevelItem[] items = new LevelItem[0];

        public LevelItem Rent()
        {
            lock (syncRoot)
            {
                // Hands out the next preallocated item; only when all are in use does the store
                // grow by GrowStep.
                if (nextIndex < items.Length)
                {
                    return items[nextIndex++];
                }
                Grow(GrowStep);
                return items[nextIndex++];
            }
        }

        /// <summary>
        /// With clear false, existing items stay allocated and Rent returns them again from the
        /// start; with clear true they are dropped and the next Rent allocates fresh ones.
        /// </summary>
        public void Reset(bool clear = false)
        {
            lock (syncRoot)
            {
                nextIndex = 0;
                if (clear)
                {
                    items = new LevelItem[0];
                }
            }
        }

        private void Grow(int count)
        {
            // Existing items are copied over so those already rented stay in place, and only the
            // new tail is filled with fresh objects.
            LevelItem[] grown = new LevelItem[items.Length + count];
            items.CopyTo(grown, 0);
            for (int i = items.Length; i < grown.Length; i++)
            {
                grown[i] = new LevelItem();
            }
            items = grown;
        }
    }
}
