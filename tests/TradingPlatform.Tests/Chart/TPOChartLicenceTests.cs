using System.Reflection;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Chart.TPO;
using TradingPlatform.Start;
using TradingPlatform.Tests.Views;
using Xunit;

namespace TradingPlatform.Tests.Chart
{
    public class TPOChartLicenceTests
    {
        /// <summary>
        /// The TPO chart panel creates its chart and has it check its licence; without a licence rule
        /// the chart stays blocked however often it is refreshed on a symbol.
        /// </summary>
        [Fact]
        public void TPOChartOfThePanelStaysBlockedWithoutALicence()
        {
            using (var feed = new FeedChart())
            {
                Plugin panel = NativeWindowStub.Open(Plugin.TPO_CHART, new PluginParameters("symbol", feed.Chart.Instrument));
                try
                {
                    panel.CurrentSymbol = feed.Chart.Instrument;
                    Assert.True(((TPOChart)typeof(ChartPanel).GetField("chart", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel)).BlockedByLicense);
                }
                finally
                {
                    panel.Window.Close();
                }
            }
        }
    }
}
