using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using TradingPlatform.PresentationLayer.Plugins.Renderers;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Drawing helpers of the chart's renderers and tools: rounded zones and labels (through the
    /// plugins' rounded rectangle), and lines and curves kept to the window so that points far
    /// off screen do not make GDI+ fail.
    /// </summary>
    public static class ChartGraphicsExtensions
    {
        /// <summary>
        /// A rounded zone filled with fill, with an optional border and a text in it.
        /// </summary>
        public static void DrawZone(this Graphics gr, Rectangle rectangle, int radius, string text, Brush fill, Color textColor,
            Pen borderPen = null, bool drawHighlight = false, StringFormat textStringFormat = null, Font fontOverride = null)
        {
            if (gr == null || fill == null)
                return;
            gr.DrawRoundedRectangle(rectangle, radius, text, fill, textColor, borderPen, drawHighlight, textStringFormat,
                fontOverride ?? SystemFonts.DefaultFont, false, false);
        }

        /// <summary>
        /// A rounded plate shaded from startColor at the top to endColor at the bottom; alpha (0
        /// for opaque) makes the colours transparent.
        /// </summary>
        public static void Draw3DBorder(this Graphics gr, Rectangle rectangle, int radius, byte alpha, Color startColor, Color endColor, Color textColor,
            Pen borderPen, bool drawHighlight, StringFormat format, Font font, bool roundRightOnly, bool roundLeftOnly)
        {
            if (gr == null || rectangle.Width <= 0 || rectangle.Height <= 0)
                return;
            if (alpha != 0)
            {
                startColor = Color.FromArgb(alpha, startColor);
                endColor = Color.FromArgb(alpha, endColor);
            }
            gr.DrawRoundedRectangle(rectangle, radius, null, startColor, endColor, textColor, borderPen, drawHighlight, format,
                font ?? SystemFonts.DefaultFont, roundRightOnly, roundLeftOnly);
        }

        /// <summary>
        /// The polyline through the points, each segment cut to clip.
        /// </summary>
        public static void DrawLineCustomized(this Graphics gr, Pen pen, PointF[] points, Rectangle clip)
        {
            if (gr == null || pen == null || points == null)
                return;
            for (int i = 1; i < points.Length; i++)
            {
                double x1 = points[i - 1].X, y1 = points[i - 1].Y, x2 = points[i].X, y2 = points[i].Y;
                if (DrawingUtils.ClipLine(ref x1, ref y1, ref x2, ref y2, clip))
                    gr.DrawLine(pen, (float)x1, (float)y1, (float)x2, (float)y2);
            }
        }

        /// <summary>
        /// A closed curve through the points, clipped to clip; curves whose points lie very far
        /// outside are drawn as the polygon of their points, which GDI+ can handle.
        /// </summary>
        public static void ForceDrawClosedCurve(this Graphics gr, Pen pen, PointF[] points, Rectangle clip)
        {
            if (gr == null || pen == null || points == null || points.Length < 3)
                return;
            var state = gr.Save();
            try
            {
                gr.SetClip(clip, CombineMode.Intersect);
                if (IsFar(points, clip))
                    gr.DrawPolygon(pen, points);
                else
                    gr.DrawClosedCurve(pen, points);
            }
            catch (OverflowException)
            {
            }
            finally
            {
                gr.Restore(state);
            }
        }

        /// <summary>
        /// Fills the closed curve through the points, clipped to clip.
        /// </summary>
        public static void ForceFillClosedCurve(this Graphics gr, Brush brush, PointF[] points, Rectangle clip)
        {
            if (gr == null || brush == null || points == null || points.Length < 3)
                return;
            var state = gr.Save();
            try
            {
                gr.SetClip(clip, CombineMode.Intersect);
                if (IsFar(points, clip))
                    gr.FillPolygon(brush, points);
                else
                    gr.FillClosedCurve(brush, points);
            }
            catch (OverflowException)
            {
            }
            finally
            {
                gr.Restore(state);
            }
        }

        private static bool IsFar(PointF[] points, Rectangle clip)
        {
            float limit = 100 * Math.Max(1, Math.Max(clip.Width, clip.Height));
            foreach (var p in points)
            {
                if (Math.Abs(p.X - clip.X) > limit || Math.Abs(p.Y - clip.Y) > limit)
                    return true;
            }
            return false;
        }
    }
}
