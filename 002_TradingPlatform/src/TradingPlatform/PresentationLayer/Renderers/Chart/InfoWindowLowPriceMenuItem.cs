using System;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart.Infos;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// The bar's low price, written as the chart writes prices (relative and log scales converted back).
    /// </summary>
    internal class InfoWindowLowPriceMenuItem : ChartInfoItem
    {
        public InfoWindowLowPriceMenuItem(Chart chart)
            : base(chart)
        {
        }

        protected override string LongName => "Low";

        protected override string ShortName => "L";

        public override string GetFormattedValue(int index, bool useShortFormat)
        {
            if (InfoItemData.IsOutOfRange(index, this.Series))
                return base.GetFormattedValue(index, useShortFormat);
            return InfoItemData.FormatValue(this.Series.GetValue(index, (int)PriceType.Low), this.Series, this.Instrument, this.chart.Model);
        }
    }
}
