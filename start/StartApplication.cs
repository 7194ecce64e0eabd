using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer;
using TradingPlatform.PresentationLayer.Exporting;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers;

namespace TradingPlatform.Start
{
    /// <summary>
    /// The program's IApplication: opens the panels it knows into the main window and carries out
    /// the commands the platform sends, as far as this program has them.
    /// </summary>
    internal sealed partial class StartApplication : IApplication, INotificator, IBrandingInformation, IApplicationEnvironment
    {
        private readonly INativeWindowFactory factory;
        private readonly MainWindow mainWindow;
        private readonly List<Plugin> plugins = new List<Plugin>();
        private readonly List<IExporter> exporters = new List<IExporter> { new SeparatedValuesExporter() };
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = PresentationLayer.Plugins.Application.TIMER_PERIOD };

        public StartApplication(INativeWindowFactory factory, MainWindow mainWindow, Symbol symbol)
        {
            this.factory = factory;
            this.mainWindow = mainWindow;
            this.Settings = new SettingsStore(symbol);
            // A tick runs inside Mono's message wait, past the factory's filter, so it takes the
            // drawing lock itself: the panels' timers lay out text (the ladder's and tables' sizes).
            this.timer.Tick += (s, e) =>
            {
                lock (BufferedGraphic.DrawingLock)
                    this.plugins.ToList().ForEach(p => p.OnAsyncTimer());
            };
            this.timer.Start();
            ThemeManager.Instance.ThemeChanged += this.OnThemeChanged;
            Core.Instance.AlertReceived += this.OnAlert;
        }

        public ISettingsProvider Settings { get; }

        public INotificator Notifications => this;

        public PrivacySettings PrivacySettings { get; } = new PrivacySettings();

        public Account LastSelectedAccount { get; private set; }

        public IBrandingInformation BrandingInformation => this;

        public IApplicationEnvironment Environment => this;

        public string ApplicationName => "TradingPlatform";

        public string HelpCustomURL => null;

        public string GitCustomURL => null;

        public string[] GetResourceNames() => new string[0];

        public Stream GetResource(string name) => null;

        public void OpenInExternalBrowser(string url) => Process.Start(url);

        /// <summary>
        /// Gives back the plugin that an open command opened, else null.
        /// </summary>
        public object SendCommand(ApplicationCommand command)
        {
            switch (command)
            {
                case ApplicationCommandOpenPlugin open:
                    return this.Open(open);
                case ApplicationCommandPlaySound sound:
                    this.factory.PlaySound(sound.SoundPath ?? sound.SoundName);
                    break;
                case ApplicationCommandSetFullScreenMode fullScreen:
                    this.factory.SetFullScreenMode(fullScreen.Plugin, fullScreen.Fullscreen);
                    break;
                case ApplicationCommandMakeScreenshot screenshot:
                    this.factory.SaveScreentshotToClipboard(screenshot.Window);
                    break;
                case ApplicationCommandSetLastSelectedAccount account:
                    this.LastSelectedAccount = account.Account;
                    break;
                case ApplicationCommandSelectPlugins select:
                    select.SelectedPluginsCallback?.Invoke(this.factory.SelectPlugins(this.plugins.Where(p => p != select.Initiator).Cast<IPlugin>().ToList(), select.Initiator));
                    break;
                case ApplicationCommandSimbolLinkingOut linking:
                    this.Link(linking.plugin, linking.Symbol);
                    break;
                case ApplicationCommandApplySymbolLinking linking:
                    this.Link(linking.plugin, linking.Symbol);
                    break;
                case ApplicationCommandGetExporters getExporters:
                    getExporters.Callback?.Invoke(this.exporters);
                    break;
                case ApplicationCommandExport export:
                    this.exporters.First(e => e.Name == export.ExporterName).Export(export.exporterParams);
                    break;
                case ApplicationCommandOpenFile openFile:
                    string path = this.factory.CreateNativeOpenFileDialog().Show(openFile.Filter, openFile.extensions, openFile.FileName, openFile.InitialDirectory);
                    if (path != null)
                        openFile.callBack?.Invoke(path);
                    break;
                case ApplicationCommandGetPlugins getPlugins:
                    getPlugins.CommandCallback?.Invoke(Panels.Built.Select(e => (IPluginInfoBase)e.Info()).ToArray());
                    break;
                case ApplicationCommandSaveTemplate saveTemplate:
                    string name = PanelTemplates.AskName(this.mainWindow, saveTemplate.ProposedName);
                    foreach (Plugin panel in name == null ? new List<IPlugin>() : saveTemplate.Panels)
                        PanelTemplates.Save(panel.PluginInfo.Name, name, panel.SettingsToDuplicate);
                    break;
                case ApplicationCommandGetTemplatesForPlugin getTemplates:
                    getTemplates.Callback?.Invoke(PanelTemplates.Names(getTemplates.PluginName));
                    break;
                case ApplicationCommandGetSettingsFromTemplate fromTemplate:
                    fromTemplate.Callback?.Invoke(PanelTemplates.Settings(fromTemplate.PluginName, fromTemplate.TemplateName));
                    break;
                default:
                    Core.Instance.Loggers.Log($"{command.GetType().Name} ({command.CommandType}): this program does not carry it out");
                    break;
            }
            return null;
        }

        /// <summary>
        /// A context menu is shown natively; a panel this program has is created, initialized,
        /// populated and docked into the main window (on the UI thread).
        /// </summary>
        private Plugin Open(ApplicationCommandOpenPlugin command)
        {
            // Windows are made on the UI thread, whichever thread the command comes from.
            if (this.mainWindow?.InvokeRequired == true)
                return (Plugin)this.mainWindow.Invoke(() => this.Open(command));
            if (command.Parameters?.GetValue<NativeContextMenu>(PluginArgNames.sender, null) is NativeContextMenu menu)
            {
                this.factory.DisplayContextMenu(menu);
                return null;
            }
            if (this.OpenEditor(command))
                return null;
            if (command.Name == ExportPlugin.EXPORT_SCREEN)
            {
                this.Export(command.Parameters.GetValue<ExporterData>(PluginArgNames.plugin, null));
                return null;
            }
            Panels.Entry entry = Panels.Find(command.Name);
            if (entry == null)
            {
                Core.Instance.Loggers.Log($"{nameof(ApplicationCommandOpenPlugin)}: this program has no panel named '{command.Name}'");
                return null;
            }
            Plugin plugin = command.UseExisting ? this.plugins.FirstOrDefault(p => p.Name == entry.Name) : null;
            if (plugin == null)
            {
                plugin = entry.Create();
                plugin.PluginInfo = entry.Info();
                plugin.Window = this.factory.CreateNativeWindow(plugin.PluginInfo.WindowParameters);
                plugin.Window.NativeKeyDown += args => PanelHotkeys.OnKeyDown(plugin, args);
                plugin.Window.NativeKeyUp += plugin.OnKeyUp;
                plugin.BeforeDispose += p => this.plugins.Remove(p);
                plugin.AllowDataExport = plugin is TablePlugin;
                plugin.Initialize();
                plugin.Populate(command.Parameters);
                this.plugins.Add(plugin);
                this.mainWindow.Dock(plugin, entry.Area);
                plugin.UpdateLayout();
            }
            // A pop-up's opener (a drop-down list's field) is called back when it closes, a panel's when it opens.
            if (entry.Area == PanelArea.Window)
                plugin.BeforeDispose += p => command.CommandCallback?.Invoke(p);
            else
                command.CommandCallback?.Invoke(plugin);
            // A duplicate takes the settings of the panel it is made from after its opener's callback, which gives it
            // the panel's symbol again: a depth or ladder given a symbol sets its info strip's items by the netting.
            if (command.CreatePluginInitialInfo?.Settings != null)
                plugin.Settings = command.CreatePluginInitialInfo.Settings;
            return plugin;
        }

        /// <summary>
        /// The export screen the shortest way: the file is asked for with the save dialog and the
        /// panel's data is written there as comma separated values.
        /// </summary>
        private void Export(ExporterData data)
        {
            string path = this.factory.CreateNativeSaveFileDialog().Show("CSV files (*.csv)|*.csv|All files (*.*)|*.*", data.PanelName + ".csv");
            if (path != null)
                this.exporters[0].Export(new ExporterParams { exporterData = data, SeparatorItem = ExporterSeparatorItem.Comma, FilePath = path });
        }

        /// <summary>
        /// Gives the symbol to the other panels of the same link colour.
        /// </summary>
        private void Link(Plugin source, Symbol symbol)
        {
            if (source == null || symbol == null || source.SymbolLinkColor == PresentationLayer.Plugins.LinkState.BaseColor)
                return;
            foreach (Plugin plugin in this.plugins.Where(p => p != source && p.AllowSymbolLinking && p.SymbolLinkColor == source.SymbolLinkColor))
            {
                plugin.ChangingSymbolFromLinkingIn = true;
                plugin.CurrentSymbol = symbol;
                plugin.ChangingSymbolFromLinkingIn = false;
            }
        }

        private void OnThemeChanged()
        {
            this.factory.OnThemeChanged();
            this.plugins.ForEach(p => p.OnThemeChanged());
        }

        public void ShowMessageBox(MessageBoxParameters parameters, string marker = null)
        {
            var result = (MessageBoxResult)MessageBox.Show(this.mainWindow, parameters.Message, this.mainWindow.Text, (MessageBoxButtons)parameters.Buttons);
            parameters.Callback?.Invoke(result);
        }

        public void ShowNotification(NotificationParameters parameters) => this.mainWindow.Status = $"{parameters.Title}: {parameters.Text}";
    }
}
