using System.Collections.Generic;
using System.Linq;
using HtmlPage;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.Hotkeys.Custom;
using TradingPlatform.PresentationLayer.Plugins.Hotkeys.Custom.Collection;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;
using TradingPlatform.Start;
using TradingPlatform.Tests.Chart;
using Xunit;

namespace TradingPlatform.Tests.Views
{
    public class OrderEntryTests
    {
        /// <summary>
        /// A place-order hotkey made on the chart panel's settings screen (its kind picked from the add
        /// button's list, a quantity typed on the order entry its settings button opens, OK): the entry
        /// opened again, another quantity typed there and the entry closed without OK leave the hotkey's
        /// order as it was.
        /// </summary>
        [Fact]
        public void ClosingTheHotkeysOrderEntryWithoutOkLeavesItsOrder()
        {
            using (var feed = new FeedChart())
            {
                var application = OpeningApplication.Install();
                var panel = NativeWindowStub.Open(Plugin.CHART);
                var page = new PageModel();
                try
                {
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
                            entryPage.Edit(entryPage.Elements.SkipWhile(e => e.Text != "Quantity").First(e => e.Kind == ElementKind.Edit).Id, ok ? "1" : "5");
                            if (ok)
                                entryPage.Click("settings_ok");
                            else
                                entry.Window.Close(PluginClosingContext.User);
                        }
                    }

                    var hotkey = (PlaceOrderCustomHotkeyInformation)ChartPanel.CustomHotkeys.CustomHotkeys.Single().CustomHotkeyInfo;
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
