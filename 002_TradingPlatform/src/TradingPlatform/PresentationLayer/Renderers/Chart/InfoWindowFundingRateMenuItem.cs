using System;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart.Infos;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// The funding rate of a perpetual contract; none is known here, so the placeholder shows.
    /// </summary>
    internal class InfoWindowFundingRateMenuItem : ChartInfoItem
    {
        public InfoWindowFundingRateMenuItem(Chart chart)
            : base(chart)
        {
        }

        protected override string LongName => "Funding rate";

        protected override string ShortName => "FR";

        public override string GetFormattedValue(int index, bool useShortFormat)
        {
            return base.GetFormattedValue(index, useShortFormat);
        }
    }
}
