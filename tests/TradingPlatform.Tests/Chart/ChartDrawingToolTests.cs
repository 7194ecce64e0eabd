using System;
using System.Linq;
using System.Reflection;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Drawings;
using TradingPlatform.Tests.Views;
using Xunit;

namespace TradingPlatform.Tests.Chart
{
    public class ChartDrawingToolTests
    {
        /// <summary>
        /// The toolbar's horizontal line command, run through the chart's command processor, then one left
        /// press on the chart: the chart holds a horizontal line at the price under the pressed point.
        /// </summary>
        [Fact]
        public void HorizontalLineToolThenAClickDrawsALineAtThePriceUnderThePoint()
        {
            using (var feed = new FeedChart())
            {
                var chart = feed.Chart;
                chart.CommandProcessor.ExecuteCommand(new CreationDrawingChartCommand(chart, DrawingType.HorizontalLine));
                var window = chart.MainWindow;
                int x = window.ClientRectangle.Left + window.ClientRectangle.Width / 2, y = window.ClientRectangle.Top + window.ClientRectangle.Height / 3;
                double price = window.PointsConverter.GetDataY(y);

                // A left click as the control raises it: the mouse comes in over the point, then presses, releases, clicks.
                foreach (string name in new[] { "MouseEnterNative", "MouseMoveNative", "MouseDownNative", "MouseUpNative", "MouseClickNative" })
                    ((Action<NativeMouseEventArgs>)typeof(NativeControlStub).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(feed.Native))
                        (new NativeMouseEventArgs(name.EndsWith("Enter" + "Native") || name.StartsWith("MouseMove") ? NativeMouseButtons.None : NativeMouseButtons.Left, 1, x, y, 0));

                var line = chart.Drawings.GetAll(null).Cast<DataCacheTool>().Single();
                Assert.Equal(DrawingType.HorizontalLine, line.Type);
                Assert.Equal(price, line.Points[0][1]);
            }
        }
    }
}
