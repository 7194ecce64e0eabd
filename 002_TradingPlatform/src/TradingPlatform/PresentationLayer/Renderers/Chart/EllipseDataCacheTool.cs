/*
 * Describes an ellipse drawn from three points. Points 0 and 1 form an axis, and the distance of
 * point 2 from the axis midpoint sets the scale. Scale is derived from these points on read, and
 * writing it moves point 2.
 */
using System;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

/// <inheritdoc />
public class EllipseDataCacheTool : FillableDataCacheTool
{
    /// <inheritdoc />
    public override DrawingType Type => DrawingType.Ellipse;

    public double Scale
    {
        get
        {
            // Scale = |p0p1| / (2·|p2 − midpoint|); for p0(0,0), p1(4,0), p2(2,1) it is
            // sqrt(16/1)/2 = 2. If p2 sits on the midpoint, the result is infinity, or NaN when p0
            // and p1 also coincide.
            var selectorPoint1Coords = Points[0].ToArray<double>();
            var selectorPoint2Coords = Points[1].ToArray<double>();
            var anglePointCoords = Points[2].ToArray<double>();
            var x = selectorPoint2Coords[0] - selectorPoint1Coords[0];
            var y = selectorPoint2Coords[1] - selectorPoint1Coords[1];
            return Math.Sqrt((Math.Pow(x, 2) + Math.Pow(y, 2)) / (Math.Pow(anglePointCoords[0] - ((selectorPoint1Coords[0] + selectorPoint2Coords[0]) / 2), 2) + Math.Pow(anglePointCoords[1] - ((selectorPoint1Coords[1] + selectorPoint2Coords[1]) / 2), 2))) / 2;
        }
        set
        {
            var selectorPoint1Coords = Points[0].ToArray<double>();
            var selectorPoint2Coords = Points[1].ToArray<double>();
            var x = selectorPoint2Coords[0] - selectorPoint1Coords[0];
            var y = selectorPoint2Coords[1] - selectorPoint1Coords[1];
            // Places point 2 on the perpendicular to the axis through its midpoint, at a distance
            // that gives the requested scale. A zero scale divides by
            // zero.
            var currentY = x == 0 ? 0 : Math.Sqrt((x * x + y * y) / (4 * value * value * (1 + (y * y) / (x * x))));
            // A vertical axis needs its own branch: p0(0,0), p1(0,4) with value 2 gives currentX =
            // −1 and currentY = 0, so p2 lands at (−1,2).
            var currentX = x == 0 ? -y / (2 * Math.Abs(value)) : -y * currentY / x;
            Points[2][0] = currentX + (Points[0][0] + Points[1][0]) / 2;
            Points[2][1] = currentY + (Points[0][1] + Points[1][1]) / 2;
        }
    }

    /// <inheritdoc />
    public EllipseDataCacheTool()
    {
        InitPoints(84);
    }

    /// <inheritdoc />
    public override int MinPointsCount => 3;

    /// <inheritdoc />
    public override int MaxPointsCount => 3;

    /// <inheritdoc />
    public override int AdditionalPointsCount => 80;
}
