using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace 걼
{
    /// <summary>
    /// Draws lines and polygons of the chart drawings clipped to the visible area, so points far
    /// off screen (a ray, a zoomed-in shape) never reach GDI+ with coordinates it cannot handle and
    /// nothing is drawn for the parts that cannot be seen. The area is widened by a margin and the
    /// pen's width, so strokes along its edge are still drawn whole.
    /// </summary>
    internal static class 걼걍
    {
        private const float Margin = 10f;

        /// <summary>
        /// Draws the polyline through the points.
        /// </summary>
        public static void 겅(Graphics gr, Pen pen, Point[] points, Rectangle clip)
        {
            겅(gr, pen, points?.Select(p => (PointF)p).ToArray(), clip);
        }

        /// <summary>
        /// Draws the polyline through the points.
        /// </summary>
        public static void 겅(Graphics gr, Pen pen, PointF[] points, Rectangle clip)
        {
            if (points == null || points.Length < 2)
                return;

            var area = Widen(clip, pen);
            if (points.All(p => area.Contains(p)))
            {
                gr.DrawLines(pen, points);
                return;
            }

            for (int i = 0; i < points.Length - 1; i++)
                DrawSegment(gr, pen, points[i], points[i + 1], area);
        }

        /// <summary>
        /// Draws the line from a to b.
        /// </summary>
        public static void 겅(Graphics gr, Pen pen, Point a, Point b, Rectangle clip)
        {
            DrawSegment(gr, pen, a, b, Widen(clip, pen));
        }

        /// <summary>
        /// Fills the polygon (a sampled curve) with the brush.
        /// </summary>
        public static void 겅(Graphics gr, Brush brush, PointF[] points, Rectangle clip)
        {
            FillPolygon(gr, brush, points, Widen(clip, null));
        }

        /// <summary>
        /// Fills the polygon with the brush.
        /// </summary>
        public static void 걼(Graphics gr, Brush brush, Point[] points, Rectangle clip)
        {
            FillPolygon(gr, brush, points?.Select(p => (PointF)p).ToArray(), Widen(clip, null));
        }

        /// <summary>
        /// Draws the outline of the closed polygon (a sampled curve).
        /// </summary>
        public static void 걼(Graphics gr, Pen pen, PointF[] points, Rectangle clip)
        {
            DrawOutline(gr, pen, points, Widen(clip, pen));
        }

        /// <summary>
        /// Draws the outline of the closed polygon.
        /// </summary>
        public static void 걤(Graphics gr, Pen pen, Point[] points, Rectangle clip)
        {
            DrawOutline(gr, pen, points?.Select(p => (PointF)p).ToArray(), Widen(clip, pen));
        }

        private static RectangleF Widen(Rectangle clip, Pen pen)
        {
            float grow = Margin + (pen?.Width ?? 0f);
            var area = new RectangleF(clip.X, clip.Y, clip.Width, clip.Height);
            area.Inflate(grow, grow);
            return area;
        }

        private static void DrawOutline(Graphics gr, Pen pen, PointF[] points, RectangleF area)
        {
            if (points == null || points.Length < 2)
                return;

            if (points.All(p => area.Contains(p)))
            {
                gr.DrawPolygon(pen, points);
                return;
            }

            for (int i = 0; i < points.Length; i++)
                DrawSegment(gr, pen, points[i], points[(i + 1) % points.Length], area);
        }

        private static void FillPolygon(Graphics gr, Brush brush, PointF[] points, RectangleF area)
        {
            if (points == null || points.Length < 3)
                return;

            var clipped = points.All(p => area.Contains(p)) ? points : ClipPolygon(points, area);
            if (clipped.Length >= 3)
                gr.FillPolygon(brush, clipped);
        }

        private static void DrawSegment(Graphics gr, Pen pen, PointF a, PointF b, RectangleF area)
        {
            if (ClipSegment(ref a, ref b, area))
                gr.DrawLine(pen, a, b);
        }

        /// <summary>
        /// Cuts the segment to the area (Liang–Barsky); false when no part of it lies inside.
        /// </summary>
        internal static bool ClipSegment(ref PointF a, ref PointF b, RectangleF area)
        {
            if (!IsFinite(a) || !IsFinite(b))
                return false;

            double dx = (double)b.X - a.X, dy = (double)b.Y - a.Y;
            double t0 = 0, t1 = 1;
            double[] p = { -dx, dx, -dy, dy };
            double[] q = { a.X - area.Left, area.Right - a.X, a.Y - area.Top, area.Bottom - a.Y };
            for (int i = 0; i < 4; i++)
            {
                if (p[i] == 0)
                {
                    if (q[i] < 0)
                        return false;
                    continue;
                }

                double t = q[i] / p[i];
                if (p[i] < 0)
                {
                    if (t > t1)
                        return false;
                    t0 = Math.Max(t0, t);
                }
                else
                {
                    if (t < t0)
                        return false;
                    t1 = Math.Min(t1, t);
                }
            }

            var start = new PointF((float)(a.X + t0 * dx), (float)(a.Y + t0 * dy));
            var end = new PointF((float)(a.X + t1 * dx), (float)(a.Y + t1 * dy));
            a = start;
            b = end;
            return true;
        }

        /// <summary>
        /// Cuts the polygon to the area (Sutherland–Hodgman, one edge of the area at a time).
        /// </summary>
        internal static PointF[] ClipPolygon(IReadOnlyList<PointF> polygon, RectangleF area)
        {
            var output = polygon.Where(IsFinite).ToList();
            var edges = new Func<PointF, bool>[]
            {
                p => p.X >= area.Left,
                p => p.X <= area.Right,
                p => p.Y >= area.Top,
                p => p.Y <= area.Bottom
            };
            var cuts = new Func<PointF, PointF, PointF>[]
            {
                (s, e) => AtX(s, e, area.Left),
                (s, e) => AtX(s, e, area.Right),
                (s, e) => AtY(s, e, area.Top),
                (s, e) => AtY(s, e, area.Bottom)
            };

            for (int k = 0; k < 4 && output.Count > 0; k++)
            {
                var input = output;
                output = new List<PointF>();
                var previous = input[input.Count - 1];
                foreach (var current in input)
                {
                    bool currentIn = edges[k](current), previousIn = edges[k](previous);
                    if (currentIn)
                    {
                        if (!previousIn)
                            output.Add(cuts[k](previous, current));
                        output.Add(current);
                    }
                    else if (previousIn)
                        output.Add(cuts[k](previous, current));
                    previous = current;
                }
            }

            return output.ToArray();
        }

        private static PointF AtX(PointF s, PointF e, float x)
        {
            double t = (x - (double)s.X) / ((double)e.X - s.X);
            return new PointF(x, (float)(s.Y + t * ((double)e.Y - s.Y)));
        }

        private static PointF AtY(PointF s, PointF e, float y)
        {
            double t = (y - (double)s.Y) / ((double)e.Y - s.Y);
            return new PointF((float)(s.X + t * ((double)e.X - s.X)), y);
        }

        private static bool IsFinite(PointF p) => !float.IsNaN(p.X) && !float.IsNaN(p.Y) && !float.IsInfinity(p.X) && !float.IsInfinity(p.Y);
    }
}
