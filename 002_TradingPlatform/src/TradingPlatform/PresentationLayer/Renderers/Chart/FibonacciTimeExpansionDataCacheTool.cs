using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Fibonacci time levels measured from the third point with the span of the first two.
    /// </summary>
    public class FibonacciTimeExpansionDataCacheTool : FibonacciTimeExtensionDataCacheTool
    {
        public override DrawingType Type => DrawingType.FiboTimeExpansion;

        public FibonacciTimeExpansionDataCacheTool()
        {
            InitPoints(3);
        }

        public override int MinPointsCount => 3;

        public override int MaxPointsCount => 3;
    }
}
