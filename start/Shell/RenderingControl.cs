using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers;

namespace TradingPlatform.Start.Shell
{
    /// <summary>
    /// The control a renderer draws on: shows the HBITMAP that the renderer's BufferedGraphic hands
    /// over and turns the WinForms mouse input into NativeMouseEventArgs.
    /// </summary>
    internal sealed class RenderingControl : Control, IRenderingNativeControl
    {
        private readonly ShellLayout layout;
        private readonly ToolTip toolTip = new ToolTip();
        private Image image;
        private NativeCursors cursor;
        private string toolTipText;

        public RenderingControl(string name)
        {
            this.Name = name;
            this.layout = new ShellLayout(this);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.Selectable, true);
            ThemeManager.Instance.ThemeChanged += this.RaiseThemeChanged;
        }

        public event Action<NativeMouseEventArgs> MouseDownNative;
        public event Action<NativeMouseEventArgs> MouseMoveNative;
        public event Action<NativeMouseEventArgs> MouseUpNative;
        public event Action<NativeMouseEventArgs> MouseWheelNative;
        public event Action<NativeMouseEventArgs> MouseClickNative;
        public event Action<NativeMouseEventArgs> MouseEnterNative;
        public event Action<NativeMouseEventArgs> MouseLeaveNative;
        public event Action OnThemeChangedEvent;
        private event Action resize;
        event Action IRenderingNativeControl.Resize { add => this.resize += value; remove => this.resize -= value; }

        INativeLayout INativeControl.Layout => this.layout;

        public bool FocusedNative => this.Focused;

        NativeModifierKeys IModifierKeys.ModifierKeys => (NativeModifierKeys)(int)Control.ModifierKeys;

        public NativeCursors CursorNative
        {
            get => this.cursor;
            set
            {
                this.cursor = value;
                this.OnUi(() => this.Cursor = WinFormsCursor(value));
            }
        }

        public string ToolTip
        {
            get => this.toolTipText;
            set
            {
                if (value == this.toolTipText)
                    return;
                this.toolTipText = value;
                this.OnUi(() => this.toolTip.SetToolTip(this, value));
            }
        }

        /// <summary>
        /// The renderer that draws on this control (it takes the mouse from it).
        /// </summary>
        public object Renderer => this.MouseDownNative?.GetInvocationList()[0].Target;

        public Point PointToScreen(int x, int y) => this.PointToScreen(new Point(x, y));

        public bool CaptureMouse()
        {
            this.Capture = true;
            return this.Capture;
        }

        public void ReleaseMouseCapture() => this.Capture = false;

        /// <summary>
        /// Asked from the rendering threads: whether the control is on screen with a size to draw.
        /// </summary>
        public bool IsDisplayed() => this.IsHandleCreated && !this.IsDisposed && this.Visible && this.Width > 0 && this.Height > 0;

        /// <summary>
        /// Called on a rendering thread while the handle is alive: the picture is copied at once and
        /// shown on the UI thread.
        /// </summary>
        public void RenderImage(nint imageDescriptor)
        {
            if (imageDescriptor == IntPtr.Zero || !this.IsHandleCreated || this.IsDisposed)
                return;
            Image next = Image.FromHbitmap(imageDescriptor);
            this.OnUi(() =>
            {
                Image old = this.image;
                this.image = next;
                old?.Dispose();
                this.Invalidate();
            });
        }

        /// <summary>
        /// Frees a handle made by Bitmap.GetHbitmap: a GDI object on Windows, a libgdiplus image under Mono elsewhere.
        /// </summary>
        public void DisposeImage(nint imageDescriptor)
        {
            if (imageDescriptor == IntPtr.Zero)
                return;
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                DeleteObject(imageDescriptor);
            else
                GdipDisposeImage(imageDescriptor);
        }

        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr handle);

        [DllImport("gdiplus.dll")]
        private static extern int GdipDisposeImage(IntPtr image);

        protected override void OnPaint(PaintEventArgs e)
        {
            if (this.image != null)
                e.Graphics.DrawImageUnscaled(this.image, 0, 0);
            else
                e.Graphics.Clear(ThemeManager.Instance.CurrentTheme.PrimaryBackColor);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            this.resize?.Invoke();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            this.resize?.Invoke();
        }

        /// <summary>
        /// Coming into view (a tab brought forward), the renderer draws what it skipped while hidden.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (this.Visible)
                this.resize?.Invoke();
        }

        /// <summary>
        /// Arrow keys and the like reach the window's key events rather than moving the focus.
        /// </summary>
        protected override bool IsInputKey(Keys keyData) => true;

        protected override void OnMouseDown(MouseEventArgs e)
        {
            this.Focus();
            this.MouseDownNative?.Invoke(new NativeMouseEventArgs(e));
        }

        protected override void OnMouseUp(MouseEventArgs e) => this.MouseUpNative?.Invoke(new NativeMouseEventArgs(e));

        protected override void OnMouseMove(MouseEventArgs e) => this.MouseMoveNative?.Invoke(new NativeMouseEventArgs(e));

        protected override void OnMouseWheel(MouseEventArgs e) => this.MouseWheelNative?.Invoke(new NativeMouseEventArgs(e));

        protected override void OnMouseClick(MouseEventArgs e) => this.MouseClickNative?.Invoke(new NativeMouseEventArgs(e));

        /// <summary>
        /// The hovered control takes the focus, so the wheel (sent to the focused control under Mono) reaches it.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e)
        {
            this.Focus();
            this.MouseEnterNative?.Invoke(this.MouseHere());
        }

        protected override void OnMouseLeave(EventArgs e) => this.MouseLeaveNative?.Invoke(this.MouseHere());

        private NativeMouseEventArgs MouseHere()
        {
            Point p = this.PointToClient(Control.MousePosition);
            return new NativeMouseEventArgs(NativeMouseButtons.None, 0, p.X, p.Y, 0);
        }

        private static Cursor WinFormsCursor(NativeCursors cursor)
        {
            switch (cursor)
            {
                case NativeCursors.VSplit: return Cursors.VSplit;
                case NativeCursors.HSplit: return Cursors.HSplit;
                case NativeCursors.Hand: return Cursors.Hand;
                case NativeCursors.Cross: return Cursors.Cross;
                case NativeCursors.SizeAll: return Cursors.SizeAll;
                case NativeCursors.SizeNS: return Cursors.SizeNS;
                default: return Cursors.Default;
            }
        }

        private void RaiseThemeChanged() => this.OnUi(() => this.OnThemeChangedEvent?.Invoke());

        private void OnUi(Action action)
        {
            if (this.IsDisposed)
                return;
            if (this.InvokeRequired)
                this.BeginInvoke(action);
            else
                action();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ThemeManager.Instance.ThemeChanged -= this.RaiseThemeChanged;
                this.image?.Dispose();
                this.toolTip.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
