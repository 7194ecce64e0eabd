using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using TradingPlatform.BusinessLayer.Native;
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
            // The header is laid out by the table's first frame.
            Assert.True(WaitFor(() => table.HitTest(Center(table, 1)).ColumnIndex == 1));

            Click(native, Center(table, 1));
            Assert.True(WaitFor(() => table.GetItems<double[]>().Select(t => t[1]).SequenceEqual(new[] { 4505.25, 4506.0, 4506.5 })));

            Click(native, Center(table, 1));
            Assert.True(WaitFor(() => table.GetItems<double[]>().Select(t => t[0]).SequenceEqual(new[] { 8, 3, 1.0 })));
            table.Dispose();
        }

        private static Point Center(Table table, int column)
        {
            Rectangle header = table.columns[column].HeaderDisplayRect;
            return new Point(header.Left + header.Width / 2, header.Top + header.Height / 2);
        }

        /// <summary>A left click as the control raises it: one press, then the release at the same point.</summary>
        private static void Click(NativeControlStub native, Point point)
        {
            foreach (string name in new[] { "MouseDownNative", "MouseUpNative" })
                ((Action<NativeMouseEventArgs>)typeof(NativeControlStub).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(native))
                    (new NativeMouseEventArgs(NativeMouseButtons.Left, 1, point.X, point.Y, 0));
        }

        private static bool WaitFor(Func<bool> condition)
        {
            var wait = Stopwatch.StartNew();
            while (!condition() && wait.Elapsed < TimeSpan.FromSeconds(5))
                Thread.Sleep(20);
            return condition();
        }
    }
}
