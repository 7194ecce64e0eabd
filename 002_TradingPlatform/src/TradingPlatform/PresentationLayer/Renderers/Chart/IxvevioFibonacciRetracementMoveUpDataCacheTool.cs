/*
 * Mirrors the move-down tool and reads only the price coordinate, [1], of the two points. With
 * prices 120 and 100, in either order, BasePrice is the higher 120 and Range is a negative -20.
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
    /// Fibonacci retracement of a move up: level 0 at the higher point.
    /// </summary>
    public class IxvevioFibonacciRetracementMoveUpDataCacheTool : FibonacciRetracementDataCacheTool
    {
        public override DrawingType Type => DrawingType.IxvevioFiboRetracementMoveUp;

        protected override double BasePrice => Math.Max(this.Points[0][1], this.Points[1][1]);

        protected override double Range => -Math.Abs(this.Points[0][1] - this.Points[1][1]);
    }
}
