/*
 * Drives the start application through opening a market depth, changing two of its settings on the
 * Panel Settings screen and duplicating it. It then reads the duplicate's private state to check
 * that both changes went across. The start is made the application instance so that commands from
 * panels reach it. The finally block closes every open panel before TakeOff.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using HtmlPage;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Renderers.PositionIfoRenderer;
using TradingPlatform.PresentationLayer.Renderers.Scalper;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Controls;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;
using TradingPlatform.Start;
using TradingPlatform.Start.Shell;
using TradingPlatform.Tests.Chart;
using Xunit;
using static TradingPlatform.Tests.Ladder.LadderClickOrderTests;
using Application = TradingPlatform.PresentationLayer.Plugins.Application;

namespace TradingPlatform.Tests.Views
{
    public class PanelDuplicateTests
    {
        /// <summary>
        /// A market depth opened by the start, its font size and its info strip's Net Qty changed on its
        /// Panel Settings, then duplicated (gear > Duplicate): the duplicate, its tab brought forward in
        /// the start's main window, has both.
        /// </summary>
        [DisplayFact]
        public void ADuplicatedMarketDepthShownHasItsPanelsFontAndNetQty()
        {
            using (var feed = new FeedChart())
            using (var factory = new WindowFactory())
            using (var window = new MainWindow(feed.Chart.Instrument.Name))
            {
                var start = new StartApplication(factory, window, feed.Chart.Instrument);
                // Set by reflection so that the settings screen and the duplicate reach this start
                // through Application.Instance.
                typeof(Application).GetProperty(nameof(Application.Instance)).SetValue(null, start);
                var panel = (Plugin)start.SendCommand(new ApplicationCommandOpenPlugin { Name = Plugin.MARKET_DEPTH });
                // The start's private list of open panels, read through Field; the duplicate joins
                // it at the end, so Last below is the duplicate.
                var plugins = (List<Plugin>)Field(start, typeof(StartApplication), "plugins");
                try
                {
                    var page = new PageModel();
                    Plugin screen = NativeWindowStub.Open(Plugin.SETTINGS_SCREEN, new PluginParameters(PluginArgNames.plugin, new PanelSettingsPlugin(panel)), page);
                    // The font size box is the first edit element after the "General settings"
                    // element; it is given 16, the size asserted below.
                    page.Edit(page.Elements.SkipWhile(e => e.Text != "General settings").First(e => e.Kind == ElementKind.Edit).Id, "16");
                    // Of the elements titled "NetQTY Visibility", the one whose Id starts with
                    // Setting.BooleanViewController is chosen, and the Value under its parent
                    // element's Id is checked.
                    page.Check(page.Elements.First(e => e.Text == "NetQTY Visibility" && e.Id.StartsWith("Setting.BooleanViewController")).ParentId + ".Value", true);
                    screen.Window.Close();
                    // The main window is shown before duplicating; the duplicate's window is then
                    // found inside it as a tab.
                    window.Show();
                    panel.DuplicatePanel();
                    // The duplicate's window is a Form placed in a TabPage, and selecting that tab
                    // in its TabControl brings it forward.
                    var tab = (TabPage)((Form)plugins.Last().Window).Parent;
                    ((TabControl)tab.Parent).SelectedTab = tab;
                    object depth = Field(plugins.Last(), typeof(MarketDepthPanel), "depth");

                    Assert.Equal(16, ((ScalperGeneralSettings)Field(depth, typeof(ScalperControlBase), "GeneralSettings")).MainTextFont.Size);
                    Assert.True((bool)((PositionInfoRenderer)Field(depth, typeof(MarketDepthControl), "positionInfoRenderer")).Settings.GetItemByName("NetQTY Visibility").Value);
                }
                finally
                {
                    // A copy of the list is walked, so the loop holds even if closing a panel
                    // changes plugins.
                    plugins.ToList().ForEach(p => p.Window.Close());
                    OpeningApplication.TakeOff(start);
                }
            }
        }
    }
}
