using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Controls;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;
using TradingPlatform.Start;
using TradingPlatform.Start.Shell;
using TradingPlatform.Tests.Views;
using Xunit;
using WinForms = System.Windows.Forms;

namespace TradingPlatform.Tests.Ladder
{
    public class LadderClickOrderTests
    {
        /// <summary>
        /// A click on the ladder's bid size cell of a price places a buy limit order of that price
        /// on the symbol's connection.
        /// </summary>
        [Fact]
        public void ClickOnBidCellPlacesBuyLimitAtThatPrice()
        {
            WithLadder((dom, native, symbol, bidColumn, model) =>
            {
                ClickBid(native, bidColumn, model, 99.75);

                Order order = Core.Instance.Orders.Single(o => o.Symbol == symbol);
                Assert.Equal(Side.Buy, order.Side);
                Assert.Equal(99.75, order.Price);
                Assert.Equal(OrderTypeBehavior.Limit, order.OrderType.Behavior);
            });
        }

        /// <summary>
        /// A buy limit placed by a click on the ladder's bid size rests below the market: the replayed trade
        /// that crosses it fills it at its own price, as the trades panel shows.
        /// </summary>
        [Fact]
        public void ARestingLimitFillsAtItsOwnPriceInTheTradesPanel()
        {
            WithLadder((dom, native, symbol, bidColumn, model) =>
            {
                OpeningApplication.Install(new SettingsStore(symbol));
                var trades = (TablePlugin)NativeWindowStub.Open(Plugin.TRADES_PANEL);
                try
                {
                    ClickBid(native, bidColumn, model, 99.75);

                    Core.Instance.Connections.StartReplays();

                    NativeControlStub.WaitFor(() => trades.Table.GetItems<Trade>().Count > 0);
                    Assert.Equal(99.75, trades.Table.GetItems<Trade>().Single().Price);
                }
                finally
                {
                    trades.Window.Close();
                }
            });
        }

        /// <summary>
        /// A click on the bid size cell that comes while the ladder's thread swaps in a new build of its rows
        /// (under the model's lock, where the rows replaced are cleared first) waits for the swap and places
        /// its order at the price of the new rows.
        /// </summary>
        [Fact]
        public void AClickDuringTheRowsSwapPlacesItsOrder()
        {
            WithLadder((dom, native, symbol, bidColumn, model) =>
            {
                NativeControlStub.WaitFor(() => Rows(model).Any(it => it.Price == 99.75));
                int row = Rows(model).FindIndex(it => it.Price == 99.75);
                var at = new System.Drawing.Point(bidColumn.Rectangle.X + bidColumn.Rectangle.Width / 2, bidColumn.Rectangle.Y + row * model.Tick_HeightPixel + 2);
                Task click;
                // The swap as RecalculateItems makes it: the rows replaced are cleared, then the new build goes in.
                lock (model.ObjectSynchronizer)
                {
                    var build = model.Items.ToList();
                    model.Items.Clear();
                    click = Task.Run(() => native.Click(at));
                    click.Wait(TimeSpan.FromSeconds(2));
                    model.Items = build;
                }
                Assert.True(click.Wait(TimeSpan.FromSeconds(5)));

                Assert.Equal(99.75, Core.Instance.Orders.Single(o => o.Symbol == symbol).Price);
            });
        }

        /// <summary>
        /// The start's ladder on one feed, linked (Red) to a panel of a second feed's symbol that joins its
        /// colour: a click on its bid size cell places the order on the second feed's symbol, with that
        /// feed's account, which its connection takes.
        /// </summary>
        [DisplayFact]
        public void ALadderLinkedToASecondFeedsSymbolPlacesItsClickOnThatFeed()
        {
            WithLadder((_, __, first, ___, ____) => TableAlertTests.WithPanel(Plugin.TIMES_SALES, new[] { "2026-12-07T14:29:00Z,buy,100.00,1", "2026-12-07T14:29:00Z,bid,99.75,6" }, (panel, symbol, account, application) =>
            {
                using (var factory = new WindowFactory())
                using (var window = new MainWindow(first.Name))
                {
                    var start = new StartApplication(factory, window, first);
                    typeof(Application).GetProperty(nameof(Application.Instance)).SetValue(null, start);
                    // Shown, as the program shows it, so that the ladder's tab has its size.
                    window.Show();
                    var ladder = (Plugin)start.SendCommand(new ApplicationCommandOpenPlugin { Name = Plugin.LADDER_VIEW });
                    try
                    {
                        ladder.SymbolLinkColor = LinkState.RedColor;
                        panel.SymbolLinkColor = LinkState.RedColor;
                        var dom = (DOMControl)Field(ladder, typeof(LadderPanel), "dom");
                        Point at = BidAt((SizeColumnRenderer)Field(dom, typeof(DOMControl), "_bidSizeColumnRenderer"), (Level2ModelBase)Field(dom, typeof(ScalperControlBase), "model"), 99.75);
                        // The click as the start's rendering control takes it from WinForms.
                        typeof(WinForms.Control).GetMethod("OnMouseClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(typeof(Renderer).GetProperty("NativeControl", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dom), new object[] { new WinForms.MouseEventArgs(WinForms.MouseButtons.Left, 1, at.X, at.Y, 0) });

                        Assert.Equal(account, Core.Instance.Orders.Single(o => o.Symbol == symbol).Account);
                    }
                    finally
                    {
                        // Hidden first: Mono's tab control, focused, fails to select another tab when the area's only one goes.
                        window.Hide();
                        ladder.Window.Close();
                        OpeningApplication.TakeOff(start);
                    }
                }
            }));
        }

        /// <summary>
        /// Three wheel notches down over the ladder move its top price down by three times the ladder's
        /// scroll step (TicksToScroll, here 2) of ticks; three notches up move it back.
        /// </summary>
        [Fact]
        public void WheelMovesTheTopPriceByTheScrollStepPerNotch()
        {
            WithLadder((dom, native, symbol, bidColumn, model) =>
            {
                var dommodel = (DOMDataModelBase)model;
                // The scroll step as the ladder's settings give it (the ticks-to-scroll item).
                ((ScalperGeneralSettings)Field(dom, typeof(ScalperControlBase), "GeneralSettings")).Settings = new[] { new SettingItemInteger("PlaceholderZ", 2) };
                NativeControlStub.WaitFor(() => !double.IsNaN(dommodel.Tick_Top));
                double top = dommodel.Tick_Top;
                var at = new System.Drawing.Point(bidColumn.Rectangle.X + 2, bidColumn.Rectangle.Y + 10);

                native.Wheel(at, -360);
                Assert.Equal(top - 6 * 0.25, dommodel.Tick_Top, 6);
                native.Wheel(at, 360);
                Assert.Equal(top, dommodel.Tick_Top, 6);
            });
        }

        /// <summary>
        /// A click on the bid size cell of the price, once the ladder shows it.
        /// </summary>
        internal static void ClickBid(NativeControlStub native, SizeColumnRenderer bidColumn, Level2ModelBase model, double price) => native.Click(BidAt(bidColumn, model, price));

        /// <summary>
        /// The middle of the bid size cell of the price, once the ladder shows it.
        /// </summary>
        private static Point BidAt(SizeColumnRenderer bidColumn, Level2ModelBase model, double price)
        {
            NativeControlStub.WaitFor(() => Rows(model).Any(it => it.Price == price));
            int row = Rows(model).FindIndex(it => it.Price == price);
            return new Point(bidColumn.Rectangle.X + bidColumn.Rectangle.Width / 2, bidColumn.Rectangle.Y + row * model.Tick_HeightPixel + 2);
        }

        /// <summary>
        /// The ladder's rows as its last build left them: the ladder's thread swaps in each build under the
        /// model's lock and clears the rows it replaces, so they are read under that lock, as the ladder draws them.
        /// </summary>
        internal static List<ScalperDataItemBase> Rows(Level2ModelBase model)
        {
            lock (model.ObjectSynchronizer)
                return model.Items.ToList();
        }

        /// <summary>
        /// A ladder (DOMControl) on a feed of a few levels around 100 (tick 0.25), set up as the start's ladder panel
        /// sets it up (the session's high 100.50), with two trades to replay (at 100.25, then down through the
        /// bids at 99.50), or on the feed lines given; gives the control, its native control, the symbol, the bid size
        /// column and the model.
        /// </summary>
        internal static void WithLadder(Action<DOMControl, NativeControlStub, Symbol, SizeColumnRenderer, Level2ModelBase> test, string[] lines = null)
        {
            string feed = Path.GetTempFileName();
            File.WriteAllLines(feed, new[] { "# symbol=LADTEST tick=0.25 account=LadDemo balance=100000 replay=2026-12-07T14:30:02Z" }.Concat(lines ?? new[]
            {
                "2026-12-07T14:29:00Z,buy,100.50,1",
                "2026-12-07T14:30:00Z,buy,100.00,1",
                "2026-12-07T14:30:01Z,ask,100.25,2",
                "2026-12-07T14:30:01Z,bid,100.00,4",
                "2026-12-07T14:30:01Z,bid,99.75,6",
                "2026-12-07T14:30:02.2Z,buy,100.25,1",
                "2026-12-07T14:30:02.4Z,sell,99.50,1"
            }));
            Resources.Initialize();
            Program.LoadTheme();
            var connection = Core.Instance.Connections.Connect(feed);
            var native = new NativeControlStub { Size = new System.Drawing.Size(400, 400) };
            Symbol symbol = Core.Instance.Symbols.First(s => s.Name == "LADTEST");
            Account account = Core.Instance.Accounts.First(a => a.Name == "LadDemo");
            var dom = new DOMControl(native, new OrderContext(Plugin.LADDER_VIEW, () => symbol, () => account), null, new FormattedValueProvider());
            try
            {
                dom.Initialize();
                dom.OnThemeChanged();
                dom.Symbol = symbol;
                dom.Account = account;
                dom.Populate();
                dom.OnResize();
                var bidColumn = (SizeColumnRenderer)Field(dom, typeof(DOMControl), "_bidSizeColumnRenderer");
                var model = (Level2ModelBase)Field(dom, typeof(ScalperControlBase), "model");
                test(dom, native, symbol, bidColumn, model);
            }
            finally
            {
                dom.Dispose();
                Core.Instance.Connections.RemoveConnection(connection);
                File.Delete(feed);
            }
        }

        internal static object Field(object o, Type type, string name) => type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
    }
}
