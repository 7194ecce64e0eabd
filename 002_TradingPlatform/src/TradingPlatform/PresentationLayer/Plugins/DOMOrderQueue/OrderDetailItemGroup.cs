namespace TradingPlatform.PresentationLayer.Plugins.DOMOrderQueue
{
    public class OrderDetailItemGroup
    {
    }
}
