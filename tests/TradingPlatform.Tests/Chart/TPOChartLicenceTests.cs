using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.Tests.Views;
using Xunit;

namespace TradingPlatform.Tests.Chart
{
    public class TPOChartLicenceTests
    {
        /// <summary>
        /// The TPO chart panel opened and shown on a symbol without a licence rule: the chart's licence
        /// check fails and the program logs its notice.
        /// </summary>
        [Fact]
        public void TheTPOChartPanelLogsItsLicenceNoticeWithoutALicence()
        {
            using (var feed = new FeedChart())
            {
                Plugin panel = null;
                try
                {
                    string logged = NativeControlStub.Logged(() =>
                    {
                        panel = NativeWindowStub.Open(Plugin.TPO_CHART, new PluginParameters("symbol", feed.Chart.Instrument));
                        panel.CurrentSymbol = feed.Chart.Instrument;
                    });

                    Assert.Matches("Licence check failed: .*TPO is blocked", logged);
                }
                finally
                {
                    panel?.Window.Close();
                }
            }
        }
    }
}
