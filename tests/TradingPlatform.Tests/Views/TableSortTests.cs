using System.Drawing;
using System.Linq;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Table;
using TradingPlatform.Start;
using Xunit;

namespace TradingPlatform.Tests.Views
{
    public class TableSortTests
    {
        /// <summary>
        /// A table of trades (size, price) sorts by the column whose header is clicked, and the other
        /// way when the same header is clicked again.
        /// </summary>
        [Fact]
        public void ATableOfTradesSortsByTheClickedColumnAndTurnsOnASecondClick()
        {
            Resources.Initialize();
            var columns = new[]
            {
                ObjectColumn<double[]>.Of("Size", TableComparingType.Double, t => t[0]),
                ObjectColumn<double[]>.Of("Price", TableComparingType.Double, t => t[1]),
            };
            var native = new NativeControlStub { Displayed = true };
            var table = new Table(native, null);
            table.Initialize(new ObjectItem<double[]>(columns), null);
            foreach (double[] trade in new[] { new[] { 3, 4506.0 }, new[] { 1, 4505.25 }, new[] { 8, 4506.5 } })
                table.AddItem(new ObjectItem<double[]>(columns, trade));
            table.OnResize();
            // The header is laid out by the table's first frame after the resize. A frame drawn before the resize (the table
            // still 0 wide) places the columns too but gives the header no room: the header's centre then hits column 1 in
            // the rows' zone, where a click sorts nothing.
            Assert.True(NativeControlStub.WaitFor(() => table.HitTest(Center(table, 1)) is { Zone: TableZone.Header, ColumnIndex: 1 }));

            native.Click(Center(table, 1));
            Assert.True(NativeControlStub.WaitFor(() => table.GetItems<double[]>().Select(t => t[1]).SequenceEqual(new[] { 4505.25, 4506.0, 4506.5 })), State(table));

            native.Click(Center(table, 1));
            Assert.True(NativeControlStub.WaitFor(() => table.GetItems<double[]>().Select(t => t[0]).SequenceEqual(new[] { 8, 3, 1.0 })), State(table));
            table.Dispose();
        }

        /// <summary>
        /// A table whose item gives no definition for one of its columns is made with both columns and
        /// localized, as a table panel does, and takes a row.
        /// </summary>
        [Fact]
        public void ATableIsMadeWithAColumnItsItemGivesNoDefinitionFor()
        {
            Resources.Initialize();
            var columns = new[]
            {
                ObjectColumn<double[]>.Of("Price", TableComparingType.Double, t => t[0]),
                new ObjectColumn<double[]> { Value = t => t[1], Text = t => t[1].ToString() },
            };
            using var table = new Table(new NativeControlStub(), null);
            table.Initialize(new ObjectItem<double[]>(columns), null);
            table.Localize();
            table.AddItem(new ObjectItem<double[]>(columns, new[] { 4506.0, 3 }));

            Assert.Equal(2, table.columns.Count);
            Assert.Single(table.RowsArray);
        }

        private static string State(Table table) =>
            $"sorted by {table.SortIndex}, ascending {table.Asc}, header {table.columns[1].HeaderDisplayRect}, rows "
            + string.Join("; ", table.GetItems<double[]>().Select(t => string.Join(" ", t)));

        private static Point Center(Table table, int column)
        {
            Rectangle header = table.columns[column].HeaderDisplayRect;
            return new Point(header.Left + header.Width / 2, header.Top + header.Height / 2);
        }
    }
}
