/*
 * A drawing tool with exactly two points. The constructor creates both points, and the minimum and
 * maximum are both 2, so points can be neither added nor removed.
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
    /// Two points whose distance repeats along the time axis.
    /// </summary>
    public class CyclicLinesDataCacheTool : DataCacheTool
    {
        public override DrawingType Type => DrawingType.CyclicLines;

        public CyclicLinesDataCacheTool()
        {
            InitPoints(2);
        }

        public override int MinPointsCount => 2;

        public override int MaxPointsCount => 2;
    }
}
