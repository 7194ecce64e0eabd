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
        /// A table of trades (size, price) sorts by the column a header click picks, and the other
        /// way when the same header is picked again.
        /// </summary>
        [Fact]
        public void ATableOfTradesSortsByThePickedColumnAndTurnsOnASecondPick()
        {
            Resources.Initialize();
            var columns = new[]
            {
                ObjectColumn<double[]>.Of("Size", TableComparingType.Double, t => t[0]),
                ObjectColumn<double[]>.Of("Price", TableComparingType.Double, t => t[1]),
            };
            var table = new Table(new NativeControlStub(), null);
            table.Initialize(new ObjectItem<double[]>(columns), null);
            foreach (double[] trade in new[] { new[] { 3, 4506.0 }, new[] { 1, 4505.25 }, new[] { 8, 4506.5 } })
                table.AddItem(new ObjectItem<double[]>(columns, trade));

            // What the header click does: the picked column becomes the sort column; picked again, Asc turns.
            table.SortIndex = 1;
            table.Resort();
            Assert.Equal(new[] { 4505.25, 4506.0, 4506.5 }, table.GetItems<double[]>().Select(t => t[1]));

            table.Asc = !table.Asc;
            table.Resort();
            Assert.Equal(new[] { 8, 3, 1.0 }, table.GetItems<double[]>().Select(t => t[0]));
        }
    }
}
