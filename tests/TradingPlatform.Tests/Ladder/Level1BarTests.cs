/*
 * Checks the Level 1 bar of the ladder panel against a feed of its own. It writes a temporary feed
 * whose header names the symbol, tick, account and balance, and whose rows give one trade followed
 * by a bid and an ask. It then connects to that feed, opens the ladder panel for the symbol and
 * reads the bar's Bid and Ask items through private fields. The finally block restores the global
 * state the test changes.
 */
using System.IO;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.Level1Bar;
using TradingPlatform.Start;
using TradingPlatform.Tests.Views;
using Xunit;
using static TradingPlatform.Tests.Ladder.LadderClickOrderTests;

namespace TradingPlatform.Tests.Ladder
{
    /// <summary>
    /// The Level 1 bar over the start's ladder panel.
    /// </summary>
    public class Level1BarTests
    {
        /// <summary>
        /// On a symbol last traded at 100.25 with a best bid of 99.75 and a best ask of 100.50, the bar's
        /// Bid shows 99.75 and its Ask 100.50.
        /// </summary>
        [Fact]
        public void TheBarShowsTheBestBidAndAsk()
        {
            string feed = Path.GetTempFileName();
            // The trade comes one minute before the two quotes, so the bid and ask shown must come
            // from the quote rows and not from the last price.
            File.WriteAllLines(feed, new[]
            {
                "# symbol=L1TEST tick=0.25 account=L1Demo balance=100000",
                "2026-12-07T14:29:00Z,buy,100.25,1",
                "2026-12-07T14:30:00Z,bid,99.75,4",
                "2026-12-07T14:30:00Z,ask,100.50,2"
            });
            Resources.Initialize();
            var connection = Core.Instance.Connections.Connect(feed);
            Symbol symbol = Core.Instance.Symbols.First(s => s.Name == "L1TEST");
            // The current host is read before the panel opens so that the finally block can set it
            // back for later tests.
            IApplication host = Application.Instance;
            OpeningApplication.Install(new SettingsStore(symbol));
            Plugin panel = NativeWindowStub.Open(Plugin.LADDER_VIEW, new PluginParameters("symbol", symbol));
            try
            {
                // Two private fields are followed: "level1" on the panel's runtime type gives the
                // Level1BarManager, and its "level1QuotesBar" gives the renderer.
                var bar = (Level1ToolbarRenderer)Field(Field(panel, panel.GetType(), "level1"), typeof(Level1BarManager), "level1QuotesBar");
                // Items are matched by their full header key, and Single throws if the key matches
                // no item or more than one.
                string Value(string item) => bar.Items.OfType<ToolbarRendererLevel1Item>().Single(i => i.HeaderText == "TradingPlatform.TableBar.Level1." + item).RequestValue();

                // Comparing a tuple reports both values in one failure, and the exact strings also
                // check that the trailing zero of 100.50 is kept.
                Assert.Equal(("99.75", "100.50"), (Value("Bid"), Value("Ask")));
            }
            finally
            {
                // Cleanup runs even when the assertion fails: the window closes first, then the
                // host is restored, then the connection and the feed file are removed.
                panel.Window.Close();
                typeof(Application).GetProperty(nameof(Application.Instance)).SetValue(null, host);
                Core.Instance.Connections.RemoveConnection(connection);
                File.Delete(feed);
            }
        }
    }
}
