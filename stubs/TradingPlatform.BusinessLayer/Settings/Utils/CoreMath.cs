// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer.Utils
{
    public static class CoreMath
    {
        /// <summary>
        /// How many digits value has after the point (0.25 has 2, 10 has 0).
        /// </summary>
        public static int GetValuePrecision(decimal value)
        {
            value = Math.Abs(value);
            int precision = 0;
            while (value != decimal.Truncate(value) && precision < 28)
            {
                value *= 10;
                precision++;
            }
            return precision;
        }

        /// <summary>
        /// value rounded to the nearest whole number of increments (value itself for no increment).
        /// </summary>
        public static double RoundToIncrement(double value, double increment)
        {
            if (increment <= 0 || double.IsNaN(value) || double.IsInfinity(value))
                return value;
            double rounded = Math.Round(value / increment, MidpointRounding.AwayFromZero) * increment;
            int digits = GetValuePrecision((decimal)increment);
            return Math.Round(rounded, Math.Min(digits, 15));
        }
    }
}
