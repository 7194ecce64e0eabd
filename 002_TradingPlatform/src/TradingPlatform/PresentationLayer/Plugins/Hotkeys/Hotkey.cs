namespace TradingPlatform.PresentationLayer.Plugins.Hotkeys
{
    public class Hotkey
    {
    }
}
