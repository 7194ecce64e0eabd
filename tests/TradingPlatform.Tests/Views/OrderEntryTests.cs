using System.Linq;
using HtmlPage;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.Hotkeys.Custom;
using TradingPlatform.PresentationLayer.Plugins.Hotkeys.Custom.Collection;
using TradingPlatform.Start;
using TradingPlatform.Tests.Chart;
using Xunit;

namespace TradingPlatform.Tests.Views
{
    public class OrderEntryTests
    {
        /// <summary>
        /// A place-order hotkey's settings button on the chart panel's settings screen opens the
        /// order entry on its order; a quantity typed there and the entry closed without OK leave
        /// the hotkey's order as it was. (The chart's add button offers no place-order hotkey; this
        /// one is put in its container.)
        /// </summary>
        [Fact]
        public void ClosingTheHotkeysOrderEntryWithoutOkLeavesItsOrder()
        {
            using (var feed = new FeedChart())
            {
                var application = OpeningApplication.Install();
                var panel = NativeWindowStub.Open(Plugin.CHART);
                Symbol symbol = Core.Instance.Symbols.First(s => s.Name == "FEEDCHART");
                var request = new PlaceOrderRequestParameters { Symbol = symbol, Account = Core.Instance.Accounts.First(), Side = Side.Buy, OrderTypeId = symbol.GetAlowedOrderTypes(OrderTypeUsage.Order).First().Id, Quantity = 1 };
                var hotkey = new PlaceOrderCustomHotkeyInformation(CustomHotkeysType.PlaceCustomOrder) { PlaceOrderRequest = request };
                ChartPanel.CustomHotkeys.겅(hotkey);
                var page = new PageModel();
                var entryPage = new PageModel();
                try
                {
                    using (new SettingsView(page, new PanelSettingsPlugin(panel)))
                    {
                        page.Click(page.Elements.Single(e => e.Kind == ElementKind.Button && e.Id.Contains(j.ll.갾걈())).Id);
                        ApplicationCommandOpenPlugin open = application.Opened.Last();
                        Plugin entry = NativeWindowStub.Open(open.Name, open.Parameters, entryPage);
                        entryPage.Edit(entryPage.Elements.SkipWhile(e => e.Text != "Quantity").First(e => e.Kind == ElementKind.Edit).Id, "5");
                        entry.Window.Close(PluginClosingContext.User);
                    }

                    Assert.Equal(1, hotkey.PlaceOrderRequest.Quantity);
                }
                finally
                {
                    ChartPanel.CustomHotkeys.Populate(null);
                    panel.Window.Close();
                }
            }
        }
    }
}
