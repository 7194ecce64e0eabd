/*
 * Prints the weekday of the bar at index as a name in the current culture, abbreviated in the
 * short format. An index outside the series gives the base text.
 */
using System;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart.Infos;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// The weekday of the bar's open time in the chart's time zone.
    /// </summary>
    internal class InfoWindowWeekDayMenuItem : ChartInfoItem
    {
        public InfoWindowWeekDayMenuItem(Chart chart)
            : base(chart)
        {
        }

        protected override string LongName => "Day of week";

        protected override string ShortName => "D";

        public override string GetFormattedValue(int index, bool useShortFormat)
        {
            if (InfoItemData.IsOutOfRange(index, this.Series))
                return base.GetFormattedValue(index, useShortFormat);
            DateTime time = this.GetBarTime(index);
            // ddd gives the abbreviated day name and dddd the full one, such as "Mon" and "Monday"
            // in English.
            return useShortFormat ? time.ToString("ddd") : time.ToString("dddd");
        }
    }
}
