/*
 * Scroll modes: None at zero, then Up, Down, and NoScroll.
 */
namespace TradingPlatform.PresentationLayer.Renderers.LadderView
{
    public enum ScrollMode
    {
        None,
        Up, Down, NoScroll
    }
}
