/*
 * Static drawing and math helpers for the chart. DrawPointer draws a price plate on the price
 * scale at the screen Y of a value, kept clear of the scale's auto-scale area and its bottom edge.
 * The other helpers normalise rectangles, scale colour alpha or blend colours, fit a least-squares
 * line, format time spans using the public suffix fields, and list the history types whose command
 * is visible.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using TradingPlatform.BusinessLayer.Utils;

public static class ChartUtils
{
    #region Fields

    public const int MIN_LIGHTER_COLOR_ALPHA = 51;

    #region timespan representation
    /// <summary>
    /// Each suffix is appended directly after its number in ToTimeSpanString. The fields are public
    /// and writable, so changing one changes that output everywhere.
    /// </summary>
    public static string timeSpanTimePeriodsString_s = ":";
    public static string timeSpanTimePeriodsString_ms = string.Empty;
    public static string timeSpanTimePeriodsString_mks = string.Empty;
    public static string timeSpanTimePeriodsString_m = "m";
    public static string timeSpanTimePeriodsString_d = "d";
    public static string timeSpanTimePeriodsString_h = "h";
    public static string timeSpanTimePeriodsString_y = string.Empty;
    #endregion

    #endregion

    #region Methods

    public static void DrawPointer(Graphics gr, ChartWindow window, double yScaleValue, SolidBrush br, string text,
        SolidBrush textBr, DrawPointerTypeEnum type, Font f = null, Pen borderPen = null,
        StringFormat sf = null, int yLocation = -1)
    {
        // A NaN price draws nothing at all.
        if (double.IsNaN(yScaleValue))
            return;

        // Any yLocation other than -1 is used directly as the pixel row; otherwise the row comes
        // from converting the price.
        int yTemp = (yLocation != -1 && !double.IsNaN(yLocation)) ? yLocation : (int)window.PointsConverter.GetScreenY(yScaleValue);

        // Uses the left price scale when there is no right one. Its plate font is the default
        // font, and its auto-scale height is reserved at the top.
        var priceArea = window.PriceScaleRenderer;

        if (priceArea == null)
            priceArea = window.LeftPriceScaleRenderer;

        if (f == null)
            f = priceArea.PriceScaleSettings.PlateFont;

        int plateTop = priceArea.AutoScaleRect.Height;

        // Plate height is the font height plus 2, at least 12, and rounded up to even so
        // halfHeight centres it exactly. A 15 px font gives 17, then 18, and the plate spans 9 px
        // above and below yTemp.
        int scaleHeight = f.Height + 2;

        if (scaleHeight < 12)
            scaleHeight = 12;

        if (scaleHeight % 2 != 0)
            scaleHeight++;

        int halfHeight = scaleHeight / 2;

        Rectangle plateRec = priceArea.Rectangle;
        int xTemp = plateRec.Left;
        int width = plateRec.Width - 2;
        Rectangle pntRect = new(xTemp, yTemp - halfHeight, width, scaleHeight);

        bool drawText = true;
        // If the plate would overlap the reserved top strip, it is moved just below the strip
        // while it still reaches into the scale; otherwise it is marked so that BidAsk text and
        // fill are skipped.
        if (plateRec.Top + plateTop > pntRect.Top) // verh
        {
            if (pntRect.Bottom > plateRec.Top)
                pntRect.Y = plateRec.Top + plateTop;
            else
                drawText = false;
        }

        // Same clamp at the bottom: the plate is pinned so it ends at the scale's bottom, or it is
        // marked as not drawable once it starts below it.
        if (plateRec.Bottom < yTemp + scaleHeight)
        {
            if (pntRect.Y < plateRec.Bottom)
                pntRect.Y = plateRec.Bottom - scaleHeight;
            else
                drawText = false;
        }

        switch (type)
        {
            // Every type other than BidAsk draws a theme background, a 70-alpha tint of br and
            // a 2px accent line at the left. Drawing is not skipped when drawText is false.
            default:
                {
                    using SolidBrush lightBrush = new(br.Color);
                    lightBrush.Color = Color.FromArgb(70, lightBrush.Color);

                    gr.FillRectangle(new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryBackColor), pntRect);
                    gr.FillRectangle(lightBrush, pntRect);
                    gr.DrawLine(new Pen(br) { Width = 2 }, pntRect.X + 1, pntRect.Y, pntRect.X + 1, pntRect.Bottom);

                    break;
                }
            case DrawPointerTypeEnum.BidAsk:
                {
                    if (drawText)
                        gr.FillRectangle(br, pntRect);

                    break;
                }
        }

        // Text needs a non-null br as well as non-empty text. A null textBr falls back to the
        // theme's primary text colour.
        if (br != null && !string.IsNullOrEmpty(text))
        {
            Brush brushToUse = textBr ?? new SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryTextColor);

            sf ??= Utils.StringFormatNearCenter;

            // Moves the text 2 px right so it clears the accent line drawn at the plate's left.
            pntRect.X += 2;

            switch (type)
            {
                case DrawPointerTypeEnum.BidAsk:
                    {
                        if (drawText)
                            gr.DrawString(text, f, brushToUse, pntRect, sf);

                        break;
                    }
                default:
                    {
                        gr.DrawString(text, f, brushToUse, pntRect, sf);

                        break;
                    }
            }
        }
    }


    /// <summary>
    /// Turns a rectangle with negative width or height into the same area with positive size. For
    /// example, Left 10 and Width -4 become X 6 and Width 4.
    /// </summary>
    public static Rectangle AbsRectangle(Rectangle rect)
        => new(Math.Min(rect.Left, rect.Right), Math.Min(rect.Top, rect.Bottom),
            Math.Abs(rect.Left - rect.Right), Math.Abs(rect.Top - rect.Bottom));

    /// <summary>
    /// Scales the source alpha by where value lies between min and max, then clamps it to
    /// minAlpha..255. For min 0, max 10, value 5 and alpha 200, this gives 100. Equal min and max
    /// keep the source alpha, and values below min fall to minAlpha.
    /// </summary>
    public static Color GetLighterColor(double min, double max, double value, Color srcColor, int minAlpha)
    {
        var diff = max - min;
        var multiplier = diff == 0 ? 1 : (value - min) / diff;

        int a = (int)(srcColor.A * multiplier);
        a = a > 255 ? 255 : a < minAlpha ? minAlpha : a;

        return Color.FromArgb(a, srcColor.R, srcColor.G, srcColor.B);
    }

    /// <summary>
    /// Each row is [x, y]. The sums become means of x, y, x*y and x*x. A is the least-squares
    /// slope; B comes from mean(xy) = A*mean(x²) + B*mean(x). Sigma is the sample standard
    /// deviation of y about its mean, not of the residuals. For (1,2), (2,4), (3,6): A = (8 - 28/3)
    /// / (4 - 14/3) = 2, B = 0, Sigma = sqrt(8/2) = 2.
    /// </summary>
    public static LinearRegressionCoefficients CalculateLinearRegression(double[][] data)
    {
        if (data.Length == 0 || data[0] == null)
            return null;

        #region Variables
        double Y = 0;
        double X = 0;

        double yIL = 0;
        double xIL = 0;
        double xIY = 0;
        double xISqr = 0;
        double ay = 0;

        double sigma = 0.0;

        LinearRegressionCoefficients result = new();
        #endregion

        foreach (double[] coordinate in data)
        {
            X = coordinate[0];
            Y = coordinate[1];

            xIL += X;
            yIL += Y;

            xIY += X * Y;
            xISqr += X * X;

            ay += Y;
        }

        xIL /= data.GetLength(0);
        yIL /= data.GetLength(0);
        xIY /= data.GetLength(0);
        xISqr /= data.GetLength(0);

        // Returns null when the x mean is zero, since B divides by it, or when all x are equal,
        // since A's denominator is then zero. This includes a single point, so the n - 1 divisor
        // below is never zero.
        if ((xIL == 0) || (((xIL * xIL) - xISqr) == 0))
            return null;

        result.A = ((xIL * yIL) - xIY) / ((xIL * xIL) - xISqr);
        result.B = (xIY - (result.A * xISqr)) / xIL;

        ay /= data.GetLength(0);

        foreach (double[] coordinate in data)
        {
            Y = coordinate[1];
            sigma += (Y - ay) * (Y - ay);
        }
        sigma /= data.GetLength(0) - 1;

        result.Sigma = Math.Sqrt(sigma);

        return result;
    }

    public static string ToTimeSpanString(TimeSpan span, TimeSpanFormat format = TimeSpanFormat.All)
    {
        string res = null;

        switch (format)
        {
            case TimeSpanFormat.All:
                // Parts equal to zero become empty but keep their separating spaces, and only
                // trailing spaces are trimmed. One hour, zero minutes and 5 seconds give " 1h  5:"
                // with its leading and double spaces.
                res = $"{(span.Days > 0 ? string.Format("{0}" + timeSpanTimePeriodsString_d, span.Days) : string.Empty)} {(span.Hours > 0 ? string.Format("{0}" + timeSpanTimePeriodsString_h, span.Hours) : string.Empty)} {(span.Minutes > 0 ? string.Format("{0}" + timeSpanTimePeriodsString_m, span.Minutes) : string.Empty)} {(span.Seconds > 0 ? string.Format("{0}" + timeSpanTimePeriodsString_s, span.Seconds) : string.Empty)}";
                break;
            case TimeSpanFormat.YearDay:
                // Uses 364-day years: 400 days give 1 year and 36 days, each number followed by
                // its suffix.
                res = string.Format("{0} {1}", span.Days > 0 ? string.Format("{0}" + timeSpanTimePeriodsString_y, span.Days / 364) : string.Empty,
                    span.Days > 0 ? string.Format("{0}" + timeSpanTimePeriodsString_d, span.Days % 364) : string.Empty);
                break;
            case TimeSpanFormat.DayHour:
                res = string.Format("{0} {1}", span.Days > 0 ? string.Format("{0}" + timeSpanTimePeriodsString_d, span.Days) : string.Empty, span.Hours > 0 ? string.Format("{0}" + timeSpanTimePeriodsString_h, span.Hours) : string.Empty);
                break;
            case TimeSpanFormat.HourMinute:
                res = string.Format("{0} {1}", string.Format("{0:00}" + timeSpanTimePeriodsString_h, span.Hours), string.Format("{0:00}" + timeSpanTimePeriodsString_m, span.Minutes));
                break;
            case TimeSpanFormat.MinuteSecond:
                res = string.Format("{0} {1}", string.Format("{0:00}" + timeSpanTimePeriodsString_m, span.Minutes), string.Format("{0:00}" + timeSpanTimePeriodsString_s, span.Seconds));
                break;
        }
        // A format that matches no case leaves res null, and TrimEnd then throws.
        return res.TrimEnd(' ');
    }

    /// <summary>
    /// percent is on a 0..100 scale and is clamped. Array indexes 1..3 are taken as red, green and
    /// blue; index 0 is not read. Blending (0,0,0) to (200,100,0) at 50 gives (100,50,0). Channels
    /// are truncated, not rounded.
    /// </summary>
    public static SolidBrush GetGradientColor(int[] color1, int[] color2, double percent, int a)
    {
        percent /= 100;
        if (percent > 1)
            percent = 1;
        else if (percent < 0)
            percent = 0;
        double r = color1[1] + (percent * (color2[1] - color1[1]));
        double g = color1[2] + (percent * (color2[2] - color1[2]));
        double b = color1[3] + (percent * (color2[3] - color1[3]));
        return new SolidBrush(Color.FromArgb(a, (int)r, (int)g, (int)b));
    }

    /// <summary>
    /// Runs lazily: each enumeration builds one SetDataTypeChartCommand per enum value and yields
    /// only the values whose command is Visible.
    /// </summary>
    public static IEnumerable<ChartHistoryType> GetAllowedHistoryTypeItems(Chart chart)
    {
        foreach (ChartHistoryType item in Enum.GetValues(typeof(ChartHistoryType)))
        {
            var command = new TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General.SetDataTypeChartCommand(chart, item);
            if (!command.Visible)
                continue;
            yield return item;
        }
    }

    #endregion
}
