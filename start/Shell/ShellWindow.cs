/*
 * Hosts a plugin as a Windows Forms form and turns the form's own events into the platform's
 * native window events. The plugin asks the window to create rendering, HTML and splitter
 * controls. Each one is added to the form and placed by its ShellLayout on the grid set through
 * ReinitializeGridStructure, and the form re-arranges them on every layout pass. Close records why
 * the window closes so the closing event can report it. Window state is tracked separately for
 * embedded windows, and calls from other threads are marshalled to the form's thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.Start.Shell
{
    /// <summary>
    /// A plugin's window: a form holding the plugin's rendering controls, placed by their layouts on
    /// the window's grid. The main window embeds a panel's window (TopLevel off); other windows stand alone.
    /// </summary>
    internal sealed class ShellWindow : Form, INativeWindow, INativeMouse, INativeKeyboard
    {
        /// <summary>
        /// The form's own layout, returned as its INativeControl layout.
        /// </summary>
        private readonly ShellLayout layout;
        /// <summary>
        /// Keys currently held, added in OnKeyDown and removed in OnKeyUp, for IsKeyDown.
        /// </summary>
        private readonly HashSet<NativeKey> keysDown = new HashSet<NativeKey>();
        /// <summary>
        /// Null until ReinitializeGridStructure is called. Without it, each cell is the whole
        /// client area.
        /// </summary>
        private NativeGridDefinition grid;
        /// <summary>
        /// Set by Close, then read and reset to Unknown in OnFormClosing.
        /// </summary>
        private PluginClosingContext closingContext;
        /// <summary>
        /// The state reported while the form is embedded, where Form.WindowState does not apply.
        /// </summary>
        private NativeWindowState embeddedState;
        private NativeWindowCaptionButtonType hoveredCaptionButton;
        private bool loaded;
        /// <summary>
        /// Null unless the parameters ask for a browser, in which case Browser is null too.
        /// </summary>
        private readonly HtmlPage.Page browser;

        public ShellWindow(NativeWindowParameters parameters, INativeScreens screens, IClipboardManager clipboard)
        {
            this.layout = new ShellLayout(this);
            this.Screen = screens;
            this.ClipboardManager = clipboard;
            this.KeyPreview = true;
            this.StartPosition = FormStartPosition.CenterScreen;
            // Every style except None gets a sizable border.
            this.FormBorderStyle = parameters.WindowStyle == NativeWindowStyle.None ? FormBorderStyle.None : FormBorderStyle.Sizable;
            this.TopMost = parameters.Topmost;
            this.ShowInTaskbar = parameters.ShowInTaskbar;
            // A window whose plugin draws an HTML view shows it on the stand-in page.
            if (parameters.BrowserUsageType != BrowserUsageType.None)
                this.Controls.Add(this.browser = new HtmlPage.Page());
        }

        public event Action<NativeKeyEventArgs> NativeKeyDown;
        public event Action<NativeKeyEventArgs> NativeKeyUp;
        public event Action WindowLoadedNative;
        public event Action ClosedNative;
        public event Action<NativeCancelEventArgs> ClosingNative;
        public event Action<NativeMovingCancelEventArgs> Moving;
        public event Action<INativeWindow> LocationChangedNative;
        public event Action<INativeWindow> VisibleChangedNative;
        public event Action ActivatedNative;
        public event Action<INativeWindow> DeactivatedNative;
        public event Action WindowStateChanged;
        public event Action OnActionButtonClick;
        public event Action OnFullScreenButtonClick;
        public event Action<NativeWindowCaptionButtonType> OnCaptionButtonHoveredChanged;
        public event Action<INativeWindow> StartMovingWindow;
        public event Action<INativeWindow> EndMovingWindow;
        public event Action<NativeDragEventArgs> OnDropNative;
        public event Action<NativeDragEventArgs> OnDragOverNative;
        private event Action<Size> resize;
        /// <summary>
        /// Form already has a Resize event of a different type, so the interface's Resize is
        /// implemented explicitly over a private event raised from OnSizeChanged.
        /// </summary>
        event Action<Size> INativeWindow.Resize { add => this.resize += value; remove => this.resize -= value; }

        /// <summary>
        /// Changes one side of MinimumSize and keeps the other.
        /// </summary>
        public int MinWidth { get => this.MinimumSize.Width; set => this.MinimumSize = new Size(value, this.MinimumSize.Height); }

        public int MinHeight { get => this.MinimumSize.Height; set => this.MinimumSize = new Size(this.MinimumSize.Width, value); }

        public bool Locked { get; set; }

        public bool IsVisibleNative => this.Visible;

        public bool WindowIsInitialized => this.loaded;

        public bool TopMostNative { get => this.TopMost; set => this.TopMost = value; }

        public bool ShowInTaskbarNative { get => this.ShowInTaskbar; set => this.ShowInTaskbar = value; }

        /// <summary>
        /// A window docked in the main window keeps its state itself; the main window follows it.
        /// </summary>
        NativeWindowState INativeWindow.WindowState
        {
            // The cast goes through the numeric values of both enums, so their members must line
            // up.
            get => this.TopLevel ? (NativeWindowState)(int)this.WindowState : this.embeddedState;
            set
            {
                // A top-level form raises WindowStateChanged through OnSizeChanged. An embedded
                // one raises it here, and only when the state actually changes.
                if (this.TopLevel)
                    this.WindowState = (FormWindowState)(int)value;
                else if (this.embeddedState != value)
                {
                    this.embeddedState = value;
                    this.WindowStateChanged?.Invoke();
                }
            }
        }

        public INativeWindow OwnerNative { get; set; }

        /// <summary>
        /// Writing sets the current bounds, not the saved restore bounds.
        /// </summary>
        public Rectangle RestoreBoundsNative { get => this.RestoreBounds; set => this.Bounds = value; }

        public INativeMouse Mouse => this;

        public INativeKeyboard KeyBoard => this;

        public Color BorderExternalColor { get; set; }

        public Color BorderExternalFocusedColor { get; set; }

        public Color BorderInternalColor { get; set; }

        public IHTMLNativeControl Browser => this.browser?.Model;

        public INativeScreens Screen { get; }

        public Stream IconStream
        {
            set
            {
                // A null stream keeps the current icon.
                if (value != null)
                    this.Icon = new Icon(value);
            }
        }

        public IClipboardManager ClipboardManager { get; }

        public bool CloseWindowBySecondClick { get; set; }

        INativeLayout INativeControl.Layout => this.layout;

        public bool FocusedNative => this.ContainsFocus;

        Point INativeMouse.Position => Control.MousePosition;

        NativeMouseButtons INativeMouse.Buttons => (NativeMouseButtons)(int)Control.MouseButtons;

        public bool IsKeyDown(NativeKey key) => this.keysDown.Contains(key);

        /// <summary>
        /// Owner and noActivation are ignored; the form is shown modeless.
        /// </summary>
        public void Show(IPlugin owner = null, bool noActivation = false) => this.Show();

        /// <summary>
        /// Blocks until the window is closed.
        /// </summary>
        public void ShowModal() => this.ShowDialog();

        public void Close(PluginClosingContext context = PluginClosingContext.Unknown)
        {
            // Stored before closing so OnFormClosing can pass the reason to ClosingNative.
            this.closingContext = context;
            // From another thread, the close is posted without waiting.
            this.OnUi(base.Close);
        }

        public void Restore() => this.WindowState = FormWindowState.Normal;

        public Guid GetWindowDesktopId() => Guid.Empty;

        public void StartMoving(Point? offsetFromMousePosition = null)
        {
        }

        /// <summary>
        /// Lets the drop target either copy or move the data.
        /// </summary>
        public void DoDragDrop(object[] data) => this.DoDragDrop(data, DragDropEffects.Copy | DragDropEffects.Move);

        public string ConvertInputLanguageToEn(string originalString) => originalString;

        public IRenderingNativeControl CreateRenderingControl(string name)
        {
            // Added to the form before its margin is reset, so the Arrange that the margin setter
            // triggers already has this form as parent.
            var control = new RenderingControl(name);
            this.Controls.Add(control);
            ((INativeControl)control).Layout.Margin = new NativeThickness();
            // Only the title control tracks the mouse for the caption buttons, with hover and
            // click mapped through CaptionButtonAt.
            if (name == Plugin.ID_WINDOW_TITLE)
            {
                control.MouseMoveNative += e => this.HoverCaptionButton(this.CaptionButtonAt(control, e.Location));
                control.MouseLeaveNative += e => this.HoverCaptionButton(NativeWindowCaptionButtonType.Default);
                // Any button other than the left maps to Default, which ClickCaptionButton
                // ignores.
                control.MouseClickNative += e => this.ClickCaptionButton(e.Button == NativeMouseButtons.Left ? this.CaptionButtonAt(control, e.Location) : NativeWindowCaptionButtonType.Default);
            }
            return control;
        }

        /// <summary>
        /// The window's own caption buttons, as a non-client hit test finds them: the caption renderer
        /// lays them out last, right-aligned, as minimize, maximize/restore and close.
        /// </summary>
        private NativeWindowCaptionButtonType CaptionButtonAt(RenderingControl control, Point point)
        {
            // Any other renderer has no caption buttons to hit.
            if (!(control.Renderer is PresentationLayer.Renderers.Toolbar.WindowCaptionRenderer caption))
                return NativeWindowCaptionButtonType.Default;
            List<PresentationLayer.Renderers.Toolbar.ToolBarRendererBaseItem> items = caption.Items;
            // Counts back from the end of the items. With 7 items, a hit at index 6 gives 1
            // (Close) and a hit at index 4 gives 3 (Minimize). A miss gives index -1, so fromEnd
            // is Count + 1, which maps to Default when there are three or more items.
            int fromEnd = items.Count - items.IndexOf(caption.HitTest(point.X, point.Y));
            return fromEnd == 1 ? NativeWindowCaptionButtonType.Close : fromEnd == 2 ? NativeWindowCaptionButtonType.Max
                : fromEnd == 3 ? NativeWindowCaptionButtonType.Minimize : NativeWindowCaptionButtonType.Default;
        }

        private void HoverCaptionButton(NativeWindowCaptionButtonType button)
        {
            // Raises the event only on a change, so moving within one button does not repeat it.
            if (button == this.hoveredCaptionButton)
                return;
            this.hoveredCaptionButton = button;
            this.OnCaptionButtonHoveredChanged?.Invoke(button);
        }

        /// <summary>
        /// Close closes the window as its owner does (PluginClosingContext.User); maximize toggles
        /// Normal and Maximized, minimize minimizes.
        /// </summary>
        private void ClickCaptionButton(NativeWindowCaptionButtonType button)
        {
            // Goes through the interface so the change takes the embedded or top-level path of
            // INativeWindow.WindowState rather than Form.WindowState.
            var window = (INativeWindow)this;
            if (button == NativeWindowCaptionButtonType.Close)
                this.Close(PluginClosingContext.User);
            else if (button == NativeWindowCaptionButtonType.Max)
                window.WindowState = window.WindowState == NativeWindowState.Maximized ? NativeWindowState.Normal : NativeWindowState.Maximized;
            else if (button == NativeWindowCaptionButtonType.Minimize)
                window.WindowState = NativeWindowState.Minimized;
        }

        public IHTMLNativeControl CreateHTMLControl(string name)
        {
            // Creates a new page on each call, separate from the browser created in the
            // constructor.
            var page = new HtmlPage.Page { Name = name };
            this.Controls.Add(page);
            return page.Model;
        }

        public INativeControl CreateSplitterControl(NativeSplitterType slitterType)
        {
            // A Vertical splitter gets the VSplit cursor; any other type gets HSplit.
            var splitter = new RenderingControl("splitter") { Cursor = slitterType == NativeSplitterType.Vertical ? Cursors.VSplit : Cursors.HSplit };
            this.Controls.Add(splitter);
            return splitter;
        }

        public void ReinitializeGridStructure(NativeGridDefinition gridDefinition)
        {
            this.grid = gridDefinition;
            // Re-places every control for the new grid at once.
            this.Arrange();
        }

        /// <summary>
        /// Throws for an index past the last column. Without a grid, only index 0 exists, and it is
        /// the full client width.
        /// </summary>
        public double GetColumnWidthByIndex(int columnIndex) => Sizes(this.grid?.Columns, this.ClientSize.Width)[columnIndex];

        /// <summary>
        /// The rectangle of a cell of the grid (the whole client area without a grid).
        /// </summary>
        public Rectangle Cell(int row, int column, int rowSpan, int columnSpan)
        {
            int[] widths = Sizes(this.grid?.Columns, this.ClientSize.Width), heights = Sizes(this.grid?.Rows, this.ClientSize.Height);
            // An index past the end is clamped to the last row or column, and spans below 1 count
            // as 1. Example: widths 100, 200 and 300 with column 1 and span 2 give X 100 and width
            // 500.
            column = Math.Min(column, widths.Length - 1);
            row = Math.Min(row, heights.Length - 1);
            return new Rectangle(widths.Take(column).Sum(), heights.Take(row).Sum(),
                widths.Skip(column).Take(Math.Max(1, columnSpan)).Sum(), heights.Skip(row).Take(Math.Max(1, rowSpan)).Sum());
        }

        /// <summary>
        /// Fixed items keep their size; auto-sized items share what is left.
        /// </summary>
        private static int[] Sizes(List<NativeGridItemDefinitionDefinition> items, int total)
        {
            // No items means one item that fills the total.
            if (items == null || items.Count == 0)
                return new[] { total };
            int autoCount = items.Count(i => i.AutoSize);
            // Fixed sizes larger than the total leave nothing for auto-sized items instead of a
            // negative size.
            int rest = Math.Max(0, total - items.Where(i => !i.AutoSize).Sum(i => i.Size));
            // Uses integer division: a total of 501 with one fixed item of 100 and two auto items
            // gives 100, 200 and 200, leaving one pixel unused.
            return items.Select(i => i.AutoSize ? rest / autoCount : i.Size).ToArray();
        }

        public Point PointToScreen(int x, int y) => this.PointToScreen(new Point(x, y));

        public void OnThemeChanged()
        {
            // Only the back colour follows the theme.
            this.BackColor = PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.WindowBackColor;
        }

        public void Invoke(Action action)
        {
            // Runs the action on the form's thread and waits for it. On that thread it runs
            // directly.
            if (this.InvokeRequired)
                base.Invoke(action);
            else
                action();
        }

        /// <summary>
        /// Also waits for the callback, then returns its result.
        /// </summary>
        public TResult InvokeAsync<TResult>(Func<TResult> callback) => this.InvokeRequired ? (TResult)base.Invoke(callback) : callback();

        private void OnUi(Action action)
        {
            // BeginInvoke needs a window handle, so before the handle exists the action runs on
            // the calling thread.
            if (this.IsHandleCreated && this.InvokeRequired)
                this.BeginInvoke(action);
            else
                action();
        }

        private void Arrange()
        {
            // Controls whose layout is not a ShellLayout keep their own placement.
            foreach (Control control in this.Controls)
                ((control as INativeControl)?.Layout as ShellLayout)?.Arrange();
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            // Runs after the base layout, so controls are placed for the current client size on
            // every resize.
            this.Arrange();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Set before raising the event, so handlers already see WindowIsInitialized as true.
            this.loaded = true;
            this.WindowLoadedNative?.Invoke();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            this.resize?.Invoke(this.Size);
            // Minimizing, maximizing and restoring change the size, so a top-level window reports
            // state changes from here. It also fires on any other resize.
            this.WindowStateChanged?.Invoke();
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
            this.LocationChangedNative?.Invoke(this);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            this.VisibleChangedNative?.Invoke(this);
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            this.ActivatedNative?.Invoke();
        }

        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
            this.DeactivatedNative?.Invoke(this);
        }

        /// <summary>
        /// An embedded form receives focus as a child control, so Enter and Leave also report
        /// activation and deactivation. A top-level form can raise both.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            this.ActivatedNative?.Invoke();
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            this.DeactivatedNative?.Invoke(this);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            var args = new NativeKeyEventArgs(e);
            // Recorded before the handlers run, so IsKeyDown sees the key inside them.
            this.keysDown.Add(args.Key);
            this.NativeKeyDown?.Invoke(args);
            // Copies the handlers' Handled flag back to the form's key event.
            e.Handled = args.Handled;
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            var args = new NativeKeyEventArgs(e);
            this.keysDown.Remove(args.Key);
            this.NativeKeyUp?.Invoke(args);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // Carries the reason given to Close, or Unknown for any other close.
            var args = new NativeCancelEventArgs { Context = this.closingContext };
            this.ClosingNative?.Invoke(args);
            e.Cancel = args.Cancel;
            // Reset so a later close not started by Close does not report an old reason.
            this.closingContext = PluginClosingContext.Unknown;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            // Raised after the form has closed, when ClosingNative handlers can no longer cancel.
            this.ClosedNative?.Invoke();
        }
    }
}
