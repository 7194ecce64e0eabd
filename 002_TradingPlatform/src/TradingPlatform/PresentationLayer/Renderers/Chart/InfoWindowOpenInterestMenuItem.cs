using System;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart.Infos;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// The symbol's open interest; the stand-in's history has none, so the placeholder shows.
    /// </summary>
    internal class InfoWindowOpenInterestMenuItem : ChartInfoItem
    {
        public InfoWindowOpenInterestMenuItem(Chart chart)
            : base(chart)
        {
        }

        protected override string LongName => "Open interest";

        protected override string ShortName => "OI";

        public override string GetFormattedValue(int index, bool useShortFormat)
        {
            return base.GetFormattedValue(index, useShortFormat);
        }
    }
}
