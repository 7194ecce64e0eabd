namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    public class LongDecimalConverter
    {
    }
}
