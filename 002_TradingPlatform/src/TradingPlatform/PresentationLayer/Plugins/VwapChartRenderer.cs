/*
 * Draws VWAP lines with optional standard-deviation and MPD bands onto a chart window, and records
 * the lowest and highest price values it draws. ExecuteVwap walks the history from the first
 * visible item, collects screen points into reusable lists and draws each range group when that
 * group ends. It then extends older ranges as horizontal lines across the window. Along the way it
 * hit-tests the cursor against VWAP points, and it resets MinRendererValue and MaxRendererValue on
 * every call. CalculateY, GetLines and DrawLines map values to pixels and draw;
 * GetFirstVisibleIndex is a recursive binary search over TicksLeft.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Linq;
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.BusinessLayer.Chart;
    using TradingPlatform.PresentationLayer.Renderers.Chart;
    using TradingPlatform.PresentationLayer.Renderers.Chart.VolumeAnalysisRenderers.VWAPRenreder;
    using TradingPlatform.PresentationLayer.Renderers.Chart.VolumeAnalysisRenderers.VWAPRenreder.Models;

    /// <summary>
    /// Represents data.
    /// </summary>
    internal sealed class VwapChartRenderer : IDisposable
    {
        #region Fields

        /// <summary>
        /// Represents minimal renderer values.
        /// </summary>
        private double _minRendererValue;

        /// <summary>
        /// Represents maximal renderer values. 
        /// </summary>
        private double _maxRendererValue;

        /// <summary>
        /// Represents points for vwaps.
        /// </summary>
        private readonly List<PointF> _vwaps;

        /// <summary>
        /// Represents first backward standard deviation points.
        /// </summary>
        private readonly List<PointF> _stdPoints1Backward;

        /// <summary>
        /// Represents second backward standard deviation points.
        /// </summary>
        private readonly List<PointF> _stdPoints2Backward;

        /// <summary>
        /// Represents MPD points.
        /// </summary>
        private readonly List<PointF> _mpdPoints1;

        /// <summary>
        /// Represents MPD points.
        /// </summary>
        private readonly List<PointF> _mpdPoints2;

        /// <summary>
        /// Represents first backward standard deviation points.
        /// </summary>
        private readonly IList<IList<PointF>> _stdPoints1Backwards;

        /// <summary>
        /// Represents second backward standard deviation points.
        /// </summary>
        private readonly IList<IList<PointF>> _stdPoints2Backwards;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets minimal renderer values.
        /// </summary>
        public double MinRendererValue
        {
            // Holds double.MaxValue until ExecuteVwap finds a value to draw.
            get => _minRendererValue;
            private set => _minRendererValue = value;
        }

        /// <summary>
        /// Gets maximal renderer values.
        /// </summary>
        public double MaxRendererValue
        {
            // Holds double.MinValue until ExecuteVwap finds a value to draw.
            get => _maxRendererValue;
            private set => _maxRendererValue = value;
        }

        /// <summary>
        /// Gets settings.
        /// </summary>
        public VwapRendererSettings Settings { get; }

        #endregion Properties

        /// <summary>
        /// Initializes a new instance of the <see cref="VwapChartRenderer"/> class.
        /// </summary>
        public VwapChartRenderer(VwapRendererSettings settings)
        {
            Settings = settings;
            // The bounds start inverted so that the first Math.Min or Math.Max call in ExecuteVwap
            // replaces them with a real value.
            MinRendererValue = double.MaxValue;
            MaxRendererValue = double.MinValue;

            _vwaps = new List<PointF>();
            _stdPoints1Backward = new List<PointF>();
            _stdPoints2Backward = new List<PointF>();
            _mpdPoints1 = new List<PointF>();
            _mpdPoints2 = new List<PointF>();
            _stdPoints1Backwards = new List<IList<PointF>>();
            _stdPoints2Backwards = new List<IList<PointF>>();
        }

        /// <summary>
        /// Executes vwap visualization.
        /// </summary>
        /// <isreusable>false</isreusable>
        /// <param name="graphics">Graphics.</param>
        /// <param name="chartWindow">Chart window.</param>
        /// <param name="fromTime">Time from.</param>
        /// <param name="toTime">Time to.</param>
        /// <param name="series">Series.</param>
        /// <param name="chartSeriesDataConverter">Chart series data converter.</param>
        /// <param name="barPaddingValue">Bar padding value.</param>
        /// <param name="cusrorPosition">Cursor position.</param>
        /// <param name="sessionsContainer">Session Container.</param>
        internal bool ExecuteVwap(
            Graphics graphics,
            ChartWindow chartWindow,
            DateTime fromTime,
            DateTime toTime,
            VWAPIndicators.VwapProvider series,
            ChartSeriesDataConverter chartSeriesDataConverter,
            float barPaddingValue,
            Point cusrorPosition = default,
            ISessionsContainer sessionsContainer = null)
        {
            // The bounds are reset on every call, so they cover only what this pass draws; on an
            // early return they stay at these values.
            MinRendererValue = double.MaxValue;
            MaxRendererValue = double.MinValue;

            var historicalData = series.HistoricalData;
            if (historicalData == null || historicalData.Count == 0)
            {
                return false;
            }

            // Finds the first item whose TicksLeft is at or after fromTime.
            var index = GetFirstVisibleIndex(fromTime, historicalData, SeekOriginHistory.Begin);
            if (index < 0)
            {
                return false;
            }

            // Steps back one item so the line starts from a point left of the visible range and
            // enters from the edge; this happens only when the found index is above 1.
            if (index > 1)
            {
                index--;
            }

            bool isHovered = false;
            IVwapHistoryItem vwap = historicalData[index, SeekOriginHistory.Begin] as IVwapHistoryItem;
            if (vwap == null)
            {
                return false;
            }

            // Range groups with an index below this one lie wholly left of the view; the
            // forward-extension pass after the loop uses it as its upper bound.
            int rangeGroupIndexByLeft = vwap.RangeIndex;

            // x is the right end used for every forward extension. For example, a chart X of 500
            // with padding 10 gives 510, and this becomes 505 unless 510 is exactly the window's
            // right edge.
            float x = (float)chartWindow.CoordinatesConverter.GetChartX(toTime) + barPaddingValue;
            // A missing sessions container counts as being in session, so extensions are then
            // always allowed.
            bool isInSession = sessionsContainer == null || sessionsContainer.ContainsDate(toTime);

            if (x != chartWindow.ClientRectangle.Right)
            {
                x -= barPaddingValue / 2;
            }

            // Smoothing is changed only after all early returns, so the saved mode is always
            // restored at the end.
            SmoothingMode lastSmoothingMode = graphics.SmoothingMode;
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            graphics.SetClip(chartWindow.ClientRectangle);

            _stdPoints1Backwards.Clear();
            _stdPoints2Backwards.Clear();
            _vwaps.Clear();
            _mpdPoints1.Clear();
            _mpdPoints2.Clear();

            // One point list per deviation level is rebuilt on every call, so a changed
            // StandardDeviationMultiplier takes effect on the next draw.
            for (int i = 0; i < Settings.StandardDeviationMultiplier; i++)
            {
                _stdPoints1Backwards.Add(new List<PointF>());
                _stdPoints2Backwards.Add(new List<PointF>());
            }

            // Hit-tests one VWAP point against a box centred on the cursor. With padding 8 and pen
            // width 2, the box spans ±4 pixels in X and ±5 in Y.
            bool isIntersect(PointF point)
            {
                // If a cursor position is default then we don't need to check intersect with a line.
                if (cusrorPosition == default)
                {
                    return false;
                }

                // Get distance between X
                float distanceToCursorX = cusrorPosition.X - point.X;

                // Get distance at Y
                float distanceToCursorY = cusrorPosition.Y - point.Y;

                // Calculate bar width divided by 2
                float barWidthDividedBy2 = barPaddingValue / 2f;

                // Checks if the line intersects with the area of length barPaddingValue / 2 from the crosshair cursor.
                float cursorSize = Settings.VWAPLinePen.Width + 3f;

                return distanceToCursorX <= barWidthDividedBy2 &&
                                distanceToCursorX >= -barWidthDividedBy2 &&
                                distanceToCursorY >= -cursorSize &&
                                distanceToCursorY <= cursorSize;
            }

            for (int i = index; i < historicalData.Count; i++)
            {
                // At the last history item nextItem is null, so nextItem?.RangeIndex is null and
                // the range check below always flushes the final group.
                var nextItem = historicalData.Count > i + 1 ? historicalData[i + 1, SeekOriginHistory.Begin] as IVwapHistoryItem : null;
                // An item past toTime is still added, so the line runs to the right edge under the
                // clip, and then the loop stops.
                bool isLastVisibleItem = vwap.TicksLeft > toTime.Ticks;

                var cursorPoint = new PointF
                {
                    X = (float)chartWindow.PointsConverter.GetScreenX(vwap.TicksLeft) + barPaddingValue / 2,
                    Y = (float)CalculateY(vwap.Value, chartSeriesDataConverter, chartWindow.CoordinatesConverter),
                };

                _vwaps.Add(cursorPoint);
                // Once a point is hovered the flag stays true. Only VWAP line points are tested,
                // not the band points.
                if (!isHovered)
                {
                    isHovered = isIntersect(cursorPoint);
                }

                int stdMultiplier = Settings.StandardDeviationMultiplier;
                // Bands are skipped for items whose coefficient is NaN or default, so a group can
                // have fewer band points than VWAP points.
                bool showStdDeviations = Settings.ShowStandardDeviation && !vwap.STDCoefficient.IsNanOrDefault();
                if (showStdDeviations)
                {
                    for (int k = 0; k < stdMultiplier; k++)
                    {
                        // Level k sits (k+1) steps of STDDeviationsValue times the coefficient
                        // from the VWAP. For example, Value 100, step 1, coefficient 2 and
                        // multiplier 2 give 102/98 and 104/96.
                        double value1 = vwap.Value + Settings.STDDeviationsValue * vwap.STDCoefficient * (k + 1);
                        double value2 = vwap.Value - Settings.STDDeviationsValue * vwap.STDCoefficient * (k + 1);
                        (var stdPoint1, var stdPoint2) = GetLines(chartSeriesDataConverter, chartWindow.CoordinatesConverter, ref value1, ref cursorPoint);

                        // GetLines measures the pixel distance for value1 only and mirrors it
                        // below the VWAP point, so value2 is used only for the value bounds.
                        _stdPoints1Backwards[k].Add(stdPoint1);
                        _stdPoints2Backwards[k].Add(stdPoint2);

                        // Only the outermost level widens the bounds, since it encloses the inner
                        // ones; in the example above that is 96 and 104.
                        if (k == stdMultiplier - 1)
                        {
                            MinRendererValue = Math.Min(MinRendererValue, value2);
                            MaxRendererValue = Math.Max(MaxRendererValue, value1);
                        }
                    }
                }

                bool showMPDDeviation = Settings.ShowPermissibleDeviation && !vwap.MPDCoefficient.IsNanOrDefault();
                if (showMPDDeviation)
                {
                    var mpdValue1 = vwap.Value + Settings.MPDDeviationsValue * vwap.MPDCoefficient;
                    var mpdValue2 = vwap.Value - Settings.MPDDeviationsValue * vwap.MPDCoefficient;
                    (var mpdPoint1, var mpdPoint2) = GetLines(chartSeriesDataConverter, chartWindow.CoordinatesConverter, ref mpdValue1, ref cursorPoint);

                    _mpdPoints1.Add(mpdPoint1);
                    _mpdPoints2.Add(mpdPoint2);
                    MinRendererValue = Math.Min(MinRendererValue, mpdValue2);
                    MaxRendererValue = Math.Max(MaxRendererValue, mpdValue1);
                }

                // With no bands shown, the VWAP value alone sets the bounds.
                if (!showStdDeviations
                    && !showMPDDeviation)
                {
                    MinRendererValue = Math.Min(MinRendererValue, vwap.Value);
                    MaxRendererValue = Math.Max(MaxRendererValue, vwap.Value);
                }

                // A group is drawn and cleared when the range index changes or at the last visible
                // item. This keeps lines of adjacent ranges from being joined.
                if (vwap.RangeIndex != nextItem?.RangeIndex || isLastVisibleItem)
                {
                    // Counts ranges from the newest one. With 5 ranges, RangeIndex 3 gives 1,
                    // which qualifies when ForwardExtensions is 2 or more.
                    int indexFromEnd = series.LastRangeItemIndexes.Count - vwap.RangeIndex - 1;
                    // The extension needs the item to start before toTime, so a group cut off by
                    // the right edge gets none.
                    bool forwardExtensions = Settings.ShowForwardExtension
                        && indexFromEnd <= Settings.ForwardExtensions
                        && vwap.TicksLeft < toTime.Ticks
                        && isInSession;

                    if (forwardExtensions)
                    {
                        // Adds a horizontal run from the last VWAP point to x at the same height.
                        _vwaps.Add(new PointF
                        {
                            Y = _vwaps[_vwaps.Count - 1].Y,
                            X = x,
                        });
                    }

                    DrawLines(graphics, _vwaps, Settings.VWAPLinePen);
                    if (showStdDeviations)
                    {
                        for (int k = 0; k < stdMultiplier; k++)
                        {
                            // All extends every band level. VWAPplusSTD extends bands only for the
                            // range at LastRangeItemIndexes.Count - 2.
                            if (forwardExtensions
                                && (Settings.ForwardExtensionsType == VwapForwardExtensionTypes.All
                                    || (Settings.ForwardExtensionsType == VwapForwardExtensionTypes.VWAPplusSTD && vwap.RangeIndex == series.LastRangeItemIndexes.Count - 2)))
                            {
                                var stdDev1 = _stdPoints1Backwards[k];
                                // The Count check avoids reading a last point from a level that
                                // received no points, for example when every coefficient in the
                                // group was NaN.
                                if (stdDev1.Count > 0)
                                {
                                    stdDev1.Add(new PointF
                                    {
                                        X = x,
                                        Y = stdDev1[stdDev1.Count - 1].Y,
                                    });
                                }

                                var stdDev2 = _stdPoints2Backwards[k];
                                if (stdDev2.Count > 0)
                                {
                                    stdDev2.Add(new PointF
                                    {
                                        X = x,
                                        Y = stdDev2[stdDev2.Count - 1].Y,
                                    });
                                }
                            }

                            // The standard-deviation levels are drawn with the
                            // PermissibleDeviationExtensionPen.
                            DrawLines(graphics, _stdPoints1Backwards[k], Settings.PermissibleDeviationExtensionPen);
                            DrawLines(graphics, _stdPoints2Backwards[k], Settings.PermissibleDeviationExtensionPen);
                        }
                    }

                    if (showMPDDeviation)
                    {
                        // MPD bands are extended only for the All type, unlike the
                        // standard-deviation bands.
                        if (forwardExtensions
                            && Settings.ForwardExtensionsType == VwapForwardExtensionTypes.All)
                        {
                            if (_mpdPoints1.Count > 0)
                            {
                                _mpdPoints1.Add(new PointF
                                {
                                    X = x,
                                    Y = _mpdPoints1[_mpdPoints1.Count - 1].Y,
                                });
                            }

                            if (_mpdPoints2.Count > 0)
                            {
                                _mpdPoints2.Add(new PointF
                                {
                                    X = x,
                                    Y = _mpdPoints2[_mpdPoints2.Count - 1].Y,
                                });
                            }
                        }

                        DrawLines(graphics, _mpdPoints1, Settings.MPDPen);
                        DrawLines(graphics, _mpdPoints2, Settings.MPDPen);
                    }

                    // Clearing all buffers here starts the next range group from empty.
                    _vwaps.Clear();
                    _mpdPoints1.Clear();
                    _mpdPoints2.Clear();
                    foreach (var std in _stdPoints1Backwards)
                    {
                        std.Clear();
                    }

                    foreach (var std in _stdPoints2Backwards)
                    {
                        std.Clear();
                    }
                }

                if (isLastVisibleItem
                    || nextItem == null)
                {
                    break;
                }

                vwap = nextItem;
            }

            // Draws ranges older than the first visible group as flat lines across the whole
            // window at each range's last value.
            if (Settings.ShowForwardExtension
                && isInSession)
            {
                // Keeps the last ForwardExtensions+1 ranges, clamped at 0. For example, 6 ranges
                // and ForwardExtensions 2 give 3; with rangeGroupIndexByLeft 5, ranges 3 and 4 are
                // drawn.
                int fromIndex = series.LastRangeItemIndexes.Count - Settings.ForwardExtensions - 1;
                if (fromIndex < 0)
                {
                    fromIndex = 0;
                }

                if (fromIndex < rangeGroupIndexByLeft)
                {
                    for (int i = fromIndex; i < rangeGroupIndexByLeft; i++)
                    {
                        // LastRangeItemIndexes maps a range index to the history index of that
                        // range's last item; ranges without an entry are skipped.
                        if (series.LastRangeItemIndexes.TryGetValue(i, out var value))
                        {
                            var item = historicalData[value, SeekOriginHistory.Begin] as IVwapHistoryItem;
                            // Only ranges whose last item starts at or before fromTime are drawn
                            // here, since later ones were already drawn by the main loop.
                            if (item != null && item.TicksLeft <= fromTime.Ticks)
                            {
                                float currentValueY = (float)CalculateY(item.Value, chartSeriesDataConverter, chartWindow.CoordinatesConverter);
                                // The line starts at the window's left edge, so valuePoint1 also
                                // sets the left X of every band drawn below.
                                var valuePoint1 = new PointF((float)chartWindow.ClientRectangle.Left, currentValueY);
                                var valuePoint2 = new PointF(x, currentValueY);

                                graphics.DrawLine(Settings.VWAPLinePen, valuePoint1, valuePoint2);
                                MinRendererValue = Math.Min(MinRendererValue, item.Value);
                                MaxRendererValue = Math.Max(MaxRendererValue, item.Value);
                                if (Settings.ShowStandardDeviation)
                                {
                                    if (Settings.ForwardExtensionsType == VwapForwardExtensionTypes.All
                                        || (Settings.ForwardExtensionsType == VwapForwardExtensionTypes.VWAPplusSTD && item.RangeIndex == series.LastRangeItemIndexes.Count - 2))
                                    {
                                        if (isInSession && !item.STDCoefficient.IsNanOrDefault())
                                        {
                                            int stdMultiplier = Settings.StandardDeviationMultiplier;
                                            for (int k = 0; k < stdMultiplier; k++)
                                            {
                                                var value1 = item.Value + Settings.STDDeviationsValue * item.STDCoefficient * (k + 1);
                                                var value2 = item.Value - Settings.STDDeviationsValue * item.STDCoefficient * (k + 1);
                                                (var std1, var std12) = GetLines(chartSeriesDataConverter, chartWindow.CoordinatesConverter, ref value1, ref valuePoint1);

                                                graphics.DrawLine(Settings.PermissibleDeviationExtensionPen, std1.X, std1.Y, x, std1.Y);
                                                graphics.DrawLine(Settings.PermissibleDeviationExtensionPen, std12.X, std12.Y, x, std12.Y);

                                                // As in the main loop, only the outermost level
                                                // widens the value bounds.
                                                if (k == stdMultiplier - 1)
                                                {
                                                    MinRendererValue = Math.Min(MinRendererValue, value2);
                                                    MaxRendererValue = Math.Max(MaxRendererValue, value1);
                                                }
                                            }
                                        }
                                    }
                                }

                                if (Settings.ShowPermissibleDeviation
                                    && Settings.ForwardExtensionsType == VwapForwardExtensionTypes.All)
                                {
                                    if (isInSession && !item.MPDCoefficient.IsNanOrDefault())
                                    {
                                        var value1 = item.Value + Settings.MPDDeviationsValue * item.MPDCoefficient;
                                        var value2 = item.Value - Settings.MPDDeviationsValue * item.MPDCoefficient;

                                        (var mpd1, var mpd2) = GetLines(chartSeriesDataConverter, chartWindow.CoordinatesConverter, ref value1, ref valuePoint1);

                                        graphics.DrawLine(Settings.MPDPen, mpd1.X, mpd1.Y, x, mpd1.Y);
                                        graphics.DrawLine(Settings.MPDPen, mpd2.X, mpd2.Y, x, mpd2.Y);
                                        MinRendererValue = Math.Min(MinRendererValue, value2);
                                        MaxRendererValue = Math.Max(MaxRendererValue, value1);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The clip set earlier stays on the Graphics after return; only smoothing is restored.
            graphics.SmoothingMode = lastSmoothingMode;

            // Returns true when the cursor is near any drawn VWAP point, and false on every early
            // exit.
            return isHovered;
        }

        /// <summary>
        /// Graphics.DrawLines needs at least two points, so a single point is drawn as a dot of
        /// diameter twice the pen width, and an empty list draws nothing.
        /// </summary>
        private static void DrawLines(Graphics graphics, IList<PointF> points, Pen pen)
        {
            if (points.Count > 1)
            {
                graphics.DrawLines(pen, points.ToArray());
            }
            else if (points.Count == 1)
            {
                graphics.FillEllipse(pen.Brush, points[0].X - pen.Width, points[0].Y - pen.Width, pen.Width * 2, pen.Width * 2);
            }
        }

        /// <summary>
        /// An optional series converter transforms the price before it is mapped to a chart Y
        /// coordinate.
        /// </summary>
        private static double CalculateY(double value, ChartSeriesDataConverter converter, IChartWindowCoordinatesConverter coordinatesConverter)
        {
            if (converter != null)
            {
                value = converter.Calculate(value);
            }

            return coordinatesConverter.GetChartY(value);
        }

        /// <summary>
        /// Returns two points at the X of the given point, placed symmetrically above and below its
        /// Y by the pixel distance to value's Y. The order does not depend on sign, since the
        /// distance is absolute.
        /// </summary>
        private static (PointF point1, PointF point2) GetLines(
            ChartSeriesDataConverter chartSeriesDataConverter,
            IChartWindowCoordinatesConverter coordinatesConverter,
            ref double value,
            ref PointF point)
        {
            float distance = Math.Abs((float)CalculateY(value, chartSeriesDataConverter, coordinatesConverter) - point.Y);
            var point1 = new PointF { X = point.X, Y = point.Y - distance };
            var point2 = new PointF { X = point.X, Y = point.Y + distance };

            return (point1, point2);
        }

        /// <summary>
        /// Gets index of the first visible item.
        /// </summary>
        /// <param name="from">What time to look from.</param>
        /// <param name="historicalData">Historical data to look at.</param>
        /// <param name="origin">Origin from where to search.</param>
        /// <returns>Index of found item.</returns>
        private static int GetFirstVisibleIndex(DateTime from, HistoricalData historicalData, SeekOriginHistory origin)
        {
            // Searches the whole history, from index 0 to Count - 1.
            return GetFirstVisibleIndex(from.Ticks, historicalData, origin, 0, historicalData.Count - 1);
        }

        /// <summary>
        /// Gets index of the first visible item.
        /// </summary>
        /// <param name="rightValue">What time to look from.</param>
        /// <param name="historicalData">Historical data to look at.</param>
        /// <param name="origin">Origin from where to search.</param>
        /// <param name="fromIndex">From what index to look.</param>
        /// <param name="tillIndex">Till what index to look.</param>
        /// <returns>Index of found item.</returns>
        private static int GetFirstVisibleIndex(long rightValue, HistoricalData historicalData, SeekOriginHistory origin, int fromIndex, int tillIndex)
        {
            // Each call halves the span until at most two items remain, which are then resolved
            // directly. This relies on TicksLeft rising with the index.
            int difference = tillIndex - fromIndex;
            // For example, with TicksLeft 10, 20, 30, 40 and a target of 25, the range narrows
            // from (0,3) to (1,3) and then (1,2), and the call returns 2.
            if (difference > 1)
            {
                int middle = fromIndex + difference / 2;
                if (historicalData[middle, origin].TicksLeft > rightValue)
                {
                    return GetFirstVisibleIndex(rightValue, historicalData, origin, fromIndex, middle);
                }

                return GetFirstVisibleIndex(rightValue, historicalData, origin, middle, tillIndex);
            }

            // Returns the first index of the pair if it already reaches the target, and otherwise
            // the second. A target past every item therefore returns the last index, and a history
            // with one item returns 0.
            if (historicalData[fromIndex, origin].TicksLeft >= rightValue)
            {
                return fromIndex;
            }

            return tillIndex;
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            // Only the flat point lists are cleared here; the per-level lists are cleared at the
            // start of each ExecuteVwap call.
            _vwaps?.Clear();
            _stdPoints1Backward?.Clear();
            _stdPoints2Backward?.Clear();
            _mpdPoints1?.Clear();
            _mpdPoints2?.Clear();
        }
    }
}
