/*
 * Defines the drawing tool for a sectors line: it reports DrawingType.SectorsLine and fixes both
 * the minimum and the maximum point count at 2.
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
    /// A line between two points.
    /// </summary>
    public class SectorLineDataCacheTool : DataCacheTool
    {
        public override DrawingType Type => DrawingType.SectorsLine;

        public SectorLineDataCacheTool()
        {
            // InitPoints is called with the same count of 2 that MinPointsCount and MaxPointsCount
            // both fix.
            InitPoints(2);
        }

        public override int MinPointsCount => 2;

        public override int MaxPointsCount => 2;
    }
}
