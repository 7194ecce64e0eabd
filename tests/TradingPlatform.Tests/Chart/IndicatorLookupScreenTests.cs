using System.Linq;
using HtmlPage;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.Start;
using TradingPlatform.Tests.Views;
using Xunit;

namespace TradingPlatform.Tests.Chart
{
    public class IndicatorLookupScreenTests
    {
        /// <summary>
        /// The chart's own lookup request (as its toolbar and context menu raise it) opens the indicator lookup;
        /// a click on its field opens the list of indicators, and the one picked there goes on the chart, its
        /// settings opened on the settings screen.
        /// </summary>
        [Fact]
        public void AnIndicatorPickedThroughTheChartsLookupGoesOnTheChart()
        {
            using (var feed = new FeedChart())
            {
                var application = OpeningApplication.Install();
                string atrDistance = new ATR_Distance.ATR_Distance().Name;
                Plugin Open(PageModel page) => NativeWindowStub.Open(application.Opened.Last().Name, application.Opened.Last().Parameters, page);
                var lookupPage = new PageModel();
                var listPage = new PageModel();
                Plugin lookup = null, list = null;
                try
                {
                    feed.Chart.CallIndicatorLookupRequested();
                    lookup = Open(lookupPage);
                    lookupPage.Click("indicator_lookup.Value");
                    list = Open(listPage);
                    listPage.Click(listPage.Elements.Single(e => e.Text == atrDistance).Id);

                    Assert.Equal(new[] { atrDistance }, feed.Chart.MainWindow.IndicatorStorageRenderer.Indicators.Select(i => i.Indicator.Name));
                    Assert.Equal(Plugin.SETTINGS_SCREEN, Panels.Find(application.Opened.Last().Name)?.Name);
                }
                finally
                {
                    list?.Window?.Close();
                    lookup?.Window?.Close();
                }
            }
        }
    }
}
