using System.Drawing;
using System.Linq;
using System.Reflection;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Tools.View.TradingTools.Controls;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Trading;
using TradingPlatform.Tests.Views;
using Xunit;

namespace TradingPlatform.Tests.Chart
{
    public class ChartTradingTests
    {
        /// <summary>
        /// Mouse trading switched on by its command, then a left click on the chart: a buy order of the
        /// order entry's quantity at the price under the point (a stop, the feed giving no quotes to be below).
        /// </summary>
        [Fact]
        public void MouseTradingClickPlacesABuyOrderAtTheClickedPrice()
        {
            using (var feed = new FeedChart())
            {
                var chart = feed.Chart;
                chart.CommandProcessor.ExecuteCommand(new MouseTradingChartCommand(chart));
                var window = chart.MainWindow;
                int x = window.ClientRectangle.Left + window.ClientRectangle.Width / 2, y = window.ClientRectangle.Top + window.ClientRectangle.Height / 3;
                double price = chart.Instrument.RoundPriceToTickSize(window.PointsConverter.GetDataY(y));

                feed.Native.Click(new Point(x, y));

                Order order = Core.Instance.Orders.Single(o => o.Symbol == chart.Instrument);
                Assert.Equal(Side.Buy, order.Side);
                Assert.Equal(price, order.TriggerPrice);
                Assert.Equal(1, order.TotalQuantity);
                Core.Instance.CancelOrder(new CancelOrderRequestParameters { Order = order });
            }
        }

        /// <summary>
        /// A working limit order's plate dragged down on the chart: the order is changed to the price where
        /// the drag ended.
        /// </summary>
        [Fact]
        public void DraggingAnOrderPlateModifiesTheOrder()
        {
            using (var feed = new FeedChart())
            {
                var chart = feed.Chart;
                var window = chart.MainWindow;
                int y = window.ClientRectangle.Top + window.ClientRectangle.Height / 2;
                double price = chart.Instrument.RoundPriceToTickSize(window.PointsConverter.GetDataY(y));
                var request = chart.GetOrderParametersObject.CurrentPlaceOrderParameters(Core.Instance.OrderTypes.First(t => t.Behavior == OrderTypeBehavior.Limit && t.ConnectionId == chart.Instrument.ConnectionId));
                request.Side = Side.Buy;
                request.Price = price;
                Assert.True(chart.GetOrderParametersObject.TryPlaceOrder(request));
                Order order = Core.Instance.Orders.Single(o => o.Symbol == chart.Instrument);
                // Two frames, as the chart paints: the first makes the order's plate, the second lays it out.
                feed.Frame().Dispose();
                feed.Frame().Dispose();
                var plate = chart.EvnorixChartTradingToolsRenderer.겅(order.Id, null);
                var info = ((MouseProcessingObject)typeof(TradingToolViewBase).GetField("tradingObjectController", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(plate)).Rectangle;
                var from = new Point(info.X + 32, info.Y + info.Height / 2);
                int to = from.Y + (int)window.PointsConverter.GetScreenY(price - 4 * chart.Instrument.TickSize) - (int)window.PointsConverter.GetScreenY(price);

                feed.Native.Click(from, new Point(from.X, to));

                NativeControlStub.WaitFor(() => order.Price != price);
                Assert.Equal(price - 4 * chart.Instrument.TickSize, order.Price);
                Core.Instance.CancelOrder(new CancelOrderRequestParameters { Order = order });
            }
        }
    }
}
