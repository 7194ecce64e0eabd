namespace TradingPlatform.PresentationLayer.Plugins
{
    public class ActionWrapper
    {
    }
}
