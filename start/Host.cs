using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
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
            Core.Instance.Connections.Connect(feedPath);
            AppDomain.CurrentDomain.Load("ATRDistance");
            Resources.Initialize();
            LoadTheme();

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
        /// ThemeManager reads the colours file of the themes folder. While the folder's name is a
        /// hidden string (the table ships blank), that path can't be built; the theme then takes the
        /// same file's colours, shipped in Themes/ beside the program, through Theme.ApplyColors.
        /// </summary>
        internal static void LoadTheme()
        {
            try
            {
                ThemeManager.Instance.ReloadTheme(ThemeName);
            }
            catch (ArgumentException ex)
            {
                Console.Error.WriteLine($"themes folder: {ex.Message}");
            }
            if (!ThemeManager.Instance.CurrentTheme.PrimaryBackColor.IsEmpty)
                return;
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Themes", "css", "colors.css");
            var colors = File.ReadLines(file).Select(line => Regex.Match(line, @"--(\w+):\s*(#[0-9a-fA-F]{6});")).Where(m => m.Success)
                .ToDictionary(m => m.Groups[1].Value, m => ColorTranslator.FromHtml(m.Groups[2].Value));
            ThemeManager.Instance.CurrentTheme.ApplyColors(colors);
        }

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
