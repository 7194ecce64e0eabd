using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using HtmlPage;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers.TableAlertActions;
using TradingPlatform.PresentationLayer.Renderers.Table;
using TradingPlatform.Start;
using Xunit;
using WinForms = System.Windows.Forms;

namespace TradingPlatform.Tests.Views
{
    public class TableAlertActionsTests
    {
        /// <summary>
        /// A buy-market action of a positions table's alert, run on the position's row: the position
        /// grows by the action's quantity.
        /// </summary>
        [Fact]
        public void ABuyMarketActionOnAPositionsRowAddsItsQuantity()
        {
            WithPosition((table, symbol, account, application) =>
            {
                Alert(table, 걤.걤갽.DefaultSettings);

                Assert.True(NativeControlStub.WaitFor(() => Core.Instance.Positions.Single(p => p.Symbol == symbol).Quantity == 3));
            });
        }

        /// <summary>
        /// Where the alert asks to confirm trading, the start's alert handler (put on the platform's alerts by
        /// the start's constructor) asks with the start's message box; the market order waits for it and
        /// is placed when its Yes is clicked, a second on.
        /// </summary>
        [DisplayFact]
        public void AConfirmedBuyMarketActionTradesOnYes()
        {
            WithPosition((table, symbol, account, application) =>
            {
                double? beforeYes = null;
                using (var window = new MainWindow(symbol.Name))
                using (var answer = new WinForms.Timer { Interval = 1000 })
                {
                    // The start as the program makes it, without the window factory that nothing here uses; what its
                    // constructor puts on for the program's life (its alert and theme handlers, its timer) is taken off at the end.
                    var start = new StartApplication(null, window, symbol);
                    // The handler asks on the window's thread, the test's: its messages are pumped below.
                    _ = window.Handle;
                    answer.Tick += (sender, e) =>
                    {
                        WinForms.Button yes = WinForms.Application.OpenForms.OfType<WinForms.Form>().SelectMany(f => f.Controls.OfType<WinForms.Button>()).FirstOrDefault(b => b.Text == "Yes");
                        beforeYes = yes == null ? beforeYes : Core.Instance.Positions.Single(p => p.Symbol == symbol).Quantity;
                        yes?.PerformClick();
                    };
                    answer.Start();
                    try
                    {
                        Alert(table, 걤.걤갽.DefaultSettings, confirm: true);

                        Assert.True(NativeControlStub.WaitFor(() =>
                        {
                            WinForms.Application.DoEvents();
                            return Core.Instance.Positions.Single(p => p.Symbol == symbol).Quantity == 3;
                        }));
                        Assert.Equal(2, beforeYes);
                    }
                    finally
                    {
                        OpeningApplication.TakeOff(start);
                    }
                }
            });
        }

        /// <summary>
        /// A Cancel orders action cancels the working order of the row's symbol.
        /// </summary>
        [Fact]
        public void ACancelOrdersActionCancelsTheWorkingOrder()
        {
            WithPosition((table, symbol, account, application) =>
            {
                Alert(table, CancelAllOrdersAction.DefaultSettings);

                Assert.True(NativeControlStub.WaitFor(() => !Core.Instance.Orders.Any(o => o.Symbol == symbol)));
            });
        }

        /// <summary>
        /// A Close negative positions action closes the position that is at a loss (a long marked at
        /// the bid below its price).
        /// </summary>
        [Fact]
        public void ACloseNegativePositionsActionClosesAPositionAtALoss()
        {
            WithPosition((table, symbol, account, application) =>
            {
                Assert.True(Core.Instance.Positions.Single(p => p.Symbol == symbol).NetPnL.Value < 0);

                Alert(table, CloseNegativePositionsAction.DefaultSettings);

                Assert.True(NativeControlStub.WaitFor(() => !Core.Instance.Positions.Any(p => p.Symbol == symbol)));
            });
        }

        /// <summary>
        /// Flatten cancels the working order and closes the position (its close, a market order that
        /// fills at the next trade, is not taken by the cancel sent beside it).
        /// </summary>
        [Fact]
        public void FlattenCancelsTheOrderAndClosesThePosition()
        {
            WithPosition((table, symbol, account, application) =>
            {
                Alert(table, FlattenAction.DefaultSettings);

                Assert.True(NativeControlStub.WaitFor(() => !Core.Instance.Orders.Any(o => o.Symbol == symbol) && !Core.Instance.Positions.Any(p => p.Symbol == symbol)));
            });
        }

        /// <summary>
        /// The Place order action's order button opens the start's order entry; the symbol and
        /// account picked there and the quantity typed are the order the action places.
        /// </summary>
        [Fact]
        public void PlaceOrderPlacesTheOrderGivenInTheOrderEntry()
        {
            WithPosition((table, symbol, account, application) =>
            {
                var editorPage = new PageModel();
                var editor = new PlaceOrderActionTemplateViewController(editorPage, TableAlertActionCodes.PlaceOrderAction, new ActionWrapper { Items = PlaceOrderRequestAction.DefaultSettings.ToList() }, new List<ColumnBaseInformation>());
                editor.Initialize();
                editor.Populate();
                editorPage.Click(editorPage.Elements.Single(e => e.Kind == ElementKind.Button && e.Id.Contains(j.ll.걪걎())).Id);
                ApplicationCommandOpenPlugin open = application.Opened.Last();
                var page = new PageModel();
                Plugin entry = NativeWindowStub.Open(open.Name, open.Parameters, page);
                try
                {
                    page.Click(Field(page, "Symbol", ElementKind.Button));
                    application.Opened.Last().Parameters.Values.OfType<Action<IList<Symbol>>>().Single()(new List<Symbol> { symbol });
                    page.Click(Field(page, "Account", ElementKind.Button));
                    application.Opened.Last().Parameters.Values.OfType<Action<Account>>().Single()(account);
                    page.Edit(Field(page, "Quantity", ElementKind.Edit), "2");
                    page.Click("settings_ok");
                    Assert.True(NativeControlStub.WaitFor(() => editor.ActionWrapper.Items.Select(i => i.Value).OfType<OrderRequestParameters>().Single().Quantity == 2));

                    Alert(table, editor.ActionWrapper.Items);

                    Assert.True(NativeControlStub.WaitFor(() => Core.Instance.Positions.Single(p => p.Symbol == symbol).Quantity == 4));
                }
                finally
                {
                    entry.Window?.Close();
                    editor.Dispose();
                }
            });
        }

        /// <summary>
        /// The start's positions panel on a feed that trades at 100.00 every half second under a book
        /// of 99.75 / 100.25, with a long of 2 (bought at 100.00, so at a loss at the bid) and a buy
        /// limit of 1 at 90 working; gives the panel's table, the symbol, the account and the application.
        /// </summary>
        private static void WithPosition(Action<Table, Symbol, Account, OpeningApplication> test)
        {
            var start = new DateTime(2026, 12, 7, 14, 30, 0, DateTimeKind.Utc);
            string At(double seconds) => start.AddSeconds(seconds).ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture);
            var trades = new[] { At(-60) + ",buy,100.00,1", At(0) + ",bid,99.75,5", At(0) + ",ask,100.25,5" }.Concat(Enumerable.Range(1, 60).Select(i => At(i * 0.5) + ",buy,100.00,1"));
            TableAlertTests.WithPanel(Plugin.POSITIONS_PANEL, trades, (panel, symbol, account, application) =>
            {
                Core.Instance.Connections.StartReplays();
                string Type(OrderTypeBehavior behavior) => symbol.GetAlowedOrderTypes(OrderTypeUsage.Order).First(t => t.Behavior == behavior).Id;
                Core.Instance.PlaceOrder(new PlaceOrderRequestParameters { Symbol = symbol, Account = account, Side = Side.Buy, OrderTypeId = Type(OrderTypeBehavior.Market), Quantity = 2 });
                Core.Instance.PlaceOrder(new PlaceOrderRequestParameters { Symbol = symbol, Account = account, Side = Side.Buy, OrderTypeId = Type(OrderTypeBehavior.Limit), Price = 90, Quantity = 1 });
                Assert.True(NativeControlStub.WaitFor(() => panel.Table.GetItems<Position>().Any(p => p.Symbol == symbol)));
                test(panel.Table, symbol, account, application);
            });
        }

        /// <summary>
        /// An alert on the table whose condition (a quantity of at least 0) each position row meets,
        /// with the action of the settings given, as the alert editor hands it to the table.
        /// </summary>
        private static void Alert(Table table, IList<SettingItem> action, bool confirm = false)
        {
            List<ColumnBaseInformation> columns = table.GetAletrsData().Single(a => a.FilterAlert).Columns;
            var condition = new ConditionItem { Column = columns.Single(c => c.Name == "Quantity"), ConditionType = TableConditionType.MoreEqual, ConditionValue = 0d };
            table.SetAlertsData(new List<AlertData>
            {
                new AlertData { Name = "alert", Enabled = true, NeedConfirmTrading = confirm, Columns = columns, Groups = { new ConditionGroup { ConditionItems = { condition } } }, Actions = { new ActionWrapper { Items = action.ToList() } } }
            });
        }

        /// <summary>The field of the setting shown under that label.</summary>
        private static string Field(PageModel page, string label, ElementKind kind) => page.Elements.SkipWhile(e => e.Text != label).First(e => e.Kind == kind).Id;
    }
}
