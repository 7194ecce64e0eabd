using System;
using System.Reflection;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Drawings;
using TradingPlatform.Tests.Views;
using Xunit;

namespace TradingPlatform.Tests.Chart
{
    public class ChartDrawingToolTests
    {
        /// <summary>
        /// Escape, as the chart panel passes keys on, cancels a trend line after its first anchor: nothing is
        /// being drawn any more and the chart holds no new drawing.
        /// </summary>
        [Fact]
        public void EscapeCancelsALineBeingDrawn()
        {
            using (var feed = new FeedChart())
            {
                var chart = feed.Chart;
                int before = chart.Drawings.GetAll(null).Count;
                chart.CommandProcessor.ExecuteCommand(new CreationDrawingChartCommand(chart, DrawingType.Line));
                Click(feed, chart.MainWindow.ClientRectangle.Width / 3, chart.MainWindow.ClientRectangle.Height / 2);
                Assert.NotNull(chart.NewToolStrategy.CurrentTool);

                chart.ProcessKeyDown(new NativeKeyEventArgs(NativeKey.Escape, default));

                Assert.Null(chart.NewToolStrategy.CurrentTool);
                Assert.Equal(before, chart.Drawings.GetAll(null).Count);
            }
        }

        /// <summary>A left click as the control raises it: the mouse comes in over the point, then presses, releases, clicks.</summary>
        private static void Click(FeedChart feed, int x, int y)
        {
            foreach (string name in new[] { "MouseEnterNative", "MouseMoveNative", "MouseDownNative", "MouseUpNative", "MouseClickNative" })
                ((Action<NativeMouseEventArgs>)typeof(NativeControlStub).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(feed.Native))
                    (new NativeMouseEventArgs(name == "MouseEnterNative" || name == "MouseMoveNative" ? NativeMouseButtons.None : NativeMouseButtons.Left, 1, x, y, 0));
        }
    }
}
