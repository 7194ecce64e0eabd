/*
 * Window behavior kinds: normal, popup, or the PopupEditing variant.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public enum NativeWindowBehavior
    {
        Normal,
        Popup,
        PopupEditing,
    }
}
