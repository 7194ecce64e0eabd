using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// A wave tracker: a polyline through the points the user places.
    /// </summary>
    public class WaveTrackerDataCacheTool : DataCacheTool
    {
        public override DrawingType Type => DrawingType.WaveTracker;

        public WaveTrackerDataCacheTool()
        {
            InitPoints(2);
        }

        public override int MinPointsCount => 2;

        public override int MaxPointsCount => 100;
    }
}
