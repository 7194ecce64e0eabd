namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.BusinessLayer.Chart;

    // Gann Grid Tool
    // defined by two points.
    /// <summary>
    /// Data cache tool - <see cref="DrawingType.GannGrid"/>, required 2 points.
    /// </summary>
    public class GannGridDataCacheTool : BaseGannDataCacheTool
    {
        /// <summary>
        /// A grid needs two points, like the fan, but adds no settings of its own.
        /// </summary>
        public override DrawingType Type => DrawingType.GannGrid;

        public GannGridDataCacheTool()
        {
            InitPoints(2);
        }

        public override int MaxPointsCount => 2;
        public override int MinPointsCount => 2;
    }
}
