using System.Drawing;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// A segment on screen from Start to End.
    /// </summary>
    public readonly struct PointPair
    {
        public PointPair(Point start, Point end)
        {
            this.Start = start;
            this.End = end;
        }

        public Point Start { get; }

        public Point End { get; }

        /// <summary>
        /// Where the lines through this segment and the other one cross; null when they are
        /// parallel. Segments (0,0)-(10,10) and (0,10)-(10,0) cross at (5,5).
        /// </summary>
        public Point? Calculate(PointPair other)
        {
            double x1 = this.Start.X, y1 = this.Start.Y, x2 = this.End.X, y2 = this.End.Y;
            double x3 = other.Start.X, y3 = other.Start.Y, x4 = other.End.X, y4 = other.End.Y;
            double denominator = (x1 - x2) * (y3 - y4) - (y1 - y2) * (x3 - x4);
            if (denominator == 0)
                return null;
            double a = x1 * y2 - y1 * x2;
            double b = x3 * y4 - y3 * x4;
            double x = (a * (x3 - x4) - (x1 - x2) * b) / denominator;
            double y = (a * (y3 - y4) - (y1 - y2) * b) / denominator;
            return new Point((int)System.Math.Round(x), (int)System.Math.Round(y));
        }
    }
}
