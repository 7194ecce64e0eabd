/*
 * Draws a VWAP tool whose two points set a time range. A history request with VWAP aggregation
 * fills vwapTool.VwapDataCache, and the renderer paints the result plus a price pointer. Reloads
 * are requested by finishing creation, a settings change from the tool, RequestReload, or a
 * finished point move. Draw consumes these flags, snaps points to bar centres, starts the cache
 * and clears the flags. When anchored, the right point is pinned to the newest bar and cannot be
 * dragged. While loading, a label and boundary lines are drawn, and selection is tested by point
 * proximity.
 */
using System;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.History.Aggregations;
using static TradingPlatform.PresentationLayer.Plugins.Resources;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace 걤
{
    internal class 걤겂 : ToolView
    {
        /// <summary>
        /// Horizontal pixel distance, inclusive on both sides, within which x counts as hitting a
        /// boundary line.
        /// </summary>
        private const int PointTolerance = 5;

        private const int NoPointIndex = -1;

        /// <summary>
        /// Captured first point no
        /// </summary>
        private int leftPointIndex;

        /// <summary>
        /// Captured second point no
        /// </summary>
        private int rightPointIndex = 1;

        private TradingPlatform.PresentationLayer.Plugins.VwapChartRenderer vwapRenderer;

        private CustomVwapDataCacheTool vwapTool;

        private Pen borderPen;

        private SolidBrush textBrush;

        private SolidBrush backgroundBrush;

        private StringFormat stringFormat;

        private const string LoadingText = "Loading...";

        private Font font;

        /// <summary>
        /// Set by finishing creation and by RequestReload. Cleared by Draw once the cache is
        /// started.
        /// </summary>
        private bool needsReload;

        /// <summary>
        /// Passed as ForceReload on the next request, then reset to false.
        /// </summary>
        private bool forceReload;

        private SizeF loadingTextSize;

        private RectangleF loadingRect;

        /// <summary>
        /// Set by ProcessMoveFinish. It makes Draw re-derive both ranges from the point positions
        /// instead of the stored ranges.
        /// </summary>
        private bool rangeMoved;

        /// <summary>
        /// Holds the result of the last ExecuteVwap call. IsSelectCheck reads it.
        /// </summary>
        private bool isHovered;

        /// <summary>
        /// Gets a value indicated is Data Cache hovered by MouseChanged.
        /// </summary>
        public bool IsHovered
        {
            get => isHovered;
            private set => isHovered = value;
        }

        public override string Title => j.ll.겍걐();

        /// <summary>
        /// Initializes a new instance of the <see cref="걤겂"/> class.
        /// </summary>
        /// <param name="dataCacheTool"></param>
        public 걤겂(DataCacheTool dataCacheTool)
            : base(dataCacheTool)
        {
            // dataCacheTool must be a CustomVwapDataCacheTool, because vwapTool is dereferenced at
            // once.
            vwapTool = dataCacheTool as CustomVwapDataCacheTool;
            vwapRenderer = new TradingPlatform.PresentationLayer.Plugins.VwapChartRenderer(vwapTool.VWAPSettings);
            vwapRenderer.Settings.plVWAP = dataCacheTool.Pen;
            stringFormat = new StringFormat
            {
                Alignment = StringAlignment.Center,
                LineAlignment = StringAlignment.Center
            };

            // Any required-settings change queues a non-forced reload for the next Draw.
            vwapTool.RequiredSettingsChanged += OnReloadRequested;

            // Creates the pens, brushes and font before the first Draw uses them.
            OnThemeChanged();
        }

        public override void Draw(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
        {
            Period period = default;
            var chartSeries = (ChartCashItemSeries)param.MainPriceRenderer.Series;
            // Times of the first and last visible bars. When a screen item has no history item,
            // the value falls back to index 0 of the history, counted from the beginning or from
            // the end.
            var dateTime = chartSeries.ChartScreenData[0].HistoryItem?.TimeLeft
                ?? chartSeries.CashItem.historicalData[0, SeekOriginHistory.Begin].TimeLeft;
            var dateTime2 = chartSeries.ChartScreenData[chartSeries.ChartScreenData.Count - 1].HistoryItem?.TimeLeft
                ?? chartSeries.CashItem.historicalData[0, SeekOriginHistory.End].TimeLeft;

            // Indices are re-derived by screen X on every draw. Example: X values 300 and 120 give
            // left = 1 and right = 0.
            leftPointIndex = screenPoints[0][0] > screenPoints[1][0] ? 1 : 0;
            rightPointIndex = screenPoints[0][0] > screenPoints[1][0] ? 0 : 1;

            if (movement.Moving || vwapTool.IsAnchored)
            {
                // The right point is pinned to the middle of the newest bar and gets the left
                // point's price. Example: with 1-minute bars, a bar starting at 10:05 gives
                // 10:05:30.
                var ticksLeft = chartSeries.CashItem.historicalData[0, SeekOriginHistory.End].TicksLeft + chartSeries.CashItem.historicalData.Period.Ticks / 2;
                vwapTool.Points[rightPointIndex][0] = ticksLeft;
                vwapTool.Points[rightPointIndex][1] = vwapTool.Points[leftPointIndex][1];
            }

            if (needsReload || rangeMoved)
            {
                // After a drag, or when no range is stored yet, the left range comes from the bar
                // under the left point. Otherwise the stored time is re-snapped to its bar's
                // start.
                if (rangeMoved || vwapTool.LeftRange == default(DateTime))
                {
                    vwapTool.LeftRange = GetBarTime(ww, chartSeries, vwapTool.Points[leftPointIndex][0]);
                }
                else
                {
                    vwapTool.LeftRange = GetBarTime(ww, chartSeries, vwapTool.LeftRange.Ticks);
                }

                // Recentres the left point on its bar: bar start plus half a period.
                vwapTool.Points[leftPointIndex][0] = vwapTool.LeftRange.Ticks + chartSeries.CashItem.historicalData.Period.Ticks / 2;

                var htype = param.Symbol.HistoryType;

                // The chart's history type overrides the symbol's only when it is not Default and
                // the connection lists it as allowed.
                if (param.EvnorixChart.ChartHistoryType != ChartHistoryType.Default &&
                    param.Symbol.Connection?.HistoryMetaData?.AllowedHistoryTypes.Contains((HistoryType)param.EvnorixChart.ChartHistoryType) == true)
                {
                    htype = (HistoryType)param.EvnorixChart.ChartHistoryType;
                }

                if (!param.EvnorixChart.Model.Aggregation.TryGetPeriod(out period))
                    period = default(Period);

                // Cumulated data requests tick history. Other data types use the chart
                // aggregation's period, which is default when the aggregation has none.
                var parameters = new HistoryRequestParameters
                {
                    ForceReload = forceReload,
                    Aggregation = new HistoryAggregationVwap(new HistoryAggregationVwapParameters
                    {
                        PriceType = vwapTool.VWAPSettings.PriceType,
                        DataType = vwapTool.VWAPSettings.DataType,
                        Aggregation = param.EvnorixChart.Model.Aggregation,
                        StdCalculationType = vwapTool.VWAPSettings.StandardDeviationCalcualtionType
                    }),
                    Period = vwapTool.VWAPSettings.DataType == VwapDataType.Cumulated ? Period.TICK1 : period,
                    FromTime = vwapTool.LeftRange,
                    Symbol = param.Symbol,
                    HistoryType = htype
                };

                // Only ranged mode sets ToTime. An anchored request runs from LeftRange with no
                // end.
                if (!vwapTool.IsAnchored)
                {
                    if (rangeMoved || vwapTool.RightRange == default(DateTime))
                    {
                        // false selects the second time returned by GetTime for the right bar.
                        vwapTool.RightRange = GetBarTime(ww, chartSeries, vwapTool.Points[rightPointIndex][0], false);
                    }

                    // Recentres the right point on the bar that contains RightRange.
                    var time = vwapTool.RightRange.FloorTo(chartSeries.CashItem.historicalData.Period);
                    vwapTool.Points[rightPointIndex][0] = time.Ticks + chartSeries.CashItem.historicalData.Period.Ticks / 2;

                    parameters.ToTime = vwapTool.RightRange;
                }

                // The cache is started once per request. Clearing the flags afterwards keeps the
                // next frame from restarting it.
                vwapTool.VwapDataCache.Start(parameters);

                // Drop to default
                needsReload = false;
                rangeMoved = false;
                forceReload = false;
            }

            // During a drag, or while a movable point is grabbed (any point when ranged, only the
            // left when anchored), only screen points are updated. No VWAP or label is drawn in
            // that frame.
            if (!Locked && (movement.Moving || (movement.IsSelected && movement.SelectedPointIndex != NoPointIndex && (!vwapTool.IsAnchored || movement.SelectedPointIndex == leftPointIndex))))
            {
                UpdateScreenPoints(ww, chartSeries);
            }
            // VWAP/Std
            else if (vwapTool.VwapDataCache.IsLoading)
            {
                // Measured once, on the first loading frame; default means not measured yet.
                if (loadingTextSize == default(SizeF))
                {
                    loadingTextSize = gr.MeasureString(j.ll.겍겟(), font);
                    loadingRect.Height = loadingTextSize.Height + 5f;
                    loadingRect.Width = loadingTextSize.Width + 10f;
                }

                // The label sits 5 px right of the left boundary and 10 px above the window
                // bottom. It is padded 10 px wide and 5 px high.
                loadingRect.X = screenPoints[leftPointIndex][0] + 5;
                loadingRect.Y = ww.ClientRectangle.Bottom - 10 - loadingTextSize.Height;

                gr.FillRectangle(backgroundBrush, loadingRect);
                gr.DrawString(j.ll.겍겟(), font, textBrush, loadingRect, stringFormat);
            }
            else if (vwapTool.VwapDataCache.IsLoadedSuccessfully)
            {
                // Clips the range to the visible bars. The end is the current UTC time when
                // anchored, otherwise RightRange, and never later than the last visible bar.
                var dateTime3 = dateTime > vwapTool.LeftRange ? dateTime : vwapTool.LeftRange;
                var dateTime4 = vwapTool.IsAnchored ? Core.Instance.TimeUtils.DateTimeUtcNow : vwapTool.RightRange;

                if (dateTime2 < dateTime4)
                {
                    dateTime4 = dateTime2;
                }

                // When the range lies wholly outside the visible bars, nothing is painted. The
                // return also skips the border lines below.
                if (dateTime4 < dateTime || dateTime2 < dateTime3)
                {
                    return;
                }

                IsHovered = vwapRenderer.ExecuteVwap(gr, ww, dateTime3, dateTime4, vwapTool.VwapDataCache, param.EvnorixChart.mainPriceRenderer.cashSettings.ActiveConverter,
                    param.EvnorixChart.BarsWidth, param.CursorPosition);

                // some stuff to print a value near the navigator
                if (vwapTool.VwapDataCache.IsLoadedSuccessfully)
                {
                    // Without a last VWAP item no pointer is added, and the return again skips the
                    // borders.
                    if (vwapTool.VwapDataCache.LastVwapItem == null)
                        return;

                    double num = vwapTool.VwapDataCache.LastVwapItem.Value;
                    var text = string.Empty;

                    // Absolute and Log use the formatted price as text, but Log places the pointer
                    // at the log-converted value. Relative converts first and formats that result.
                    switch (chartSeries.settings.DataType)
                    {
                        case ChartCashItemSeriesDataType.Absolute:
                            text = param.Symbol.FormatPrice(num);
                            break;
                        case ChartCashItemSeriesDataType.Relative:
                            num = chartSeries.settings.relativeDataConverter.Calculate(num);
                            text = num.ToString(j.ll.걤걋()) + j.ll.겱걈();
                            break;
                        case ChartCashItemSeriesDataType.Log:
                            text = param.Symbol.FormatPrice(num);
                            num = chartSeries.settings.logDataConverter.Calculate(num);
                            break;
                    }

                    param.DrawPointers.Add(new DrawPointer(DrawPointerTypeEnum.Indicator, num, vwapTool.VWAPSettings.brushVWAP, null, text));
                }
            }

            // draw borders
            if (selection.CurrentState == SelectionState.Selected || movement.Moving || vwapTool.VwapDataCache.IsLoading)
            {
                gr.DrawLine(borderPen, screenPoints[leftPointIndex][0], ww.ClientRectangle.Top,
                    screenPoints[leftPointIndex][0], ww.ClientRectangle.Bottom);
                gr.DrawLine(borderPen, screenPoints[rightPointIndex][0], ww.ClientRectangle.Top,
                    screenPoints[rightPointIndex][0], ww.ClientRectangle.Bottom);
            }
        }

        /// <summary>
        /// Rebuilds the border pen, text and background brushes and the font from the current
        /// theme. The constructor calls it as well.
        /// </summary>
        public override void OnThemeChanged()
        {
            base.OnThemeChanged();

            // Editable pen colors must be reinitialized
            borderPen = new Pen(ThemeManager.Instance.CurrentTheme.AccentColor, 2f);

            // Pens/Brushes/etc. must be reinitialized
            textBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.AccentTextColor);
            backgroundBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.MiddleBackColor);
            font = Fonts.Regular1125F;
        }

        /// <summary>
        /// Gets bar time based on captured screen point
        /// </summary>
        private DateTime GetBarTime(ChartWindow a, ChartCashItemSeries b, double c, bool d = true)
        {
            // The bar index is floored, then clamped to 0, so a position left of the first bar
            // maps to bar 0. Example: −2.3 → −3 → 0.
            var val = (int)Math.Floor(a.PointsConverter.GetBarIndex(c));
            var index = Math.Max(val, 0);

            return GetBarTime(index, b, d);
        }

        /// <summary>
        /// Gets bar time by index
        /// </summary>
        private DateTime GetBarTime(int a, ChartCashItemSeries b, bool c = true)
        {
            var time1 = 0L;
            var time2 = 0L;

            b.GetTime(a, ref time1, ref time2);

            // c picks the first or second time from GetTime. The result is UTC.
            return new DateTime(c ? time1 : time2, DateTimeKind.Utc);
        }

        /// <summary>
        /// Hit testing works only while selected. The left point is tested first, so when both are
        /// within tolerance the left wins.
        /// </summary>
        protected override int FindSelectedPoint(int x, int y)
        {
            if (selection.CurrentState != SelectionState.Selected)
                return -1;

            if (FindPointByX(x, leftPointIndex))
                return leftPointIndex;

            if (FindPointByX(x, rightPointIndex))
                return rightPointIndex;

            return -1;
        }

        /// <summary>
        /// Checks if this tool located on the cursor position
        /// </summary>
        /// <param name="x">x coordinate of the mouse</param>
        /// <param name="y">y coordinate of the mouse</param>
        public override bool IsSelectCheck(int x, int y, Rectangle screenRect)
        {
            // A hovered loaded line selects the tool. While loading, only the boundary lines
            // count. Otherwise base logic decides.
            if (vwapTool.VwapDataCache.IsLoadedSuccessfully && IsHovered)
                return true;

            if (vwapTool.VwapDataCache.IsLoading)
            {
                return FindPointByX(x, leftPointIndex) || FindPointByX(x, rightPointIndex);
            }
            else
            {
                return base.IsSelectCheck(x, y, screenRect);
            }
        }

        /// <summary>
        /// Executes code at the end
        /// </summary>
        public override void ProcessMoveFinish()
        {

            if (selection.CurrentState == SelectionState.Selected)
            {
                // When anchored, only a finished move of the left point marks the range as moved.
                if (!vwapTool.IsAnchored
                    || movement.SelectedPointIndex == leftPointIndex)
                {
                    rangeMoved = true;
                }
            }

            base.ProcessMoveFinish();
        }

        /// <summary>
        /// Moves the point of the tool to a new location
        /// </summary>
        /// <param name="ww">Window of the chart</param>
        /// <param name="pointNo">Index of point</param>
        /// <param name="newX">New X</param>
        /// <param name="newY">New Y</param>
        protected override void MoveScreenPoints(ChartWindow ww, int pointNo, double newX, double newY,
            ChartCashItemSeries cashItemSeries = null, bool callFireUpdate = true, bool callUpdateAdditionalPoints = true)
        {
            // The anchored right point is ignored here, since Draw pins it to the newest bar.
            if (vwapTool.IsAnchored && movement.SelectedPointIndex == rightPointIndex)
                return;

            base.MoveScreenPoints(ww, pointNo, newX, newY, cashItemSeries, callFireUpdate, callUpdateAdditionalPoints);
        }

        /// <summary>
        /// Is called to finish creation the tool
        /// </summary>
        public override void OnFinishCreationTool()
        {
            // Makes the first Draw after creation issue the history request.
            needsReload = true;
            base.OnFinishCreationTool();
        }

        public override void Dispose()
        {
            vwapRenderer?.Dispose();
            base.Dispose();
        }

        /// <summary>
        /// Of several calls before the next Draw, the last one's force value is the one used.
        /// </summary>
        public void RequestReload(bool force)
        {
            needsReload = true;
            forceReload = force;
        }

        private bool FindPointByX(int x, int point)
        {
            // Example: a point at 200 and x = 204 gives −4, which is within ±5.
            var deltaX = screenPoints[point][0] - x;

            return deltaX <= PointTolerance && deltaX >= -PointTolerance;
        }

        private void OnReloadRequested()
        {
            RequestReload(false);
        }
    }
}
