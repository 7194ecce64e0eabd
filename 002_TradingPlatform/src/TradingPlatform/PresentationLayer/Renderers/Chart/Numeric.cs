namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using System;

    /// <summary>
    /// Decimal arithmetic of the chart's scales.
    /// </summary>
    public static class Numeric
    {
        /// <summary>
        /// The value rounded to the nearest multiple of the step (halves away from zero), e.g.
        /// 0.123456 to the step 0.0005 gives 0.1235; a step of 0 (or less) leaves the value as it is.
        /// </summary>
        public static decimal RoundTo(decimal value, decimal step)
        {
            if (step <= 0)
                return value;

            return Math.Round(value / step, MidpointRounding.AwayFromZero) * step;
        }
    }
}
