/*
 * Shows one value for the whole chart rather than one per bar: the underlier's last price,
 * formatted by the underlier itself. The index is only passed on to the base fallback.
 */
using System;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart.Infos;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// The last price of the symbol's underlier, when it has one.
    /// </summary>
    internal class InfoWindowIndexPriceMenuItem : ChartInfoItem
    {
        public InfoWindowIndexPriceMenuItem(Chart chart)
            : base(chart)
        {
        }

        protected override string LongName => "Index price";

        protected override string ShortName => "Index";

        public override string GetFormattedValue(int index, bool useShortFormat)
        {
            // A missing instrument, a missing underlier or a NaN last price all give the base
            // item's text.
            var underlier = this.Instrument?.Underlier;
            if (underlier == null || double.IsNaN(underlier.Last))
                return base.GetFormattedValue(index, useShortFormat);
            return underlier.FormatPrice(underlier.Last);
        }
    }
}
