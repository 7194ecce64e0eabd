using System;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart.Infos;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// The symbol's current mark price (the middle of bid and ask, or the last price).
    /// </summary>
    internal class InfoWindowMarkPriceMenuItem : ChartInfoItem
    {
        public InfoWindowMarkPriceMenuItem(Chart chart)
            : base(chart)
        {
        }

        protected override string LongName => "Mark price";

        protected override string ShortName => "Mark";

        public override string GetFormattedValue(int index, bool useShortFormat)
        {
            double value = this.Instrument?.Mark ?? double.NaN;
            if (double.IsNaN(value))
                return base.GetFormattedValue(index, useShortFormat);
            return this.Instrument.FormatPrice(value);
        }
    }
}
