/*
 * Snaps a screen point to a nearby price of one bar in the window's main price series, but only
 * for bar-style drawing types. Convert turns screen X into a data time, looks up the bar index and
 * tries that bar first. If that fails, it tries the next bar and then the previous bar, each
 * within limits set by the window's i1 and im. For each bar, GetDeltas finds the offset to the
 * closest of three candidate points, and IsInRange accepts it only when both offsets fit within DX
 * and DY. True means the ref coordinates were moved; on false they are left unchanged.
 */
using System;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

/// <summary>
/// This converter makes a point smooth for current <see cref="TradingPlatform.BusinessLayer.ChartCashItemSeries"/>
/// </summary>
public class ScreenPointsConverterSnap: IScreenPointsConverter
{
    #region Static fields
    public const int DX = 10;
    public const int DY = 10;
    #endregion

    #region Implementation of IScreenPointsConverter
    /// <summary>
    /// Converts the specified screen X.
    /// </summary>
    /// <param name="window">The window.</param>
    /// <param name="screenX">The screen X.</param>
    /// <param name="screenY">The screen Y.</param>
    /// <returns></returns>
    public bool Convert(ChartWindow window, ref double screenX, ref double screenY)
    {
        if (window == null)
        {
            return false;
        }

        var priceRenderer = window.GetRenderer<ChartMainPriceRenderer>();
        if (priceRenderer == null)
        {
            return false;
        }
        var ChartDrawingType = priceRenderer.ChartDrawingType;
        // Line-like drawing types have no bar body to snap to, so they are rejected.
        if (ChartDrawingType == ChartDrawingType.Dot || ChartDrawingType == ChartDrawingType.DotLine
            || ChartDrawingType == ChartDrawingType.Forest || ChartDrawingType == ChartDrawingType.Line
            || ChartDrawingType == ChartDrawingType.Area)
        {
            return false;
        }
        var ChartCashItemSeries = priceRenderer.Series as ChartCashItemSeries;
        if (ChartCashItemSeries == null)
        {
            return false;
        }
        var cashItem = ChartCashItemSeries.CashItem;

        var pointsConverter = window.PointsConverter;
        if (cashItem.historicalData.Period == BusinessLayer.Period.TICK1)
            return false;
        var x1 = pointsConverter.GetDataX(screenX);
        // An index outside the history is rejected right after this, so no bar is read for it.
        var index = (int)cashItem.historicalData.GetIndexByTime((long)x1, BusinessLayer.SeekOriginHistory.Begin);

        if (index < 0 || index >= cashItem.historicalData.Count) return false;

        double dx;
        double dy;

        GetDeltas(window, screenX, screenY, cashItem, pointsConverter, index, out dx, out dy, ChartCashItemSeries);

        if (IsInRange(ref screenX, ref screenY, dx, dy))
        {
            return true;
        }

        // The next bar is tried only while index is below window.i1.
        if (index + 1 < cashItem.historicalData.Count && index < window.i1)
        {
            GetDeltas(window, screenX, screenY, cashItem, pointsConverter, index + 1, out dx, out dy, ChartCashItemSeries);

            if (IsInRange(ref screenX, ref screenY, dx, dy))
            {
                return true;
            }
        }

        // The previous bar is tried only while index is above window.i1 - Ceiling(window.im) + 1.
        if (index > 0 && index > window.i1 - Math.Ceiling(window.im) + 1)
        {
            GetDeltas(window, screenX, screenY, cashItem, pointsConverter, index - 1, out dx, out dy, ChartCashItemSeries);

            if (IsInRange(ref screenX, ref screenY, dx, dy))
            {
                return true;
            }
        }

        return false;
    }

    private static bool IsInRange(ref double screenX, ref double screenY, double dx, double dy)
    {             
        // Both offsets must be within 10 pixels. For example, dx = -7 and dy = 4 passes and moves
        // screenX left by 7.
        if (System.Math.Abs(dx) <= DX && System.Math.Abs(dy) <= DY)
        {
            screenX += dx;
            screenY += dy;
            return true;
        }
        return false;
    }

    private void GetDeltas(ChartWindow window, double screenX, double screenY, CashItem cashItem, IPointsConverter pointsConverter, int index, out double dx, out double dy,
        ChartCashItemSeries series = null)
    {
        long timeLeft = cashItem[index].TicksLeft;
        long timeRight = cashItem[index].TicksRight;
        // Screen X of the bar's left edge, middle and right edge, each truncated to int.
        var x1 = (int)pointsConverter.GetScreenX(timeLeft);
        var xMid = (int)pointsConverter.GetScreenX((timeRight + timeLeft) / 2);
        var x2 = (int)pointsConverter.GetScreenX(timeRight);

        // A null series falls back to Absolute. Relative and Log dereference series, and Convert
        // always passes one.
        var seriesType = series?.settings.DataType ?? ChartCashItemSeriesDataType.Absolute;

        double y1 = 0;
        double yMid = 0;
        double y2 = 0;
        double yClose = 0;

        switch (seriesType)
        {
            case ChartCashItemSeriesDataType.Absolute:
                // The variable names don't match the price fields: y1 holds Open, yMid holds
                // Close, y2 holds Low and yClose holds High.
                y1 = pointsConverter.GetScreenY(cashItem[index, PriceType.Open]);
                yMid = pointsConverter.GetScreenY(cashItem[index, PriceType.Close]);
                y2 = pointsConverter.GetScreenY(cashItem[index, PriceType.Low]);
                yClose = pointsConverter.GetScreenY(cashItem[index, PriceType.High]);
                break;
            case ChartCashItemSeriesDataType.Relative:
                y1 = pointsConverter.GetScreenY(series.settings.relativeDataConverter.Calculate(cashItem[index, PriceType.Open]));
                yMid = pointsConverter.GetScreenY(series.settings.relativeDataConverter.Calculate(cashItem[index, PriceType.Close]));
                y2 = pointsConverter.GetScreenY(series.settings.relativeDataConverter.Calculate(cashItem[index, PriceType.Low]));
                yClose = pointsConverter.GetScreenY(series.settings.relativeDataConverter.Calculate(cashItem[index, PriceType.High]));
                break;
            case ChartCashItemSeriesDataType.Log:
                y1 = pointsConverter.GetScreenY(series.settings.logDataConverter.Calculate(cashItem[index, PriceType.Open]));
                yMid = pointsConverter.GetScreenY(series.settings.logDataConverter.Calculate(cashItem[index, PriceType.Close]));
                y2 = pointsConverter.GetScreenY(series.settings.logDataConverter.Calculate(cashItem[index, PriceType.Low]));
                yClose = pointsConverter.GetScreenY(series.settings.logDataConverter.Calculate(cashItem[index, PriceType.High]));
                break;
        }

        // First candidate: the bar's middle X, paired with whichever of High (yClose) or Open (y1)
        // is vertically nearer.
        double dxMid = xMid - screenX;
        double dyLow = Math.Abs(yClose - screenY) < Math.Abs(y1 - screenY) ? yClose - screenY : y1 - screenY;
        double lenMid = Math.Abs(dxMid) + Math.Abs(dyLow);

        // Second candidate: screenX clamped to the bar's span, paired with Close (yMid). With
        // x1=100, x2=110 and screenX=115, dxLow is -5.
        double dxLow = Math.Min(Math.Max(screenX, x1), x2) - screenX;
        double dyLow2 = yMid - screenY;
        double lenLow = Math.Abs(dxLow) + Math.Abs(dyLow2);

        // Third candidate: the same clamped X, paired with Low (y2).
        double dxOpen = dxLow;
        double dyOpen = y2 - screenY;
        double lenOpen = Math.Abs(dxOpen) + Math.Abs(dyOpen);

        // The smallest sum of absolute offsets wins. On ties the middle candidate is preferred,
        // then Close. The final else is reached only when a length is NaN, and it gives zero
        // offsets.
        if (lenMid <= lenLow && lenMid <= lenOpen)
        {
            dx = dxMid;
            dy = dyLow;
        }
        else if (lenLow <= lenMid && lenLow <= lenOpen)
        {
            dx = dxLow;
            dy = dyLow2;
        }
        else if (lenOpen <= lenMid && lenOpen <= lenLow)
        {
            dx = dxOpen;
            dy = dyOpen;
        }
        else
        {
            dx = 0;
            dy = 0;
        }
    }
    #endregion
}
