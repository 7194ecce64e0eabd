using System;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart.Infos;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// The bar's close price, written as the chart writes prices (relative and log scales converted back).
    /// </summary>
    internal class InfoWindowClosePriceMenuItem : ChartInfoItem
    {
        public InfoWindowClosePriceMenuItem(Chart chart)
            : base(chart)
        {
        }

        protected override string LongName => "Close";

        protected override string ShortName => "C";

        public override string GetFormattedValue(int index, bool useShortFormat)
        {
            if (InfoItemData.IsOutOfRange(index, this.Series))
                return base.GetFormattedValue(index, useShortFormat);
            return InfoItemData.FormatValue(this.Series.GetValue(index, (int)PriceType.Close), this.Series, this.Instrument, this.chart.Model);
        }
    }
}
