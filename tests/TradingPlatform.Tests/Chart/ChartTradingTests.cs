using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Tools.View.TradingTools.Controls;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.PresentationLayer.Renderers.Toolbar;
using TradingPlatform.Start;
using TradingPlatform.Start.Shell;
using TradingPlatform.Tests.Views;
using Xunit;
using WinForms = System.Windows.Forms;

namespace TradingPlatform.Tests.Chart
{
    public class ChartTradingTests
    {
        /// <summary>
        /// Mouse trading switched on, off and on again by its button under the chart, then a left click on the chart:
        /// a buy order of the order entry's quantity at the price under the point (a stop, the feed giving no quotes to be below).
        /// </summary>
        [Fact]
        public void MouseTradingClickPlacesABuyOrderAtTheClickedPrice()
        {
            using (var feed = new FeedChart())
            {
                var chart = feed.Chart;
                var button = ((ToolBarRenderer)typeof(ChartPanel).GetField("tradingToolbar", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(feed.Panel)).Items[0];
                var click = (System.Action<ToolBarRendererBaseItem>)typeof(ToolBarRendererBaseItem).GetField(nameof(button.OnMouseClick), BindingFlags.Instance | BindingFlags.NonPublic).GetValue(button);
                Assert.Equal(string.Empty, NativeControlStub.Logged(() => { click(button); click(button); click(button); }));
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

        /// <summary>
        /// A click on the order box, which stands over the quick order entry at the chart's bottom centre, is the
        /// box's alone: the entry's buy button under it places no order.
        /// </summary>
        [Fact]
        public void AClickOnTheOrderBoxPlacesNoOrderThroughTheEntryUnderIt()
        {
            using (var feed = new FeedChart())
            {
                var chart = feed.Chart;
                feed.Frame().Dispose();
                var buy = ((MouseZone)typeof(ChartQuickOERenderer).GetField("BuyButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(chart.QuickOERenderer)).Bounds;
                var under = Rectangle.Intersect(buy, chart.EndofBarRenderer.FullRectangle);
                var at = new Point(under.X + under.Width / 2, under.Y + under.Height / 2);

                feed.Native.Click(at);

                Assert.False(under.IsEmpty);
                Assert.DoesNotContain(Core.Instance.Positions, p => p.Symbol == chart.Instrument);
                Assert.DoesNotContain(Core.Instance.Orders, o => o.Symbol == chart.Instrument);
            }
        }

        /// <summary>
        /// The order box's quantity and, once the box is set to a limit order, its offset clicked: the start opens
        /// its number box for each, and the number typed there comes back to the box in the setting's own type.
        /// </summary>
        [DisplayFact]
        public void TheOrderBoxsQuantityAndOffsetAreTypedInTheStartsNumberBox()
        {
            using (var feed = new FeedChart())
            {
                var box = feed.Chart.EndofBarRenderer;
                var opened = ((OpeningApplication)Application.Instance).Opened;
                var start = (IApplication)FormatterServices.GetUninitializedObject(typeof(StartApplication));
                object Field(string name) => typeof(ChartEndOfBarRenderer).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
                void Click(string zone)
                {
                    feed.Frame().Dispose();
                    Rectangle bounds = ((BoundingZoneActiveZove)Field(zone)).Box;
                    var at = new Point(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
                    feed.Native.Click(at);
                }
                void TypeIn(string zone, string number)
                {
                    Click(zone);
                    start.SendCommand(opened.Last());
                    WinForms.NumericUpDown editor = WinForms.Application.OpenForms.OfType<NumberBox>().Single().Controls.OfType<WinForms.NumericUpDown>().Single();
                    editor.Text = number;
                    typeof(WinForms.Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(editor, new object[] { new WinForms.KeyEventArgs(WinForms.Keys.Enter) });
                }
                Click("OrderTypeZone");
                opened.Last().Parameters.GetValue<NativeContextMenu>("Parameter").Items.Single(i => i.Text == "Limit").Action(null);

                TypeIn("QuantityZone", "3");
                TypeIn("RangeStyleZone", "5");

                Assert.Equal(3d, Field("_quantity"));
                Assert.Equal(5, Field("_1priceOffset"));
            }
        }
    }
}
