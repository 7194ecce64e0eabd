using System;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart.Infos;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// The bar's open price, written as the chart writes prices (relative and log scales converted back).
    /// </summary>
    internal class InfoWindowOpenPriceMenuItem : ChartInfoItem
    {
        public InfoWindowOpenPriceMenuItem(Chart chart)
            : base(chart)
        {
        }

        protected override string LongName => "Open";

        protected override string ShortName => "O";

        public override string GetFormattedValue(int index, bool useShortFormat)
        {
            if (InfoItemData.IsOutOfRange(index, this.Series))
                return base.GetFormattedValue(index, useShortFormat);
            return InfoItemData.FormatValue(this.Series.GetValue(index, (int)PriceType.Open), this.Series, this.Instrument, this.chart.Model);
        }
    }
}
