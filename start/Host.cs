using System;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.Start.Shell;
using WinForms = System.Windows.Forms;

namespace TradingPlatform.Start
{
    internal static partial class Program
    {
        /// <summary>
        /// Starts the stand-in connection on the feed, what the platform's code needs at start, the
        /// IApplication and the main window with the panels this program has.
        /// </summary>
        static partial void Run(string feedPath)
        {
            WinForms.Application.EnableVisualStyles();
            Resources.Initialize();
            ThemeManager.Instance.ReloadTheme(ThemeName);

            Symbol symbol = Core.Instance.Symbols.FirstOrDefault();
            var mainWindow = new MainWindow(symbol?.Name);
            var application = new StartApplication(CreateWindowFactory(), mainWindow, symbol);
            typeof(PresentationLayer.Plugins.Application).GetProperty(nameof(PresentationLayer.Plugins.Application.Instance)).SetValue(null, application);

            foreach (Panels.Entry panel in Panels.All)
                application.SendCommand(new ApplicationCommandOpenPlugin { Name = panel.Name, Parameters = new PluginParameters().Add("symbol", symbol) });
            WinForms.Application.Run(mainWindow);
        }

        private const string ThemeName = "Default";

        /// <summary>
        /// NativeWindowFactoryManager finds a factory only on Windows; elsewhere the start's own is used.
        /// </summary>
        private static INativeWindowFactory CreateWindowFactory()
        {
            try
            {
                return NativeWindowFactoryManager.GetCurrentNativeWindowFactory() ?? new WindowFactory();
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine($"{ex.Message} Using the start's WinForms window factory.");
                return new WindowFactory();
            }
        }
    }
}
