using System;
using System.Drawing;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.Tests.Views
{
    /// <summary>
    /// A native control that is never shown: renderers can be built and driven without a window.
    /// </summary>
    internal class NativeControlStub : IRenderingNativeControl
    {
        public Rectangle Bounds => new Rectangle(Point.Empty, Size);
        public Size Size { get; set; } = new Size(400, 300);
        public INativeLayout Layout { get; set; }
        public bool FocusedNative => false;
        public TradingPlatform.BusinessLayer.NativeModifierKeys ModifierKeys { get; set; }
        public string ToolTip { get; set; }
        public NativeCursors CursorNative { get; set; }
        public bool Visible { get; set; } = true;
#pragma warning disable CS0067
        public event Action<NativeMouseEventArgs> MouseDownNative, MouseMoveNative, MouseUpNative, MouseWheelNative, MouseClickNative, MouseEnterNative, MouseLeaveNative;
        public event Action Resize, OnThemeChangedEvent;
#pragma warning restore CS0067
        public bool Focus() => false;
        public Point PointToScreen(int x, int y) => new Point(x, y);
        public void DisposeImage(nint imageDescriptor) { }
        public void RenderImage(nint imageDescriptor) { }
        public bool CaptureMouse() => false;
        public void ReleaseMouseCapture() { }
        public bool IsDisplayed() => this.Displayed;

        /// <summary>Whether the control counts as shown: a renderer's frames are drawn only then.</summary>
        public bool Displayed { get; set; }
    }
}
