using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// A line from one point to another that ends in an arrow.
    /// </summary>
    public class LineArrowDataCacheTool : LineDataCacheTool
    {
        public override DrawingType Type => DrawingType.LineArrow;

        public LineArrowDataCacheTool()
        {
            InitPoints(2);
            // The arrow head at the second point: the view keeps this cap and puts it back.
            this.Pen.CustomEndCap = new AdjustableArrowCap(4, 4);
        }

        public override int MinPointsCount => 2;

        public override int MaxPointsCount => 2;
    }
}
