using System;
using System.Collections.Generic;
using System.Linq;
using HtmlPage;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;
using TradingPlatform.Start;
using TradingPlatform.Tests.Views;
using Xunit;

namespace TradingPlatform.Tests.Chart
{
    public class IndicatorLookupScreenTests
    {
        /// <summary>
        /// The indicator lookup's page: a click on its IndicatorLookupViewController opens the list of
        /// indicators, and the one picked there goes on the chart, its settings opened on the settings screen.
        /// </summary>
        [Fact]
        public void AnIndicatorPickedThroughTheLookupGoesOnTheChart()
        {
            using (var feed = new FeedChart())
            {
                var application = OpeningApplication.Install();
                var page = new PageModel();
                NativeWindowStub.Open(Plugin.INDICATORS_LOOKUP, new PluginParameters(PluginParameterKeys.IndicatorLookupCallback, new Action<IndicatorInfo>(info => feed.Chart.AddIndicator(info))), page);

                page.Click("indicator_lookup.Value");
                ApplicationCommandOpenPlugin list = application.Opened.Single();
                IndicatorInfo atrDistance = Core.Instance.Indicators.All.Single(i => i.Name == new ATR_Distance.ATR_Distance().Name);
                list.Parameters.Values.OfType<Action<IndicatorInfo>>().Single()(atrDistance);

                Assert.Equal(PluginKeys.IndicatorLookupView, list.Name);
                Assert.Equal(atrDistance.Name, feed.Chart.MainWindow.IndicatorStorageRenderer.Indicators.Single().Indicator.Name);
                Assert.Equal(Plugin.SETTINGS_SCREEN, Panels.Find(application.Opened.Last().Name)?.Name);
            }
        }
    }
}
