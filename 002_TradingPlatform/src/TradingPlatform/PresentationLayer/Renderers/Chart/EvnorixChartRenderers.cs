/*
 * Groups the pieces of a diagram-style chart view. A deviation-scale renderer asks
 * DeviationCalculator for price bands at one and two deviations from a volatility percentage and
 * stores their edges. The calculator turns an annual volatility into a band over the days left to
 * the symbol's expiration, and Range holds an ordered pair of values. The file also holds a
 * balance-change series renderer whose vertical range always includes zero, and a crosshair that
 * labels the cursor with formatted X, Y and optional overlay values.
 */
using System;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using static TradingPlatform.PresentationLayer.Renderers.Chart.S_FractalRenderer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Keeps the band edges for one and two deviations; UpdateRange must run before they hold
    /// anything but zero.
    /// </summary>
    public class EvnorixChartAnalyzerDeviationScaleRenderer : ChartBaseRenderer
    {
        private Font _font;
        private double _firstLeft;
        private double _firstRight;
        private double _secondLeft;
        private double _secondRight;
        private HistoricalVolatilityPriceType _hvPriceType;
        private Pen _redPen = new Pen(Color.Empty);
        private Pen _bluePen = new Pen(Color.Empty);
        private SolidBrush _textBrush = new SolidBrush(Color.Empty);
        private SolidBrush _textBrushB = new SolidBrush(Color.Empty);
        private DeviationCalculator _calculator = new DeviationCalculator();
        /// <summary>
        /// Default volatility of 30 means 30 percent a year, divided by 100 before use.
        /// </summary>
        private ColoringMethod _lineColorMethod = ColoringMethod.HistoricalVolatility;
        private double _hvCurrentPercents = 30.0;

        public EvnorixChartAnalyzerDeviationScaleRenderer()
        {
            // Both pens are translucent at alpha 76 of 255 and 17 px wide.
            _redPen.Color = Color.FromArgb(76, 65, 255, 151);
            _bluePen.Color = Color.FromArgb(76, 0, 237, 255);
            _redPen.Width = _bluePen.Width = 17f;
            _font = TradingPlatform.PresentationLayer.Plugins.Resources.Fonts.Regular12F;

            ThemeChanged(false);
        }

        public override void ThemeChanged(bool applyToTable)
        {
            // Text brushes stay white whatever the theme.
            _textBrush.Color = _textBrushB.Color = Color.FromArgb(255, 255, 255);
        }

        public void UpdateRange(Symbol underlier)
        {
            // Multipliers 1 and 2 give the inner and outer bands around the same reference price.
            var hv1 = _calculator.GetCustomRange(_hvPriceType, 1, _hvCurrentPercents, underlier);
            var hv2 = _calculator.GetCustomRange(_hvPriceType, 2, _hvCurrentPercents, underlier);

            // Both ranges are null only for a null underlier; the previous edges are then kept.
            if (hv1 != null && hv2 != null)
            {
                _firstLeft = ProcessNaN(hv1.Left);
                _firstRight = ProcessNaN(hv1.Right);
                _secondLeft = ProcessNaN(hv2.Left);
                _secondRight = ProcessNaN(hv2.Right);
            }
        }

        /// <summary>
        /// Replaces NaN with the default, so NaN edges become 0.
        /// </summary>
        public static double ProcessNaN(double value, double defaultValue = 0.0)
        {
            if (!double.IsNaN(value))
                return value;

            return defaultValue;
        }

        private bool IsCorrectData
        {
            get
            {
                // All four edges at zero, for example when the symbol expires within a day, counts
                // as no data.
                return _firstLeft != 0 || _firstRight != 0 || _secondLeft != 0 || _secondRight != 0;
            }
        }

        /// <summary>
        /// Clamps a value to the rectangle's horizontal span: with X = 10 and Width = 100, 150
        /// becomes 110 and 5 becomes 10.
        /// </summary>
        private float CalculateBorderByRectangleWidth(float value, Rectangle rect)
        {
            if (value < rect.X)
                return rect.X;

            if (value > rect.Right)
                return rect.Right;

            return value;
        }

        public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
        }
    }

    #region DeviationCalculator

    public class DeviationCalculator
    {
        private const int DaysInYear = 365;

        /// <summary>
        /// A null underlier gives null instead of a range.
        /// </summary>
        public Range GetCustomRange(HistoricalVolatilityPriceType hvPriceType, double multiplier, double hvCurrentPercents, Symbol underlier)
        {
            if (underlier == null)
                return null;

            var price = calculate_price_by_multiplier_(hvPriceType, underlier);
            return calculate_custom_range_(price, multiplier, hvCurrentPercents, underlier);
        }

        /// <summary>
        /// Picks the reference price by type, using Last as the close in the four-price average; an
        /// unknown type gives 0.
        /// </summary>
        private double calculate_price_by_multiplier_(HistoricalVolatilityPriceType hvPriceType, Symbol underlier)
        {
            var limit = underlier;

            switch (hvPriceType)
            {
                case HistoricalVolatilityPriceType.Last:
                    return limit.Last;

                case HistoricalVolatilityPriceType.BID_Plus_ASK_DivBy_2:
                    return (limit.Ask + limit.Bid) / 2.0;

                case HistoricalVolatilityPriceType.OHL_DivBy_3:
                    var op = limit.Open;
                    var hp = limit.High;
                    var lowp = limit.Low;
                    return (op + hp + lowp) / 3.0;

                case HistoricalVolatilityPriceType.OHLC_DivBy_4:
                    var o = limit.Open;
                    var h = limit.High;
                    var l = limit.Low;
                    var c = limit.Last;
                    return (o + h + l + c) / 4.0;
                default:
                    return 0;
            }
        }

        private Range calculate_custom_range_(double currentLimit, double multiplier, double hvCurrentPercents, Symbol inst)
        {
            var range = new Range();
            // The down and up bounds go to SetRange, which orders them, so Left is always the
            // smaller one.
            range.SetRange(calculate_range_(currentLimit, false, hvCurrentPercents, inst, multiplier), calculate_range_(currentLimit, true, hvCurrentPercents, inst, multiplier));
            return range;
        }

        /// <summary>
        /// Scales the annual rate by sqrt(days/365): 30 percent with 91 days left gives 0.3 /
        /// 19.105 * 9.539 ≈ 0.1498, so price 100 gives about 114.98 up and 85.02 down at multiplier
        /// 1, and about 129.96 and 70.04 at multiplier 2.
        /// </summary>
        private double calculate_range_(double currentPrice, bool isUp, double hvCurrentPercents, Symbol instrument, double multiplier = 1.0)
        {
            var temp = hvCurrentPercents / 100.0;

            // TimeSpan.Days drops partial days, so less than a full day left gives 0 and the bound
            // returns 0.
            var days = (instrument.ExpirationDate - Core.Instance.TimeUtils.DateTimeUtcNow).Days;
            if (days <= 0)
                return 0;

            var result1 = (temp / Math.Sqrt(DaysInYear) * Math.Sqrt(days));
            var result = currentPrice * (1 + (isUp ? multiplier * result1 : -multiplier * result1));

            return result;
        }
    }

    /// <summary>
    /// Ordered pair of values; before SetRange both ends are 0, and InRange includes both ends.
    /// </summary>
    public class Range
    {
        private double _firstValue;
        private double _secondValue;

        public double Left => _firstValue;

        public double Right => _secondValue;

        public void SetRange(double val1, double val2)
        {
            _firstValue = Math.Min(val1, val2);
            _secondValue = Math.Max(val1, val2);
        }

        public bool InRange(double value)
        {
            return _firstValue <= value && value <= _secondValue;
        }
    }

    #endregion

    public class EvnorixDiagramBalanceChangeRenderer : SeriesChartBalanceChangeRenderer
    {
        public EvnorixDiagramBalanceChangeRenderer(int line) : base(line)
        {

        }

        /// <summary>
        /// A ChartScaler, when set, decides the range; otherwise min and max start at 0, so values
        /// 5 to 12 give 0 to 12.
        /// </summary>
        public override bool FindMinMax(out double min, out double max, ChartWindow window = null)
        {
            if (ChartScaler != null)
                return ChartScaler.FindMinMax(out min, out max, window);

            min = 0;
            max = 0;
            // Returns false with both bounds at 0 when there is nothing to scan.
            if (Series == null || Series.Count == 0 || Series.Length == 0)
                return false;
            int count = Series.Count;
            for (int i = 0; i < count; ++i)
            {
                var v = Series.GetValue(i, lineNumber);
                min = Math.Min(min, v);
                max = Math.Max(max, v);
            }
            return true;
        }

        /// <summary>
        /// Builds one point per series index through GetPoint; a null series gives an empty array.
        /// </summary>
        protected override PointF[] GetPoints(ChartWindow window)
        {
            if (Series == null)
                return new PointF[0];
            var points = new PointF[Series.Count];
            for (var i = 0; i < Series.Count; i++)
            {
                points[i] = GetPoint(i, window);
            }
            return points;
        }
    }

    public class EvnorixDiagramCrossHairRenderer : ChartCrossHairRenderer
    {
        /// <summary>
        /// The overlay format is not set here; a null format makes double.ToString use general
        /// formatting.
        /// </summary>
        public string xPrecisionStringFormat, yPrecisionStringFormat, yOverlayPrecisionStringFormat;
        public bool roundToNearest;
        public DockStyle YPlateDock;
        public IPointsConverter OverlayConverter;

        public EvnorixDiagramCrossHairRenderer(ICrosshairable chart) : base(chart)
        {
            xPrecisionStringFormat = yPrecisionStringFormat = FormatStringGenerator.GetFormatWithPrecision(4);
            YPlateDock = DockStyle.Left;
        }

        private string GetFormattedXY(int index, double value)
        {
            // A legend formatter applies only to X values at index 0; Y and overlay values always
            // use the format strings.
            if (Series is IChartLegend legend && legend.Formatter != null && index == 0)
                return legend.Formatter.FormatValue(index, value);

            return value.ToString(index switch
            {
                0 => xPrecisionStringFormat,
                1 => yPrecisionStringFormat,
                _ => yOverlayPrecisionStringFormat
            });
        }

        public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
            if (window == null || !Visible)
                return;
            var param = (ChartRendererDrawingAdvancedParams)advParams;
            var symbol = param?.Symbol;
            var windowClientRect = window.ClientRectangle;
            var cursorX = param.CursorPosition.X;
            var cursorY = param.CursorPosition.Y;

            // Nothing is drawn while the cursor is outside the client area.
            if (!windowClientRect.Contains(cursorX, cursorY))
                return;

            DrawHLine(gr, windowClientRect, cursorY);
            DrawVLine(gr, windowsContainer, windowClientRect, cursorX);

            var imShift = 0.0;
            // For this converter type the cursor X is shifted right by (im - i1) * XScale pixels,
            // floored at zero: im = 105, i1 = 100 and XScale = 4 give 20 px.
            if (window.PointsConverter is PointsCoverterI1IsRight)
            {
                imShift = (window.im - window.i1) * window.XScale;
                if (imShift < 0)
                    imShift = 0;
            }

            var pointDataX = window.PointsConverter.GetDataX(cursorX + (int)imShift);
            // Math.Round rounds halves to even, so 2.5 shows as 2 and 3.5 as 4.
            var timeValue = GetFormattedXY(0, roundToNearest ? Math.Round(pointDataX) : pointDataX).Trim();
            if (!string.IsNullOrEmpty(timeValue))
            {
                DrawTimePlate(gr, windowClientRect, cursorX, timeValue);
            }

            // The Y plate is two pixels taller than the scale font and centred on the cursor row.
            var filterHeight = chart.priceScaleRendererSettings.ScaleFont.Height;

            // A left plate runs from x = 0 to just left of the client area; a right plate fills
            // from the client area's right edge to the container's right edge.
            var plateRect = YPlateDock == DockStyle.Left
                ? new Rectangle(0, cursorY - filterHeight / 2 - 1, windowClientRect.X - 1, filterHeight + 2)
                : new Rectangle(windowClientRect.X + windowClientRect.Width,
                    cursorY - filterHeight / 2 - 1,
                    windowsContainer.Rectangle.Width - windowClientRect.Right,
                    filterHeight + 2);

            var pointPriceDataY = window.PointsConverter.GetDataY(cursorY);
            var Ytext = GetFormattedY(1, pointPriceDataY, symbol);
            if (!string.IsNullOrEmpty(Ytext))
                DrawPricePlate(gr, windowClientRect, plateRect, 0, Ytext, cursorX);

            if (OverlayConverter != null)
            {

                // The overlay plate always sits in the left strip, in the same place as a
                // left-docked Y plate, and is drawn after it.
                plateRect = new Rectangle(0, cursorY - filterHeight / 2 - 1, windowClientRect.X - 1, filterHeight + 2);
                var OverlayDataY = OverlayConverter.GetDataY(cursorY);
                var Overlaytext = GetFormattedY(2, OverlayDataY, symbol);
                if (!string.IsNullOrEmpty(Overlaytext))
                    DrawPricePlate(gr, windowClientRect, plateRect, 0, Overlaytext, cursorX);
            }
        }

        /// <summary>
        /// Index 1 selects the Y format and 2 the overlay format, with the same rounding and
        /// trimming as X.
        /// </summary>
        protected virtual string GetFormattedY(int index, double dataX, Symbol instrument)
        {
            return GetFormattedXY(index, roundToNearest ? Math.Round(dataX) : dataX).Trim();
        }
    }
}
