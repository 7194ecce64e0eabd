using System.Drawing;

namespace TradingPlatform.PresentationLayer.Plugins.DOMOrderQueue
{
    /// <summary>
    /// How an order item is drawn: where, and with which colors of its column (empty colors keep
    /// the item's theme colors).
    /// </summary>
    internal class OrderItemDrawOptions
    {
        public OrderItemDrawState State { get; set; }

        public Color BackColor { get; set; } = Color.Empty;

        public Color ForeColor { get; set; } = Color.Empty;
    }
}
