/*
 * Lets callers ask whether a given native key is currently down.
 */
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Plugins
{
    public interface INativeKeyboard
    {
        bool IsKeyDown(NativeKey key);
    }
}
