using System.Drawing;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// A point of an indicator line on screen with the colour of the line from it on (empty:
    /// the line's own colour).
    /// </summary>
    public class ChartIndicatorRendererPoint
    {
        public ChartIndicatorRendererPoint(PointF point, Color color)
        {
            this.Point = point;
            this.Color = color;
        }

        public PointF Point { get; }

        public Color Color { get; }
    }
}
