/*
 * A fillable closed shape that starts with three points, the fewest it allows, and can take up to
 * 100. All drawing and filling come from FillableDataCacheTool.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// A closed shape through the points the user places.
    /// </summary>
    public class PolygonDataCacheTool : FillableDataCacheTool
    {
        public override DrawingType Type => DrawingType.Polygon;

        public PolygonDataCacheTool()
        {
            InitPoints(3);
        }

        public override int MinPointsCount => 3;

        public override int MaxPointsCount => 100;
    }
}
