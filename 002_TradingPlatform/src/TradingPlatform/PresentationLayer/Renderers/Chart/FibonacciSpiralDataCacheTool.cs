using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// A Fibonacci spiral from a centre through a second point; the spiral's samples are additional points.
    /// </summary>
    public class FibonacciSpiralDataCacheTool : DataCacheTool
    {
        public override DrawingType Type => DrawingType.FiboSpiral;

        public FibonacciSpiralDataCacheTool()
        {
            InitPoints(202);
        }

        public override int MinPointsCount => 2;

        public override int MaxPointsCount => 2;

        public override int AdditionalPointsCount => 200;
    }
}
