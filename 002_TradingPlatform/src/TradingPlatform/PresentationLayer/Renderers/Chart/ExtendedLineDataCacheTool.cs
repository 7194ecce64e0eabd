using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// A line through two points that runs on to both edges of the window.
    /// </summary>
    public class ExtendedLineDataCacheTool : LineDataCacheTool
    {
        public override DrawingType Type => DrawingType.ExtendedLine;

        public ExtendedLineDataCacheTool()
        {
            InitPoints(2);
            RayType = DrawingRayType.DoubleRay;
        }

        public override int MinPointsCount => 2;

        public override int MaxPointsCount => 2;
    }
}
