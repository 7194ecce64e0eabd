/*
 * Maps between screen pixels of a chart window and data coordinates. Horizontal pixels map to bar
 * indices and bar times through the cash item series, and vertical pixels map to prices through
 * the window's YScale and its lowest visible value. Every horizontal conversion counts bars
 * leftward from the right edge of the client rectangle, where bar window.i1 takes the last XScale
 * pixels. The window and series are stored once, and each call reads their current scroll and
 * scale.
 */
using System;
using TradingPlatform.BusinessLayer.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class CashItemPointsCoverter : IPointsConverter, IChartWindowCoordinatesConverter
    {
        ChartWindow window;
        ChartCashItemSeries series;

        public CashItemPointsCoverter(ChartWindow ww, ChartCashItemSeries series)
        {
            window = ww;
            this.series = series;
        }

        public double GetDataX(double x)
        {
            return ConvertToTimeX(x);
        }

        long ConvertToTimeX(double x)
        {
            if (series == null)
            {
                // With no series there is no time axis, so 0 is returned, and GetTime turns it
                // into DateTime.MinValue.
                return 0;
            }

            var screenRectangle = window.ClientRectangle;
            // This is the inverse of GetScreenX(int). With the right edge at 800, XScale 10 and i1
            // = 50, x = 790 gives 50 - 1 + 1 = 50, the bar whose left edge is at 790.
            var currentIntervalIndex = window.i1 - (screenRectangle.X + screenRectangle.Width - x) / window.XScale + 1;

            return series.FindTimeExactly(currentIntervalIndex);
        }

        public double GetDataY(double y)
        {
            // A zero scale would divide by zero, so 0 is returned as the price.
            if (window.YScale == 0)
            {
                return 0;
            }
            // The pixels above the client bottom are divided by pixels per unit and the lowest
            // visible value is added: bottom 400, YScale 2, FminFloatY 100 and y 300 give 150.
            return (window.ClientRectangle.Bottom - y) / window.YScale + window.FminFloatY;
        }

        public double GetScreenX(double timeX, PointConverterSettings settings = null)
        {
            if (series == null)
                return 0;

            // The time is truncated to whole ticks before the interval lookup.
            var index = series.FindIntervalExactly((long)timeX, settings); // return intervalIndex

            var screenRectangle = window.ClientRectangle;
            return screenRectangle.X + screenRectangle.Width - (window.i1 - index + 1) * window.XScale;
        }

        public double GetScreenY(double dataX)
        {
            if (window.YScale == 0)
            {
                return 0;
            }
            return window.ClientRectangle.Bottom - (dataX - window.FminFloatY) * window.YScale;
        }

        public double GetScreenYFast(double dataX, int bottom)
        {
            if (window.YScale == 0)
            {
                return 0;
            }
            // This matches GetScreenY, but the caller supplies the bottom, so the client rectangle
            // is not read for each point.
            return bottom - (dataX - window.FminFloatY) * window.YScale;
        }

        public double GetBarIndexByScreenX(double screenX)
        {
            var screenRectangle = window.ClientRectangle;
            return window.i1 - (screenRectangle.X + screenRectangle.Width - screenX) / window.XScale + 1;
        }

        public double GetBarIndex(double timeX)
        {
            return series.FindIntervalExactly((long)timeX);
        }

        public double GetBarIndex(long timeX)
        {
            return series.FindIntervalExactly(timeX);
        }

        public double GetScreenX(int barIndex)
        {
            var screenRectangle = window.ClientRectangle;
            return screenRectangle.X + screenRectangle.Width - (window.i1 - barIndex + 1) * window.XScale;
        }

        public DateTime GetTime(double x)
        {
            var timeX = ConvertToTimeX(x);

            // Positive values are read as UTC ticks, and 0 or less becomes DateTime.MinValue.
            return timeX > 0 ? new DateTime(timeX, DateTimeKind.Utc) : DateTime.MinValue;
        }

        public double GetPrice(double y)
        {
            return GetDataY(y);
        }

        public double GetChartX(DateTime dt)
        {
            // Dates are passed as ticks, the same unit that GetScreenX hands to
            // FindIntervalExactly.
            return GetScreenX(dt.Ticks);
        }

        public double GetChartY(double price)
        {
            return GetScreenY(price);
        }

        public double GetBarIndex(DateTime dt)
        {
            return GetBarIndex(dt.Ticks);
        }
    }
}
