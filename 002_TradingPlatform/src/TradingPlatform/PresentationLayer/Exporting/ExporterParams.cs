/*
 * Bundles what one export run needs: the data, field separator, target path, overwrite flag,
 * date-time format and source and destination time zones.
 */
using System.Globalization;

namespace TradingPlatform.PresentationLayer.Exporting
{
    public class ExporterParams
    {
        public ExporterData exporterData;
        public ExporterSeparatorItem SeparatorItem;
        public string FilePath;
        public bool OverrideFile = true;
        /// <summary>
        /// Built from the current culture when the object is created, e.g. "M/d/yyyy h:mm:ss tt"
        /// under en-US.
        /// </summary>
        public string DateTimePattern = $"{CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern} {CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern}";

        public BusinessLayer.TimeZone? SourceTimezone;
        public BusinessLayer.TimeZone? DestinationTimezone;
    }
}
