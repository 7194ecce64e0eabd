/*
 * Counts down to the close of the newest bar by comparing its close time with the platform's
 * current UTC time. Any other index, an index outside the series, or a close already past returns
 * the base text.
 */
using System;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart.Infos;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// The time left until the last bar closes; earlier bars are closed and show the placeholder.
    /// </summary>
    internal class InfoWindowSecondsLeftMenuItem : ChartInfoItem
    {
        public InfoWindowSecondsLeftMenuItem(Chart chart)
            : base(chart)
        {
        }

        protected override string LongName => "Time left";

        protected override string ShortName => "Left";

        public override string GetFormattedValue(int index, bool useShortFormat)
        {
            if (InfoItemData.IsOutOfRange(index, this.Series) || index != this.Series.Count - 1)
                return base.GetFormattedValue(index, useShortFormat);
            long open = 0, close = 0;
            // GetTime fills open and close for the bar; close is then read as DateTime ticks in
            // UTC.
            this.Series.GetTime(index, ref open, ref close);
            var left = new DateTime(close, DateTimeKind.Utc) - Core.Instance.TimeUtils.DateTimeUtcNow;
            if (left <= TimeSpan.Zero)
                return base.GetFormattedValue(index, useShortFormat);
            // The hours part appears only from one hour up: 90 seconds left gives "01:30", and 2 h
            // 5 min 3 s gives "2:05:03".
            return left.TotalHours >= 1 ? left.ToString(@"h\:mm\:ss") : left.ToString(@"mm\:ss");
        }
    }
}
