/*
 * Plugin lifecycle stages spaced by tens, so their numeric values follow their order.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public enum PluginState
    {
        None = 0,
        Constructor = 10,
        WindowCreated = 20,
        Initialized = 30,
        SettingsApplied = 40,
        Populated = 50,
    }
}
