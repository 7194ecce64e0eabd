/*
 * Native control contract that adds focus, focus state and layout to bounds and screen-point
 * mapping.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public interface INativeControl : IBound, IPointToScreen
    {
        bool Focus();
        INativeLayout Layout { get; }

        bool FocusedNative { get; }
    }
}
