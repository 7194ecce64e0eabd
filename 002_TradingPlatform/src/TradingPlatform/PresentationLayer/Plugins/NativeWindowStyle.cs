/*
 * Border styles for a native window, from none to tool window.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public enum NativeWindowStyle
    {
        None,
        SingleBorderWindow,
        ThreeDBorderWindow,
        ToolWindow,
    }
}
