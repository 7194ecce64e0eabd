namespace TradingPlatform.PresentationLayer.Plugins
{
    public class CachingBehavior
    {
    }
}
