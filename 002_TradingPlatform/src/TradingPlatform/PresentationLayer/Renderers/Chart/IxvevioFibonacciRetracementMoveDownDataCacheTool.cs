/*
 * Reads only the price coordinate, [1], of the two points, so their order does not matter. With
 * prices 120 and 100, BasePrice is the lower 100 and Range is a positive 20.
 */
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
    /// Fibonacci retracement of a move down: level 0 at the lower point.
    /// </summary>
    public class IxvevioFibonacciRetracementMoveDownDataCacheTool : FibonacciRetracementDataCacheTool
    {
        public override DrawingType Type => DrawingType.IxvevioFiboRetracementMoveDown;

        protected override double BasePrice => Math.Min(this.Points[0][1], this.Points[1][1]);

        protected override double Range => Math.Abs(this.Points[0][1] - this.Points[1][1]);
    }
}
