/*
 * Contract for a native top-level window that combines the dispatcher, control, bounds, disposal
 * and theme interfaces. It covers showing, hiding and closing with a PluginClosingContext, as well
 * as window state, owner and colors. It raises native events for keys, resizing, loading, closing,
 * moving, activation and drag and drop. It creates named child rendering and HTML controls and
 * splitter controls inside the window. Its grid layout can be rebuilt from a definition, and
 * column widths can be read by index.
 */
using System;
using System.Drawing;
using System.IO;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Plugins
{
    /// <summary>
    /// IBound and IPointToScreen appear again although INativeControl already inherits them; C#
    /// allows this, and the repetition adds nothing.
    /// </summary>
    public interface INativeWindow : INativeDispatcher, INativeControl, IBound, IPointToScreen, IDisposable, IThemeChanged
    {
        int MinWidth { get; set; }

        int MinHeight { get; set; }

        string Text { get; set; }

        /// <summary>
        /// Show takes an optional owning plugin and a no-activation flag; ShowModal takes neither.
        /// </summary>
        void Show(IPlugin owner = null, bool noActivation = false);

        void ShowModal();

        void Close(PluginClosingContext context = PluginClosingContext.Unknown);

        void Hide();

        bool Locked { get; set; }

        bool IsVisibleNative { get; }

        bool WindowIsInitialized { get; }

        bool TopMostNative { get; set; }

        bool ShowInTaskbarNative { get; set; }

        NativeWindowState WindowState { get; set; }

        INativeWindow OwnerNative { get; set; }

        void Restore();

        Rectangle RestoreBoundsNative { get; set; }

        INativeMouse Mouse { get; }

        INativeKeyboard KeyBoard { get; }

        Guid GetWindowDesktopId();

        void StartMoving(Point? offsetFromMousePosition = null);

        event Action<NativeKeyEventArgs> NativeKeyDown;

        event Action<NativeKeyEventArgs> NativeKeyUp;

        event Action<Size> Resize;

        event Action WindowLoadedNative;

        event Action ClosedNative;

        /// <summary>
        /// ClosingNative passes cancel arguments to its handlers, while ClosedNative carries no
        /// data.
        /// </summary>
        event Action<NativeCancelEventArgs> ClosingNative;

        event Action<NativeMovingCancelEventArgs> Moving;

        event Action<INativeWindow> LocationChangedNative;

        event Action<INativeWindow> VisibleChangedNative;

        event Action ActivatedNative;

        event Action<INativeWindow> DeactivatedNative;

        event Action WindowStateChanged;

        event Action OnActionButtonClick;

        event Action OnFullScreenButtonClick;

        event Action<NativeWindowCaptionButtonType> OnCaptionButtonHoveredChanged;

        event Action<INativeWindow> StartMovingWindow;

        event Action<INativeWindow> EndMovingWindow;

        void DoDragDrop(object[] data);

        string ConvertInputLanguageToEn(string originalString);

        event Action<NativeDragEventArgs> OnDropNative;

        event Action<NativeDragEventArgs> OnDragOverNative;

        Color BackColor { get; set; }

        Color BorderExternalColor { get; set; }

        Color BorderExternalFocusedColor { get; set; }

        Color BorderInternalColor { get; set; }

        IRenderingNativeControl CreateRenderingControl(string name);

        IHTMLNativeControl CreateHTMLControl(string name);

        INativeControl CreateSplitterControl(NativeSplitterType slitterType);

        IHTMLNativeControl Browser { get; }

        INativeScreens Screen { get; }

        /// <summary>
        /// IconStream has only a setter, so the icon cannot be read back through this interface.
        /// </summary>
        Stream IconStream { set; }

        void BringToFront();
        void ReinitializeGridStructure(NativeGridDefinition gridDefinition);

        double GetColumnWidthByIndex(int columnIndex);

        IClipboardManager ClipboardManager { get; }

        bool CloseWindowBySecondClick { get; set; }
    }
}
