/*
 * Horizontal placement of a control within its layout, including stretch.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public enum NativeHorizontalAlignment
    {
        Left,
        Center,
        Right,
        Stretch,
    }
}
