/*
 * Draws TPO profiles made of letter cells onto a chart window, together with extended value-area,
 * POC and singles lines, POC rays, open/close bars and initial-balance markers, and handles the
 * mouse, double-click and context-menu actions that split, merge or toggle those profiles. Draw
 * makes three passes over the cash item's profiles: it gathers volume and delta ranges for the
 * visible ones, extends level lines across all of them, then paints each visible profile either as
 * one column per bar (split) or as price rows (merged), with FindLetterBrushes choosing each
 * cell's colors. While painting, Draw rebuilds the clickable zones keyed by profile LeftTime and
 * records the hovered profile and bar. The mouse handlers read those zones to set LastHoveredDate,
 * which the next Draw uses to place two shared toggle buttons under the selected profile. Menu and
 * double-click handlers change profile flags through HoveredProfile or the cash item and then ask
 * the chart to redraw its buffer.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.TPO
{
    /// <summary>
    /// Renderer for a TPOChart; its fields carry hover and click results from one Draw call to the
    /// next mouse or menu event.
    /// </summary>
    public class TPOChartRenderer : ChartBaseRenderer
    {
      
        /// <summary>
        /// Read afresh on every Draw, so replacing it takes effect on the next paint.
        /// </summary>
        public TPOChartSettings TPOChartSettings { get; set; }
        /// <summary>
        /// Set at the end of each completed Draw to the profile with a letter cell under the
        /// cursor, or null if there is none; the context menu, double-click, merge and toggle
        /// handlers all act on it.
        /// </summary>
        public TPOChartItem HoveredProfile { get; private set; }
        /// <summary>
        /// Bar index of the first letter cell found under the cursor in the hovered profile, or -1
        /// when none; "Split Current Bar" uses it.
        /// </summary>
        private int CurrentHoveredBarIndex { get; set; }
        /// <summary>
        /// Maps each drawn profile's LeftTime to its screen rectangle; it is replaced as a whole on
        /// each completed Draw and searched by GetHoveredProfileItemDate on mouse down.
        /// </summary>
        private Dictionary<DateTime, Rectangle> ClickableZones { get; set; } = new Dictionary<DateTime, Rectangle>();
        /// <summary>
        /// LeftTime of the profile picked by the last mouse down; DateTime.MinValue means no
        /// profile is picked. DrawClickableArea shows the toggle buttons under the profile with
        /// this time, and the button callbacks look the profile up by it.
        /// </summary>
        private DateTime LastHoveredDate = DateTime.MinValue;
        /// <summary>
        /// Source of the model, sessions, modifier keys and main cash item read by drawing and by
        /// the handlers.
        /// </summary>
        private readonly TPOChart TPOChart;
        /// <summary>
        /// Reused for every profile's value-area histogram in Draw.
        /// </summary>
        private readonly VolumeProfileHistogramRenderer volumeProfileHistogramRenderer;
        /// <summary>
        /// One split-toggle button shared by all profiles; DrawClickableArea moves it under
        /// whichever profile is picked before drawing it.
        /// </summary>
        private readonly TPOClickableRect PolygonOpenClose;
        /// <summary>
        /// One POC-ray toggle button shared by all profiles, drawn to the right of the split
        /// button.
        /// </summary>
        private readonly TPOClickableRect PocRayClickableRect;

        /// <summary>
        /// Wires each button to its click callback; button captions are set later in Localize.
        /// </summary>
        public TPOChartRenderer(TPOChart chart, TPOChartSettings tpoChartSettings)
        {
            this.TPOChartSettings = tpoChartSettings;
            this.TPOChart = chart;
            this.PolygonOpenClose = new TPOClickableRect();
            this.PolygonOpenClose.OnClick(this.PolygonOpenClose_OnClick);
            this.PocRayClickableRect = new TPOClickableRect();
            this.PocRayClickableRect.OnClick(this.PocRayClickableRect_OnClick);
            this.volumeProfileHistogramRenderer = new VolumeProfileHistogramRenderer();
        }

        /// <summary>
        /// Returns early unless the advanced params carry a chart with a main series and screen
        /// data. Clipping is limited to the window and restored in finally even when drawing
        /// throws; any exception is logged rather than rethrown, and the hover fields and zones are
        /// updated only when the whole pass finishes.
        /// </summary>
        public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
            // Base drawing runs first and always, even when the TPO-specific checks below end the
            // call.
            base.Draw(gr, window, windowsContainer, advParams);

            if (advParams is not ChartRendererDrawingAdvancedParams drawingParams)
                return;
            if (drawingParams.EvnorixChart is null)
                return;
            if (drawingParams.EvnorixChart.MainCashItemSeries is null)
                return;
            if (drawingParams.EvnorixChart.MainCashItemSeries.ChartScreenData is not { } chartScreenData)
                return;
            // Saved so the clip set below can be undone in finally whatever happens in the try
            // block.
            var previousClipBounds = gr.ClipBounds;

            try
            {
                var clientRectangle = window.ClientRectangle;

                // Keeps letters, rays and lines that reach past the window edges from painting
                // outside its client rectangle.
                gr.SetClip(clientRectangle);

                // Cell width in pixels is the horizontal scale rounded; the ShowVA branch divides
                // by 1 either way. Example: XScale 10.4 gives 10.
                var LetterWidthFull = (int)Math.Round(window.XScale / (this.TPOChartSettings.ShowVA ? 1 : 1));
                // Cell height: with FixedRatio it equals the cell width, giving square cells;
                // otherwise it is the pixel height of one custom price step, YScale × TickSize ×
                // CustomStep. Example: 200 px per price unit, tick 0.01, CustomStep 4 gives 8 px.
                // It never drops below 1.
                var letterStep = Math.Max(1, this.TPOChartSettings.FixedRatio ? LetterWidthFull : (int)Math.Round(window.YScale * drawingParams.EvnorixChart.Model.Symbol.TickSize * this.TPOChartSettings.CustomStep));
                // Used to center a cell on its price (top = screen Y of price minus this).
                // Math.Round sends halves to the even value, so a step of 8 gives 4 and a step of
                // 5 gives 2.
                var halfLetterStep = (int)Math.Round((letterStep / 2d));

                // Collected in locals during the pass and copied to the properties only at the
                // end, so an aborted pass leaves the previous hover state in place.
                TPOChartItem hoveredProfile = null;
                var currentHoveredBarIndex = -1;

                // Length of the initial-balance window in the same tick units as bar TicksLeft;
                // passed to FindLetterBrushes for the area style.
                var initialBalanceRange = this.TPOChartSettings.InitialBalanceRange;

                var font = this.TPOChartSettings.Font1;

                // Font grows with cell width: above 16 px Font3, 13–16 px Font2, otherwise Font1.
                if (LetterWidthFull > 16)
                {
                    font = this.TPOChartSettings.Font3;
                }
                else if (LetterWidthFull > 12)
                {
                    font = this.TPOChartSettings.Font2;
                }

                // The time span on screen, compared below with profile Ticks; an empty screen data
                // set makes First throw, which the outer catch logs, so nothing else is drawn.
                var visibleTimeLeft = chartScreenData.First().Time;
                var visibleTimeRight = chartScreenData.Last().Time;
                // Letters are drawn only when cells are at least 9 px wide and tall enough for the
                // font; with a font height of 13 the step must be at least 12.
                var drawText = LetterWidthFull >= 9 && letterStep >= (font.Height - 1);
                // Cells narrower than 9 px cannot hold text, so they are filled as boxes even in
                // letter style.
                var drawRect = this.TPOChartSettings.DisplayStyle == TPOChartDisplayStyle.Boxes || LetterWidthFull < 9;
                // Cell borders only when cells exceed 1 px in width and 2 px in height, so tiny
                // cells are not covered by lines.
                var drawShadow = drawRect && LetterWidthFull > 1 && letterStep > 2;

                var pointConverterSettings = new PointConverterSettings(true);

                // Built fresh so zones of profiles no longer drawn drop out when it replaces
                // ClickableZones at the end.
                Dictionary<DateTime, Rectangle> newClickableZones = new Dictionary<DateTime, Rectangle>();
                // The main series' cash item must be a TPOChartCasheItem; any other type throws
                // here and the outer catch logs it.
                var cashItem = (TPOChartCasheItem) drawingParams.EvnorixChart.MainCashItemSeries.CashItem;
                var priceData = cashItem.historicalData;

                // Rays are painted before everything else so profile letters and lines cover them.
                this.DrawPocRays(gr, cashItem, window, clientRectangle, LetterWidthFull, halfLetterStep);

                // Ranges of TotalVolume and TotalDelta across visible profiles, used as the scale
                // for the VolumeProfile and DeltaProfile coloring modes.
                var maxTotalVolume = new MinMax();
                var maxTotalDelta = new MinMax();

                // First pass: only profiles whose time span overlaps the visible span, and only
                // those with volume info, feed the ranges.
                foreach (var profileItem in cashItem.Profiles)
                {
                    if (profileItem.RightTime.Ticks < visibleTimeLeft)
                        continue;
                    if (profileItem.LeftTime.Ticks > visibleTimeRight)
                        continue;

                    var volumeAnalysisTotal = profileItem.GetTPOChartItemVolumeInfo(cashItem.historicalData, this.TPOChart.Model.SessionsContainer);

                    if (volumeAnalysisTotal == null)
                        continue;

                    maxTotalVolume.Min = Math.Min(volumeAnalysisTotal.TotalVolume, maxTotalVolume.Min);
                    maxTotalVolume.Max = Math.Max(volumeAnalysisTotal.TotalVolume, maxTotalVolume.Max);

                    maxTotalDelta.Min = Math.Min(volumeAnalysisTotal.TotalDelta, maxTotalDelta.Min);
                    maxTotalDelta.Max = Math.Max(volumeAnalysisTotal.TotalDelta, maxTotalDelta.Max);
                }

                // The line pass logs its own exceptions so a failure here still lets the letters
                // be drawn.
                try
                {
                    // Pens are built once per Draw and shared by all queued lines of the same
                    // kind.
                    var penVaVal = Utils.ProcessPen(this.TPOChartSettings.VAHVALColor.Color, this.TPOChartSettings.VAHVALLineWidth, this.TPOChartSettings.VAHVALLineStyle);
                    var penPoc = Utils.ProcessPen(this.TPOChartSettings.POCColor.Color, this.TPOChartSettings.POCLineWidth, this.TPOChartSettings.POCLineStyle);
                    var penSingles = Utils.ProcessPen(this.TPOChartSettings.SinglesColor.Color, this.TPOChartSettings.SinglesLineWidth, this.TPOChartSettings.SinglesLineStyle);

                    // Pending lines keyed by price; each entry holds its start point, pen and
                    // kind. Because of the key, when one profile queues the same price more than
                    // once the later kind wins (POC over value area, singles over POC).
                    var plotInfo = new Dictionary<double, TPOPlotInfo>();
                    // After the loop lastX holds the right edge of the last profile in the list,
                    // which is where still-pending lines end.
                    int lastX = 0;
                    int firstX = 0;

                    // This pass walks every profile, including off-screen ones, so a line from a
                    // profile outside the view can still run across the visible area.
                    foreach (var profileItem in cashItem.Profiles)
                    {
                        if (profileItem.Profiles.Count == 0)
                            continue;

                        // This profile's price span; a pending line stops at this profile's left
                        // edge when its price falls inside it.
                        var maxPrice = profileItem.Profiles.Max(f => f.Key);
                        var minPrice = profileItem.Profiles.Min(f => f.Key);

                        firstX = (int)Math.Round(window.PointsConverter.GetScreenX(profileItem.LeftTime.Ticks, pointConverterSettings));
                        lastX = (int)Math.Round(window.PointsConverter.GetScreenX(profileItem.RightTime.Ticks, pointConverterSettings));

                        List<double> toDelete = new List<double>();

                        foreach (var plotItem in plotInfo)
                        {
                            // A line whose kind is not set to extend ends at the very next
                            // profile; one that extends keeps going until a profile covers its
                            // price. Example: POC 100.5 from profile A with ExtendPOC on; if B
                            // spans 99–101 the line is drawn from A's left edge to B's and
                            // dropped, if B spans 102–104 it goes on to C.
                            var skipCheck = false;

                            if (plotItem.Value.PlotType == TPOPlotType.VA && !this.TPOChartSettings.ExtendValueAreaLines)
                                skipCheck = true;
                            else if (plotItem.Value.PlotType == TPOPlotType.POC && !this.TPOChartSettings.ExtendPOC)
                                skipCheck = true;
                            else if (plotItem.Value.PlotType == TPOPlotType.Singles && !this.TPOChartSettings.ExtendSingles)
                                skipCheck = true;

                            if (skipCheck || (plotItem.Key >= minPrice && plotItem.Key <= maxPrice))
                            {
                                gr.DrawLine(plotItem.Value.Pen, plotItem.Value.X, plotItem.Value.Y, firstX, plotItem.Value.Y);
                                toDelete.Add(plotItem.Key);
                            }
                        }

                        // Removal happens after the loop because the dictionary cannot change
                        // while it is enumerated.
                        foreach (var rem in toDelete)
                        {
                            plotInfo.Remove(rem);
                        }

                        // Only levels inside the window's visible price range are queued. The
                        // upper value-area line sits half a row above its price and the lower half
                        // a row below, so the two lines border the outer edges of the value-area
                        // cells.
                        if (this.TPOChartSettings.ShowValueArea)
                        {
                            if (profileItem.VolumeAreaUpperPrice >= window.FminFloatY && profileItem.VolumeAreaUpperPrice <= window.FmaxFloatY)
                            {
                                plotInfo[profileItem.VolumeAreaUpperPrice] = new TPOPlotInfo(firstX, (int)Math.Round(window.PointsConverter.GetScreenY(profileItem.VolumeAreaUpperPrice) - halfLetterStep), penVaVal, TPOPlotType.VA);
                            }

                            if (profileItem.VolumeAreaDownPrice >= window.FminFloatY && profileItem.VolumeAreaDownPrice <= window.FmaxFloatY)
                            {
                                plotInfo[profileItem.VolumeAreaDownPrice] = new TPOPlotInfo(firstX, (int)Math.Round(window.PointsConverter.GetScreenY(profileItem.VolumeAreaDownPrice) + halfLetterStep), penVaVal, TPOPlotType.VA);
                            }
                        }

                        // POC is queued at the row center unless the POC type is None.
                        if (this.TPOChartSettings.POCType != TPOChartPOCType.None && profileItem.POCLevel >= window.FminFloatY && profileItem.POCLevel <= window.FmaxFloatY)
                        {
                            plotInfo[profileItem.POCLevel] = new TPOPlotInfo(firstX, (int)Math.Round(window.PointsConverter.GetScreenY(profileItem.POCLevel)), penPoc, TPOPlotType.POC);
                        }

                        // Each single price inside the visible range gets its own pending line.
                        if (this.TPOChartSettings.ShowSingles && profileItem.Singles != null)
                        {

                            foreach(var price in profileItem.Singles)
                            {
                                if (price >= window.FminFloatY && price <= window.FmaxFloatY)
                                {
                                    plotInfo[price] = new TPOPlotInfo(firstX, (int)Math.Round(window.PointsConverter.GetScreenY(price)), penSingles, TPOPlotType.Singles);
                                }
                            }
                        }
                    }

                    // Whatever is still pending runs to the right edge of the last profile.
                    foreach (var itemToPlot in plotInfo)
                    {
                        gr.DrawLine(itemToPlot.Value.Pen, itemToPlot.Value.X, itemToPlot.Value.Y, lastX, itemToPlot.Value.Y);
                    }
                }
                catch (Exception ex)
                {
                    Core.Instance.Loggers.Log(ex);
                }

                // Third pass: paints each visible, non-empty profile and collects its hover and
                // click data.
                foreach (var profileItem in cashItem.Profiles)
                {
                    if (profileItem.RightTime.Ticks < visibleTimeLeft)
                        continue;
                    if (profileItem.LeftTime.Ticks > visibleTimeRight)
                        continue;
                    if (profileItem.Profiles.Count == 0)
                        continue;

                    // Only the first cell found under the cursor sets these, so later cells in the
                    // same profile do not change the bar index.
                    var hoverProfileRectangle = false;
                    int currentTargetBarIndex = -1;

                    // May be null; coloring modes that need volume data then give no cell
                    // background.
                    var profileInfo = profileItem.GetTPOChartItemVolumeInfo(priceData, TPOChart.Model.SessionsContainer);

                    var currentX = (int)Math.Round(window.PointsConverter.GetScreenX(profileItem.LeftTime.Ticks, pointConverterSettings));
                    var rightX = (int)Math.Round(window.PointsConverter.GetScreenX(profileItem.RightTime.Ticks, pointConverterSettings));
                    var maxY = (int)Math.Round(window.PointsConverter.GetScreenY(profileItem.Profiles.Max(f => f.Key)));
                    var minY = (int)Math.Round(window.PointsConverter.GetScreenY(profileItem.Profiles.Min(f => f.Key)));

                    // Time of the profile's first bar, the base from which the initial-balance
                    // area is measured.
                    var currentTicksX = priceData[profileItem.LeftIndex, SeekOriginHistory.Begin].TicksLeft;

                    // Spans the profile's time range and its price range, from half a row above
                    // the highest price; its height adds one cell width below the lowest price.
                    // Example: maxY 100, minY 180, half step 4, width 10 gives top 96 and height
                    // 90.
                    var profileRect = new Rectangle(currentX, maxY - halfLetterStep, rightX - currentX, minY - maxY + LetterWidthFull);

                    // Rectangle is a struct, so this is an independent copy: profileRect stays the
                    // histogram base while originalProfileRect is narrowed below and used as
                    // letter origin and clickable zone.
                    var originalProfileRect = profileRect;

                    // An overloaded profile is shown only as a filled rectangle with a message; it
                    // gets no letters, bar, markers, clickable zone or hover.
                    if (profileItem.Overloaded)
                    {
                        gr.FillRectangle(this.TPOChartSettings.InvalidProfileColor.Brush, profileRect);
                        gr.DrawString(loc._("Invalid profile, too wide"), TPOChart.Font, this.TPOChartSettings.InvalidProfileTextColor.Brush, profileRect, Utils.StringFormatCenterCenter);
                    }
                    else
                    {
                        if (this.TPOChartSettings.ShowVA && profileInfo != null)
                        {
                            // The converter stays null unless the main price series uses log or
                            // relative data.
                            ChartSeriesDataConverter converter = null;

                            if (drawingParams.MainPriceRenderer.cashSettings.DataType == ChartCashItemSeriesDataType.Log)
                                converter = drawingParams.EvnorixChart.cashItemSeriesSettings.logDataConverter;
                            else if (drawingParams.MainPriceRenderer.cashSettings.DataType == ChartCashItemSeriesDataType.Relative)
                                converter = drawingParams.EvnorixChart.cashItemSeriesSettings.relativeDataConverter;

                            var vaValue = new VolumeProfileHistogramParameters() { VolumeAnalysisData = profileInfo.VolumeAnalysisData, Settings = this.TPOChartSettings.VAHistogramSettings };

                            var rect = profileRect;

                            // Histogram width is VAWidthPercentage of the profile width,
                            // right-aligned. Example: profile 200 px, 30% gives 60 px starting at
                            // Right − 60.
                            rect.Width = (int)Math.Round((profileRect.Width * this.TPOChartSettings.VAWidthPercentage / 100d));
                            rect.X = profileRect.Right - rect.Width;

                            // With active sessions the histogram is instead 30% of the width of
                            // the bars from the open to the close index, ending at the close bar's
                            // screen X, and the letter area is narrowed to that bar width.
                            // Example: indexes 10 and 29 at 10 px per bar give 200 px and a 60 px
                            // histogram.
                            if (this.TPOChart.Model.SessionsContainer is not null &&  this.TPOChart.Model.SessionsContainer.ActiveSessions.Any())
                            {
                                var indexes = profileItem.CalculateOpenCloseProfileIndex(cashItem.historicalData, TPOChart.Model.SessionsContainer);
                                var width = (indexes.Item2 - indexes.Item1 + 1) * LetterWidthFull;

                                rect.Width = (int)Math.Round(width * 0.30);

                                var closeX = (int)Math.Round(window.PointsConverter.GetScreenX(indexes.Item2));
                                rect.X = closeX - rect.Width;
                                originalProfileRect.Width = width;
                            }
                            
                            this.volumeProfileHistogramRenderer.DrawVolumeProfileHistogram(new VolumeProfileHistogramParameters[] {vaValue}, 
                                drawingParams.Symbol, gr, window, converter,
                                rect, 
                                TPOChart.VolumeAnalysisRenderersSet.GeneralSettings.CustomStep, TPOChart.Model.CurrentSymbolTickSize,
                                null, 1d, null, false, 
                                drawingParams.formattedValueProvider, double.MaxValue, double.MinValue);
                        }

                        // Split layout: one column per bar, each showing that bar's low-to-high
                        // range, starting at the letter area's left edge.
                        if (profileItem.Splitted)
                        {
                            // One row's price height. Example: CustomStep 4 and tick 0.25 give
                            // 1.0.
                            var customStep = this.TPOChartSettings.CustomStep * drawingParams.Symbol.TickSize;
                            int relativeX = originalProfileRect.Left;
                            int letterIndex = 0;

                            for (int i = profileItem.LeftIndex; i <= profileItem.RightIndex; i++)
                            {
                                var data = priceData[i, SeekOriginHistory.Begin];

                                // A bar outside the sessions leaves an empty column and does not
                                // consume a letter, since the letter index is advanced only
                                // further down.
                                if (TPOChart.Model.SessionsContainer != null && !TPOChart.Model.SessionsContainer.ContainsDate(data.TicksLeft))
                                {
                                    relativeX += LetterWidthFull;
                                    continue;
                                }


                                // Prices are snapped to the row grid and held as decimal, so
                                // stepping through rows by repeated addition stays on the grid and
                                // the equality checks against open, close and halfback below can
                                // match.
                                var priceLow = (decimal)data[PriceType.Low].RoundToIncrement(customStep);
                                var priceHigh = (decimal)data[PriceType.High].RoundToIncrement(customStep);

                                var open = (decimal)data[PriceType.Open].RoundToIncrement(customStep);
                                var close = (decimal)data[PriceType.Close].RoundToIncrement(customStep);

                                // Halfback is the bar's high-low midpoint snapped to the grid.
                                var halfBack = (decimal)((data[PriceType.High] + data[PriceType.Low]) / 2).RoundToIncrement(customStep);

                                var y = (int)Math.Round(window.PointsConverter.GetScreenY((double)priceLow) - halfLetterStep);

                                var direction = TPOChartLetterDirection.None;
                                // Open above close marks a Down bar and open below close an Up
                                // bar. Example: open 101, close 100 gives change 1 and Down.
                                var change = (data[PriceType.Open] - data[PriceType.Close]).RoundToIncrement(customStep);

                                if (change > 0)
                                    direction = TPOChartLetterDirection.Down;
                                else if (change < 0)
                                    direction = TPOChartLetterDirection.Up;
                                
                                // Character at letterIndex in the localized letter list;
                                // letterIndex advances once per in-session bar.
                                var identifier = loc.LettersName()[letterIndex].ToString();

                                double migratingPOC;


                                // Missing bars leave migratingPOC at 0, so the comparison in the
                                // call below fails for every non-zero price.
                                profileItem.MigratingPOCs.TryGetValue(i, out migratingPOC);

                                // One cell per grid step from low to high inclusive. Example: low
                                // 100, high 102, step 1 gives three cells.
                                for (var price = priceLow; price <= priceHigh; price += (decimal)customStep)
                                {
                                    y = (int)Math.Round(window.PointsConverter.GetScreenY((double)price) - halfLetterStep);
                                    // The cell is one letter wide and one row tall, with its top
                                    // at the price's screen Y minus half a row.
                                    var letterRect = new Rectangle(relativeX, y, LetterWidthFull, letterStep);

                                    var containsCursor = letterRect.Contains(drawingParams.CursorPosition);

                                    if (!hoverProfileRectangle & containsCursor)
                                    {
                                        hoverProfileRectangle = true;
                                        currentTargetBarIndex = i;
                                    }
                                    var doubleprice = (double)price;


                                    // Cell colors depend on the bar's direction, its position in
                                    // the profile (i − LeftIndex), the cursor and whether this row
                                    // is the bar's migrating POC.
                                    var (brush, fontBrush) = this.FindLetterBrushes(profileItem, doubleprice, direction, i, drawRect, i - profileItem.LeftIndex, priceData, maxTotalVolume, maxTotalDelta, profileInfo, containsCursor, initialBalanceRange, currentTicksX, price == (decimal)migratingPOC);

                                    if (drawRect && brush != null)
                                        gr.FillRectangle(brush, letterRect);

                                    if (drawText)
                                        gr.DrawString(identifier, font, fontBrush, letterRect, Utils.StringFormatCenterCenter);

                                    if (drawShadow)
                                    {
                                        gr.DrawLine(this.TPOChartSettings.LetterBorderColor.Pen, relativeX, y, relativeX, y + letterStep);
                                        gr.DrawLine(this.TPOChartSettings.LetterBorderColor.Pen, relativeX, y, relativeX + LetterWidthFull, y);
                                        gr.DrawLine(this.TPOChartSettings.LetterBorderColor.Pen, relativeX, y + letterStep, relativeX + LetterWidthFull, y + letterStep);
                                    }

                                    // The profile's first bar marks its open as profile open and
                                    // the last bar marks its close as profile close; those cells
                                    // take no bar-level flags, while any other cell may combine
                                    // open, close and halfback flags.
                                    var letterType = TPOChartLetterType.None;

                                    if (i == profileItem.LeftIndex && price == open)
                                        letterType = TPOChartLetterType.OpenOfProfile;
                                    else if (i == profileItem.RightIndex && price == close)
                                        letterType = TPOChartLetterType.CloseOfProfile;
                                    else
                                    {
                                        if (price == open)
                                            letterType |= TPOChartLetterType.OpenOfBar;

                                        if (price == close)
                                            letterType |= TPOChartLetterType.CloseOfBar;

                                        if (price == halfBack)
                                            letterType |= TPOChartLetterType.Halfback;
                                    }

                                    DrawLetterTypes(gr, letterRect, this.TPOChartSettings.LetterBorderColor.Pen, halfLetterStep, letterType);
                                }

                                // Reached only for bars inside the sessions, so skipped bars never
                                // use up a letter.
                                letterIndex = TPOChartLetter.MoveBarCount(true, letterIndex);

                                relativeX += LetterWidthFull;
                            }
                        }
                        else
                        {
                            // Merged layout without the histogram: the letter area shrinks to the
                            // longest row, so the clickable zone fits the letters. Example: a
                            // longest row of 7 letters at 10 px gives 70 px.
                            if (!this.TPOChartSettings.ShowVA)
                                originalProfileRect.Width = profileItem.Profiles.Max(i => i.Value.Count) * LetterWidthFull;

                            // Each entry is a price row whose letters are drawn left to right from
                            // the letter area's left edge.
                            foreach (var root in profileItem.Profiles)
                            {
                                var y = (int)Math.Round(window.PointsConverter.GetScreenY(root.Key) - halfLetterStep);

                                // Rows lying fully above or below the client rectangle are
                                // skipped.
                                if ((y + letterStep) < clientRectangle.Top || y > clientRectangle.Bottom)
                                    continue;

                                var relativeX = originalProfileRect.X;

                                for (var i = 0; i < root.Value.Count; i++)
                                {
                                    var letter = root.Value[i];

                                    var letterRect = new Rectangle(relativeX, y, LetterWidthFull, letterStep);

                                    var containsCursor = letterRect.Contains(drawingParams.CursorPosition);

                                    if (!hoverProfileRectangle & containsCursor)
                                    {
                                        hoverProfileRectangle = true;
                                        currentTargetBarIndex = letter.BarIndex;
                                    }

                                    // Letter direction, bar index, identifier and migrating-POC
                                    // flag come from the stored letter instead of being recomputed
                                    // from bars.
                                    var (brush, fontBrush) = FindLetterBrushes(profileItem, root.Key, letter.Direction, letter.BarIndex, drawRect, letter.BarIndex - profileItem.LeftIndex, priceData, maxTotalVolume, maxTotalDelta, profileInfo, containsCursor, initialBalanceRange, currentTicksX, letter.MigratinPOC);

                                    if (drawRect && brush != null)
                                            gr.FillRectangle(brush, letterRect);

                                    if (drawText)
                                    {
                                        gr.DrawString(letter.Identifier, font, fontBrush, letterRect, Utils.StringFormatCenterCenter);
                                    }

                                    if (drawShadow)
                                    {
                                        // The left border of the cell under the cursor uses the
                                        // theme accent color.
                                        gr.DrawLine(containsCursor ? new Pen(ThemeManager.Instance.CurrentTheme.AccentColor) : this.TPOChartSettings.LetterBorderColor.Pen, relativeX, letterRect.Y, relativeX, letterRect.Bottom);
                                    }

                                    DrawLetterTypes(gr, letterRect, this.TPOChartSettings.LetterBorderColor.Pen, halfLetterStep, letter.LetterType);

                                    relativeX += LetterWidthFull;
                                }

                                // Closes each row with top and bottom edges and a right edge after
                                // its last letter.
                                if (drawShadow)
                                {
                                    gr.DrawLine(this.TPOChartSettings.LetterBorderColor.Pen, originalProfileRect.X, y, relativeX, y);
                                    gr.DrawLine(this.TPOChartSettings.LetterBorderColor.Pen, originalProfileRect.X, y + letterStep, relativeX, y + letterStep);
                                    gr.DrawLine(this.TPOChartSettings.LetterBorderColor.Pen, relativeX, y, relativeX, y + letterStep);
                                }
                            }
                        }

                        // The open/close bar is placed just left of the letter area.
                        if (this.TPOChartSettings.ShowBar)
                        {
                            this.DrawBar(gr, profileItem, window, originalProfileRect.X, this.TPOChartSettings.LetterBorderColor.Pen);
                        }


                        if (this.TPOChartSettings.ShowInitialBalance)
                        {
                            // MinValue and MaxValue here mean the initial-balance prices were
                            // never set, so the bar is skipped; otherwise a 4 px bar 9 px left of
                            // the profile spans from half a row above the upper price to half a
                            // row below the lower one.
                            if (this.TPOChartSettings.InitialBalanceStyle == TPOChartInitialBalanceStyle.Bar && profileItem.IBUpperPrice != double.MinValue && profileItem.IBDownPrice != double.MaxValue)
                            {
                                int yTop = (int)Math.Round(window.PointsConverter.GetScreenY(profileItem.IBUpperPrice)) - halfLetterStep;
                                int yBottom = (int)Math.Round(window.PointsConverter.GetScreenY(profileItem.IBDownPrice)) + halfLetterStep;

                                var ibBar = new Rectangle(originalProfileRect.X - 9, yTop, 4, yBottom - yTop);

                                gr.FillRectangle(this.TPOChartSettings.InitialBalanceColor.Brush, ibBar);
                                gr.DrawRectangle(this.TPOChartSettings.LetterBorderColor.Pen, ibBar);
                            }
                        }

                        // Registers the profile's zone and draws its hover outline and, if it is
                        // the picked profile, the toggle buttons.
                        this.DrawClickableArea(gr, clientRectangle, profileItem, originalProfileRect, hoverProfileRectangle, 
                            newClickableZones);

                        // When several profiles report a hovered cell, the last one drawn wins.
                        if (hoverProfileRectangle)
                        {
                            hoveredProfile = profileItem;
                            currentHoveredBarIndex = currentTargetBarIndex;
                        }
                    }
                }

                // Published only after every profile is drawn; an exception before this point
                // keeps the previous zones and hover state.
                this.ClickableZones = newClickableZones;
                this.HoveredProfile = hoveredProfile;
                this.CurrentHoveredBarIndex = currentHoveredBarIndex;
            }
            catch (Exception e)
            {
                Core.Instance.Loggers.Log(e);
            }
            finally
            {
                // Restores the caller's clip whether drawing succeeded or not.
                gr.SetClip(previousClipBounds);
            }
        }

        /// <summary>
        /// Returns the fill and text brushes for one cell. A base color comes from the coloring
        /// mode; then initial-balance area, midpoint, POC, value-area fading and hover are applied
        /// in that order, each later one overriding the earlier ones. When drawBackground is false,
        /// every color lands on the text brush and the fill stays null.
        /// </summary>
        private (SolidBrush backColor, SolidBrush fontColor) FindLetterBrushes(TPOChartItem profile, double price, TPOChartLetterDirection direction, int barIndex,
            bool drawBackground, int barDiff, HistoricalData priceData, MinMax maxTotalVolume, MinMax maxTotalDelta,
            TPOChartItemVolumeInfo profileInfo, bool isHovered, long initialBalanceRange, long currentTicksX, bool isMigratingPOC)
        {
            // Stays null unless a mode or override sets it; Draw skips the fill when it is null.
            SolidBrush backColor = null;
            // Default text brush, kept when the mode only sets a background.
            SolidBrush fontColor = (SolidBrush)this.TPOChartSettings.LetterTextBrush.Brush;

            double value = 0;

            // Modes not listed below leave both brushes at their defaults before the overrides
            // apply.
            switch (this.TPOChartSettings.ColoringMode)
            {
                case TPOChartColoringMode.SingleColor:

                    if (drawBackground)
                        backColor = (SolidBrush)this.TPOChartSettings.SingleProfileColor.Brush;
                    else
                        fontColor = (SolidBrush)this.TPOChartSettings.SingleProfileColor.Brush;

                    break;

                case TPOChartColoringMode.UpDownBars:

                    if (drawBackground)
                    {
                        switch (direction)
                        {
                            case TPOChartLetterDirection.Down:
                                backColor = (SolidBrush)this.TPOChartSettings.BarDownColor.Brush;
                                break;
                            case TPOChartLetterDirection.Up:
                                backColor = (SolidBrush)this.TPOChartSettings.BarUpColor.Brush;
                                break;
                            case TPOChartLetterDirection.None:
                                backColor = (SolidBrush)this.TPOChartSettings.BarNoneColor.Brush;
                                break;
                        }
                    }
                    else
                    {
                        switch (direction)
                        {
                            case TPOChartLetterDirection.Down:
                                fontColor = (SolidBrush)this.TPOChartSettings.BarDownColor.Brush;
                                break;
                            case TPOChartLetterDirection.Up:
                                fontColor = (SolidBrush)this.TPOChartSettings.BarUpColor.Brush;
                                break;
                            case TPOChartLetterDirection.None:
                                fontColor = (SolidBrush)this.TPOChartSettings.BarNoneColor.Brush;
                                break;
                        }
                    }

                    break;

                case TPOChartColoringMode.UpDownProfile:

                    if (drawBackground)
                    {
                        switch (profile.Direction)
                        {
                            case TPOChartLetterDirection.Down:
                                backColor = (SolidBrush)this.TPOChartSettings.BarDownColor.Brush;
                                break;
                            case TPOChartLetterDirection.Up:
                                backColor = (SolidBrush)this.TPOChartSettings.BarUpColor.Brush;
                                break;
                            case TPOChartLetterDirection.None:
                                backColor = (SolidBrush)this.TPOChartSettings.BarNoneColor.Brush;
                                break;
                        }
                    }
                    else
                    {
                        switch (profile.Direction)
                        {
                            case TPOChartLetterDirection.Down:
                                fontColor = (SolidBrush)this.TPOChartSettings.BarDownColor.Brush;
                                break;
                            case TPOChartLetterDirection.Up:
                                fontColor = (SolidBrush)this.TPOChartSettings.BarUpColor.Brush;
                                break;
                            case TPOChartLetterDirection.None:
                                fontColor = (SolidBrush)this.TPOChartSettings.BarNoneColor.Brush;
                                break;
                        }
                    }

                    break;

                case TPOChartColoringMode.DeltaBars:

                    // Without volume info the delta and volume modes return at once with no fill,
                    // so none of the later overrides, hover included, are applied.
                    if (profileInfo == null)
                    {
                        return (null, fontColor);
                    }

                    // Delta of this bar alone; when the bar has no volume data the value stays 0
                    // and the color falls back to the not-loaded color.
                    var barInfo = priceData[barIndex, SeekOriginHistory.Begin].VolumeAnalysisData;

                    if (barInfo != null)
                        value = barInfo.Total.Delta;

                    var barDeltaRange = profileInfo.DeltaByBarMinMax;

                    // A loaded bar with zero delta uses the neutral delta color; positive and
                    // negative deltas switch to the up or down color below.
                    var notLoadedDeltaColor = barInfo != null ? this.TPOChartSettings.DeltaNoneColor.Color : this.TPOChartSettings.VolumeNotLoadedColor.Color;
                    
                    if (value > 0)
                    {
                        notLoadedDeltaColor = this.TPOChartSettings.DeltaUpColor.Color;
                    }
                    else if (value < 0)
                    {
                        notLoadedDeltaColor = this.TPOChartSettings.DeltaDownColor.Color;
                    }


                    if (drawBackground)
                    {
                        // Opacity follows the delta's magnitude against the profile's per-bar
                        // delta range.
                        backColor = FindColorByRange(Math.Abs(value), barDeltaRange, notLoadedDeltaColor,
                            this.TPOChartSettings.VolumeNotLoadedColor.Color);
                    }
                    else
                    {
                        fontColor = FindColorByRange(Math.Abs(value), barDeltaRange, notLoadedDeltaColor,
                            this.TPOChartSettings.VolumeNotLoadedColor.Color);
                    }

                    break;

                case TPOChartColoringMode.DeltaPrice:

                    if (profileInfo == null)
                    {
                        return (null, fontColor);
                    }

                    // Looks up the exact row price; a price with no entry keeps value 0 and the
                    // neutral color.
                    profileInfo.TotalDeltaByPrice.TryGetValue(price, out value);

                    var priceDeltaRange = profileInfo.DeltaByPriceMinMax;

                    var emptyDeltaColor = this.TPOChartSettings.DeltaNoneColor.Color;

                    if (value > 0)
                    {
                        emptyDeltaColor = this.TPOChartSettings.DeltaUpColor.Color;
                    }
                    else if (value < 0)
                    {
                        emptyDeltaColor = this.TPOChartSettings.DeltaDownColor.Color;
                    }

                    if (drawBackground)
                    {
                        backColor = FindColorByRange(Math.Abs(value), priceDeltaRange, emptyDeltaColor,
                            this.TPOChartSettings.VolumeNotLoadedColor.Color);
                    }
                    else
                    {
                        fontColor = FindColorByRange(Math.Abs(value), priceDeltaRange, emptyDeltaColor,
                            this.TPOChartSettings.VolumeNotLoadedColor.Color);
                    }

                    break;

                case TPOChartColoringMode.DeltaProfile:

                    if (profileInfo == null)
                        return (null, fontColor);



                    value = profileInfo.TotalDelta;

                    // Range across all visible profiles, gathered in Draw's first pass, so every
                    // cell of a profile gets the same shade.
                    var profileDeltaRange = maxTotalDelta;

                    var profileDeltaColor = this.TPOChartSettings.DeltaNoneColor.Color;

                    if (value > 0)
                    {
                        profileDeltaColor = this.TPOChartSettings.DeltaUpColor.Color;
                    }
                    else if (value < 0)
                    {
                        profileDeltaColor = this.TPOChartSettings.DeltaDownColor.Color;
                    }

                    if (drawBackground)
                    {
                        backColor = FindColorByRange(Math.Abs(value), profileDeltaRange, profileDeltaColor,
                            this.TPOChartSettings.VolumeNotLoadedColor.Color);
                    }
                    else
                    {
                        fontColor = FindColorByRange(Math.Abs(value), profileDeltaRange, profileDeltaColor,
                            this.TPOChartSettings.VolumeNotLoadedColor.Color);
                    }

                    break;

                case TPOChartColoringMode.VolumeBars:

                    if (profileInfo == null)
                        return (null, fontColor);

                    // Volume of this bar alone; a bar with no volume data keeps value 0 and the
                    // not-loaded color.
                    var barInfoVolume = priceData[barIndex, SeekOriginHistory.Begin].VolumeAnalysisData;

                    if (barInfoVolume != null)
                        value = barInfoVolume.Total.Volume;

                    var barVolumeRange = profileInfo.VolumeByBarMinMax;

                    var notLoadedVolumeColor = barInfoVolume != null ? this.TPOChartSettings.VolumeColor.Color : this.TPOChartSettings.VolumeNotLoadedColor.Color;
                    ;

                    if (drawBackground)
                    {
                        backColor = FindColorByRange(value, barVolumeRange, notLoadedVolumeColor,
                                this.TPOChartSettings.VolumeNotLoadedColor.Color);
                    }
                    else
                    {
                        fontColor = FindColorByRange(value, barVolumeRange, notLoadedVolumeColor,
                            this.TPOChartSettings.VolumeNotLoadedColor.Color);
                    }

                    break;

                case TPOChartColoringMode.VolumePrice:

                    if (profileInfo == null)
                        return (null, fontColor);

                    // Exact row price lookup in the profile's per-price volume; a missing price
                    // keeps value 0.
                    profileInfo.TotalVolumeByPrice.TryGetValue(price, out value);

                    var priceVolumeRange = profileInfo.VolumeByPriceMinMax;

                    var volumeColor = this.TPOChartSettings.VolumeColor.Color;

                    if (drawBackground)
                    {
                        backColor = FindColorByRange(value, priceVolumeRange, this.TPOChartSettings.VolumeColor.Color,
                            this.TPOChartSettings.VolumeNotLoadedColor.Color);
                    }
                    else
                    {
                        fontColor =
                            FindColorByRange(value, priceVolumeRange, volumeColor, this.TPOChartSettings.VolumeNotLoadedColor.Color);
                    }

                    break;

                case TPOChartColoringMode.VolumeProfile:

                    if (profileInfo == null)
                        return (null, fontColor);

                    value = profileInfo.TotalVolume;

                    // Range of TotalVolume across visible profiles, so a whole profile shares one
                    // shade scaled against its neighbours.
                    var profileVolumeRange = maxTotalVolume;

                    volumeColor = this.TPOChartSettings.VolumeColor.Color;

                    if (drawBackground)
                    {
                        backColor = FindColorByRange(value, profileVolumeRange, this.TPOChartSettings.VolumeColor.Color,
                            this.TPOChartSettings.VolumeNotLoadedColor.Color);
                    }
                    else
                    {
                        fontColor =
                            FindColorByRange(value, profileVolumeRange, volumeColor, this.TPOChartSettings.VolumeNotLoadedColor.Color);
                    }

                    break;

                case TPOChartColoringMode.HeatMap:

                    // Color follows the bar's position within the profile, from 0 to the bar count
                    // minus one. Example: a 10-bar profile gives its fourth bar position 3 of 10.
                    var heatMapColor = TPOChartLetter.GetGradientColor(barDiff,
                        profile.RightIndex - profile.LeftIndex + 1);

                    if (drawBackground)
                        backColor = heatMapColor;
                    else
                        fontColor = heatMapColor;

                    break;
            }

            if (this.TPOChartSettings.ShowInitialBalance && this.TPOChartSettings.InitialBalanceStyle == TPOChartInitialBalanceStyle.Area)
            {
                // Cells of bars starting less than initialBalanceRange after the profile's first
                // bar are painted in the initial-balance color. Example: with a one-hour range, a
                // bar starting 30 minutes in qualifies.
                if (priceData[barIndex, SeekOriginHistory.Begin].TicksLeft - currentTicksX < initialBalanceRange)
                {
                    if (drawBackground)
                    {
                        backColor = (SolidBrush)this.TPOChartSettings.InitialBalanceColor.Brush;
                        fontColor = (SolidBrush)this.TPOChartSettings.LetterTextBrush.Brush;
                    }
                    else
                    {
                        fontColor = (SolidBrush)this.TPOChartSettings.InitialBalanceColor.Brush;
                    }
                }
            }

            if (this.TPOChartSettings.ShowMidPoint)
            {
                // Exact double equality, so only a row price matching the midpoint level is
                // marked.
                if (price == profile.MidPointLevel)
                {
                    if (drawBackground)
                    {
                        backColor = (SolidBrush)this.TPOChartSettings.MidPointColor.Brush;
                        fontColor = (SolidBrush)this.TPOChartSettings.LetterTextBrush.Brush;
                    }
                    else
                    {
                        fontColor = (SolidBrush)this.TPOChartSettings.MidPointColor.Brush;
                    }
                }
            }

            // Final marks the row whose price equals the profile's POC; Migrating marks cells
            // flagged by the caller as a migrating POC.
            if ((this.TPOChartSettings.POCType == TPOChartPOCType.Final && price == profile.POCLevel) || (this.TPOChartSettings.POCType == TPOChartPOCType.Migrating && isMigratingPOC))
            {
                if (drawBackground)
                {
                    backColor = (SolidBrush)this.TPOChartSettings.POCColor.Brush;
                    fontColor = (SolidBrush)this.TPOChartSettings.LetterTextBrush.Brush;
                }
                else
                {
                    fontColor = (SolidBrush)this.TPOChartSettings.POCColor.Brush;
                }
            }

            if (this.TPOChartSettings.ShowValueArea)
            {
                // Fading applies only when both value-area prices are non-zero; cells above or
                // below the area get a fill at alpha 50 and text at alpha 100, as new brushes so
                // the settings' brushes are not altered.
                if (profile.VolumeAreaUpperPrice != 0 && profile.VolumeAreaDownPrice != 0)
                {

                    if (price > profile.VolumeAreaUpperPrice || price < profile.VolumeAreaDownPrice)
                    {
                        if (backColor != null)
                            backColor = new SolidBrush(Color.FromArgb(50, backColor.Color));

                        if (fontColor != null)
                            fontColor = new SolidBrush(Color.FromArgb(100, fontColor.Color));
                    }
                }
            }

            // Hover is applied last so the cursor cell stands out over every other coloring.
            if (isHovered)
            {
                if (drawBackground)
                {
                    backColor = (SolidBrush)this.TPOChartSettings.LetterHoveredBackgroundColor.Brush;
                    fontColor = (SolidBrush)this.TPOChartSettings.LetterTextBrush.Brush;
                }
                else
                {
                    fontColor = (SolidBrush)this.TPOChartSettings.LetterHoveredBackgroundColor.Brush;
                }
            }

            return (backColor, fontColor);
        }

        /// <summary>
        /// Paints a translucent band, one cell width tall, from each POC-ray profile's left edge to
        /// the window's right edge. It walks all profiles, not just visible ones, so rays from
        /// profiles left of the view still cross it; bands wholly above or below the window are
        /// skipped.
        /// </summary>
        private void DrawPocRays(Graphics gr, TPOChartCasheItem cashItem, ChartWindow window, Rectangle clientRectangle, int LetterWidthFull, int halfLetterStep)
        {
            foreach (var item in cashItem.Profiles)
            {
                if (item.POCRay)
                {
                    int y = (int)Math.Round(window.PointsConverter.GetScreenY(item.POCLevel) - halfLetterStep);

                    if ((y + LetterWidthFull) < clientRectangle.Top || y > clientRectangle.Bottom)
                        continue;

                    int x = (int)Math.Round(window.PointsConverter.GetScreenX(item.LeftTime.Ticks));

                    // Width reaches one pixel short of the client right edge; x may be left of the
                    // window, and clipping trims the part outside.
                    var rectangle = new Rectangle(x, y, clientRectangle.Right - x - 1, LetterWidthFull);

                    gr.FillRectangle(new SolidBrush(Color.FromArgb(80, this.TPOChartSettings.POCColor.Color)), rectangle);
                }
            }
        }
        /// <summary>
        /// Draws a 4 px bar, 5 px left of relativeX, from the profile's open price to its close
        /// price, filled by profile direction. Equal open and close prices give a zero-height bar.
        /// </summary>
        private void DrawBar(Graphics gr, TPOChartItem profileItem, ChartWindow window, int relativeX, Pen borderPen)
        {
            var topY = (int)Math.Round(window.PointsConverter.GetScreenY(profileItem.OpenProfilePrice));
            var bottomY = (int)Math.Round(window.PointsConverter.GetScreenY(profileItem.CloseProfilePrice));

            Brush barColor = null;

            switch (profileItem.Direction)
            {
                case TPOChartLetterDirection.Up:
                    barColor = this.TPOChartSettings.BarUpColor.Brush;
                    break;
                case TPOChartLetterDirection.Down:
                    barColor = this.TPOChartSettings.BarDownColor.Brush;
                    break;
                case TPOChartLetterDirection.None:
                    barColor = this.TPOChartSettings.BarNoneColor.Brush;
                    break;
            }

            if (barColor != null)
            {
                var barRect = new Rectangle(relativeX - 5, Math.Min(topY, bottomY), 4, Math.Abs(topY - bottomY));

                gr.FillRectangle(barColor, barRect);
                gr.DrawRectangle(borderPen, barRect);
            }
        }
        /// <summary>
        /// Records the profile's zone for hit-testing, outlines it with a dashed accent line when
        /// the cursor is over one of its cells, and for the profile picked on mouse down draws the
        /// two toggle buttons below it with an accent-hover outline.
        /// </summary>
        private void DrawClickableArea(Graphics gr, Rectangle windArea, TPOChartItem profileItem, 
            Rectangle rangeOfProfile, bool isHovered, Dictionary<DateTime, Rectangle> clickableZones)
        {
            clickableZones[profileItem.LeftTime] = rangeOfProfile;
            
            if (isHovered)
            {
                gr.DrawRectangle(new Pen(ThemeManager.Instance.CurrentTheme.AccentColor) { DashStyle = DashStyle.Dash },
                    rangeOfProfile);
            }

            if (this.LastHoveredDate == profileItem.LeftTime)
            {
                // The buttons sit 10 px below the profile but are pulled up so they stay inside
                // the window. Example: window bottom 500, button height 20, profile bottom 480: y
                // 490 is above the limit 470, so 470 is used.
                var y = rangeOfProfile.Bottom + 10;

                if (y > (windArea.Bottom - (this.PolygonOpenClose.Height + 10)))
                    y = windArea.Bottom - (this.PolygonOpenClose.Height + 10);

                // Each button's active state mirrors the picked profile's flag, so the buttons
                // show its current split and POC-ray state.
                this.PolygonOpenClose.IsActive = profileItem.Splitted;

                this.PolygonOpenClose.Draw(gr, rangeOfProfile.Left, y);

                this.PocRayClickableRect.IsActive = profileItem.POCRay;
                
                // Placed after the split button is drawn, because its X comes from that button's
                // rectangle.
                this.PocRayClickableRect.Draw(gr, this.PolygonOpenClose.ClientRectangle.Right + 10, y);

                gr.DrawRectangle(new Pen(ThemeManager.Instance.CurrentTheme.AccentHoverColor) { DashStyle = DashStyle.Dash },
                    rangeOfProfile);
            }
        }

        /// <summary>
        /// Draws open/close triangles and the per-bar marker strip inside one cell; cells under 6
        /// px tall get none. lineThickness is the half row height, which sets how far each triangle
        /// reaches into the cell.
        /// </summary>
        private void DrawLetterTypes(Graphics gr, Rectangle rect, Pen borderPen, int lineThickness, TPOChartLetterType letterType)
        {
            if (rect.Height < 6)
                return;

            if (this.TPOChartSettings.ShowOpenCloseMarkers)
            {
                if (letterType.HasFlag(TPOChartLetterType.OpenOfProfile))
                {
                    // Open triangle: from the left edge's top and bottom corners to a point
                    // lineThickness in from the top-left corner.
                    var poly = new Point[]
                    {
                        new (rect.X, rect.Y),
                        new Point(rect.X + lineThickness, rect.Y + lineThickness),
                        new Point(rect.X , rect.Bottom),
                        new Point(rect.X, rect.Y),
                    };

                    gr.FillPolygon(this.TPOChartSettings.OpenCloseMarkerColor.Brush, poly, FillMode.Winding);
                    gr.DrawLines(borderPen, poly);
                }

                if (letterType.HasFlag(TPOChartLetterType.CloseOfProfile))
                {
                    // Close triangle: from the right edge's top and bottom corners to the same
                    // inner point used by the open triangle.
                    var poly = new Point[]
                    {
                        new(rect.Right, rect.Y),
                        new Point(rect.X + lineThickness, rect.Y + lineThickness),
                        new Point(rect.Right, rect.Bottom),
                        new Point(rect.Right, rect.Y)
                    };

                    gr.FillPolygon(this.TPOChartSettings.OpenCloseMarkerColor.Brush, poly, FillMode.Winding);
                    gr.DrawLines(borderPen, poly);
                }
            }

            // && binds tighter than ||, so each line is one case: the marker is drawn when the
            // chosen bar price type matches a flag on this cell.
            if (this.TPOChartSettings.ShowMarkerOnEachBar == TPOChartBarPriceType.Open && letterType.HasFlag(TPOChartLetterType.OpenOfBar) ||
                this.TPOChartSettings.ShowMarkerOnEachBar == TPOChartBarPriceType.Close && letterType.HasFlag(TPOChartLetterType.CloseOfBar) ||
                this.TPOChartSettings.ShowMarkerOnEachBar == TPOChartBarPriceType.Halfback && letterType.HasFlag(TPOChartLetterType.Halfback))
            {
                var letterRect = rect;

                // The strip sits at the bottom of the cell, 4 px thick, or 2 px when the cell is
                // 10 px tall or less.
                var thickness = 4;

                if (rect.Height <= 10)
                {
                    thickness = 2;
                }

                letterRect.Height = thickness;

                letterRect.Y = rect.Bottom - thickness;

                gr.FillRectangle(this.TPOChartSettings.EachBarMarkerColor.Brush, letterRect);
                gr.DrawRectangle(borderPen, letterRect);
            }
        }

        /// <summary>
        /// With Ctrl, every profile is split if any is unsplit, and all are unsplit only when every
        /// one is already split; without Ctrl only the picked profile toggles.
        /// </summary>
        private void PolygonOpenClose_OnClick(TPOClickableRect clickableRect)
        {
            if (this.TPOChart.ModifierKeys.ModifierKeys == NativeModifierKeys.Ctrl)
            {
                this.SplitAllProfileItem(this.HaveAnyUnSplitProfile);
            }
            else
            {
                var hoveredItem = this.GetProfileItem(this.LastHoveredDate);
                if (hoveredItem is not null)
                {
                    hoveredItem.Splitted = !hoveredItem.Splitted;
                }
            }
        }

        /// <summary>
        /// Same rule as the split button, applied to the POC-ray flag.
        /// </summary>
        private void PocRayClickableRect_OnClick(TPOClickableRect clickableRect)
        {
            if (this.TPOChart.ModifierKeys.ModifierKeys == NativeModifierKeys.Ctrl)
            {
                this.SwitchAllShowPocRayHandler(this.HaveAnyNoPocRayProfile);
            }
            else
            {
                var hoveredItem = this.GetProfileItem(this.LastHoveredDate);
                if (hoveredItem is not null)
                {
                    hoveredItem.POCRay = !hoveredItem.POCRay;
                }
            }
        }

        /// <summary>
        /// Picks the profile whose zone contains the click, or clears the pick when the click hits
        /// no zone. While a profile is picked, a click on either button returns true before the
        /// pick changes, so the button's own click handling acts on that same profile.
        /// </summary>
        public override bool ProcessMouseDown(ChartMouseNativeEventArgs e)
        {
            var clickableDate = this.GetHoveredProfileItemDate(e.Location);

            if (this.LastHoveredDate != DateTime.MinValue)
            {
                if (this.PolygonOpenClose.ClientRectangle.Contains(e.Location) ||
                    this.PocRayClickableRect.ClientRectangle.Contains(e.Location))
                {
                    return true;
                }
            }

            // A redraw is requested only when the pick changes, so the buttons move or vanish on
            // the next paint.
            if (clickableDate != this.LastHoveredDate)
            {
                this.LastHoveredDate = clickableDate;
                e.NeedRedraw = true;
            }

            return base.ProcessMouseDown(e);
        }
        /// <summary>
        /// Forwards the move to both buttons for their own hover handling, then lets the base
        /// renderer handle it.
        /// </summary>
        public override bool ProcessMouseMove(ChartMouseNativeEventArgs e)
        {
            this.PolygonOpenClose.ProcessMouseMove(e);
            this.PocRayClickableRect.ProcessMouseMove(e);

            return base.ProcessMouseMove(e);
        }

        /// <summary>
        /// Forwards the click to both buttons, which call back into the OnClick handlers set in the
        /// constructor.
        /// </summary>
        public override bool ProcessMouseClick(ChartMouseNativeEventArgs e)
        {
            this.PolygonOpenClose.ProcessMouseClick(e);
            this.PocRayClickableRect.ProcessMouseClick(e);

            return base.ProcessMouseClick(e);
        }

        public override void Localize()
        {
            base.Localize();

            this.PolygonOpenClose.Text = loc._("Allow Split");
            this.PocRayClickableRect.Text = loc._("Allow POC Ray");
        }

        /// <summary>
        /// Returns the key of the first zone, in dictionary order, that contains the point, or
        /// DateTime.MinValue when none does.
        /// </summary>
        private DateTime GetHoveredProfileItemDate(Point single)
        {
            foreach (var item in this.ClickableZones)
            {
                if (item.Value.Contains(single))
                    return item.Key;
            }

            return DateTime.MinValue;
        }

        /// <summary>
        /// Returns the first profile whose LeftTime equals the date, or null when there is no
        /// chart, the date is MinValue or no profile matches.
        /// </summary>
        private TPOChartItem GetProfileItem(DateTime date)
        {
            if (this.TPOChart is null)
                return null;
            if (date == DateTime.MinValue)
                return null;
            if (this.TPOChart.MainCashItemSeries?.CashItem is TPOChartCasheItem tpoCasheItem)
            {
                var item = tpoCasheItem.Profiles.FirstOrDefault(a => a.LeftTime == date);

                if (item is not null)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Turns a value into a brush whose opacity follows its place in the range. A null range
        /// gives the empty color and a zero-width range gives the full color. A positive value
        /// scales alpha up from the minimum, a non-positive one scales it down; 100 is then added
        /// and the result clamped to 0–255. Example: alpha 255, range 0–200, value 50: 255 × 0.25 =
        /// 63.75, rounded to 64, plus 100 gives 164.
        /// </summary>
        private static SolidBrush FindColorByRange(double value, MinMax range, Color color, Color emptyColor)
        {
            if (range == null)
                return new SolidBrush(emptyColor);

            var diff = range.Max - range.Min;

            if (diff == 0)
                return new SolidBrush(color);

            var alpha = value > 0
                ? (int)Math.Round(color.A * ((value - range.Min) / diff), 0)
                : (int)Math.Round(color.A * (1 - ((value - range.Min) / diff)), 0);

            alpha += 100;

            if (alpha > 255)
                alpha = 255;
            else if (alpha < 0)
                alpha = 0;

            return new SolidBrush(Color.FromArgb(alpha, color));
        }

        /// <summary>
        /// The TPO menu is offered only when a profile is hovered and the cash item is a
        /// TPOChartCasheItem; otherwise the base menu is returned. Each item is enabled from checks
        /// made on the cash item or the hovered profile.
        /// </summary>
        public override NativeContextMenu GetContextMenu(NativeMouseEventArgs e, ChartBase chart)
        {
            if (this.HoveredProfile == null)
                return base.GetContextMenu(e, chart);

            var cashItem = this.TPOChart.MainCashItemSeries.CashItem as TPOChartCasheItem;

            if (cashItem == null)
            {
                return base.GetContextMenu(e, chart);
            }

            // Merge items carry the direction in Tag (false left, true right), which MergeHandler
            // reads. Batch items show as checked only when every profile already has the flag.
            return new NativeContextMenu(Array.Empty<NativeMenuItem>())
            {
                Items = new List<NativeMenuItem>
                {
                    new() { Text = loc._("Merge Left"), Action = this.MergeHandler, Tag = false, Enabled = cashItem.AllowMerge(this.HoveredProfile, false) != -1 },
                    new() { Text = loc._("Merge Right"), Action = this.MergeHandler, Tag = true, Enabled = cashItem.AllowMerge(this.HoveredProfile, true) != -1 },
                    new() { Text = loc._("Split Current Bar"), Action = this.SplitByBarHandler, Enabled = cashItem.AllowSplitByBar(this.CurrentHoveredBarIndex) != null },
                    new() { Text = loc._("Undo Merge"), Action = this.UndoMergeHandler, Enabled = this.HoveredProfile.prevMergeBarIndex >= 0 },
                    new() { Text = loc._("Revert All Merges"), Action = this.RevertAllMergesHandler, Enabled = cashItem.HasMergeModifications },

                    new NativeMenuSeparator(),

                    new() { Text = loc._("Splitted"), Action = this.SplitHandler, IsCheckable = true, Checked = this.HoveredProfile.Splitted },
                    new() { Text = loc._("Show POC Ray"), Action = this.SwitchShowPocRayHandler, IsCheckable = true, Checked = this.HoveredProfile.POCRay },

                    new()
                    {
                        Text = loc._("Batch Actions"),
                        IsCheckable = false,
                        Items = new List<NativeMenuItem>
                        {
                            new() { Text = loc._("Split"), Action = this.SplitAllProfileItem, IsCheckable = true, Checked = !this.HaveAnyUnSplitProfile },
                            new() { Text = loc._("Show POC Ray"), Action = this.SwitchAllShowPocRayHandler, IsCheckable = true, Checked = !this.HaveAnyNoPocRayProfile }
                        }
                    }
                }
            };
        }

        /// <summary>
        /// True when at least one profile is not split; the batch split actions use it to choose
        /// between splitting all and unsplitting all.
        /// </summary>
        private bool HaveAnyUnSplitProfile => ((TPOChartCasheItem)this.TPOChart.MainCashItemSeries?.CashItem).Profiles.Any(p => !p.Splitted);

        /// <summary>
        /// True when at least one profile has no POC ray; the batch ray actions use it the same
        /// way.
        /// </summary>
        private bool HaveAnyNoPocRayProfile => ((TPOChartCasheItem)this.TPOChart.MainCashItemSeries?.CashItem).Profiles.Any(p => !p.POCRay);

        /// <summary>
        /// Sets the split flag on every profile to the given value and redraws.
        /// </summary>
        private void SplitAllProfileItem(bool value)
        {
            if (this.TPOChart.MainCashItemSeries?.CashItem is not TPOChartCasheItem tpoCasheItem) return;

            tpoCasheItem.Profiles.ForEach(a => a.Splitted = value);
            this.TPOChart.RedrawBuffer();
        }

        /// <summary>
        /// Sets the POC-ray flag on every profile to the given value and redraws.
        /// </summary>
        private void SwitchAllShowPocRayHandler(bool value)
        {
            if (this.TPOChart.MainCashItemSeries?.CashItem is not TPOChartCasheItem tpoCasheItem)
                return;

            tpoCasheItem.Profiles.ForEach(a => a.POCRay = value);
            this.TPOChart.RedrawBuffer();
        }

        /// <summary>
        /// Merges the hovered profile with its left or right neighbour and stores the boundary bar
        /// on the resulting profile so "Undo Merge" can split there again.
        /// </summary>
        private void MergeHandler(NativeMenuItem sender)
        {
            if (this.HoveredProfile == null)
                return;

            var right = (bool)sender.Tag;

            // The boundary is taken from the hovered profile before Merge is called: for a right
            // merge the first bar after it, for a left merge its own first bar. Example: a profile
            // over bars 20–39 merged right records 40.
            var index = right ? this.HoveredProfile.RightIndex + 1 : this.HoveredProfile.LeftIndex;

            var result = ((TPOChartCasheItem)this.TPOChart.MainCashItemSeries?.CashItem)?.Merge(this.HoveredProfile, right);
            this.TPOChart.RedrawBuffer();

            if (result != null)
            {
                result.prevMergeBarIndex = index;
            }
        }
        /// <summary>
        /// Without Ctrl a double-click toggles the hovered profile's split flag; with Ctrl every
        /// profile is set to the opposite of the hovered profile's current state. The event is
        /// marked handled either way; with no hovered profile it passes to the base renderer.
        /// </summary>
        public override bool ProcessMouseDoubleClick(ChartMouseNativeEventArgs e)
        {
            if (HoveredProfile == null)
                return base.ProcessMouseDoubleClick(e);

            if (TPOChart.ModifierKeys.ModifierKeys == NativeModifierKeys.Ctrl)
            {
                SplitAllProfileItem(!HoveredProfile.Splitted);
            }
            else
            {
                SplitHandler(null);
            }

            e.Handled = true;

            return true;
        }

        /// <summary>
        /// Rebuilds the profiles first and then applies the sessions to the rebuilt set, before the
        /// redraw.
        /// </summary>
        private void RevertAllMergesHandler(NativeMenuItem obj)
        {
            ((TPOChartCasheItem)this.TPOChart.MainCashItemSeries?.CashItem)?.RecalculateProfiles(true);
            ((TPOChartCasheItem)this.TPOChart.MainCashItemSeries?.CashItem)?.ApplySessions();
            this.TPOChart.RedrawBuffer();
        }

        /// <summary>
        /// Splits the profile at the hovered bar, then clears the hovered profile's undo boundary
        /// so "Undo Merge" is disabled for it.
        /// </summary>
        private void SplitByBarHandler(NativeMenuItem sender)
        {
            ((TPOChartCasheItem)this.TPOChart.MainCashItemSeries?.CashItem)?.SplitByBar(this.CurrentHoveredBarIndex);
            this.TPOChart.RedrawBuffer();

            if (this.HoveredProfile != null)
                this.HoveredProfile.prevMergeBarIndex = -1;
        }

        /// <summary>
        /// Toggles the hovered profile's POC ray and redraws.
        /// </summary>
        private void SwitchShowPocRayHandler(NativeMenuItem sender)
        {
            if (this.HoveredProfile == null)
                return;

            this.HoveredProfile.POCRay = !this.HoveredProfile.POCRay;
            this.TPOChart.RedrawBuffer();
        }

        /// <summary>
        /// Toggles the hovered profile's split flag and redraws; double-click also calls it with a
        /// null sender.
        /// </summary>
        private void SplitHandler(NativeMenuItem sender)
        {
            if (this.HoveredProfile == null)
                return;

            this.HoveredProfile.Splitted = !this.HoveredProfile.Splitted;
            this.TPOChart.RedrawBuffer();
        }

        /// <summary>
        /// Splits at the boundary recorded by MergeHandler, then resets it to -1 so the same merge
        /// cannot be undone twice.
        /// </summary>
        private void UndoMergeHandler(NativeMenuItem obj)
        {
            if (this.HoveredProfile != null && this.HoveredProfile.prevMergeBarIndex >= 0)
            {
                ((TPOChartCasheItem)this.TPOChart.MainCashItemSeries?.CashItem)?.SplitByBar(this.HoveredProfile.prevMergeBarIndex);
                this.TPOChart.RedrawBuffer();
                this.HoveredProfile.prevMergeBarIndex = -1;
            }
        }

        /// <summary>
        /// Menu entry for batch split: splits all when any is unsplit, otherwise unsplits all.
        /// </summary>
        private void SplitAllProfileItem(NativeMenuItem obj)
        {
            this.SplitAllProfileItem(this.HaveAnyUnSplitProfile);
        }

        /// <summary>
        /// Menu entry for batch POC rays: turns them all on when any is off, otherwise turns them
        /// all off.
        /// </summary>
        private void SwitchAllShowPocRayHandler(NativeMenuItem obj)
        {
            this.SwitchAllShowPocRayHandler(this.HaveAnyNoPocRayProfile);
        }
    }
}
