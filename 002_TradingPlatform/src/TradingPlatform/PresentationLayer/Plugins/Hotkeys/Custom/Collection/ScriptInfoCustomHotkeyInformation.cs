namespace TradingPlatform.PresentationLayer.Plugins.Hotkeys.Custom.Collection
{
    public class ScriptInfoCustomHotkeyInformation<T>
    {
    }
}
