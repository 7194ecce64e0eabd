namespace TradingPlatform.PresentationLayer.Plugins
{
    public class NotificationParameters
    {
    }
}
