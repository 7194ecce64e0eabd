/*
 * Opens a chart panel on one feed's instrument and clicks its symbol button on the settings
 * screen. It then answers the symbol lookup that opens with a second feed's instrument. The
 * application returned by Install lists each opened plugin command in Opened, so the lookup's
 * callback can be called directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HtmlPage;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.Start;
using TradingPlatform.Tests.Chart;
using Xunit;

namespace TradingPlatform.Tests.Views
{
    public class SymbolLookupTests
    {
        /// <summary>
        /// The chart panel's symbol field on its settings screen: the symbol picked in the symbol
        /// lookup it opens becomes the panel's symbol.
        /// </summary>
        [Fact]
        public void TheSymbolPickedInTheLookupBecomesThePanelsSymbol()
        {
            using (var first = new FeedChart())
            using (var second = new FeedChart())
            {
                var application = OpeningApplication.Install();
                var panel = NativeWindowStub.Open(Plugin.CHART, new PluginParameters("symbol", first.Chart.Instrument));
                var page = new PageModel();
                try
                {
                    using (new SettingsView(page, new PanelSettingsPlugin(panel)))
                    {
                        // The symbol button is found by its value, which is the name of the
                        // panel's current symbol.
                        page.Click(page.Elements.First(e => e.Kind == ElementKind.Button && e.Value == panel.CurrentSymbol.Name).Id);
                        // Single also checks that the click opened exactly one panel.
                        ApplicationCommandOpenPlugin lookup = application.Opened.Single();
                        // The lookup's pick callback is the one parameter of type
                        // Action<IList<Symbol>>; calling it with the second instrument stands for
                        // picking that instrument.
                        lookup.Parameters.Values.OfType<Action<IList<Symbol>>>().Single()(new List<Symbol> { second.Chart.Instrument });

                        // The symbol may change after the callback returns, so the test waits for
                        // it before asserting; symbols are compared by ConnectionId, which tells
                        // the two feeds apart.
                        NativeControlStub.WaitFor(() => panel.CurrentSymbol.ConnectionId == second.Chart.Instrument.ConnectionId, 10);
                        Assert.Equal(Plugin.SYMBOLS_LOOKUP, Panels.Find(lookup.Name).Name);
                        Assert.Equal(second.Chart.Instrument.ConnectionId, panel.CurrentSymbol.ConnectionId);
                    }
                }
                finally
                {
                    panel.Window.Close();
                }
            }
        }
    }
}
