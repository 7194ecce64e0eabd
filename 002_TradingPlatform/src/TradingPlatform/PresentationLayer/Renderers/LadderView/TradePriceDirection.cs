/*
 * Trade price direction: up, unchanged, or down, with Up as zero.
 */
namespace TradingPlatform.PresentationLayer.Renderers.LadderView
{
    public enum TradePriceDirection
    {
        Up,
        NoChanged,
        Down
    }
}
