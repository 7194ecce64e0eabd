/*
 * Reports the mouse position as a System.Drawing point, along with the pressed native buttons.
 */
using System.Drawing;
using TradingPlatform.BusinessLayer.Native;

namespace TradingPlatform.PresentationLayer.Plugins
{
    public interface INativeMouse
    {
        Point Position { get; }

        NativeMouseButtons Buttons { get; }
    }
}
