/*
 * A three-point Fibonacci price expansion tool. The move from the first point to the second is
 * scaled by each level, given in percent, and laid off from the third point's price. Prices can be
 * rounded to the symbol's tick.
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
    /// Fibonacci price expansion: levels of the move between the first two points, laid off from
    /// the third point.
    /// </summary>
    public class FibonacciPriceExpansionDataCacheTool : BaseFibonacciDataCacheTool
    {
        public override DrawingType Type => DrawingType.FiboPriceExpansion;

        public DataDisplayVariants displayVariants = DataDisplayVariants.PricePercent;

        public FibonacciPriceExpansionDataCacheTool()
        {
            // The label position is set before the points are created.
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

        public override double CalculatePriceByLevel(double level, bool roundPrice = false)
        {
            // Index [1] of a point is its price. With prices 100, 110 and 105 and level 61.8, the
            // result is 105 + 10 × 0.618 = 111.18.
            double price = this.Points[2][1] + (this.Points[1][1] - this.Points[0][1]) * level / 100d;
            double tick = this.Symbol?.TickSize ?? 0;
            // A missing symbol or a tick of zero or less leaves the price unrounded. With tick
            // 0.25, 111.18 becomes 444.72 ticks, rounded to 445, giving 111.25. Math.Round rounds
            // exact halves to the even number.
            if (roundPrice && tick > 0)
                price = Math.Round(price / tick) * tick;
            return price;
        }
    }
}
