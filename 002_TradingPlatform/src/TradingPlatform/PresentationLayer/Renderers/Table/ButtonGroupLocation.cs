/*
 * Button position within a group: none, first, last, or middle.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    public enum ButtonGroupLocation
    {
        None,
        First,
        Last,
        Middle
    }
}
