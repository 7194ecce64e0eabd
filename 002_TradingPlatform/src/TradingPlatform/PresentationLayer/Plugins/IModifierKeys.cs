/*
 * Exposes the current native modifier keys as a read-only property.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public interface IModifierKeys
    {
        TradingPlatform.BusinessLayer.NativeModifierKeys ModifierKeys { get; }
    }
}
