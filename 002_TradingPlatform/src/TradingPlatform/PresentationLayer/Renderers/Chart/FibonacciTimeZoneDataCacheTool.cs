namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.BusinessLayer.Chart;

    // Fibonacci Time Zone
    // defined by only one point.
    /// <summary>
    /// Data cache tool - <see cref="DrawingType.FibonacciTimeZone"/>, required 1 point.
    /// </summary>
    public class FibonacciTimeZoneDataCacheTool : HorizontalMovingDataCacheTool
    {
        /// <summary>
        /// One anchor point is enough; the base class lets the drawing be moved horizontally.
        /// </summary>
        public override DrawingType Type => DrawingType.FibonacciTimeZone;

        public FibonacciTimeZoneDataCacheTool()
        {
            InitPoints(1);
        }

        public override int MaxPointsCount => 1;
        public override int MinPointsCount => 1;
    }
}
