/*
 * Exposes whether the system has the mouse buttons swapped.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public interface INativeSystemParameters
    {
        bool SwapButtons { get; }
    }
}
