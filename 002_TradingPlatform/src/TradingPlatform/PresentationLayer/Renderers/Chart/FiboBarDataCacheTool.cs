/*
 * A two-point Fibonacci tool. Both point bounds are 2. After the base block setup, it builds its
 * level lines from FibonacciLevels.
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
    /// Fibonacci levels of one bar range, between two points.
    /// </summary>
    public class FiboBarDataCacheTool : BaseFibonacciDataCacheTool
    {
        public override DrawingType Type => DrawingType.FiboBar;

        public FiboBarDataCacheTool()
        {
            InitPoints(2);
        }

        protected override void InitBlock()
        {
            // The base runs first, so the lines are built from the levels as the base leaves them.
            base.InitBlock();
            InitFibLines(this.FibonacciLevels);
        }

        public override int MinPointsCount => 2;

        public override int MaxPointsCount => 2;
    }
}
