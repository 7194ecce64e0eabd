// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
// It names presentation-layer types, so it is compiled with the presentation layer (see the README's Stand-ins section).
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using TradingPlatform.PresentationLayer.Plugins.Renderers;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace TradingPlatform.BusinessLayer.Utils
{
    /// <summary>
    /// Drawing helpers of the charts, and the chart options that all charts share.
    /// </summary>
    public static class Utils
    {
        public static readonly StringFormat StringFormatCenterCenter = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        public static readonly StringFormat StringFormatNearCenter = new StringFormat { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center };
        public static readonly StringFormat StringFormatFarCenter = new StringFormat { Alignment = StringAlignment.Far, LineAlignment = StringAlignment.Center };

        /// <summary>What the mouse wheel does on a chart, alone and with Ctrl or Shift held.</summary>
        public static ChartMouseWheelAction ChartMouseWheelAction { get; set; }

        public static ChartMouseWheelAction ChartMouseWheelActionCTRL { get; set; }

        public static ChartMouseWheelAction ChartMouseWheelActionShift { get; set; }

        /// <summary>Set while the layouts are reset to their defaults.</summary>
        public static bool ResetLayouts { get; set; }

        /// <summary>Set while trading from the charts is locked.</summary>
        public static bool LockTrading { get; set; }

        /// <summary>
        /// Gives pen the dash pattern of style, and returns it.
        /// </summary>
        public static Pen ProcessPen(Pen pen, LineStyle style)
        {
            if (pen == null)
                return null;
            switch (style)
            {
                case LineStyle.Dash:
                    pen.DashStyle = DashStyle.Dash;
                    break;
                case LineStyle.Dot:
                    pen.DashStyle = DashStyle.Dot;
                    break;
                case LineStyle.DashDot:
                    pen.DashStyle = DashStyle.DashDot;
                    break;
                case LineStyle.DashDotDot:
                    pen.DashStyle = DashStyle.DashDotDot;
                    break;
                case LineStyle.Dotted:
                    pen.DashPattern = new float[] { 1, 2 };
                    break;
                case LineStyle.SolidDash:
                    pen.DashPattern = new float[] { 6, 3 };
                    break;
                default:
                    pen.DashStyle = DashStyle.Solid;
                    break;
            }
            return pen;
        }

        /// <summary>
        /// A new pen of that colour, width and style.
        /// </summary>
        public static Pen ProcessPen(Color color, double width, LineStyle style = LineStyle.Solid) => ProcessPen(new Pen(color, (float)width), style);

        public static Pen ProcessPen(LineOptions options) => ProcessPen(options.Color, options.Width, options.LineStyle);

        public static StringFormat GetStringFormatFromDataGridViewContentAlignment(NativeAlignment alignment)
        {
            var alignmentInCell = alignment == NativeAlignment.Left ? StringAlignment.Near
                : alignment == NativeAlignment.Center ? StringAlignment.Center
                : StringAlignment.Far;
            return new StringFormat { Alignment = alignmentInCell, LineAlignment = StringAlignment.Center };
        }

        public static double RoundToIncrement(double value, double increment) => CoreMath.RoundToIncrement(value, increment);

        /// <summary>
        /// A grey copy of image (its brightness by the usual luminance weights).
        /// </summary>
        public static Bitmap MakeGrayscale3(Bitmap original)
        {
            var gray = new Bitmap(original.Width, original.Height);
            using (var g = Graphics.FromImage(gray))
            using (var attributes = new ImageAttributes())
            {
                attributes.SetColorMatrix(new ColorMatrix(new[]
                {
                    new[] { .3f, .3f, .3f, 0, 0 },
                    new[] { .59f, .59f, .59f, 0, 0 },
                    new[] { .11f, .11f, .11f, 0, 0 },
                    new[] { 0f, 0, 0, 1, 0 },
                    new[] { 0f, 0, 0, 0, 1 },
                }));
                g.DrawImage(original, new Rectangle(0, 0, original.Width, original.Height), 0, 0, original.Width, original.Height, GraphicsUnit.Pixel, attributes);
            }
            return gray;
        }

        /// <summary>
        /// Fills the polygon, cut to clip (a window's drawing area).
        /// </summary>
        public static void DrawBackgroundPolygon(Graphics gr, Brush brush, Point[] points, Rectangle clip)
        {
            var state = gr.Save();
            gr.SetClip(clip, CombineMode.Intersect);
            gr.FillPolygon(brush, points);
            gr.Restore(state);
        }

        /// <summary>
        /// Draws the line from p1 to p2, cut to clip.
        /// </summary>
        public static void DrawLine(Graphics gr, Pen pen, Point p1, Point p2, Rectangle clip)
        {
            var state = gr.Save();
            gr.SetClip(clip, CombineMode.Intersect);
            gr.DrawLine(pen, p1, p2);
            gr.Restore(state);
        }

        /// <summary>
        /// A rounded rectangle filled top to bottom from startColor to endColor, with text.
        /// </summary>
        public static void DrawRoundedRectangle(Graphics gr, Rectangle rectangle, int radius, string text, Color startColor, Color endColor, Color textColor,
            Pen borderPen, bool drawHighlight, StringFormat format, Font font, bool roundRightOnly, bool roundLeftOnly) =>
            gr.DrawRoundedRectangle(rectangle, radius, text, startColor, endColor, textColor, borderPen, drawHighlight, format, font, roundRightOnly, roundLeftOnly);

        public static void DrawRoundedRectangle(Graphics gr, Rectangle rectangle, int radius, string text, Brush fillBrush, Color textColor,
            Pen borderPen, bool drawHighlight, StringFormat format, Font font, bool roundRightOnly, bool roundLeftOnly, int textOffsetY = 2) =>
            gr.DrawRoundedRectangle(rectangle, radius, text, fillBrush, textColor, borderPen, drawHighlight, format, font, roundRightOnly, roundLeftOnly, textOffsetY);

        /// <summary>
        /// The time span (in ticks) to lay the bars of cashItem out over: a custom range as given
        /// (earlier end first), otherwise widened to hold every loaded bar. With future off, the end
        /// stops at the last bar.
        /// </summary>
        public static void ProcessDateInterval(ref long from, ref long to, CashItem cashItem, ISessionsContainer sessionsContainer, bool future, bool customRange)
        {
            if (from > to)
            {
                long swap = from;
                from = to;
                to = swap;
            }
            int count = cashItem?.historicalData?.Count ?? 0;
            if (count == 0)
                return;
            var first = cashItem[0];
            var last = cashItem[count - 1];
            if (!customRange && first != null)
                from = Math.Min(from, first.TicksLeft);
            if (!future && last != null)
                to = customRange ? Math.Min(to, Math.Max(from, last.TicksRight)) : Math.Max(to, last.TicksRight);
        }
    }
}
