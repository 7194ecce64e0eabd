/*
 * Draws one indicator on a chart window and exposes its layout and settings to the chart. Draw
 * runs in a fixed order: it first fills the clouds between paired lines, then draws each visible
 * line as a histogram, circles or a polyline with per-bar markers, and last draws horizontal level
 * lines and adds their price pointers. FindMinMax gives the auto-scale range, and the Settings
 * property maps the position selector to WindowsNumber. The chart reference is shared by these
 * members and must be set before WindowsNumber is assigned, because the setter calls back into the
 * chart. Template and default actions are passed on to the indicator templates manager.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using static TradingPlatform.PresentationLayer.Plugins.ChartDrawingHelper;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Represents chart renderer for indicators.
    /// </summary>
    public sealed class ChartIndicatorRenderer : ChartBaseRenderer, ISaveAsTemplate, ISetAsDefault
    {
        /// <summary>
        /// Name of the renderer.
        /// </summary>
        public string Name { get { return this.Indicator?.Name; } }

        /// <summary>
        /// Allows to have a copies of this renderer object.
        /// </summary>
        public bool AllowDuplicate => true;

        /// <summary>
        /// Determine indicator visibility on current timeframe.
        /// </summary>
        public bool IsVisibleOnCurrentTimeFrame
        {
            get
            {
                // With no timeframe configuration the indicator counts as hidden on every
                // aggregation, so Draw and UseInAutoScale both skip it.
                if (this.Indicator?.TFConfig == null)
                    return false;

                return this.Indicator.TFConfig.IsAllowed(chart.Model.Aggregation);
            }
        }

        /// <summary>
        /// Indicator window index in which is plotted. Default value is 0 - main window.
        /// </summary>
        public int WindowsNumber
        {
            get
            {
                return this.windowsNumber;
            }
            // Assigning the current value returns early, so the chart only has to re-lay out its
            // indicator windows on a real change.
            set
            {
                if (this.windowsNumber == value)
                    return;

                this.windowsNumber = value;

                chart.CorrectIndicatorWindows();
            }
        }

        /// <summary>
        /// Selection state of the renderer.
        /// </summary>
        public bool Selected
        {
            get { return this.selected; }
            set { this.selected = value; }
        }

        /// <summary>
        /// Allowed to display renderer.
        /// </summary>
        public bool Allowed
        {
            get
            {
                return this.allowed;
            }
            set
            {
                this.allowed = value;
            }
        }

        /// <summary>
        /// Connected indicator module.
        /// </summary>
        public Indicator Indicator { get; private set; }

        /// <summary>
        /// Determine if indicator should be drawn on background.
        /// </summary>
        public bool IsBackGround { get; private set; }

        /// <summary>
        /// Determine if indicator values are used in auto scaling of its window.
        /// </summary>
        public override bool UseInAutoScale
        {
            // Auto-scaling is a property of the window, not of the renderer: the flag is read from
            // and written to that window's indicator storage renderer.
            get
            {
                if (!this.IsVisibleOnCurrentTimeFrame)
                    return false;

                // The window index can point past the existing windows, for example right after
                // construction for a separate-window indicator; such a renderer reports false
                // instead of indexing out of range.
                if (chart.windowsContainer.Windows.Count <= this.WindowsNumber)
                    return false;

                return chart.windowsContainer.Windows[this.WindowsNumber].IndicatorStorageRenderer.UseInAutoScale;
            }
            set
            {
                chart.windowsContainer.Windows[this.WindowsNumber].IndicatorStorageRenderer.UseInAutoScale = value;
            }
        }

        /// <summary>
        /// Creates chart indicator renderer. Assign indicator module and define chart owner.
        /// </summary>
        public ChartIndicatorRenderer(Indicator indicatorModule, Chart chart)
        {
            // The chart is stored before WindowsNumber is assigned because the WindowsNumber
            // setter calls chart.CorrectIndicatorWindows.
            this.chart = chart;
            if (indicatorModule.SeparateWindow)
            {
                // The index equals the current window count, which is the next free window index:
                // with 2 windows (0 and 1) the indicator asks for window 2.
                this.WindowsNumber = chart.windowsContainer.Windows.Count;
            }

            this.IsBackGround = indicatorModule.OnBackGround;

            this.Indicator = indicatorModule;
        }

        /// <summary>
        /// Renders indicator values to the <see cref="Graphics"/> object.
        /// </summary>
        /// <param name="gr"><see cref="Graphics"/> object.</param>
        /// <param name="window"><see cref="ChartWindow"/> object.</param>
        /// <param name="windowsContainer"><see cref="ChartWindowsContainerBase"/> object.</param>
        /// <param name="advParams">Additional data.</param>
        public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
            if (!this.Visible)
                return;

            if (!this.Allowed)
                return;

            if (this.Indicator == null)
                return;

            if (!this.IsVisibleOnCurrentTimeFrame)
                return;

            try
            {
                Rectangle clientRectangle = window.ClientRectangle;
                // Drawing needs the main price renderer from the advanced parameters, and a client
                // area under 2 pixels high has no room for it.
                if (!(advParams is ChartRendererDrawingAdvancedParams advPar) || clientRectangle.Height < 2)
                    return;

                gr.SetClip(clientRectangle);

                ChartCashItemSeries series = (ChartCashItemSeries)advPar.MainPriceRenderer.Series;
                // Only indicators in the main window (index 0) share the price scale, so only they
                // are passed through the chart's active converter; other windows plot raw values.
                var converter = this.WindowsNumber == 0 ? advPar.EvnorixChart.cashItemSeriesSettings.ActiveConverter : null;

                // Clouds are filled before the lines so that the lines are painted on top of them.
                DrawIndicatorValues(gr, window, series, converter);

                for (int i = 0; i < this.Indicator.LinesSeries.Length; i++)
                {
                    LineSeries line = this.Indicator.LinesSeries[i];
                    if (!line.Visible)
                        continue;

                    LineStyle style = line.Style;
                    if (style == LineStyle.Histogramm)
                    {
                        // The bar width is capped by the bar spacing, so a histogram bar never
                        // overlaps its neighbour; selection makes it one pixel thicker.
                        int w = (int)window.XScale;

                        Color mainColor = this.Selected ? ThemeManager.Instance.CurrentTheme.AccentColor : line.Color;
                        int width = Math.Min(w, line.Width + (this.Selected ? 1 : 0));
                        Pen lpen = new Pen(mainColor, width);

                        int startInd = window.i1;
                        int endInd = (int)(window.i1 - window.im);
                        // The walk starts at the rightmost visible bar and moves left by XScale on
                        // each step, while dw centres the stroke in its slot: with Right 800 and
                        // XScale 10 the first bar is drawn at x 795.
                        double x = clientRectangle.Right - window.XScale;
                        double dw = window.XScale / 2;
                        for (int k = startInd; k >= endInd; k--)
                        {
                            int xx = (int)(x + dw);

                            // The screen bar index is shifted by the line's TimeShift before it is
                            // mapped to a series index; Exactly yields a negative index when no
                            // bar matches.
                            int cashItemSeriesInternalIndex = series.GetIndex(k - line.TimeShift, ChartCashItemSeriesGetIndexType.Exactly);
                            double indiValue = this.Indicator.GetValue(cashItemSeriesInternalIndex, i, SeekOriginHistory.Begin);

                            // Markers are stored by distance from the newest value, so the series
                            // index is reversed: with Count 100 and index 97 the marker index is
                            // 2.
                            var historicalIndex = cashItemSeriesInternalIndex >= 0 ? this.Indicator.Count - cashItemSeriesInternalIndex - 1 : -1;

                            var color = mainColor;
                            IndicatorLineMarker lineMarker = null;

                            if (historicalIndex >= 0)
                            {
                                lineMarker = this.Indicator.LinesSeries[i].GetMarker(historicalIndex);
                                if (lineMarker != null && lineMarker.Color != Color.Empty)
                                    color = lineMarker.Color;
                            }

                            lpen.Color = color;

                            // Skipped bars: those before DrawBegin, zero values in the main window
                            // (where a zero bar would stretch down to price 0), values at
                            // ±int.MaxValue and NaN. x still advances so later bars keep their
                            // slots.
                            if ((cashItemSeriesInternalIndex < line.DrawBegin) || ((indiValue == 0 && this.WindowsNumber == 0) || Math.Abs(indiValue) == Math.Abs(int.MaxValue) || double.IsNaN(indiValue)))
                            {
                                x -= window.XScale;
                                continue;
                            }

                            // The bar spans from the value to the zero base, and the base goes
                            // through the same converter so both ends are on the same scale.
                            double base_value = 0d;

                            if (converter != null)
                            {
                                indiValue = converter.Calculate(indiValue);
                                base_value = converter.Calculate(base_value);
                            }

                            int y1 = (int)window.PointsConverter.GetScreenY(indiValue);
                            int y2 = (int)window.PointsConverter.GetScreenY(base_value);

                            if (lineMarker != null)
                            {
                                // The endpoints are passed in top-then-bottom order, so the upper
                                // icon sits above the bar and the lower icon below it, whatever
                                // the bar's sign.
                                if (y1 < y2)
                                    DrawMarker(lineMarker, gr, xx, y1, y2);
                                else
                                    DrawMarker(lineMarker, gr, xx, y2, y1);
                            }

                            gr.DrawLine(lpen, xx, y1, xx, y2);

                            x -= window.XScale;
                        }


                        if (line.ShowLineMarker)
                            this.DrawLineMarker(window, advPar, line);

                        continue;
                    }
                    else if (style == LineStyle.Circle)
                    {
                        // Circles are drawn anti-aliased; the previous mode is saved and put back
                        // after the loop so other renderers are not affected.
                        var smoothingMode = gr.SmoothingMode;
                        gr.SmoothingMode = SmoothingMode.HighQuality;

                        int w = (int)window.XScale;

                        Color color = this.Selected ? ThemeManager.Instance.CurrentTheme.AccentColor : line.Color;
                        // The circle diameter is one pixel more than the line width (two when
                        // selected) and capped by the bar spacing; halfwidth centres the ellipse
                        // on the bar point.
                        float width = Math.Min(w, line.Width + 1 + (this.Selected ? 1 : 0));
                        float halfwidth = width / 2;
                        SolidBrush brush = new SolidBrush(color);

                        int startInd = window.i1;
                        int endInd = (int)(window.i1 - window.im);
                        double x = clientRectangle.Right - window.XScale;
                        double dw = window.XScale / 2;
                        for (int k = startInd; k >= endInd; k--)
                        {
                            float xx = (float)(x + dw);

                            int cashItemSeriesInternalIndex = series.GetIndex(k - line.TimeShift, ChartCashItemSeriesGetIndexType.Exactly);
                            double indiValue = this.Indicator.GetValue(cashItemSeriesInternalIndex, i, SeekOriginHistory.Begin);

                            var historicalIndex = cashItemSeriesInternalIndex >= 0 ? this.Indicator.Count - cashItemSeriesInternalIndex - 1 : -1;
                            var col = color;
                            IndicatorLineMarker lineMarker = null;

                            if (historicalIndex >= 0)
                            {
                                lineMarker = this.Indicator.LinesSeries[i].GetMarker(historicalIndex);
                                if (lineMarker != null && lineMarker.Color != Color.Empty)
                                    col = lineMarker.Color;
                            }

                            brush.Color = col;

                            // The skip rules are the same as for histograms, so both styles leave
                            // the same bars out.
                            if ((cashItemSeriesInternalIndex < line.DrawBegin) || ((indiValue == 0 && this.WindowsNumber == 0) || Math.Abs(indiValue) == Math.Abs(int.MaxValue) || double.IsNaN(indiValue)))
                            {
                                x -= window.XScale;
                                continue;
                            }

                            if (converter != null)
                                indiValue = converter.Calculate(indiValue);

                            int y = (int)window.PointsConverter.GetScreenY(indiValue);

                            gr.FillEllipse(brush, xx - halfwidth, y - halfwidth, width, width);

                            if (lineMarker != null)
                            {
                                DrawMarker(lineMarker, gr, xx, y, y);
                            }

                            x -= window.XScale;
                        }

                        gr.SmoothingMode = smoothingMode;

                        if (line.ShowLineMarker)
                            this.DrawLineMarker(window, advPar, line);

                        continue;
                    }
                    else
                    {
                        SmoothingMode sm = gr.SmoothingMode;
                        gr.SmoothingMode = SmoothingMode.HighQuality;
                        // Every other style goes to DrawIndicatorLine, which splits the series
                        // into polyline runs; anti-aliasing is switched on only for that call.
                        DrawIndicatorLine(gr, window, series, line, converter);
                        gr.SmoothingMode = sm;

                        if (line.ShowLineMarker)
                            this.DrawLineMarker(window, advPar, line);
                        continue;
                    }
                }

                // Levels are constant prices; they get the same converter as the lines so that in
                // the main window they line up with converted values.
                foreach (LineLevel level in this.Indicator.LinesLevels)
                {
                    if (!level.Visible)
                        continue;

                    double price = level.Level;
                    if (converter != null)
                        price = converter.Calculate(price);

                    int y = (int)window.PointsConverter.GetScreenY(price);

                    // A level that falls on or outside the top or bottom edge is left out
                    // entirely, including its price pointer.
                    if (y <= clientRectangle.Top || y >= clientRectangle.Bottom)
                        continue;

                    using (Pen gridPen = new Pen(level.Color, level.Width))
                    {
                        Utils.ProcessPen(gridPen, level.Style);
                        gr.DrawLine(gridPen, clientRectangle.Left, y, clientRectangle.Right, y);
                    }

                    // Each drawn level also adds a pointer in the level's colour with the
                    // indicator-formatted price, for the chart to draw on the price axis.
                    advPar.DrawPointers.Add(new DrawPointer(DrawPointerTypeEnum.Indicator, price, new SolidBrush(level.Color), null, this.Indicator.FormatPrice(price), null, null, null, -1, -1));
                }
            }
            catch { }

            gr.ResetClip();
        }

        /// <summary>
        /// Finds minimal and maximal renderer values for the given window.
        /// </summary>
        /// <param name="min">Returned minimum.</param>
        /// <param name="max">Returned maximum.</param>
        /// <param name="window">Chart window.</param>
        public override bool FindMinMax(out double min, out double max, ChartWindow window)
        {
            // The sentinels are chosen so that the first accepted value replaces both of them.
            min = Double.MaxValue;
            max = Double.MinValue;

            var indicator = this.Indicator;
            if (indicator == null || !indicator.AllowFitAuto || this.Indicator.Count == 0 || !this.Visible)
                return false;

            if (this.Series is not ChartCashItemSeries series)
                return false;

            int startInd = window.i1;
            int endInd = (int)(window.i1 - window.im);
            var startIndex = series.GetIndex(startInd, ChartCashItemSeriesGetIndexType.Exactly);
            var endIndex = series.GetIndex(endInd, ChartCashItemSeriesGetIndexType.Exactly);

            // These convert series indices into offsets from the newest bar for TryGetMinMax: with
            // Count 500, startIndex 499 and endIndex 400 the range is 1 to 99. An unmatched end
            // falls back to the whole series.
            int start = series.Count - startIndex;
            int end = series.Count - endIndex - 1;
            if (startIndex < 0)
                start = 0;
            if (endIndex < 0)
                end = series.Count - 1;

            // When the indicator can supply its own extremes for the range, that result is used
            // and the per-value scan below is skipped.
            if (this.Indicator.TryGetMinMax(start, end, ref min, ref max))
                return true;

            min = Double.MaxValue;
            max = Double.MinValue;

            bool found = false;

            // The converter is taken from the renderer's own series settings here, not from the
            // drawing parameters, but it is still limited to window 0.
            var converter = this.WindowsNumber == 0 ? series.settings.ActiveConverter : null;

            for (int i = 0; i < this.Indicator.LinesSeries.Length; i++)
            {
                if (!this.Indicator.LinesSeries[i].Visible)
                    continue;

                for (int k = startInd; k >= endInd; k--)
                {
                    int cashItemSeriesInternalIndex = series.GetIndex(k - this.Indicator.LinesSeries[i].TimeShift, ChartCashItemSeriesGetIndexType.Exactly);

                    if (cashItemSeriesInternalIndex == -1)
                        continue;

                    double value = this.Indicator.GetValue(cashItemSeriesInternalIndex, i, SeekOriginHistory.Begin);

                    // A zero is ignored when the indicator shares the price window, which keeps
                    // empty values from pulling the range down to 0; the next check also drops
                    // zeros in separate windows, along with infinities and NaN.
                    if (value == 0 && !this.Indicator.SeparateWindow)
                        continue;

                    if (value == 0 || cashItemSeriesInternalIndex < 0 || double.IsInfinity(value) || double.IsNaN(value))
                        continue;

                    // Values at ±int.MaxValue are left out, as in Draw.
                    if (Math.Abs(value) == int.MaxValue)
                        continue;

                    if (converter != null)
                    {
                        value = converter.Calculate(value);
                    }

                    // found is set only once a value passes every filter, so a window with no
                    // usable values returns false and its range is not used.
                    found = true;

                    if (value < min)
                        min = value;

                    if (value > max)
                        max = value;
                }
            }

            return found;
        }

        /// <summary>
        /// Clears allocated memory.
        /// </summary>
        public override void Dispose()
        {
            // Both references are cleared before the base cleanup, so no property that uses the
            // chart or indicator should be called after Dispose.
            this.chart = null;
            this.Indicator = null;
            base.Dispose();
        }

        internal PlateIndicator ToPlate()
        {
            return new PlateIndicator(this);
        }

        /// <summary>
        /// Replaces indicator from this chart on it's version with another parameters.
        /// </summary>
        public void ReplaceIndicator(Indicator indicator)
        {
            // A null replacement is ignored. The window index and background flag, which were read
            // from the first indicator in the constructor, are not read again.
            if (indicator == null)
                return;

            this.Indicator = indicator;
        }

        private void DrawIndicatorValues(Graphics gr, ChartWindow window, ChartCashItemSeries series, ChartSeriesDataConverter converter = null)
        {
            // AnalyzeClouds returns the cloud runs keyed by pairs of line indices; with none,
            // nothing is filled.
            var values = this.Indicator.AnalyzeClouds();
            if (values == null || !values.Any())
                return;

            // The visible range is given as screen bar indices from oldest to newest, clamped at
            // 0, and is turned into series indices so it can be compared with the cloud intervals.
            int startInd = Math.Max(0, window.i1 - (int)window.im);
            int endInd = window.i1;

            TradingPlatform.BusinessLayer.Utils.Interval<int> visibleInterval = new TradingPlatform.BusinessLayer.Utils.Interval<int>(series.GetIndex(startInd, ChartCashItemSeriesGetIndexType.Exactly), series.GetIndex(Math.Min(endInd, series.Count - 1), ChartCashItemSeriesGetIndexType.Exactly));

            int correction = (int)window.XScale / 2;

            foreach (var kv in values)
            {
                IndicatorCloudKey key = kv.Key;
                IndicatorCloud[] indicatorCloud = kv.Value;

                int startIndex = startInd;

                int i = 0;

                LineSeries line1 = this.Indicator.LinesSeries[key.Line1Index];
                LineSeries line2 = this.Indicator.LinesSeries[key.Line2Index];
                int maxTimeShift = Math.Max(line1.TimeShift, line2.TimeShift);

                // Clouds that end before the visible start are skipped; maxTimeShift widens the
                // test so clouds shifted into view are still found.
                for (; i < indicatorCloud.Length; i++)
                {
                    TradingPlatform.BusinessLayer.Utils.Interval<int> interval = indicatorCloud[i].Interval;
                    if (interval.To >= (visibleInterval.From - maxTimeShift))
                        break;
                }

                if (i >= indicatorCloud.Length)
                    continue;

                while (true)
                {
                    IndicatorCloud cloud = indicatorCloud[i++];
                    TradingPlatform.BusinessLayer.Utils.Interval<int> cloudMathInterval = cloud.Interval;
                    // The clouds are walked in order until one starts after the visible end.
                    // startIndex is not reset between clouds, so each search goes on from where
                    // the last one stopped.
                    if (cloudMathInterval.From > visibleInterval.To)
                        break;

                    int cloudFrom;
                    while (true)
                    {
                        // startIndex moves forward until its shifted series index reaches the
                        // cloud's start, which gives the screen column where the cloud begins.
                        cloudFrom = series.GetIndex(startIndex - maxTimeShift, ChartCashItemSeriesGetIndexType.Exactly);
                        if (cloudFrom >= cloudMathInterval.From)
                            break;

                        startIndex++;
                        if (startIndex > endInd)
                            break;
                    }

                    Point? firstPoint = null;
                    Point? lastPoint = null;

                    // When the cloud has a predecessor, a leading point is added from the bar
                    // before the cloud, so the fill begins where the two lines cross instead of at
                    // the first whole bar.
                    if (cloudFrom > 0 && startIndex > 0)
                        firstPoint = GetIndicatorCloudPoints(line1, line2, window, cloudFrom, startIndex, -1, converter);

                    // The screen column of the cloud's last bar is the start column plus the
                    // cloud's length in data bars; a trailing point is added only if the cloud
                    // does not reach the newest value and ends inside the visible range.
                    int finishIndex = startIndex + cloudMathInterval.To - cloudFrom;

                    if (cloudMathInterval.To < Indicator.Count - 1 && finishIndex < endInd)
                        lastPoint = GetIndicatorCloudPoints(line1, line2, window, cloudMathInterval.To, finishIndex, 1, converter);


                    List<PointF> points = new List<PointF>();

                    if (firstPoint.HasValue)
                        points.Add(firstPoint.Value);

                    double x = window.PointsConverter.GetScreenX(startIndex) + correction;

                    // The polygon follows line1 forward across the cloud and then line2 backward
                    // (below), which closes the outline; startIndex ends one column past the
                    // cloud.
                    for (int j = cloudFrom; j <= cloudMathInterval.To; j++)
                    {
                        AppendWorkingPoints(points, line1, j, x, window, converter);
                        x += window.XScale;
                        startIndex++;
                    }

                    if (lastPoint.HasValue)
                        points.Add(lastPoint.Value);

                    x = window.PointsConverter.GetScreenX(startIndex - 1) + correction;

                    for (int j = cloudMathInterval.To; j >= cloudFrom; j--)
                    {
                        AppendWorkingPoints(points, line2, j, x, window, converter);
                        x -= window.XScale;
                    }

                    // A polygon needs at least three vertices; NaN values drop out in
                    // AppendWorkingPoints, so a cloud can end up with fewer.
                    if (points.Count > 2)
                        gr.FillPolygon(cloud.Brush ,points.ToArray());

                    if (i >= indicatorCloud.Length)
                        break;
                }
            }
        }

        private static void AppendWorkingPoints(List<PointF> points, LineSeries line, int index, double x, ChartWindow window, ChartSeriesDataConverter converter)
        {
            // NaN values add no vertex, so gaps in a line shorten the polygon instead of adding an
            // invalid point.
            double v = line.GetValue(index, SeekOriginHistory.Begin);
            if (double.IsNaN(v))
                return;

            if (converter != null)
            {
                v = converter.Calculate(v);
            }
            double y = window.PointsConverter.GetScreenY(v);
            points.Add(new PointF((float)x, (float)y));
        }

        /// <summary>
        /// The same two-bar segment is taken from both lines, and PointPair.Calculate combines the
        /// two segments into one point; if either line has NaN at those bars, no edge point is
        /// produced.
        /// </summary>
        private static Point? GetIndicatorCloudPoints(LineSeries line1, LineSeries line2, ChartWindow window, int startDataInd, int startScreenInd, int oneInd, ChartSeriesDataConverter converter)
        {
            var points1 = GetCloudPoints(line1, window, startDataInd, startScreenInd, oneInd, converter);
            var points2 = GetCloudPoints(line2, window, startDataInd, startScreenInd, oneInd, converter);

            if (!points1.HasValue || !points2.HasValue)
                return null;

            return points1.Value.Calculate(points2.Value);
        }

        /// <summary>
        /// oneInd chooses the neighbour: -1 pairs a bar with the bar before it (leading edge) and 1
        /// with the bar after it (trailing edge). The same step is applied to the data index and
        /// the screen index.
        /// </summary>
        private static PointPair? GetCloudPoints(LineSeries series, ChartWindow window, int startDataInd, int startScreenInd, int oneInd, ChartSeriesDataConverter converter)
        {
            int correction = (int)window.XScale / 2;

            double value1 = series.GetValue(startDataInd, SeekOriginHistory.Begin);
            double value2 = series.GetValue(startDataInd + oneInd, SeekOriginHistory.Begin);

            if (double.IsNaN(value1) || double.IsNaN(value2))
                return null;

            if (converter != null)
            {
                value1 = converter.Calculate(value1);
                value2 = converter.Calculate(value2);
            }

            int y1 = (int)window.PointsConverter.GetScreenY(value1);
            int y2 = (int)window.PointsConverter.GetScreenY(value2);

            int x1 = (int)window.PointsConverter.GetScreenX(startScreenInd) + correction;
            int x2 = (int)window.PointsConverter.GetScreenX(startScreenInd + oneInd) + correction;

            return new PointPair(new Point(x1, y1), new Point(x2, y2));
        }

        /// <summary>
        /// The line is walked from the newest visible bar to the oldest and grouped into runs of
        /// valid points; each run is drawn as soon as an invalid bar or a line break ends it.
        /// </summary>
        void DrawIndicatorLine(Graphics gr, ChartWindow window, ChartCashItemSeries series, LineSeries line, ChartSeriesDataConverter converter = null)
        {
            if (gr == null || this.Indicator == null || this.Indicator.Count == 0)
                return;

            int shift = line.TimeShift;

            List<ChartIndicatorRendererPoint> points = new();

            int startInd = window.i1;
            int endInd = (int)(window.i1 - window.im);
            var rect = window.ClientRectangle;
            double x = rect.Right - window.XScale;
            double dw = window.XScale / 2;

            for (int i = startInd; i >= endInd; i--)
            {
                int index = series.GetIndex(i - shift, ChartCashItemSeriesGetIndexType.Exactly);
                double indiValue = line.GetValue(index, SeekOriginHistory.Begin);

                // The marker index is computed from the series' historical data count here, while
                // the histogram and circle paths use the indicator's count.
                int historicalIndex = index >= 0 ? series.HistoricalDataCount - 1 - index : -1;

                IndicatorLineMarker indicatorLineMarker = historicalIndex >= 0 ? line.GetMarker(historicalIndex) : null;

                // The break flag is read for the next older value; when it is set, the current run
                // is drawn and ended at this point.
                bool lineBreak = historicalIndex + 1 >= 0 && this.Indicator.Count > historicalIndex + 1 && line.GetLineBreak(historicalIndex + 1);
                Color color = indicatorLineMarker != null && indicatorLineMarker.Color != Color.Empty ? indicatorLineMarker.Color : line.Color;
                // A point is valid only if its index exists, is within the indicator's values, is
                // at or after DrawBegin and its value is not NaN.
                bool correct = (index < this.Indicator.Count) && (index >= line.DrawBegin) && (index != -1) && (!double.IsNaN(indiValue));

                if (correct)
                {
                    if (converter != null)
                        indiValue = converter.Calculate(indiValue);

                    double y = window.PointsConverter.GetScreenY(indiValue);

                    if (double.IsNaN(y))
                    {
                        x -= window.XScale;
                        continue;
                    }

                    PointF point = new((float)(x + dw), (float)y);
                    if (points.Count == 0)
                        points.Add(new ChartIndicatorRendererPoint(point, color));
                    else
                    {
                        var value = points[points.Count - 1].Point;
                        double dx = Math.Abs(value.X - point.X);
                        double dy = Math.Abs(value.Y - point.Y);
                        // A point at exactly the same screen position as the previous one is not
                        // added again; its marker is still drawn.
                        if (dx > 0 || dy > 0)
                            points.Add(new ChartIndicatorRendererPoint(point, color));
                    }

                    if (indicatorLineMarker != null)
                    {
                        DrawMarker(indicatorLineMarker, gr, point.X, point.Y, point.Y);
                    }
                }

                // An invalid bar or a break ends the run. A run with a single point is thrown
                // away, because a line needs two points.
                if (points.Count >= 1 && (!correct || lineBreak))
                {
                    if (points.Count > 1)
                    {
                        this.DrawLine(gr, line, points, rect);
                    }

                    points.Clear();
                }
                x -= window.XScale;
            }

            if (points.Count > 1)
            {
                this.DrawLine(gr, line, points, rect);
            }
        }

        private static void DrawMarker(IndicatorLineMarker marker, Graphics gr, float x, float upperY, float bottomY)
        {
            try
            {
                if (marker == null)
                    return;

                // The upper and lower icons are chosen separately, and any icon type not handled
                // in the switch is drawn as a rectangle.
                string iconString;
                if (marker.UpperIcon != IndicatorLineMarkerIconType.None)
                {
                    switch (marker.UpperIcon)
                    {
                        case IndicatorLineMarkerIconType.Circle:
                            iconString = IconFontHelper.Instance.GetCircle();
                            break;
                        case IndicatorLineMarkerIconType.Triangle:
                            iconString = IconFontHelper.Instance.GetTriangle();
                            break;
                        case IndicatorLineMarkerIconType.Cross:
                            iconString = IconFontHelper.Instance.GetCross();
                            break;
                        default:
                            iconString = IconFontHelper.Instance.GetRectangle();
                            break;
                    }

                    // The icon glyph is offset 16 pixels left and 32 pixels up so it sits centred
                    // above upperY; the lower icon goes 8 pixels below bottomY.
                    gr.DrawString(iconString, Resources.Fonts.ToolsIconsFont24, new SolidBrush(marker.Color), (int)x - 16, (int)upperY - 12 - 20);
                }

                if (marker.BottomIcon != IndicatorLineMarkerIconType.None)
                {
                    switch (marker.BottomIcon)
                    {
                        case IndicatorLineMarkerIconType.Circle:
                            iconString = IconFontHelper.Instance.GetCircle();
                            break;
                        case IndicatorLineMarkerIconType.Triangle:
                            iconString = IconFontHelper.Instance.GetTriangle();
                            break;
                        case IndicatorLineMarkerIconType.Cross:
                            iconString = IconFontHelper.Instance.GetCross();
                            break;
                        default:
                            iconString = IconFontHelper.Instance.GetRectangle();
                            break;
                    }

                    gr.DrawString(iconString, Resources.Fonts.ToolsIconsFont24, new SolidBrush(marker.Color), (int)x - 16, (int)bottomY + 8);
                }
            }
            catch { }
        }

        void DrawLine(Graphics gr, LineSeries line, List<ChartIndicatorRendererPoint> points, Rectangle rect)
        {
            int width = line.Width;

            if (this.Selected)
                width += 2;

            Color col = line.Color;

            List<PointF> drawingPoint = new();

            // Consecutive points with the same colour are drawn as one polyline. When the colour
            // changes, the run is drawn up to and including the new point so that neighbouring
            // segments join. For colours A, A, B, B this gives [A0, A1, B2] drawn in A, then [B2,
            // B3] drawn in B.
            var prevColor = points[0].Color == Color.Empty ? line.Color : points[0].Color;
            for (int i = 0; i < points.Count; ++i)
            {
                var currPoint = points[i];
                // The last point always goes to the drawing branch, so the final run is drawn even
                // when its colour does not change.
                if (currPoint.Color == prevColor && i != points.Count - 1)
                    drawingPoint.Add(currPoint.Point);
                else
                {
                    // A selected line is drawn in the theme accent colour and 2 pixels wider; the
                    // style is set by ProcessPen and joins are rounded.
                    using (Pen p = new Pen(this.Selected ? ThemeManager.Instance.CurrentTheme.AccentColor : prevColor, width))
                    {
                        Utils.ProcessPen(p, line.Style);
                        p.LineJoin = LineJoin.Round;

                        drawingPoint.Add(currPoint.Point);
                        if (drawingPoint.Count > 1)
                            gr.DrawLineCustomized(p, drawingPoint.ToArray(), rect);
                    }
                    drawingPoint.Clear();
                    drawingPoint.Add(currPoint.Point);
                    prevColor = currPoint.Color == Color.Empty ? col : currPoint.Color;
                }
            }
        }

        void DrawLineMarker(ChartWindow window, ChartRendererDrawingAdvancedParams prm, LineSeries line)
        {
            ChartCashItemSeries series = (ChartCashItemSeries)prm.MainPriceRenderer.Series;

            // Indicators updated on each tick label the newest bar; the others label the previous
            // bar, which is the last completed value.
            var index = this.Indicator.UpdateType == IndicatorUpdateType.OnEachTick
                ? series.GetIndex(series.Count - 1, ChartCashItemSeriesGetIndexType.Exactly)
                : series.GetIndex(series.Count - 2, ChartCashItemSeriesGetIndexType.Exactly);

            if (index < 0)
                return;

            double price = line.GetValue(index, SeekOriginHistory.Begin);

            string iconFormat = string.Empty;

            // Only the main window converts the price, using the relative or log converter of the
            // series' data type; absolute data and other windows keep the raw value.
            switch (window.IsMainWindow && series.settings != null ? series.settings.DataType : ChartCashItemSeriesDataType.Absolute)
            {
                case ChartCashItemSeriesDataType.Relative:
                    if (series.settings != null)
                        price = series.settings.relativeDataConverter.Calculate(price);
                    break;
                case ChartCashItemSeriesDataType.Log:
                    if (series.settings != null)
                        price = series.settings.logDataConverter.Calculate(price);
                    break;
            }

            // The pointer is added only while the price is strictly inside the window's visible
            // value range.
            if (price > window.FminFloatY && price < window.FmaxFloatY)
            {
                if (string.IsNullOrEmpty(iconFormat))
                    iconFormat = this.Indicator.FormatPrice(price);

                prm.DrawPointers.Add(new DrawPointer(DrawPointerTypeEnum.Indicator, price, new SolidBrush(line.Color), null, iconFormat, null, null, null, -1, -1));
            }
        }

        #region ISaveAsTemplate

        /// <summary>
        /// Gets or sets array of settings.
        /// </summary>
        public override IList<SettingItem> Settings
        {
            get
            {
                IList<SettingItem> settings = base.Settings;
                // The group order -999 is passed to the separator group that holds the position
                // selector and the auto-fit flag.
                SettingItemSeparatorGroup separatorGroup = new SettingItemSeparatorGroup(loc._("Additional indicator settings"), -999);
                int windowNumber = WindowsNumber;
                if (this.Indicator != null)
                    settings.AddRange(this.Indicator.Settings);

                // Selector values: 0 is the main window, -1 the background, 1 and up the existing
                // extra windows, and -2 a new window.
                var positions = new List<SelectItem>()
                    {
                        new SelectItem(loc._("Main window (0)"),0),
                        new SelectItem(loc._("Background (-1)"),-1)
                    };

                for (int i = 1; i < chart.windowsContainer.Windows.Count; ++i)
                {
                    var windowNum = string.Format(loc._("Window (#{0})"), i);

                    positions.Add(new SelectItem(windowNum, i));
                }

                positions.Add(new SelectItem(loc._("New window"), -2));

                // A background indicator is stored with window 0 but is shown as -1 so the
                // selector displays Background.
                if (this.IsBackGround && windowNumber == 0)
                    windowNumber = -1;

                string visualGroupName = "Visual";

                SettingItemGroup mainGroup = new(Strings.MainSettings, new List<SettingItem>()
                {
                    new SettingItemSelectorLocalized(nameof(WindowsNumber),new SelectItem(string.Empty ,windowNumber), positions, 0)
                    {
                        Text = loc._("Position"),
                        SeparatorGroup = separatorGroup
                    },
                    new SettingItemBoolean(Strings.Visible, this.Visible, 0)
                    {
                        VisibilityMode = VisibilityMode.Hidden
                    },
                }, 0);
                settings.Add(mainGroup);

                if (this.Indicator != null)
                    settings.Add(new SettingItemBoolean(nameof(Indicator.AllowFitAuto), this.Indicator.AllowFitAuto, 0)
                    {
                        Text = loc._("Auto fit to chart"),
                        SeparatorGroup = separatorGroup
                    });

                SettingItemVisualGroup visualGroup = new SettingItemVisualGroup(visualGroupName);
                // Every item, including items nested in groups, is tagged with the same visual
                // group.
                AddVisualGroup(settings, visualGroup);

                return settings;
            }
            set
            {
                SettingsHolder holder = new(value);

                if (holder.TryGetValue(Strings.MainSettings, out SettingItem group))
                {
                    SettingsHolder newHolder = new((holder[Strings.MainSettings].Value as IList<SettingItem>));
                    if (newHolder.TryGetValue(nameof(WindowsNumber), out SettingItem windowsPosition))
                    {
                        // The selected number is cast to IndicatorPosition. Background and main
                        // both use window 0 and differ only in IsBackGround, a new window is
                        // placed past the current count, and any other value is used directly as
                        // the window index.
                        IndicatorPosition pos = (IndicatorPosition)((SelectItem)windowsPosition.Value).Value;

                        this.IsBackGround = pos == IndicatorPosition.BackGround;

                        if (pos == IndicatorPosition.BackGround || pos == IndicatorPosition.MainWindow)
                            this.WindowsNumber = 0;
                        else if (pos == IndicatorPosition.NewWindow)
                            this.WindowsNumber = this.chart.windowsContainer.Windows.Count + 1;
                        else
                            this.WindowsNumber = (int)pos;
                    }

                    if (newHolder.TryGetValue(Strings.Visible, out SettingItem visible))
                    {
                        this.Visible = (bool)visible.Value;
                    }
                }

                if (this.Indicator != null)
                {
                    // The whole settings list goes to the indicator and to the base renderer; each
                    // one presumably picks out the items it knows.
                    this.Indicator.Settings = value;
                    this.Indicator.AllowFitAuto = value.GetValueOrDefault(this.Indicator.AllowFitAuto, nameof(Indicator.AllowFitAuto));
                }

                base.Settings = value;

                // A change to the visual properties can affect the window layout, so the chart
                // re-checks its indicator windows before redrawing.
                if (holder.ContainsKey(Strings.VisualProperties))
                {
                    chart.CorrectIndicatorWindows();
                }

                chart.RedrawBuffer();
            }
        }

        IList<SettingItem> ISetAsDefault.DefaultSetting
        {
            get
            {
                // The default settings leave out the position selector in every group, and the
                // visual properties, so applying defaults does not move an indicator or restyle
                // it.
                var settings = new SettingsHolder(this.Settings);
                foreach (var key in settings)
                {
                    if (key.Value is not SettingItemGroup value)
                        continue;

                    if (value.Value is not IList<SettingItem> groupItems)
                        continue;

                    if (groupItems.TryGetItemByName(Strings.IndicatorPositionSetting, out SettingItem item))
                    {
                        groupItems.Remove(item);
                    }
                }

                settings.Remove(Strings.VisualProperties);
                return settings.Values.ToList();
            }
        }

        private void AddVisualGroup(IList<SettingItem> settings, SettingItemVisualGroup visualGroup)
        {
            if (settings == null || visualGroup == null)
                return;

            // The recursion goes down into each group's item list before tagging the group itself,
            // so items at every depth get the group.
            foreach (var item in settings)
            {
                if (item is SettingItemGroup group)
                {
                    if (group.Value is IList<SettingItem> inner)
                        AddVisualGroup(inner, visualGroup);
                }
                item.VisualGroup = visualGroup;
            }
        }

        void ISetAsDefault.SetAsDefault()
        {
            global::ChartTemplates.Managers.IndicatorTemplatesManager.Instance.SetAsDefault(this);
        }

        void ISaveAsTemplate.SaveAsTemplate()
        {
            global::ChartTemplates.Managers.IndicatorTemplatesManager.Instance.SaveAsTemplate(this);
        }

        IChartObjectTemplate[] ISaveAsTemplate.AvailableTemplates
        {
            get
            {
                return global::ChartTemplates.Managers.IndicatorTemplatesManager.Instance.GetTemplates(this);
            }
        }

        void ISaveAsTemplate.ApplyTemplate(IChartObjectTemplate template)
        {
            global::ChartTemplates.Managers.IndicatorTemplatesManager.Instance.ApplyTemplate(template, this);
        }

        void ISaveAsTemplate.RenameTemplate(IChartObjectTemplate template)
        {
            global::ChartTemplates.Managers.IndicatorTemplatesManager.Instance.RenameTemplate(template);
        }

        void ISaveAsTemplate.RemoveTemplate(IChartObjectTemplate template)
        {
            global::ChartTemplates.Managers.IndicatorTemplatesManager.Instance.RemoveTemplate(template);
        }
        #endregion ISaveAsTemplate

        /// <summary>
        /// The window index used by Draw, auto-scaling and the settings; 0 is the main window.
        /// </summary>
        private int windowsNumber;
        /// <summary>
        /// The owning chart. It is needed by the WindowsNumber setter, UseInAutoScale and Settings,
        /// and is cleared by Dispose.
        /// </summary>
        private Chart chart;
        private bool selected;
        /// <summary>
        /// Draw returns at once while this is false; it is never set to true inside this class.
        /// </summary>
        private bool allowed;
    }
}
