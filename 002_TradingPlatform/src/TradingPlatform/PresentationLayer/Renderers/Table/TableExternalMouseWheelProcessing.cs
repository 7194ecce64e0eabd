/*
 * Delegate for external mouse wheel handling in tables; it gets the event args and modifier keys
 * and returns a bool.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    using TradingPlatform.BusinessLayer.Native;
    using TradingPlatform.PresentationLayer.Plugins;

    public delegate bool TableExternalMouseWheelProcessing(NativeMouseEventArgs e, IModifierKeys keys);
}
