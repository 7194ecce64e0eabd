/*
 * Cursor shapes that a native rendering control can show.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public enum NativeCursors
    {
        Default,
        VSplit,
        Hand,
        Cross,
        None,
        HSplit,
        SizeAll,
        SizeNS,
    }
}
