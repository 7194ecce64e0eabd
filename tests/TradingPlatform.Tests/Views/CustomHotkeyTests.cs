using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using HtmlPage;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.Hotkeys.Custom;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;
using TradingPlatform.Start;
using TradingPlatform.Start.Shell;
using TradingPlatform.Tests.Chart;
using TradingPlatform.Tests.Ladder;
using Xunit;
using PlatformChart = TradingPlatform.PresentationLayer.Renderers.Chart.Chart;

namespace TradingPlatform.Tests.Views
{
    public class CustomHotkeyTests
    {
        /// <summary>
        /// A custom hotkey made on the chart panel's settings screen (its kind picked from the add
        /// button's list, its indicator from the indicator field's lookup, its key pressed after a
        /// click on the hotkey's key): the key pressed in the panel's window adds the indicator to its chart.
        /// </summary>
        [DisplayFact]
        public void ACustomHotkeySetOnTheSettingsScreenRunsItsActionInThePanel()
        {
            InTheStartsChart((feed, application, panel) =>
            {
                IndicatorInfo atrDistance = Core.Instance.Indicators.All.Single(i => i.Name == new ATR_Distance.ATR_Distance().Name);
                var page = new PageModel();
                using (new SettingsView(page, new PanelSettingsPlugin(panel)))
                {
                    page.Click(page.Elements.Single(e => e.Kind == ElementKind.Button && e.Id.Contains(j.ll.걬겸())).Id);
                    application.Opened.Last().Parameters.Values.OfType<List<ComboItem>>().Single()
                        .Single(i => (CustomHotkeysType)i.Value == CustomHotkeysType.AddIndicator).Action();
                    // The hotkey's indicator field (the last lookup of the page) opens the indicators' list.
                    string field = page.Elements.Last(e => e.Id.EndsWith(_Generated.wdg._valueText)).Id;
                    page.Click(field.Substring(0, field.Length - _Generated.wdg._valueText.Length) + ".Value");
                    application.Opened.Last().Parameters.Values.OfType<Action<IndicatorInfo>>().Single()(atrDistance);
                    // The hotkey's key shows "none" in the element the key goes to.
                    PageElement noKey = page.Elements.Last(e => e.Template != null);
                    page.Click(noKey.ParentId);
                    page.Key(true, (int)Keys.A);
                    page.Key(false, (int)Keys.A);
                }

                Press(panel, Keys.A);

                var chart = (PlatformChart)typeof(ChartPanel).GetField("chart", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel);
                Assert.Equal(atrDistance.Name, chart.MainWindow.IndicatorStorageRenderer.Indicators.Single().Indicator.Name);
            });
        }

        /// <summary>
        /// A place-order hotkey made on the chart panel's settings screen (its kind picked from the add
        /// button's list, a second feed's symbol picked and a quantity typed on the order entry its settings
        /// button opens, OK, its key pressed after a click on the hotkey's key): the new hotkey's entry shows
        /// an order type, and with the symbol picked that feed's account; the entry opened again, another
        /// quantity typed there and closed without OK, the key pressed in the panel's window places the order
        /// of the entry's order type and the first quantity on that symbol.
        /// </summary>
        [DisplayFact]
        public void APlaceOrderHotkeyPressedInTheChartPlacesItsOrder()
        {
            InTheStartsChart((feed, application, panel) => LadderClickOrderTests.WithLadder((_, __, symbol, ___, ____) =>
            {
                var page = new PageModel();
                string orderType = null;
                using (new SettingsView(page, new PanelSettingsPlugin(panel)))
                {
                    page.Click(page.Elements.Single(e => e.Kind == ElementKind.Button && e.Id.Contains(j.ll.걬겸())).Id);
                    application.Opened.Last().Parameters.Values.OfType<List<ComboItem>>().Single()
                        .Single(i => (CustomHotkeysType)i.Value == CustomHotkeysType.PlaceCustomOrder).Action();
                    foreach (bool ok in new[] { true, false })
                    {
                        page.Click(page.Elements.Single(e => e.Kind == ElementKind.Button && e.Id.Contains(j.ll.갾걈())).Id);
                        ApplicationCommandOpenPlugin open = application.Opened.Last();
                        var entryPage = new PageModel();
                        Plugin entry = NativeWindowStub.Open(open.Name, open.Parameters, entryPage);
                        orderType = orderType ?? entryPage.Elements.SkipWhile(e => e.Text != "Order type").First(e => e.Kind == ElementKind.Button).Text;
                        if (ok)
                        {
                            entryPage.Click(entryPage.Elements.First(e => e.Kind == ElementKind.Button && e.Value == feed.Chart.Instrument.Name).Id);
                            application.Opened.Last().Parameters.Values.OfType<Action<IList<Symbol>>>().Single()(new List<Symbol> { symbol });
                            // The lookup loads the symbol on a worker and the screen applies it on its own thread, the test's:
                            // its messages are pumped here, and the drawing lock the start's window factory takes for them is
                            // let go, as the program's idle loop lets it go.
                            Assert.True(NativeControlStub.WaitFor(() =>
                            {
                                System.Windows.Forms.Application.DoEvents();
                                System.Windows.Forms.Application.RaiseIdle(EventArgs.Empty);
                                return entryPage.Elements.Any(e => e.Kind == ElementKind.Button && e.Value == "LadDemo");
                            }));
                        }
                        entryPage.Edit(entryPage.Elements.SkipWhile(e => e.Text != "Quantity").First(e => e.Kind == ElementKind.Edit).Id, ok ? "2" : "5");
                        if (ok)
                            entryPage.Click("settings_ok");
                        else
                            entry.Window.Close(PluginClosingContext.User);
                    }
                    PageElement noKey = page.Elements.Last(e => e.Template != null);
                    page.Click(noKey.ParentId);
                    page.Key(true, (int)Keys.A);
                    page.Key(false, (int)Keys.A);
                }

                Press(panel, Keys.A);

                Order order = Core.Instance.Orders.Single(o => o.Symbol == symbol);
                Assert.Equal(order.OrderType.Name, orderType);
                Assert.Equal(2, order.TotalQuantity);
            }));
        }

        /// <summary>
        /// The chart panel opened as the start opens it (its SendCommand: a window of the start's window
        /// factory, whose key event it joins to the panel's hotkeys, docked in the start's main window),
        /// with the plugins the platform asks to open kept.
        /// </summary>
        private static void InTheStartsChart(Action<FeedChart, OpeningApplication, Plugin> test)
        {
            using (var feed = new FeedChart())
            using (var factory = new WindowFactory())
            using (var window = new MainWindow(feed.Chart.Instrument.Name))
            {
                var application = OpeningApplication.Install();
                var start = new StartApplication(factory, window, feed.Chart.Instrument);
                var panel = (Plugin)start.SendCommand(new ApplicationCommandOpenPlugin { Name = Plugin.CHART });
                try
                {
                    test(feed, application, panel);
                }
                finally
                {
                    ChartPanel.CustomHotkeys.Populate(null);
                    panel.Window.Close();
                    OpeningApplication.TakeOff(start);
                }
            }
        }

        /// <summary>
        /// A key pressed in the panel's window, as the start's window raises it.
        /// </summary>
        private static void Press(Plugin panel, Keys key) =>
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(panel.Window, new object[] { new KeyEventArgs(key) });
    }
}
