/*
 * Differs from its base only in its drawing type and in the level objects it creates. Every level
 * built through CreateLevel is an IxvevioFibonacciLevelOptions, enabled from the start, at the
 * value it is given.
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
    /// Price extension whose levels also carry an extension zone (IxvevioFibonacciLevelOptions).
    /// </summary>
    public class IxvevioFibonacciPriceExtensionDataCacheTool : FibonacciPriceExtensionDataCacheTool
    {
        public override DrawingType Type => DrawingType.IxvevioFiboPriceExtension;

        protected override FibonacciLevelOptions CreateLevel(double value)
        {
            return new IxvevioFibonacciLevelOptions { Level = value, IsEnabled = true };
        }
    }
}
