using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TradingPlatform.PresentationLayer.Exporting;

namespace TradingPlatform.Start
{
    /// <summary>
    /// Writes a panel's export data as separated values: a line of the visible columns' headers, then
    /// one line per row, cells joined by the chosen separator. Date cells take the pattern (and the
    /// time zones) of the export's parameters; other cells are written as the table shows them.
    /// </summary>
    internal sealed class SeparatedValuesExporter : IExporter
    {
        public string Name => "CSV";

        public void Export(ExporterParams exporterParams)
        {
            ExporterData data = exporterParams.exporterData;
            string separator = (exporterParams.SeparatorItem ?? ExporterSeparatorItem.Comma).Separator;
            int[] visible = Enumerable.Range(0, data.Columns.Count).Where(i => data.Columns[i].Visible).ToArray();
            bool append = !exporterParams.OverrideFile && File.Exists(exporterParams.FilePath);

            using var writer = new StreamWriter(exporterParams.FilePath, append);
            if (!append)
                writer.WriteLine(Join(visible.Select(i => data.Columns[i].Header), separator));
            foreach (ExporterRow row in data.Rows)
                writer.WriteLine(Join(visible.Select(i => Text(row.Cells[i], data.Columns[i], exporterParams)), separator));
        }

        private static string Text(ExporterCell cell, ExporterColumn column, ExporterParams exporterParams)
        {
            if (column.ColumnValueType != ColumnValueType.DateTime || !(cell.Value is DateTime time))
                return cell.FormattedValue ?? cell.Value?.ToString();
            if (exporterParams.SourceTimezone != null && exporterParams.DestinationTimezone != null)
                time = TimeZoneInfo.ConvertTime(DateTime.SpecifyKind(time, DateTimeKind.Unspecified), exporterParams.SourceTimezone.TimeZoneInfo, exporterParams.DestinationTimezone.TimeZoneInfo);
            return time.ToString(exporterParams.DateTimePattern);
        }

        /// <summary>
        /// A cell holding the separator, a quote or a line break is quoted, its quotes doubled.
        /// </summary>
        private static string Join(IEnumerable<string> cells, string separator) =>
            string.Join(separator, cells.Select(c => c == null || c.IndexOfAny((separator + "\"\r\n").ToCharArray()) < 0 ? c : "\"" + c.Replace("\"", "\"\"") + "\""));
    }
}
