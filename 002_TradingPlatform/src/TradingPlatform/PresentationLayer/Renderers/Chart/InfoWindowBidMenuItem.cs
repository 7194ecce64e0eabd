/*
 * An info item that formats the bid price of the series at a bar index. For an index outside the
 * series, or a missing price, it uses the base formatting.
 */
using System;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart.Infos;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// The bar's bid price; none (zero or NaN) shows the placeholder.
    /// </summary>
    internal class InfoWindowBidMenuItem : ChartInfoItem
    {
        public InfoWindowBidMenuItem(Chart chart)
            : base(chart)
        {
        }

        protected override string LongName => "Bid";

        protected override string ShortName => "Bid";

        public override string GetFormattedValue(int index, bool useShortFormat)
        {
            if (InfoItemData.IsOutOfRange(index, this.Series))
                return base.GetFormattedValue(index, useShortFormat);
            double value = this.Series.GetValue(index, (int)PriceType.Bid);
            // Comparisons with NaN are false, so NaN, zero and negative bids all go to the base
            // formatting.
            if (!(value > 0))
                return base.GetFormattedValue(index, useShortFormat);
            return InfoItemData.FormatValue(value, this.Series, this.Instrument, this.chart.Model);
        }
    }
}
