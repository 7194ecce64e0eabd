using System;
using System.IO;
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
        /// A table's export data written through the start's exporter gives the header and the rows'
        /// values, joined by the chosen separator, dates in the chosen pattern.
        /// </summary>
        [Fact]
        public void ATablesExportDataIsWrittenWithTheChosenSeparator()
        {
            Resources.Initialize();
            var columns = new[]
            {
                ObjectColumn<Tuple<DateTime, double>>.Of("Time", TableComparingType.DateTime, t => t.Item1),
                ObjectColumn<Tuple<DateTime, double>>.Of("Price", TableComparingType.Double, t => t.Item2, t => t.Item2.ToString("0.00")),
            };
            var table = new Table(new NativeControlStub(), null);
            table.Initialize(new ObjectItem<Tuple<DateTime, double>>(columns), null);
            table.AddItem(new ObjectItem<Tuple<DateTime, double>>(columns, Tuple.Create(new DateTime(2026, 12, 11, 17, 30, 2), 4506.25)));

            string path = Path.GetTempFileName();
            new SeparatedValuesExporter().Export(new ExporterParams
            {
                exporterData = table.GetExpoprterData(),
                SeparatorItem = ExporterSeparatorItem.Semicolon,
                FilePath = path,
                DateTimePattern = "yyyy-MM-dd HH:mm:ss",
            });

            Assert.Equal(new[] { "Time;Price", "2026-12-11 17:30:02;4506.25" }, File.ReadAllLines(path));
            File.Delete(path);
        }
    }
}
