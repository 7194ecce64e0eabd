namespace TradingPlatform.PresentationLayer.Plugins
{
    using System.IO;
    using TradingPlatform.BusinessLayer;
    /// <summary>
    /// The host application as the plugins see it (Application.Instance).
    /// </summary>
    public interface IApplication
    {
        IBrandingInformation BrandingInformation { get; }

        IApplicationEnvironment Environment { get; }

        INotificator Notifications { get; }

        ISettingsProvider Settings { get; }

        PrivacySettings PrivacySettings { get; }

        Account LastSelectedAccount { get; }

        /// <summary>
        /// Carries out a command (open a plugin, save a template, ...); what it gives back depends on
        /// the command.
        /// </summary>
        object SendCommand(ApplicationCommand command);
    }

    /// <summary>
    /// The brand the application runs under: its name, its own links and its resources.
    /// </summary>
    public interface IBrandingInformation
    {
        string ApplicationName { get; }

        string HelpCustomURL { get; }

        string GitCustomURL { get; }

        string[] GetResourceNames();

        Stream GetResource(string name);
    }

    /// <summary>
    /// What the application can ask of the system it runs on.
    /// </summary>
    public interface IApplicationEnvironment
    {
        void OpenInExternalBrowser(string url);
    }
}
