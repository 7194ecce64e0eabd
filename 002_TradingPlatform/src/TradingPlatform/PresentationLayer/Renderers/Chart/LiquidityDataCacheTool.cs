/*
 * A fillable drawing of exactly two points, allocated in the constructor to match a minimum and
 * maximum of 2. The fill and everything else come from FillableDataCacheTool.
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
    /// A zone between two points where liquidity is marked.
    /// </summary>
    public class LiquidityDataCacheTool : FillableDataCacheTool
    {
        public override DrawingType Type => DrawingType.Liquidity;

        public LiquidityDataCacheTool()
        {
            InitPoints(2);
        }

        public override int MinPointsCount => 2;

        public override int MaxPointsCount => 2;
    }
}
