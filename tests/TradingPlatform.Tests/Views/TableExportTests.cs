/*
 * Builds a one-row table with a Time and a Price column and checks the export data it gives. The
 * checks cover the headers, the value types, and each cell's raw and formatted value.
 */
using System;
using System.Linq;
using TradingPlatform.PresentationLayer.Exporting;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Table;
using TradingPlatform.Start;
using Xunit;

namespace TradingPlatform.Tests.Views
{
    public class TableExportTests
    {
        /// <summary>
        /// A table's export data holds its columns' headers and value types, and each row's values as
        /// the cells hold and show them.
        /// </summary>
        [Fact]
        public void ATablesExportDataHoldsItsColumnsAndRows()
        {
            Resources.Initialize();
            // Time has no formatter; Price is shown with "0.00", so its shown text is its raw
            // value in that format.
            var columns = new[]
            {
                ObjectColumn<Tuple<DateTime, double>>.Of("Time", TableComparingType.DateTime, t => t.Item1),
                ObjectColumn<Tuple<DateTime, double>>.Of("Price", TableComparingType.Double, t => t.Item2, t => t.Item2.ToString("0.00")),
            };
            using var table = new Table(new NativeControlStub(), null);
            // The table is initialized with an item that has columns but no data; the row is added
            // afterwards.
            table.Initialize(new ObjectItem<Tuple<DateTime, double>>(columns), null);
            var time = new DateTime(2026, 12, 11, 17, 30, 2);
            table.AddItem(new ObjectItem<Tuple<DateTime, double>>(columns, Tuple.Create(time, 4506.25)));

            ExporterData data = table.GetExpoprterData();

            Assert.Equal(new[] { "Time", "Price" }, data.Columns.Select(c => c.Header));
            // The comparing type decides the export type: DateTime stays DateTime and Double
            // becomes NumericType.
            Assert.Equal(new[] { ColumnValueType.DateTime, ColumnValueType.NumericType }, data.Columns.Select(c => c.ColumnValueType).ToArray());
            var cells = data.Rows.Single().Cells;
            Assert.Equal(time, cells[0].Value);
            Assert.Equal(4506.25, cells[1].Value);
            // ToString uses the current culture, so this text holds only where the decimal
            // separator is a point.
            Assert.Equal("4506.25", cells[1].FormattedValue);
        }
    }
}
