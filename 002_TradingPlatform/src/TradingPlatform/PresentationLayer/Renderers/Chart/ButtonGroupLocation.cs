/*
 * Position of a button within its group: none, first, last or middle.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public enum ButtonGroupLocation
    {
        None,
        First,
        Last,
        Middle,
    }
}
