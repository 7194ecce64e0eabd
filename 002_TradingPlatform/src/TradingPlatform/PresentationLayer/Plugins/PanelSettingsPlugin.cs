namespace TradingPlatform.PresentationLayer.Plugins
{
    using System.Collections.Generic;
    using TradingPlatform.BusinessLayer;

    /// <summary>
    /// The plugin whose settings a settings panel shows and applies: its settings as PluginSettings
    /// merges them (the plugin's own, its predefined settings and its hotkeys).
    /// </summary>
    public class PanelSettingsPlugin : ICustomizable, ICustomizableVisualGroups
    {
        private readonly PluginSettings settings;

        public PanelSettingsPlugin(Plugin plugin)
        {
            Plugin = plugin;
            settings = new PluginSettings(plugin);
        }

        public Plugin Plugin { get; }

        public IList<SettingItem> Settings
        {
            get => settings.Settings;
            set => settings.Settings = value;
        }

        public void ProcessSettingsVisualGroups(IList<SettingItem> items) => settings.ProcessSettingsVisualGroups(items);
    }
}
