/*
 * Native drawing surface that renders images passed as a descriptor. It raises mouse events for
 * down, move, up, wheel, click, enter and leave, plus resize and theme events. It also handles the
 * cursor, mouse capture and visibility.
 */
using System;
using TradingPlatform.BusinessLayer.Native;

namespace TradingPlatform.PresentationLayer.Plugins
{
    public interface IRenderingNativeControl : INativeControl, IBound, IPointToScreen, IDisposeImage, IModifierKeys, ITooltip
    {
        /// <summary>
        /// nint is a pointer-sized integer, so the descriptor width follows the process bitness.
        /// </summary>
        void RenderImage(nint imageDescriptor);

        event Action<NativeMouseEventArgs> MouseDownNative;

        event Action<NativeMouseEventArgs> MouseMoveNative;

        event Action<NativeMouseEventArgs> MouseUpNative;

        event Action<NativeMouseEventArgs> MouseWheelNative;

        event Action<NativeMouseEventArgs> MouseClickNative;

        event Action<NativeMouseEventArgs> MouseEnterNative;

        event Action<NativeMouseEventArgs> MouseLeaveNative;

        event Action Resize;

        event Action OnThemeChangedEvent;

        NativeCursors CursorNative { get; set; }

        bool CaptureMouse();

        void ReleaseMouseCapture();

        bool Visible { get; set; }

        bool IsDisplayed();
    }
}
