using System;
using System.Collections.Generic;
using System.Linq;
using HtmlPage;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;
using TradingPlatform.Start;
using Xunit;

namespace TradingPlatform.Tests.Chart
{
    public class IndicatorLookupScreenTests
    {
        /// <summary>
        /// The indicator lookup's page: a click on its IndicatorLookupViewController opens the list of
        /// indicators, and the one picked there goes on the chart.
        /// </summary>
        [Fact]
        public void AnIndicatorPickedThroughTheLookupGoesOnTheChart()
        {
            using (var feed = new FeedChart())
            {
                var application = new OpeningApplication(PresentationLayer.Plugins.Application.Instance);
                typeof(PresentationLayer.Plugins.Application).GetProperty(nameof(PresentationLayer.Plugins.Application.Instance)).SetValue(null, application);
                var page = new PageModel();
                IndicatorScreenPlugin.ShowLookup(page, info => feed.Chart.AddIndicator(info));

                page.Click(page.Elements.Single(e => e.Kind == ElementKind.Button).Id);
                ApplicationCommandOpenPlugin list = application.Opened.Single();
                IndicatorInfo atrDistance = Core.Instance.Indicators.All.Single(i => i.Name == new ATR_Distance.ATR_Distance().Name);
                list.Parameters.Values.OfType<Action<IndicatorInfo>>().Single()(atrDistance);

                Assert.Equal(PluginKeys.IndicatorLookupView, list.Name);
                Assert.Equal(atrDistance.Name, feed.Chart.MainWindow.IndicatorStorageRenderer.Indicators.Single().Indicator.Name);
            }
        }

        /// <summary>
        /// The program's IApplication with the plugins it is asked to open kept, as no window opens here.
        /// </summary>
        private sealed class OpeningApplication : IApplication
        {
            private readonly IApplication host;

            public OpeningApplication(IApplication host) => this.host = host;

            public List<ApplicationCommandOpenPlugin> Opened { get; } = new List<ApplicationCommandOpenPlugin>();

            public IBrandingInformation BrandingInformation => this.host.BrandingInformation;
            public IApplicationEnvironment Environment => this.host.Environment;
            public INotificator Notifications => this.host.Notifications;
            public ISettingsProvider Settings => this.host.Settings;
            public PresentationLayer.PrivacySettings PrivacySettings => this.host.PrivacySettings;
            public Account LastSelectedAccount => this.host.LastSelectedAccount;

            public object SendCommand(ApplicationCommand command)
            {
                if (command is ApplicationCommandOpenPlugin open)
                    this.Opened.Add(open);
                return null;
            }
        }
    }
}
