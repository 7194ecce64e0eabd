namespace TradingPlatform.PresentationLayer.Plugins.DOMOrderQueue
{
    /// <summary>
    /// Where an order item is drawn.
    /// </summary>
    public enum OrderItemDrawState
    {
        Normal,
        Popup
    }
}
