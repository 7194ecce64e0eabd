using System.Linq;
using HtmlPage;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.Start;
using TradingPlatform.Start.Shell;
using Xunit;

namespace TradingPlatform.Tests.Views
{
    public class TimeAndSalesTests
    {
        /// <summary>
        /// A time and sales panel opened by the start, linked (Red), given its own symbol again by a
        /// panel that joins its colour: the trades it shows stay.
        /// </summary>
        [DisplayFact]
        public void ItsOwnSymbolFromALinkedPanelKeepsTheTrades()
        {
            TableAlertTests.WithPanel(Plugin.TIMES_SALES, new[] { "2026-12-07T14:30:00Z,buy,100.00,1", "2026-12-07T14:30:00Z,sell,100.25,2" }, (panel, symbol, account, application) =>
            {
                using (var factory = new WindowFactory())
                using (var window = new MainWindow(symbol.Name))
                {
                    var start = new StartApplication(factory, window, symbol);
                    typeof(Application).GetProperty(nameof(Application.Instance)).SetValue(null, start);
                    var linked = (TablePlugin)start.SendCommand(new ApplicationCommandOpenPlugin { Name = Plugin.TIMES_SALES, Parameters = new PluginParameters("symbol", symbol) });
                    try
                    {
                        linked.SymbolLinkColor = LinkState.RedColor;
                        Core.Instance.Connections.StartReplays();
                        Assert.True(NativeControlStub.WaitFor(() => linked.Table.RowsArray.Count == 2));
                        panel.SymbolLinkColor = LinkState.RedColor;

                        Assert.Equal(2, linked.Table.RowsArray.Count);
                    }
                    finally
                    {
                        linked.Window.Close();
                        OpeningApplication.TakeOff(start);
                    }
                }
            });
        }

        /// <summary>
        /// A column unchecked on the time and sales panel's settings screen and checked again shows the
        /// value of the trade that came while it was hidden.
        /// </summary>
        [Fact]
        public void AColumnShownAgainShowsTheTradeThatCameWhileItWasHidden()
        {
            TableAlertTests.WithPanel(Plugin.TIMES_SALES, new[] { "2026-12-07T14:30:00Z,buy,100.00,7" }, (panel, symbol, account, application) =>
            {
                var page = new PageModel();
                Plugin screen = NativeWindowStub.Open(Plugin.SETTINGS_SCREEN, new PluginParameters(PluginArgNames.plugin, new PanelSettingsPlugin(panel)), page);
                try
                {
                    string size = page.Elements.First(e => e.Text == "Size" && e.Id.StartsWith("Setting.BooleanViewController")).ParentId + ".Value";
                    page.Check(size, false);
                    Core.Instance.Connections.StartReplays();
                    Assert.True(NativeControlStub.WaitFor(() => panel.Table.RowsArray.Count == 1));
                    page.Check(size, true);

                    // The table fills the cells of a column shown again on its tick, which the start's timer gives the panel.
                    Assert.True(NativeControlStub.WaitFor(() =>
                    {
                        panel.OnAsyncTimer();
                        return panel.Table.RowsArray[0].cells[2].FormattedValue == "7";
                    }));
                }
                finally
                {
                    screen.Window.Close();
                }
            });
        }
    }
}
