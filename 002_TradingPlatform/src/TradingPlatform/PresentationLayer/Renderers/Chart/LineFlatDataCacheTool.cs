/*
 * Declares a drawing of exactly two points: the minimum and maximum are both 2, and the
 * constructor allocates them. All other behaviour comes from DataCacheTool.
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
    /// A flat line between two times at one price.
    /// </summary>
    public class LineFlatDataCacheTool : DataCacheTool
    {
        public override DrawingType Type => DrawingType.LineFlat;

        public LineFlatDataCacheTool()
        {
            InitPoints(2);
        }

        public override int MinPointsCount => 2;

        public override int MaxPointsCount => 2;
    }
}
