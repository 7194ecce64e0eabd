using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using LadderColumns;
using ScalperTools;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.Start;
using TradingPlatform.PresentationLayer.Renderers.LadderView;
using TradingPlatform.PresentationLayer.Renderers.Scalper;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Controls;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;
using TradingPlatform.Tests.Views;
using Xunit;
using static TradingPlatform.Tests.Ladder.LadderClickOrderTests;

namespace TradingPlatform.Tests.Ladder
{
    /// <summary>
    /// The scalper's trade objects column (TradeObjectsColumnBase) over the rows of the start's ladder.
    /// </summary>
    public class LadderOrderColumnTests
    {
        /// <summary>
        /// A new column: the mouse moved over an order's row and on to another row, no button pressed,
        /// drags nothing; the order keeps its row and, when a button comes up there, its price.
        /// </summary>
        [Fact]
        public void MovingOverAnOrderWithoutAPressDragsNothing()
        {
            WithOrderColumn((native, bidColumn, model, column, symbol) =>
            {
                ClickBid(native, bidColumn, model, 99.75);
                Assert.Contains(99.75, column.GetTradeObjectsPrices());

                column.ProcessMouseMove(Mouse(NativeMouseButtons.None, column, model, 99.75));
                column.ProcessMouseMove(Mouse(NativeMouseButtons.None, column, model, 99.50));
                Assert.Contains(99.75, column.GetTradeObjectsPrices());
                column.ProcessMouseUp(Mouse(NativeMouseButtons.Left, column, model, 99.50));

                Assert.Equal(99.75, Core.Instance.Orders.Single(o => o.Symbol == symbol).Price);
            });
        }

        /// <summary>
        /// The column's total counts the remaining quantity of the orders of its own symbol and account,
        /// not those of another feed's symbol and account.
        /// </summary>
        [Fact]
        public void TotalCountsOnlyTheOrdersOfTheColumnsSymbolAndAccount()
        {
            WithOrderColumn((native, bidColumn, model, column, symbol) =>
            {
                string feed = Path.GetTempFileName();
                File.WriteAllLines(feed, new[] { "# symbol=LADOTHER tick=0.25 account=LadOtherDemo balance=100000 replay=2026-12-07T14:30:02Z", "2026-12-07T14:30:00Z,buy,50.00,1" });
                var connection = Core.Instance.Connections.Connect(feed);
                try
                {
                    Symbol other = Core.Instance.Symbols.First(s => s.Name == "LADOTHER");
                    Core.Instance.PlaceOrder(new PlaceOrderRequestParameters { Symbol = other, Account = Core.Instance.Accounts.First(a => a.Name == "LadOtherDemo"), Side = Side.Buy, OrderTypeId = other.GetAlowedOrderTypes(OrderTypeUsage.Order).First(t => t.Behavior == OrderTypeBehavior.Limit).Id, Price = 40, Quantity = 3 });
                    ClickBid(native, bidColumn, model, 99.75);

                    for (int i = 0; i < 11; i++)
                        column.TickAsync();

                    Assert.Equal(Core.Instance.Orders.Single(o => o.Symbol == symbol).RemainingQuantity, column.TotalQuantity);
                }
                finally
                {
                    Core.Instance.Connections.RemoveConnection(connection);
                    File.Delete(feed);
                }
            });
        }

        /// <summary>
        /// Group cancel in First or Last mode cancels the oldest or the newest order by its last update;
        /// where every update time is shared, the one of the largest remaining quantity.
        /// </summary>
        [Fact]
        public void GroupCancelOfTheFirstOrLastOrderGoesByTime()
        {
            WithOrderColumn((native, bidColumn, model, column, symbol) =>
            {
                var start = new DateTime(2026, 12, 7, 14, 30, 0, DateTimeKind.Utc);
                var older = new TestOrder("1", symbol, 1) { LastUpdateTime = start };
                var newer = new TestOrder("2", symbol, 5) { LastUpdateTime = start.AddSeconds(1) };
                var tied = new TestOrder("3", symbol, 5) { LastUpdateTime = start };

                CancellationMode(column, ScalperGroupCancellationMode.First);
                Assert.Same(older, column.SelectOrdersToCancel(new List<IOrder> { older, newer }).Single());
                Assert.Same(tied, column.SelectOrdersToCancel(new List<IOrder> { older, tied }).Single());
                CancellationMode(column, ScalperGroupCancellationMode.Last);
                Assert.Same(newer, column.SelectOrdersToCancel(new List<IOrder> { newer, older }).Single());
            });
        }

        /// <summary>
        /// An order whose stop losses and take profits stand in the linked column, updated with one stop
        /// loss fewer and no take profit: the linked column keeps only the stop loss left.
        /// </summary>
        [Fact]
        public void AnUpdatedOrderLeavesNoStaleStopLossOrTakeProfitInTheLinkedColumn()
        {
            WithOrderColumn((native, bidColumn, model, column, symbol) =>
            {
                var linked = new OrderColumn(column.GeneralSettings, model);
                try
                {
                    column.LinkedColumn = linked;
                    var order = new TestOrder("SLTP1", symbol, 1) { Price = 100 };
                    order.StopLossItems = new[] { SlTpHolder.CreateSL(99, PriceMeasurement.Absolute), SlTpHolder.CreateSL(98.5, PriceMeasurement.Absolute) };
                    order.TakeProfitItems = new[] { SlTpHolder.CreateTP(101, PriceMeasurement.Absolute) };
                    AddOrder(column, order);
                    Assert.Equal(new[] { 98.5, 99, 101 }, linked.GetTradeObjectsPrices().OrderBy(p => p));

                    order.StopLossItems = new[] { order.StopLossItems[0] };
                    order.TakeProfitItems = new SlTpHolder[0];
                    AddOrder(column, order);

                    Assert.Equal(new[] { 99.0 }, linked.GetTradeObjectsPrices());
                    Assert.Equal(new[] { 100.0 }, column.GetTradeObjectsPrices());
                }
                finally
                {
                    linked.Dispose();
                }
            });
        }

        /// <summary>
        /// A split cell of the scalper attaches a marker to its left side once: a group of markers of no
        /// order or position put on the empty side, then one more marker, holds the three markers.
        /// </summary>
        [Fact]
        public void ASplitCellAttachesAMarkerToItsLeftSideOnce()
        {
            Program.LoadTheme();
            var group = new ScalperCore.MixedGroupTool(null);
            group.Combine(new Marker());
            group.Combine(new Marker());
            var split = new SplitTool(null);

            split.Attach(group);
            split.Attach(new Marker());

            Assert.Equal(3, group.Items.Count);
        }

        private sealed class Marker : ScalperCore.ScalperTool
        {
            public Marker()
                : base(null)
            {
            }
        }

        /// <summary>
        /// The group cancellation mode as the ladder's settings give it.
        /// </summary>
        private static void CancellationMode(TradeObjectsColumnBase column, ScalperGroupCancellationMode mode) =>
            column.GeneralSettings.Settings = new[] { new SettingItemSelectorLocalized("PlaceholderP", new SelectItem(mode.ToString(), (int)mode), new List<SelectItem>()) };

        /// <summary>
        /// An order added or updated as the column's order events hand it on.
        /// </summary>
        private static void AddOrder(TradeObjectsColumnBase column, IOrder order) =>
            typeof(TradeObjectsColumnBase).GetMethod("AddOrder", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(column, new object[] { order });

        private static ScalperMouseNativeEventArgs Mouse(NativeMouseButtons button, TradeObjectsColumnBase column, DOMDataModelBase model, double price) =>
            new ScalperMouseNativeEventArgs(new NativeMouseEventArgs(button, 1, column.Rectangle.X + 5, model.PriceToPixel(column.Rectangle.Top, price) + 2, 0));

        /// <summary>
        /// The start's ladder with a trade objects column of its orders over the rows of its bid size column.
        /// </summary>
        private static void WithOrderColumn(Action<NativeControlStub, SizeColumnRenderer, DOMDataModelBase, OrderColumn, Symbol> test)
        {
            WithLadder((dom, native, symbol, bidColumn, model) =>
            {
                var column = new OrderColumn((ScalperGeneralSettings)Field(dom, typeof(ScalperControlBase), "GeneralSettings"), (DOMDataModelBase)model);
                try
                {
                    column.Rectangle = new Rectangle(bidColumn.Rectangle.X, bidColumn.Rectangle.Y, 60, bidColumn.Rectangle.Height);
                    test(native, bidColumn, (DOMDataModelBase)model, column, symbol);
                }
                finally
                {
                    column.Dispose();
                }
            });
        }

        private sealed class OrderColumn : TradeObjectsColumnBase
        {
            public OrderColumn(ScalperGeneralSettings generalSettings, DOMDataModelBase model)
                : base(generalSettings, model, null, new TradeObjectEditor(), null, null)
            {
            }

            public override string ColumnId => "Orders";

            protected override bool IsSupported(ITradingObject tradingObject) => tradingObject is IOrder;
        }

        /// <summary>
        /// An order as the platform keeps it (a local order): a limit buy at 99.75 unless set otherwise.
        /// </summary>
        private sealed class TestOrder : IOrder
        {
            public TestOrder(string id, Symbol symbol, double quantity)
            {
                this.Id = id;
                this.Symbol = symbol;
                this.Account = Core.Instance.Accounts.First(a => a.Name == "LadDemo");
                this.RemainingQuantity = quantity;
            }

            public string Id { get; }
            public Symbol Symbol { get; }
            public Account Account { get; }
            public Side Side => Side.Buy;
            public string ConnectionId => this.Symbol.ConnectionId;
            public OrderType OrderType => null;
            public string OrderTypeId => null;
            public double Price { get; set; } = 99.75;
            public double TriggerPrice => double.NaN;
            public double TotalQuantity => this.RemainingQuantity;
            public double RemainingQuantity { get; }
            public TimeInForce TimeInForce => default;
            public DateTime ExpirationTime => default;
            public DateTime LastUpdateTime { get; set; }
            public string PositionId => null;
            public SlTpHolder StopLoss => this.StopLossItems.FirstOrDefault();
            public SlTpHolder TakeProfit => this.TakeProfitItems.FirstOrDefault();
            public SlTpHolder[] StopLossItems { get; set; } = new SlTpHolder[0];
            public SlTpHolder[] TakeProfitItems { get; set; } = new SlTpHolder[0];
        }
    }
}
