/*
 * Orientation passed when a window creates a splitter control.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public enum NativeSplitterType
    {
        Horizontal,
        Vertical,
    }
}
