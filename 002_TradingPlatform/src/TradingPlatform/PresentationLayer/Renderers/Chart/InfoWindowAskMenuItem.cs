/*
 * An info item that formats the ask price of the series at a bar index. For an index outside the
 * series, or a missing price, it uses the base formatting.
 */
using System;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart.Infos;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// The bar's ask price; none (zero or NaN) shows the placeholder.
    /// </summary>
    internal class InfoWindowAskMenuItem : ChartInfoItem
    {
        public InfoWindowAskMenuItem(Chart chart)
            : base(chart)
        {
        }

        protected override string LongName => "Ask";

        protected override string ShortName => "Ask";

        public override string GetFormattedValue(int index, bool useShortFormat)
        {
            if (InfoItemData.IsOutOfRange(index, this.Series))
                return base.GetFormattedValue(index, useShortFormat);
            double value = this.Series.GetValue(index, (int)PriceType.Ask);
            // Comparisons with NaN are false, so this one test sends NaN, zero and negative prices
            // to the base.
            if (!(value > 0))
                return base.GetFormattedValue(index, useShortFormat);
            return InfoItemData.FormatValue(value, this.Series, this.Instrument, this.chart.Model);
        }
    }
}
