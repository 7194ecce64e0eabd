namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    public class TimeInTradePlDirection
    {
    }
}
