/*
 * Taskbar state passed to SetPluginAsTaskBar: none, or shown in the taskbar.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public enum PluginInTaskBarState
    {
        None,
        InTaskbar,
    }
}
