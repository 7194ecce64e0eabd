using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// A Gann box between two corner points.
    /// </summary>
    public class GannBoxDataCacheTool : BaseGannDataCacheTool
    {
        public override DrawingType Type => DrawingType.GannBox;

        public GannBoxDataCacheTool()
        {
            InitPoints(2);
        }

        public override int MinPointsCount => 2;

        public override int MaxPointsCount => 2;
    }
}
