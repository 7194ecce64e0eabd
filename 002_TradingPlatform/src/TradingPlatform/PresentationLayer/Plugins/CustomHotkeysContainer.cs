namespace TradingPlatform.PresentationLayer.Plugins
{
    public class CustomHotkeysContainer
    {
    }
}
