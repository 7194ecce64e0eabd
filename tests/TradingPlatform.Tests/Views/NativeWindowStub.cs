/*
 * Stands in for a native window so panels can be created, initialized and closed in tests without
 * a display. Open takes a panel through the same steps the program uses, with this stub as its
 * window. The panel then asks the stub for rendering controls, and each one is a NativeControlStub
 * sized to the window with a LayoutStub. Close is the one member with real behaviour: it raises
 * ClosingNative and then ClosedNative once, and the closed flag makes later calls do nothing. Most
 * other members return fixed values or do nothing.
 */
using System;
using System.Drawing;
using System.IO;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.DataBinding;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.Start;

namespace TradingPlatform.Tests.Views
{
    /// <summary>
    /// A window that is never shown: a panel can be initialized in it without a display. Its
    /// rendering controls are never-shown controls too; its page (browser) is the one given, if any; its
    /// mouse rests at the corner, no button held.
    /// </summary>
    internal sealed class NativeWindowStub : INativeWindow, INativeMouse
    {
        /// <summary>
        /// The panel of that name as the program opens it (its PluginInfo, its window, Initialize,
        /// Populate), in a window of this kind with the page given.
        /// </summary>
        public static Plugin Open(string name, PluginParameters parameters = null, IHTMLNativeControl page = null)
        {
            Panels.Entry entry = Panels.Find(name);
            // The steps run in the order the program uses: the panel gets its info and window
            // before Initialize, and Populate comes last with the parameters, which may be null.
            Plugin panel = entry.Create();
            panel.PluginInfo = entry.Info();
            // Browser has a private setter, so the page is set here through the object
            // initializer; when no page is given it stays null.
            panel.Window = new NativeWindowStub { Browser = page };
            panel.Initialize();
            panel.Populate(parameters);
            return panel;
        }

        public int MinWidth { get; set; }
        public int MinHeight { get; set; }
        public string Text { get; set; }
        public bool Locked { get; set; }
        /// <summary>
        /// The window always reports itself as not visible, while WindowIsInitialized is always
        /// true.
        /// </summary>
        public bool IsVisibleNative => false;
        public bool WindowIsInitialized => true;
        public bool TopMostNative { get; set; }
        public bool ShowInTaskbarNative { get; set; }
        public NativeWindowState WindowState { get; set; }
        public INativeWindow OwnerNative { get; set; }
        public Rectangle RestoreBoundsNative { get; set; }
        /// <summary>
        /// The stub is its own mouse: its position is always the origin and no button is ever held.
        /// </summary>
        public INativeMouse Mouse => this;
        Point INativeMouse.Position => Point.Empty;
        NativeMouseButtons INativeMouse.Buttons => NativeMouseButtons.None;
        public INativeKeyboard KeyBoard => null;
        public Color BackColor { get; set; }
        public Color BorderExternalColor { get; set; }
        public Color BorderExternalFocusedColor { get; set; }
        public Color BorderInternalColor { get; set; }
        public IHTMLNativeControl Browser { get; private set; }
        public INativeScreens Screen => null;
        public Stream IconStream { set { } }
        public IClipboardManager ClipboardManager => null;
        public bool CloseWindowBySecondClick { get; set; }
        /// <summary>
        /// Bounds always sit at the origin and follow Size, which starts at 600 by 400.
        /// </summary>
        public Rectangle Bounds => new Rectangle(Point.Empty, this.Size);
        public Size Size { get; set; } = new Size(600, 400);
        public INativeLayout Layout => null;
        public bool FocusedNative => false;
#pragma warning disable CS0067
        public event Action<NativeKeyEventArgs> NativeKeyDown, NativeKeyUp;
        public event Action<Size> Resize;
        public event Action WindowLoadedNative, ClosedNative, ActivatedNative, WindowStateChanged, OnActionButtonClick, OnFullScreenButtonClick;
        public event Action<NativeCancelEventArgs> ClosingNative;
        public event Action<NativeMovingCancelEventArgs> Moving;
        public event Action<INativeWindow> LocationChangedNative, VisibleChangedNative, DeactivatedNative, StartMovingWindow, EndMovingWindow;
        public event Action<NativeWindowCaptionButtonType> OnCaptionButtonHoveredChanged;
        public event Action<NativeDragEventArgs> OnDropNative, OnDragOverNative;
#pragma warning restore CS0067
        public void Show(IPlugin owner = null, bool noActivation = false) { }
        public void ShowModal() { }

        /// <summary>
        /// Closes the window as the start's form does: its closing, which the panel may cancel, then its closed
        /// (on which the panel is disposed); a closed window closes no more.
        /// </summary>
        public void Close(PluginClosingContext context = PluginClosingContext.Unknown)
        {
            // The closing arguments carry the context, and a handler may set Cancel on them.
            var closing = new NativeCancelEventArgs { Context = context };
            if (!this.closed)
                this.ClosingNative?.Invoke(closing);
            // A cancelled closing leaves the window open, so a later Close raises ClosingNative
            // again.
            if (this.closed || closing.Cancel)
                return;
            // The flag is set before ClosedNative is raised, so a handler that calls Close again
            // returns at once without raising either event.
            this.closed = true;
            this.ClosedNative?.Invoke();
        }

        private bool closed;

        public void Hide() { }
        public void Restore() { }
        public Guid GetWindowDesktopId() => Guid.Empty;
        public void StartMoving(Point? offsetFromMousePosition = null) { }
        public void DoDragDrop(object[] data) { }
        public string ConvertInputLanguageToEn(string originalString) => originalString;
        /// <summary>
        /// Each rendering control copies the window's Size at the time of the call, because Size is
        /// a struct; a later change to Size does not reach controls already made.
        /// </summary>
        public IRenderingNativeControl CreateRenderingControl(string name) => new NativeControlStub { Size = this.Size, Layout = new LayoutStub() };
        /// <summary>
        /// HTML and splitter controls are always null, so a page reaches a panel only through
        /// Browser.
        /// </summary>
        public IHTMLNativeControl CreateHTMLControl(string name) => null;
        public INativeControl CreateSplitterControl(NativeSplitterType slitterType) => null;
        public void BringToFront() { }
        public void ReinitializeGridStructure(NativeGridDefinition gridDefinition) { }
        public double GetColumnWidthByIndex(int columnIndex) => 0;
        /// <summary>
        /// Both Invoke and InvokeAsync run the callback at once on the calling thread, so work a
        /// panel posts to its window is done before the call returns.
        /// </summary>
        public void Invoke(Action action) => action();
        public TResult InvokeAsync<TResult>(Func<TResult> callback) => callback();
        public bool Focus() => false;
        /// <summary>
        /// With the window at the origin, window points and screen points are the same.
        /// </summary>
        public Point PointToScreen(int x, int y) => new Point(x, y);
        public void OnThemeChanged() { }
        public void Dispose() { }

        /// <summary>Where a control is placed; nothing is placed, as nothing is shown.</summary>
        private sealed class LayoutStub : BindableEntity, INativeLayout
        {
            public NativeHorizontalAlignment HorizontalAlignment { get; set; }
            public NativeVerticalAlignment VerticalAlignment { get; set; }
            public NativeThickness Margin { get; set; } = new NativeThickness();
            /// <summary>
            /// Width and Height start as NaN rather than zero, so every comparison with them is
            /// false until a value is set.
            /// </summary>
            public double Width { get; set; } = double.NaN;
            public double Height { get; set; } = double.NaN;
            public bool Visible { get; set; } = true;
            public int Row { get; set; }
            public int Column { get; set; }
            /// <summary>
            /// Each control spans one row and one column unless told otherwise.
            /// </summary>
            public int RowSpan { get; set; } = 1;
            public int ColumnSpan { get; set; } = 1;
            public NativeThickness MarginRelative { get; private set; }
            public NativeThickness MarginNonClient => this.Margin;
            /// <summary>
            /// Only the value is kept; the parent window and the fixed margin are ignored.
            /// </summary>
            public void SetRelativeMarginType(NativeThickness value, INativeWindow parent, NativeThickness fixedValue = null) => this.MarginRelative = value;
        }
    }
}
