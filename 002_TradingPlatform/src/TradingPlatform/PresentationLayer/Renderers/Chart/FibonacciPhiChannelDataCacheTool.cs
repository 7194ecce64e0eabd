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
    /// Fibonacci phi channel: a base line through the first two points and parallel lines at the
    /// levels' share of the distance to the third point.
    /// </summary>
    public class FibonacciPhiChannelDataCacheTool : BaseFibonacciDataCacheTool
    {
        public override DrawingType Type => DrawingType.FiboPhiChanel;

        public FibonacciPhiChannelDataCacheTool()
        {
            BilletPosition = DrawingBilletPosition.FixedLeft;
            InitPoints(3);
        }

        protected override void InitBlock()
        {
            base.InitBlock();
            InitFibLines(this.FibonacciLevels);
        }

        public override int MinPointsCount => 3;

        public override int MaxPointsCount => 3;
    }
}
