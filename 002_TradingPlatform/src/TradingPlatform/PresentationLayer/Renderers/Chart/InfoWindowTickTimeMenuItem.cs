/*
 * Prints the time of the entry at index to the millisecond, the same in the short and the long
 * format. An index outside the series gives the base text.
 */
using System;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart.Infos;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// The tick's time in the chart's time zone, to the millisecond.
    /// </summary>
    internal class InfoWindowTickTimeMenuItem : ChartInfoItem
    {
        public InfoWindowTickTimeMenuItem(Chart chart)
            : base(chart)
        {
        }

        protected override string LongName => "Tick time";

        protected override string ShortName => "T";

        public override string GetFormattedValue(int index, bool useShortFormat)
        {
            if (InfoItemData.IsOutOfRange(index, this.Series))
                return base.GetFormattedValue(index, useShortFormat);
            // HH is the 24-hour clock and no date is shown, so an entry at 2:03:07.25 pm reads
            // "14:03:07.250".
            return this.GetBarTime(index).ToString("HH:mm:ss.fff");
        }
    }
}
