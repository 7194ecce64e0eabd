namespace TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow
{
    using System;
    using System.Globalization;

    /// <summary>
    /// Names shared by the DOM surface renderer: its column groups' setting keys (their values are
    /// their own names), the text font's family, and the short whole-number text drawn in the
    /// imbalance column.
    /// </summary>
    public static class KeysConverter
    {
        public const string DOMSurfaceColumnCumulativeKey = nameof(DOMSurfaceColumnCumulativeKey);
        public const string DOMSurfaceColumnBidKey = nameof(DOMSurfaceColumnBidKey);
        public const string DOMSurfaceColumnAskKey = nameof(DOMSurfaceColumnAskKey);
        public const string DOMSurfaceColumnClustrerKey = nameof(DOMSurfaceColumnClustrerKey);
        public const string DOMSurfaceColumnWidthKey = nameof(DOMSurfaceColumnWidthKey);

        /// <summary>
        /// Family of the renderer's 9 px text font; the chart's other renderers draw in it too.
        /// </summary>
        public const string TextFont = Plugins.Resources.FontNames.Ubuntu;

        /// <summary>
        /// Texts of 0..99, the usual imbalance percentages, made once so painting does not build
        /// a string per level per frame.
        /// </summary>
        private static readonly string[] smallNumbers = CreateSmallNumbers();

        /// <summary>
        /// The value rounded to a whole number, as text; an empty string for NaN or infinity, so
        /// a level without an imbalance draws nothing.
        /// </summary>
        public static string IntegerToString(double value)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
                return string.Empty;

            double rounded = Math.Round(value, MidpointRounding.AwayFromZero);
            if (rounded >= 0 && rounded < smallNumbers.Length)
                return smallNumbers[(int)rounded];

            return rounded.ToString("0", CultureInfo.InvariantCulture);
        }

        private static string[] CreateSmallNumbers()
        {
            var result = new string[100];
            for (int i = 0; i < result.Length; i++)
                result[i] = i.ToString(CultureInfo.InvariantCulture);
            return result;
        }
    }
}
