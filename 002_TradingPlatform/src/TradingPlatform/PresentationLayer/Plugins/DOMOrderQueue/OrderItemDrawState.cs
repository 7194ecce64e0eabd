namespace TradingPlatform.PresentationLayer.Plugins.DOMOrderQueue
{
    public enum OrderItemDrawState
    {
    }
}
