/*
 * Vertical placement of a control within its layout, including stretch.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public enum NativeVerticalAlignment
    {
        Top,
        Center,
        Bottom,
        Stretch,
    }
}
