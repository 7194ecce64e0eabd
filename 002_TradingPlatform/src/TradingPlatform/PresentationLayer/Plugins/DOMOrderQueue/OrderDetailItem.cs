namespace TradingPlatform.PresentationLayer.Plugins.DOMOrderQueue
{
    public class OrderDetailItem
    {
    }
}
