using System;
using System.Collections.Generic;
using System.Drawing;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

/// <summary>
/// Point, segment and ellipse geometry helpers that work in screen coordinates.
/// </summary>
public class ChartMath
{
    #region Static methods

    // Вычисление расстояния от точки до прямой.
    // Исходные данные для данного метода - координаты двух точек, лежащих на прямой, и координаты точки, расстояние от которой до прямой мы хотим вычислить.
    public static double CalcDistanceFromPointToLine(int[] p1, int[] p2, int x, int y)
    {
        // a, b - нормаль к прямой p1-p2
        double a = p2[1] - p1[1];
        double b = -(p2[0] - p1[0]);
        // If p1 equals p2 the normal is zero and the result is NaN, because 0/0 is NaN.
        return Math.Abs(a * (x - p1[0]) + b * (y - p1[1])) / Math.Sqrt(a * a + b * b);
    }

    // Вычисление расстояния от точки до прямой.
    // Исходные данные для данного метода - координаты двух точек, лежащих на прямой, и координаты точки, расстояние от которой до прямой мы хотим вычислить.
    public static double CalcDistanceFromPointToLine(Point p1, Point p2, int x, int y)
    {
        // a, b - нормаль к прямой p1-p2
        double a = p2.Y - p1.Y;
        double b = -(p2.X - p1.X);
        return Math.Abs(a * (x - p1.X) + b * (y - p1.Y)) / Math.Sqrt(a * a + b * b);
    }

    public static double CalcDistanceSqrFromPointToLine(int[] p1, int[] p2, int x, int y)
    {
        // a, b - нормаль к прямой p1-p2
        double a = p2[1] - p1[1];
        double b = -(p2[0] - p1[0]);
        double ax = a * (x - p1[0]) + b * (y - p1[1]);
        // Squared distance, which avoids Sqrt when only comparing distances. If the two points
        // coincide this also gives NaN.
        return ax * ax / Math.Abs(a * a + b * b);
    }

    public static double CalcDistanceSqrFromPointToLine(Point p1, Point p2, int x, int y)
    {
        // a, b - нормаль к прямой p1-p2
        double a = p2.Y - p1.Y;
        double b = -(p2.X - p1.X);
        double ax = a * (x - p1.X) + b * (y - p1.Y);
        return ax * ax / Math.Abs(a * a + b * b);
    }

    public static double CalcDistanceSqrFromPointToLine(PointF p1, PointF p2, int x, int y)
    {
        // a, b - нормаль к прямой p1-p2
        double a = p2.Y - p1.Y;
        double b = -(p2.X - p1.X);
        double ax = a * (x - p1.X) + b * (y - p1.Y);
        return ax * ax / Math.Abs(a * a + b * b);
    }

    public static double CalcDistanceFromPointToSection(int[] p0, int[] p1, int x, int y)
    {
        double vx = x - p0[0];
        double vy = y - p0[1];
        // c is the projection of the point onto the segment direction. If c <= 0 the nearest point
        // is p0, if c >= |p1 - p0|² it is p1, and otherwise it lies on the line between them.
        double c = (p1[0] - p0[0]) * vx + (p1[1] - p0[1]) * vy;
        if (c <= 0) return Math.Sqrt(vx * vx + vy * vy);
        // The casts to double keep int products from overflowing when coordinates are large.
        if (c >= (double)(p1[0] - p0[0]) * (p1[0] - p0[0]) + (double)(p1[1] - p0[1]) * (p1[1] - p0[1]))
            return Math.Sqrt((double)(x - p1[0]) * (x - p1[0]) + (double)(y - p1[1]) * (y - p1[1]));
        else
            return CalcDistanceFromPointToLine(p0, p1, x, y);
    }

    public static double CalcDistanceFromPointToSection(Point p0, Point p1, int x, int y)
    {
        double vx = x - p0.X;
        double vy = y - p0.Y;
        double c = (p1.X - p0.X) * vx + (p1.Y - p0.Y) * vy;
        if (c <= 0) return Math.Sqrt(vx * vx + vy * vy);
        if (c >= (double)(p1.X - p0.X) * (p1.X - p0.X) + (double)(p1.Y - p0.Y) * (p1.Y - p0.Y))
            return Math.Sqrt((double)(x - p1.X) * (x - p1.X) + (double)(y - p1.Y) * (y - p1.Y));
        else
            return CalcDistanceFromPointToLine(p0, p1, x, y);
    }

    public static double CalcDistanceSqrFromPointToSection(int[] p0, int[] p1, int x, int y)
    {
        double vx = x - p0[0];
        double vy = y - p0[1];
        double c = (p1[0] - p0[0]) * vx + (p1[1] - p0[1]) * vy;
        if (c <= 0) return vx * vx + vy * vy;
        if (c >= (double)(p1[0] - p0[0]) * (p1[0] - p0[0]) + (double)(p1[1] - p0[1]) * (p1[1] - p0[1]))
            return (double)(x - p1[0]) * (x - p1[0]) + (double)(y - p1[1]) * (y - p1[1]);
        else
            return CalcDistanceSqrFromPointToLine(p0, p1, x, y);
    }

    public static double CalcDistanceSqrFromPointToSection(Point p0, Point p1, int x, int y)
    {
        double vx = x - p0.X;
        double vy = y - p0.Y;
        double c = (p1.X - p0.X) * vx + (p1.Y - p0.Y) * vy;
        if (c <= 0) return vx * vx + vy * vy;
        if (c >= (double)(p1.X - p0.X) * (p1.X - p0.X) + (double)(p1.Y - p0.Y) * (p1.Y - p0.Y))
            return (double)(x - p1.X) * (x - p1.X) + (double)(y - p1.Y) * (y - p1.Y);
        else
            return CalcDistanceSqrFromPointToLine(p0, p1, x, y);
    }

    public static double CalcDistanceSqrFromPointToSection(PointF p0, PointF p1, int x, int y)
    {
        double vx = x - p0.X;
        double vy = y - p0.Y;
        double c = (p1.X - p0.X) * vx + (p1.Y - p0.Y) * vy;
        if (c <= 0) return vx * vx + vy * vy;
        if (c >= (double)(p1.X - p0.X) * (p1.X - p0.X) + (double)(p1.Y - p0.Y) * (p1.Y - p0.Y))
            return (double)(x - p1.X) * (x - p1.X) + (double)(y - p1.Y) * (y - p1.Y);
        else
            return CalcDistanceSqrFromPointToLine(p0, p1, x, y);
    }

    /// <summary>
    /// Calculates distance from point to point.
    /// </summary>
    /// <param name="p1">The p1.</param>
    /// <param name="p2">The p2.</param>
    /// <returns></returns>
    public static double CalcDistanceFromPointToPoint(Point p1, Point p2)
    {
        double dy = p1.Y - p2.Y;
        double dx = p1.X - p2.X;
        return Math.Sqrt(dy * dy + dx * dx);
    }

    /// <summary>
    /// Finds the ellipse intersections with line segment
    /// </summary>
    /// <param name="rect">The ellipse rect.</param>
    /// <param name="pt1">The line segment pt1 point.</param>
    /// <param name="pt2">The line segment pt2 point.</param>
    /// <param name="segment_only">if set to <c>true</c>, find only intersections on line segment (not infinite line)</param>
    /// <returns></returns>
    public static PointF[] FindEllipseSegmentIntersections(RectangleF rect, PointF pt1, PointF pt2, bool segment_only)
    {
        // A degenerate ellipse or a zero-length line has no defined intersection, so an empty
        // array is returned.
        if ((rect.Width == 0) || (rect.Height == 0) || ((pt1.X == pt2.X) && (pt1.Y == pt2.Y))) // bad input
            return new PointF[0];

        // A negative size is normalised so that the radii below are positive.
        if (rect.Width < 0)
        {
            rect.X = rect.Right;
            rect.Width = -rect.Width;
        }
        if (rect.Height < 0)
        {
            rect.Y = rect.Bottom;
            rect.Height = -rect.Height;
        }

        float cx = rect.Left + rect.Width / 2;
        float cy = rect.Top + rect.Height / 2;

        // The figure is moved so the ellipse centre is at the origin, which lets it be written as
        // x²/rw² + y²/rh² = 1. The centre is added back to each result.
        rect.X -= cx;
        rect.Y -= cy;
        pt1.X -= cx;
        pt1.Y -= cy;
        pt2.X -= cx;
        pt2.Y -= cy;

        float rw = rect.Width / 2;
        float rh = rect.Height / 2;

        // Substituting P(t) = pt1 + t·(pt2 - pt1) gives a·t² + b·t + c = 0. The t values in [0, 1]
        // lie on the segment.
        float a = ((pt2.X - pt1.X) * (pt2.X - pt1.X) / rw / rw) + ((pt2.Y - pt1.Y) * (pt2.Y - pt1.Y) / rh / rh);
        float b = (2 * pt1.X * (pt2.X - pt1.X) / rw / rw) + (2 * pt1.Y * (pt2.Y - pt1.Y) / rh / rh);
        float c = pt1.X * pt1.X / rw / rw + pt1.Y * pt1.Y / rh / rh - 1;

        var ts = new List<float>();
        float d = b * b - 4 * a * c;

        // An exact float comparison, so a tangent line usually lands in the d > 0 branch and
        // returns two nearly equal points.
        if (d == 0) // 1 intersection
        {
            ts.Add(-b / 2 / a);
        }
        else
            if (d > 0) // 2 intersections
            {
                ts.Add((float)((-b + Math.Sqrt(d)) / 2 / a));
                ts.Add((float)((-b - Math.Sqrt(d)) / 2 / a));
            }

        var rs = new List<PointF>();
        foreach (var t in ts)
        {
            if (segment_only)
            {
                if (t >= 0 && t <= 1) // intersection is on line segment
                {
                    float x = pt1.X + (pt2.X - pt1.X) * t + cx;
                    float y = pt1.Y + (pt2.Y - pt1.Y) * t + cy;
                    rs.Add(new PointF(x, y));
                }
                continue;
            }

            // for infinite line
            {
                float x = pt1.X + (pt2.X - pt1.X) * t + cx;
                float y = pt1.Y + (pt2.Y - pt1.Y) * t + cy;
                rs.Add(new PointF(x, y));
            }
        }

        return rs.ToArray();
    }

    /// <summary>
    /// Finds the intersection between two lines.
    /// </summary>
    /// <param name="p1">The start point of 1st line.</param>
    /// <param name="p2">The end point of 1st line.</param>
    /// <param name="p3">The start point of 2nd line.</param>
    /// <param name="p4">The end point of 2nd line.</param>
    /// <param name="intersection">The intersection point.</param>
    /// <returns></returns>
    public static bool FindLinesIntersection(PointF p1, PointF p2, PointF p3, PointF p4, out PointF intersection)
    {
        float dx1 = p2.X - p1.X;
        float dy1 = p2.Y - p1.Y;
        float dx2 = p4.X - p3.X;
        float dy2 = p4.Y - p3.Y;

        // A zero denominator means the lines are parallel. Division then gives ±Infinity, or NaN
        // when they are collinear and overlapping, and only Infinity is caught here.
        float denominator = dy1 * dx2 - dx1 * dy2;
        float r = ((p1.X - p3.X) * dy2 + (p3.Y - p1.Y) * dx2) / denominator;
        if (float.IsInfinity(r)) // lines are collinear
        {
            intersection = new PointF(float.NaN, float.NaN);
            return false;
        }

        float s = ((p3.X - p1.X) * dy1 + (p1.Y - p3.Y) * dx1) / -denominator;
        intersection = new PointF(p1.X + dx1 * r, p1.Y + dy1 * r);
        // The intersection point is returned even when the lines cross outside both segments; the
        // result is true only when r and s are both in [0, 1].
        var rs = (r >= 0) && (r <= 1) && (s >= 0) && (s <= 1);

        return rs;
    }

    #endregion
}
