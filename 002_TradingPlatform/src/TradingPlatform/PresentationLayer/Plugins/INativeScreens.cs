/*
 * Gives the primary screen and an array of all screens.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public interface INativeScreens
    {
        NativeScreen PrimaryScreen { get; }

        NativeScreen[] AllScreens { get; }
    }
}
