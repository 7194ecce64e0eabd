using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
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

        /// <summary>The mouse moved to the point, no button held.</summary>
        public void Move(Point at) => this.MouseMoveNative?.Invoke(new NativeMouseEventArgs(NativeMouseButtons.None, 1, at.X, at.Y, 0));

        /// <summary>
        /// A click at the point, or with a second point a drag there, as the control raises it: the mouse comes in
        /// over the point and presses, moves to the second point in steps with the button held, releases and clicks.
        /// With two clicks, the second press of a double click: the control hands on no click after it (WinForms
        /// raises a double click there, which the control doesn't raise).
        /// </summary>
        public void Click(Point at, Point? to = null, NativeMouseButtons button = NativeMouseButtons.Left, int clicks = 1)
        {
            Point end = to ?? at;
            this.MouseEnterNative?.Invoke(new NativeMouseEventArgs(NativeMouseButtons.None, 1, at.X, at.Y, 0));
            this.Move(at);
            this.MouseDownNative?.Invoke(new NativeMouseEventArgs(button, clicks, at.X, at.Y, 0));
            for (int step = 1; end != at && step <= 5; step++)
                this.MouseMoveNative?.Invoke(new NativeMouseEventArgs(button, 1, at.X + (end.X - at.X) * step / 5, at.Y + (end.Y - at.Y) * step / 5, 0));
            this.MouseUpNative?.Invoke(new NativeMouseEventArgs(button, 1, end.X, end.Y, 0));
            if (clicks == 1)
                this.MouseClickNative?.Invoke(new NativeMouseEventArgs(button, 1, end.X, end.Y, 0));
        }

        /// <summary>The mouse wheel turned over the point by the delta given (120 a notch, negative towards the user).</summary>
        public void Wheel(Point at, int delta) => this.MouseWheelNative?.Invoke(new NativeMouseEventArgs(NativeMouseButtons.None, 0, at.X, at.Y, delta));

        /// <summary>
        /// Whether the condition comes true within the seconds given, as the renderers' own threads get to it
        /// (a loaded machine's threads, and the one worker that sorts every table, can lag for seconds).
        /// </summary>
        public static bool WaitFor(Func<bool> condition, int seconds = 15)
        {
            var wait = Stopwatch.StartNew();
            while (!condition() && wait.Elapsed < TimeSpan.FromSeconds(seconds))
                Thread.Sleep(20);
            return condition();
        }

        /// <summary>What the program logs (its log is the standard error stream) while the action runs.</summary>
        public static string Logged(Action action)
        {
            var log = new StringWriter();
            TextWriter error = Console.Error;
            Console.SetError(log);
            try
            {
                action();
            }
            finally
            {
                Console.SetError(error);
            }
            return log.ToString();
        }
    }
}
