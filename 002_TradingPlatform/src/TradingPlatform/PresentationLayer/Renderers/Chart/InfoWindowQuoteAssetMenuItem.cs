/*
 * Reads the quote asset volume of the bar at index from the series and formats it with the current
 * culture's separators. An index outside the series, or a NaN value, gives the base text instead.
 */
using System;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart.Infos;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// The bar's quote asset volume, abbreviated in the short format.
    /// </summary>
    internal class InfoWindowQuoteAssetMenuItem : ChartInfoItem
    {
        public InfoWindowQuoteAssetMenuItem(Chart chart)
            : base(chart)
        {
        }

        protected override string LongName => "Quote asset volume";

        protected override string ShortName => "Quote";

        public override string GetFormattedValue(int index, bool useShortFormat)
        {
            if (InfoItemData.IsOutOfRange(index, this.Series))
                return base.GetFormattedValue(index, useShortFormat);
            double value = this.Series.GetValue(index, (int)PriceType.QuoteAssetVolume);
            if (double.IsNaN(value))
                return base.GetFormattedValue(index, useShortFormat);
            // N0 drops the decimals and N2 keeps two, so 12345.678 reads "12,346" in the short
            // format and "12,345.68" in the long one under an en-US culture.
            return value.ToString(useShortFormat ? "N0" : "N2", System.Globalization.CultureInfo.CurrentCulture);
        }
    }
}
