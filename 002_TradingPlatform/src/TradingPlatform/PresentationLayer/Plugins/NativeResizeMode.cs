/*
 * Resize options for a native window, from no resizing to resizing with a grip.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public enum NativeResizeMode
    {
        NoResize,
        CanMinimize,
        CanResize,
        CanResizeWithGrip,
    }
}
