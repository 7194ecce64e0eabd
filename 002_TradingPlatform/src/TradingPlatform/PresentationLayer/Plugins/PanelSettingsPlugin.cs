namespace TradingPlatform.PresentationLayer.Plugins
{
    /// <summary>
    /// The plugin whose settings a settings panel shows and applies.
    /// </summary>
    public class PanelSettingsPlugin
    {
        public PanelSettingsPlugin(Plugin plugin)
        {
            Plugin = plugin;
        }

        public Plugin Plugin { get; }
    }
}
