/*
 * Lets an object receive a native key event together with its sender and answer with a bool.
 */
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Plugins.Hotkeys
{
    public interface IHotkeyListener
    {
        bool ProcessHotkey(NativeKeyEventArgs args, object sender);
    }
}
