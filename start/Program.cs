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
    internal static class Program
    {
        /// <summary>
        /// Starts a stand-in connection on each feed file named on the command line, what the
        /// platform's code needs at start, the IApplication and the main window with the panels
        /// this program has; the connections' replays start once the main window is shown.
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length == 0 || !args.All(File.Exists))
            {
                Console.Error.WriteLine("usage: TradingPlatform.Start <feed file>...   (one symbol a file; format: README.md, samples: stubs/TradingPlatform.BusinessLayer/sample-es.csv, sample-nq.csv)");
                return 2;
            }
            foreach (string feed in args)
            {
                try
                {
                    Core.Instance.Connections.Connect(Path.GetFullPath(feed));
                }
                catch (Exception ex) when (ex is FormatException || ex is IOException)
                {
                    Console.Error.WriteLine($"{feed}: {ex.Message}");
                    return 1;
                }
            }
            AppDomain.CurrentDomain.Load("ATRDistance");
            WinForms.Application.EnableVisualStyles();
            Resources.Initialize();
            LoadTheme();

            Symbol symbol = Core.Instance.Symbols.FirstOrDefault();
            var mainWindow = new MainWindow(symbol?.Name);
            var application = new StartApplication(CreateWindowFactory(), mainWindow, symbol);
            typeof(PresentationLayer.Plugins.Application).GetProperty(nameof(PresentationLayer.Plugins.Application.Instance)).SetValue(null, application);

            // The panels open and the main window shows (WinForms lays out their text) before the loop's first
            // message, which takes the drawing lock: the UI thread takes it here, and lets go of it when idle.
            System.Threading.Monitor.Enter(BufferedGraphic.DrawingLock);
            foreach (Panels.Entry panel in Panels.Built)
                application.SendCommand(new ApplicationCommandOpenPlugin { Name = panel.Name, Parameters = new PluginParameters().Add("symbol", symbol) });
            // The panels listen to the symbols now: the replays start, and none of their trades goes unseen.
            mainWindow.Shown += (sender, e) => Core.Instance.Connections.StartReplays();
            WinForms.Application.Run(mainWindow);
            return 0;
        }

        private const string ThemeName = "Default";

        /// <summary>
        /// ThemeManager reads the colours file of the themes folder. While the folder's name is a
        /// hidden string (the table ships blank), that folder can't be found; the theme then takes the
        /// same file's colours, shipped in Themes/ beside the program, through Theme.ApplyColors.
        /// </summary>
        internal static void LoadTheme()
        {
            try
            {
                ThemeManager.Instance.ReloadTheme(ThemeName);
            }
            catch (Exception ex) when (ex is ArgumentException || ex is IOException)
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
