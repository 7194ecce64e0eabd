namespace TradingPlatform.PresentationLayer.Plugins
{
    public class HotkeyInformation
    {
    }
}
