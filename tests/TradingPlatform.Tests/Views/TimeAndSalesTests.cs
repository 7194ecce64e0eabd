using System.Linq;
using HtmlPage;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using Xunit;

namespace TradingPlatform.Tests.Views
{
    public class TimeAndSalesTests
    {
        /// <summary>
        /// Apply on the time and sales panel's settings screen: the trades it shows stay.
        /// </summary>
        [Fact]
        public void ApplyOnThePanelSettingsKeepsTheTrades()
        {
            TableAlertTests.WithPanel(Plugin.TIMES_SALES, new[] { "2026-12-07T14:30:00Z,buy,100.00,1", "2026-12-07T14:30:00Z,sell,100.25,2" }, (panel, symbol, account, application) =>
            {
                Core.Instance.Connections.StartReplays();
                Assert.True(NativeControlStub.WaitFor(() => panel.Table.RowsArray.Count == 2));
                var page = new PageModel();
                Plugin screen = NativeWindowStub.Open(Plugin.SETTINGS_SCREEN, new PluginParameters(PluginArgNames.plugin, new PanelSettingsPlugin(panel)), page);
                try
                {
                    page.Click("settings_apply");

                    Assert.Equal(2, panel.Table.RowsArray.Count);
                }
                finally
                {
                    screen.Window.Close();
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
