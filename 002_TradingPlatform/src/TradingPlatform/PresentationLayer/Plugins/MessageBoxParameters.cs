namespace TradingPlatform.PresentationLayer.Plugins
{
    public class MessageBoxParameters
    {
    }
}
