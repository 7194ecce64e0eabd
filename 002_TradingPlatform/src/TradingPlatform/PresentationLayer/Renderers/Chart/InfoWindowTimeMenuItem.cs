/*
 * Prints the time of the bar at index as date and time in the current culture; the short format
 * drops the seconds. An index outside the series gives the base text.
 */
using System;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart.Infos;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// The bar's open time in the chart's time zone.
    /// </summary>
    internal class InfoWindowTimeMenuItem : ChartInfoItem
    {
        public InfoWindowTimeMenuItem(Chart chart)
            : base(chart)
        {
        }

        protected override string LongName => "Time";

        protected override string ShortName => "T";

        public override string GetFormattedValue(int index, bool useShortFormat)
        {
            if (InfoItemData.IsOutOfRange(index, this.Series))
                return base.GetFormattedValue(index, useShortFormat);
            DateTime time = this.GetBarTime(index);
            // g is the short date with a short time, and G is the same date with the seconds added
            // to the time.
            return useShortFormat ? time.ToString("g") : time.ToString("G");
        }
    }
}
