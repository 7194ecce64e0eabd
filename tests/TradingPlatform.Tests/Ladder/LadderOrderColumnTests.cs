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
    }
}
