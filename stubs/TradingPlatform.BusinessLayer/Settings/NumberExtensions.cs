// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Globalization;

namespace TradingPlatform.BusinessLayer
{
    public static class NumberExtensions
    {
        /// <summary>
        /// True for NaN and for the default value (zero): a value that was never received.
        /// </summary>
        public static bool IsNanOrDefault(this double value) => double.IsNaN(value) || value == default;

        /// <summary>
        /// The value as text in the current culture, with the given number of decimals, or as short
        /// as it goes when none is given; with groupDigits, thousands are separated (1,234.50).
        /// </summary>
        public static string Format(this double value, int decimals = -1, bool groupDigits = false)
        {
            if (decimals < 0)
                return groupDigits ? value.ToString("#,0.###############", CultureInfo.CurrentCulture) : value.ToString(CultureInfo.CurrentCulture);
            return value.ToString((groupDigits ? "N" : "F") + decimals, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// value rounded to the nearest whole number of increments (see CoreMath.RoundToIncrement).
        /// </summary>
        public static double RoundToIncrement(this double value, double increment) => Utils.CoreMath.RoundToIncrement(value, increment);

        /// <summary>
        /// The value with as many decimals as it has (up to ten), as Symbol.FormatPriceWithMaxPrecision writes prices.
        /// </summary>
        public static string FormatPriceWithMaxPrecision(this double value) =>
            double.IsNaN(value) || double.IsInfinity(value) ? string.Empty : value.ToString("0.##########", CultureInfo.InvariantCulture);

        /// <summary>
        /// Reads a number written in the current culture or the invariant one. Text that is no
        /// number throws, or gives NaN when throwOnError is false.
        /// </summary>
        public static double ParseDouble(this string text, bool throwOnError = true)
        {
            if (double.TryParse(text, NumberStyles.Any, CultureInfo.CurrentCulture, out double result) ||
                double.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
                return result;
            if (throwOnError)
                throw new FormatException($"'{text}' is not a number.");
            return double.NaN;
        }
    }
}
