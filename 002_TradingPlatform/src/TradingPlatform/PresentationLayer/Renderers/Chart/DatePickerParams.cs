using System;
using System.Collections.Generic;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// What the date picker plugin is opened with: the range shown first, the named ranges it
    /// offers, whether it picks dates or dates with times, and the callback that gets the picked
    /// range (in RangeSelector).
    /// </summary>
    public class DatePickerParams
    {
        public DateTimeRange RangeSelector { get; set; }

        public Dictionary<string, DateTimeRange> Ranges { get; set; } = new Dictionary<string, DateTimeRange>();

        public DatePickerPluginFormat Format { get; set; }

        public Action<DatePickerParams> Callback { get; set; }
    }
}
