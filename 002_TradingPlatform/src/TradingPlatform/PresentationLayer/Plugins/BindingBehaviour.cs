/*
 * Names the two binding modes, with None as the zero default.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public enum BindingBehaviour
    {
        None,
        Bindable,
    }
}
