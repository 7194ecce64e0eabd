using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Fibonacci price extension: the move between the first two points is laid off from the
    /// third point, level 100 being the whole move.
    /// </summary>
    public class FibonacciPriceExtensionDataCacheTool : FibonacciRetracementDataCacheTool
    {
        public override DrawingType Type => DrawingType.FiboPriceExtension;

        public FibonacciPriceExtensionDataCacheTool()
        {
            InitPoints(3);
        }

        public override int MinPointsCount => 3;

        public override int MaxPointsCount => 3;

        protected override double BasePrice => this.Points[2][1];

        protected override double Range => this.Points[1][1] - this.Points[0][1];
    }
}
