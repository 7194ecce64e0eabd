namespace TradingPlatform.PresentationLayer.Plugins.Hotkeys.Custom
{
    public class CustomHotkeyInformation
    {
    }
}
