using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.Start;

namespace TradingPlatform.Tests.Views
{
    /// <summary>
    /// The program's IApplication with the plugins it is asked to open kept, as no window opens in
    /// the tests; put in place of Application.Instance until the test's FeedChart is disposed.
    /// </summary>
    internal sealed class OpeningApplication : IApplication
    {
        private readonly IApplication host;

        private OpeningApplication(IApplication host, ISettingsProvider settings, PrivacySettings privacySettings)
        {
            this.host = host;
            this.Settings = settings;
            this.PrivacySettings = privacySettings;
        }

        public static OpeningApplication Install() =>
            Install(new OpeningApplication(Application.Instance, Application.Instance.Settings, Application.Instance.PrivacySettings));

        /// <summary>
        /// The start's IApplication with the settings given and what else its constructor gives it,
        /// without the constructor's window timer (the tests have no display).
        /// </summary>
        public static OpeningApplication Install(ISettingsProvider settings) =>
            Install(new OpeningApplication((IApplication)FormatterServices.GetUninitializedObject(typeof(StartApplication)), settings, new PrivacySettings()));

        /// <summary>
        /// What the start's constructor puts on for the program's life (its alert and theme handlers,
        /// its timer) taken off.
        /// </summary>
        public static void TakeOff(StartApplication start)
        {
            Core.Instance.AlertReceived -= (Action<string, string, string, Action, string>)Delegate.CreateDelegate(typeof(Action<string, string, string, Action, string>), start, "OnAlert");
            ThemeManager.Instance.ThemeChanged -= (Action)Delegate.CreateDelegate(typeof(Action), start, "OnThemeChanged");
            ((System.Windows.Forms.Timer)typeof(StartApplication).GetField("timer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(start)).Dispose();
        }

        private static OpeningApplication Install(OpeningApplication application)
        {
            typeof(Application).GetProperty(nameof(Application.Instance)).SetValue(null, application);
            return application;
        }

        public List<ApplicationCommandOpenPlugin> Opened { get; } = new List<ApplicationCommandOpenPlugin>();

        public IBrandingInformation BrandingInformation => this.host.BrandingInformation;
        public IApplicationEnvironment Environment => this.host.Environment;
        public INotificator Notifications => this.host.Notifications;
        public ISettingsProvider Settings { get; }
        public PrivacySettings PrivacySettings { get; }
        public Account LastSelectedAccount => this.host.LastSelectedAccount;

        /// <summary>
        /// An open is kept; the program carries out the other commands.
        /// </summary>
        public object SendCommand(ApplicationCommand command)
        {
            if (!(command is ApplicationCommandOpenPlugin open))
                return this.host.SendCommand(command);
            this.Opened.Add(open);
            return null;
        }
    }
}
