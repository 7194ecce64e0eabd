using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Drawings;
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
                feed.Native.Click(new Point(chart.MainWindow.ClientRectangle.Width / 3, chart.MainWindow.ClientRectangle.Height / 2));
                Assert.NotNull(chart.NewToolStrategy.CurrentTool);

                chart.ProcessKeyDown(new NativeKeyEventArgs(NativeKey.Escape, default));

                Assert.Null(chart.NewToolStrategy.CurrentTool);
                Assert.Equal(before, chart.Drawings.GetAll(null).Count);
            }
        }
    }
}
