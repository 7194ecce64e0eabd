using System;
using System.Linq;
using System.Reflection;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Chart.TPO;
using TradingPlatform.Start;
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
                var create = typeof(TPOChartPanel).GetMethod("CreateChart", BindingFlags.Instance | BindingFlags.NonPublic);
                var chart = (TPOChart)create.Invoke(new TPOChartPanel(), new object[] { feed.Native, new OrderContext(Plugin.TPO_CHART, () => feed.Chart.Instrument, () => null) });
                chart.Model.Symbol = feed.Chart.Instrument;
                chart.RefreshChart();
                Assert.True(chart.BlockedByLicense);
                chart.Dispose();
            }
        }
    }
}
