using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.Tests.Views
{
    /// <summary>
    /// The program's IApplication with the plugins it is asked to open kept, as no window opens in
    /// the tests; put in place of Application.Instance until the test's FeedChart is disposed.
    /// </summary>
    internal sealed class OpeningApplication : IApplication
    {
        private readonly IApplication host;

        private OpeningApplication(IApplication host) => this.host = host;

        public static OpeningApplication Install()
        {
            var application = new OpeningApplication(Application.Instance);
            typeof(Application).GetProperty(nameof(Application.Instance)).SetValue(null, application);
            return application;
        }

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
