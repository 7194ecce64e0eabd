/*
 * Window states, as read and set through INativeWindow.WindowState.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public enum NativeWindowState
    {
        Normal,
        Minimized,
        Maximized,
    }
}
