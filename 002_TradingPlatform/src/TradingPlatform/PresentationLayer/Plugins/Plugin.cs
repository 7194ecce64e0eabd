/*
 * Binds a native window, drawn either by an embedded HTML browser or by a native caption renderer,
 * to the behaviour every platform panel and popup shares. A host assigns PluginInfo and Window
 * first, then calls Initialize, which wires window events, builds the caption and starts
 * connection observation; Populate then resolves the current symbol and account, and PluginState
 * moving to Populated turns on focus styling. Settings are exchanged as SettingItem lists keyed by
 * name, and templates, duplication and saved defaults all pass them through the same getter and
 * setter with different keys filtered out. The header context menu is rebuilt each time it opens,
 * and symbol-linking colours and panel requests travel as application commands. Closing goes
 * through the ClosingNative handlers into Close, which can defer the close behind a confirmation
 * box, and Dispose unhooks the close handlers before closing the window itself.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Exporting;
using TradingPlatform.PresentationLayer.Renderers.Toolbar;
using TradingPlatform.PresentationLayer.Plugins.Hotkeys;

namespace TradingPlatform.PresentationLayer.Plugins;

/// <summary>
/// Represents a class of plugins.
/// </summary>
public abstract class Plugin : IPlugin, IDisposable, ILocalizable, IPluginEvents, ISharedProperties, IThemeChanged, IConnectionStateDependent, ICustomizable, IAbleToRollover, ICustomizableVisualGroups, ICurrentSymbol, ICurrentAccount, ILinking, IHotkeyListener, IEquatable<Plugin>
{
    /// <summary>
    /// Plugin element id.
    /// </summary>
    public const string ID_WINDOW_TITLE = "window_title";
    /// <summary>
    /// Plugin element id.
    /// </summary>
    public const string ID_WINDOW_TITLE_TEXT = "window_title_text";
    /// <summary>
    /// Plugin element id.
    /// </summary>
    public const string ID_WINDOW_TITLE_SIMULATED_LABEL = "simulatedLabel";
    /// <summary>
    /// Plugin element id.
    /// </summary>
    public const string ID_BUTTON_MINIMIZE = "window_minimize";
    /// <summary>
    /// Plugin element id.
    /// </summary>
    public const string ID_BUTTON_MAXIMIZE = "window_fullScreen";
    /// <summary>
    /// Plugin element id.
    /// </summary>
    public const string ID_BUTTON_CLOSE = "window_close";
    /// <summary>
    /// Plugin element id.
    /// </summary>
    public const string ID_LINKER_BUTTON = "linker";
    /// <summary>
    /// Plugin element id.
    /// </summary>
    public const string ID_PANEL = "panel";

    /// <summary>
    /// Context menu plugin name
    /// </summary>
    public const string CONTEXT_MENU = "ContextMenuPlugin";
    /// <summary>
    /// Notification popup plugin name
    /// </summary>
    public const string NOTIFICATION = "NotificationPlugin";
    /// <summary>
    /// Connection screen plugin name
    /// </summary>
    public const string CONNECTION_SCREEN = "ConnectionScreenPlugin";
    /// <summary>
    /// Confirmation popup plugin name
    /// </summary>
    public const string CONFIRMATION = "ConfirmationPopupPlugin";
    /// <summary>
    /// Notification center plugin name
    /// </summary>
    public const string NOTIFICATION_CENTER = "NotificationCenterPlugin";
    /// <summary>
    /// Deal ticket plugin name
    /// </summary>
    public const string DEAL_TICKET = "DealTicketPlugin";
    /// <summary>
    /// Deal ticket details plugin name
    /// </summary>
    public const string DEAL_TICKET_DETAILS = "DealTicketDetailInfoPlugin";
    /// <summary>
    /// Symbol lookup plugin name
    /// </summary>
    public const string SYMBOLS_LOOKUP = "SymbolsLookupPlugin";
    /// <summary>
    /// Option symbol lookup plugin name
    /// </summary>
    public const string OPTION_SYMBOLS_LOOKUP = "OptionSymbolsLookupPlugin";
    /// <summary>
    /// Futures symbol lookup plugin name
    /// </summary>
    public const string FUTURES_SYMBOLS_LOOKUP = "FuturesSymbolsLookupPlugin";
    /// <summary>
    /// Indicator lookup plugin name
    /// </summary>
    public const string INDICATORS_LOOKUP = "IndicatorScreenPlugin";
    /// <summary>
    /// Screener operand lookup plugin name
    /// </summary>
    public const string SCERRENR_OPERAND_LOOKUP = "ScreenerOperandLookupScreenPlugin";
    /// <summary>
    /// Strategy lookup plugin name
    /// </summary>
    public const string STRATEGIES_LOOKUP = "StrategiesLookupPlugin";
    /// <summary>
    /// Accounts lookup plugin name
    /// </summary>
    public const string ACCOUNTS_LOOKUP = "AccountsLookupPlugin";
    /// <summary>
    /// Side bar plugin name
    /// </summary>
    public const string SIDEBAR = "SideBarPlugin";
    /// <summary>
    /// Data time picker plugin name
    /// </summary>
    public const string DATETIME_PICKER = "DatePickerPopupPlugin";
    /// <summary>
    /// Settings screen plugin name
    /// </summary>
    public const string SETTINGS_SCREEN = "SettingsScreenPlugin";
    /// <summary>
    /// Combo box plugin name
    /// </summary>
    public const string COMBOBOX_POPUP = "ComboBoxPopupPlugin";
    /// <summary>
    /// Single order entry panel plugin name
    /// </summary>
    public const string SINGLE_ORDER_ENTRY = "SingleOrderEntryPanel";
    /// <summary>
    /// Chart panel plugin name
    /// </summary>
    public const string CHART = "ChartPanel";
    /// <summary>
    /// Ladder view panel plugin name
    /// </summary>
    public const string LADDER_VIEW = "LadderViewPanel";
    /// <summary>
    /// Embedded order entry panel plugin name
    /// </summary>
    public const string EMBEDDED_ORDER_ENTRY = "EmbeddedOrderEntry";
    /// <summary>
    /// Modify order screen plugin name
    /// </summary>
    public const string MODIFY_ORDER = "ModifyOrderScreen";
    /// <summary>
    /// Modify position screen plugin name
    /// </summary>
    public const string MODIFY_POSITION = "ModifyPositionScreen";
    /// <summary>
    /// Market depth plugin name
    /// </summary>
    public const string MARKET_DEPTH = "MarketDepthPanel";
    /// <summary>
    /// Time and sales plugin name
    /// </summary>
    public const string TIMES_SALES = "TimeAndSalesPanel";
    /// <summary>
    /// Time and sales embedded panel plugin name
    /// </summary>
    public const string TIMES_SALES_EMBEDDED = "TimeAndSalesEmbeddedPanel";
    /// <summary>
    /// Fx cell plugin name
    /// </summary>
    public const string FX_CELL = "FxCellPanel";
    /// <summary>
    /// Binder popup plugin name
    /// </summary>
    public const string BINDER = "BinderPlugin";
    /// <summary>
    /// Close position screen plugin name
    /// </summary>
    public const string CLOSE_POSITION = "ClosePositionScreen";
    /// <summary>
    /// Message box screen plugin name
    /// </summary>
    public const string MESSAGE_BOX = "MessageBoxScreenPlugin";
    /// <summary>
    /// Alerts screen plugin name
    /// </summary>
    public const string ALERTSSCREEN_PLUGIN = "AlertsScreenPlugin";
    /// <summary>
    /// Alerts log plugin name
    /// </summary>
    public const string ALERTSLOG_PLUGIN = "AlertsLogPanel";
    /// <summary>
    /// Browser plugin name
    /// </summary>
    public const string BROWSER_PANEL = "BrowserPanel";
    /// <summary>
    /// Technical Browser plugin name
    /// </summary>
    public const string TECHNICAL_BROWSER_PANEL = "TechnicalBrowserPanel";
    /// <summary>
    /// DOM surface panel plugin name
    /// </summary>
    public const string DOM_SURFACE = "DomSurfacePanel";
    /// <summary>
    /// TPO chart panel plugin name
    /// </summary>
    public const string TPO_CHART = "TPOChartPanel";
    /// <summary>
    /// Symbol details panel plugin name
    /// </summary>
    public const string SYMBOL_INFO = "SymbolDetailsPanel";
    /// <summary>
    /// Bind panel plugin name
    /// </summary>
    public const string BIND_PANEL = "BindPanel";
    /// <summary>
    /// Group panel plugin name
    /// </summary>
    public const string GROUP_PANEL = "GroupPanel";
    /// <summary>
    /// Rename plugin name
    /// </summary>
    public const string RENAME_PLUGIN = "RenamePlugin";
    /// <summary>
    /// Rename template plugin name
    /// </summary>
    public const string RENAME_TEMPLATE_PLUGIN = "RenameTemplatePlugin";
    /// <summary>
    /// Table filter menu plugin name
    /// </summary>
    public const string TABLE_FILTER_MENU = "FilterPopupPlugin";
    /// <summary>
    /// Plugin hover plugin name
    /// </summary>
    public const string PLUGINHOVER_PLUGIN = "PluginHoverPlugin";
    /// <summary>
    /// Export plugin name
    /// </summary>
    public const string EXPORT_PLUGIN = "ExportScreenPlugin";
    /// <summary>
    /// Console plugin name
    /// </summary>
    public const string CONSOLE_PLUGIN = "ConsolePlugin";
    /// <summary>
    /// Account operations panel plugin name
    /// </summary>
    public const string ACCOUNT_OPERATIONS_PANEL = "AccountOperationsPanel";
    /// <summary>
    /// Color picker plugin name
    /// </summary>
    public const string COLOR_PICKER = "ColorPickerPlugin";
    /// <summary>
    /// Connections selector plugin name
    /// </summary>
    public const string CONNECTION_SELECTOR = "ConnectionsSelectorPlugin";
    /// <summary>
    /// Date range picker plugin name
    /// </summary>
    public const string DATE_RANGE_PICKER_PLUGIN = "DateRangePickerPlugin";

    /// <summary>
    /// Orders plugin name
    /// </summary>
    public const string ORDERS_PANEL = "OrdersPanel";

    /// <summary>
    /// Positions plugin name
    /// </summary>
    public const string POSITIONS_PANEL = "PositionsPanel";

    /// <summary>
    /// Trades plugin name
    /// </summary>
    public const string TRADES_PANEL = "TradesPanel";

    /// <summary>
    /// Add overlay screen name
    /// </summary>
    public const string ADD_OVERLAY_SCREEN = "AddOverlayScreen";

    /// <summary>
    /// Bracket manager dialog screen name
    /// </summary>
    public const string SINGLE_BRACKET_POPUP = "SingleBracketPopup";

    /// <summary>
    /// Chart rollover plugin name
    /// </summary>
    public const string CHART_FUTURES_ROLLOVER_SCREEN = "ChartFuturesRolloverScreen";

    /// <summary>
    /// Default footer height of the plugin
    /// </summary>
    public const int PANEL_FOOTER_HEIGHT = 25;
    /// <summary>
    /// Default border width of the plugin
    /// </summary>
    public const int PANEL_BORDER_WIDTH = 3;
    /// <summary>
    /// Default header height of the plugin
    /// </summary>
    public const int PANEL_HEADER_HEIGHT = 20;
    /// <summary>
    /// Default toolbar height of the plugin
    /// </summary>
    public const int PANEL_TOOLBAR_HEIGHT = 30;

    /// <summary>
    /// Margin for Shadow
    /// </summary>
    public const int MARGIN_FOR_SHADOW = 8;
    /// <summary>
    /// View settings
    /// </summary>
    public const string SETTING_GROUP_VIEW = "View";

    private const string SETTING_GROUP_WINDOW = "fullScreen";

    private const string SETTING_GROUP_WINDOW_VIEW = "windowView";

    private bool alertsAllowed = false;

    /// <summary>
    /// Gates both the "Alerts Settings..." header menu entry and ShowAlertSettings; it is false by
    /// default, so alert settings stay unreachable unless a derived class overrides or sets it.
    /// </summary>
    protected virtual bool AlertsAllowed
    {
        get => alertsAllowed;
        set => alertsAllowed = value;
    }

    private bool _skipLinkingOut;
    /// <summary>
    /// This class only writes the flag: OnDuplicatedPlugin sets it to true on a freshly duplicated
    /// plugin while copying linking state into it, and resets it afterwards.
    /// </summary>
    public bool SkipLinkingOut
    { 
        get => _skipLinkingOut;
        set => _skipLinkingOut = value;
    }
    private PluginState pluginState;

    /// <summary>
    /// Every assignment runs OnPluginStateChanged, even when the value is unchanged, so assigning
    /// Populated again re-applies the title focus styling.
    /// </summary>
    public PluginState PluginState
    {
        get => pluginState;
        set 
        {
            pluginState = value;
            OnPluginStateChanged();
        }
    }
    /// <summary>
    /// State values compare by order, so Populated and any later state refresh the title's focus
    /// highlight. Exceptions are swallowed so a styling failure can never abort a state transition.
    /// </summary>
    protected virtual void OnPluginStateChanged()
    {
        try
        {
            if (PluginState >= PluginState.Populated)
            {
                OnWindowRelocated();
            }
        }
        catch { }
    }
    /// <summary>
    /// Allow user to customized using custom context menu items.
    /// </summary>
    protected virtual List<NativeMenuItem> HeaderContextMenuItems
    {
        // Every read rebuilds the whole list through InitializeHeaderContextMenuItems, so the menu
        // reflects the current full-screen, linking and alert flags, and the protected item fields
        // point at the newest instances.
        get
        {
            InitializeHeaderContextMenuItems();
            return headerContextMenuItems;
        }
    }

    /// <summary>
    /// Created at the end of Initialize and disposed in Dispose.
    /// </summary>
    private ConnectionStateObserver connectionStateObserver;

    /// <summary>
    /// Plugin name
    /// </summary>
    public string Name => PluginInfo?.Name;

    /// <summary>
    /// Set by the constructor to a fresh GUID in "N" format (32 hex digits, no hyphens); Equals and
    /// GetHashCode compare only this value, and ReplaceGUID can remap it.
    /// </summary>
    private string id;
    /// <summary>
    /// Plugin id
    /// </summary>
    public string ID { get => id; set => id = value; }

    private string _marker;
    public string Marker
    {
        get => _marker;
        set => _marker = value;
    }

    /// <summary>
    /// Window title
    /// </summary>
    public string Title
    {
        // A non-empty custom title wins; otherwise the PluginInfo title is used, which is null
        // while PluginInfo is unset. Assigning a value stores nothing and only reruns UpdateTitle.
        get => string.IsNullOrEmpty(CustomTitle) ? PluginInfo?.Title : CustomTitle;
        set => UpdateTitle();
    }

    private string customTitle;
    public string CustomTitle
    {
        get => customTitle;
        // Blank input is stored as null so Title falls back to the PluginInfo title; for example "
        // " becomes null, while " My chart " is kept untrimmed with its spaces.
        set
        {
            if (string.IsNullOrEmpty(value?.Trim()))
                customTitle = null;
            else
                customTitle = value;
            UpdateTitle();
        }
    }

    /// <summary>
    /// Default size.
    /// </summary>
    public virtual Size DefaultSize
    {
        // A new Size of 650 by 248 is returned on each read; derived panels override it to request
        // another initial size.
        get => new(650, 248);
    }

    private Size unitSize;

    /// <summary>
    /// Default size unit.
    /// </summary>
    public Size UnitSize
    {
        get => unitSize;
        set => unitSize = value;
    }

    private PluginInfo pluginInfo;
    /// <summary>
    /// Representation of plugin's assembly.
    /// </summary>
    public PluginInfo PluginInfo
    {
        get => pluginInfo;
        set => pluginInfo = value;
    }

    private Action<Plugin> onBeforeDispose;
    /// <summary>
    /// Occurs before the plugin is disposed.
    /// </summary>
    public event Action<Plugin> BeforeDispose
    {
        // Explicit add/remove accessors keep the handlers in a plain delegate field; OnWindowClose
        // raises them just before Dispose.
        add { onBeforeDispose = (Action<Plugin>)Delegate.Combine(onBeforeDispose, value); }
        remove { onBeforeDispose = (Action<Plugin>)Delegate.Remove(onBeforeDispose, value); }
    }

    private INativeWindow window;

    /// <summary>
    /// Assigned window for plugin.
    /// </summary>
    public INativeWindow Window
    {
        get => window;
        // Must be assigned before Initialize, which reuses this window. The setter copies Title
        // into the native window text and the browser title element, then subscribes the plugin's
        // handlers for close, move, visibility, focus, drag-and-drop and window-state changes.
        set
        {
            window = value;
            window.Text = Title;
            window.Browser?.UpdateHtml(ID_WINDOW_TITLE_TEXT, HtmlAction.SetInnerHtml, Title);

            Window.ClosedNative += OnWindowClose;
            Window.ClosingNative += Window_Closing;
            Window.Moving += Window_Moving;
            Window.VisibleChangedNative += OnWindowRelocated;
            window.ActivatedNative += OnWindowGotFocus;
            window.DeactivatedNative += Window_WindowLostFocus;
            Window.OnDropNative += OnDragDrop;
            Window.OnDragOverNative += OnDragOverNative;
            Window.WindowStateChanged += OnWindowStateChanged;
        }
    }

    /// <summary>
    /// With a caption renderer only its maximized flag is updated. In the HTML caption the
    /// "window_class" element offers "Maximize" in the Normal state and "Restore" in any other
    /// state, swapping the "fullScreen" and "fullScreen_double" classes to match.
    /// </summary>
    private void OnWindowStateChanged()
    {
        if (captionRenderer != null)
        {
            captionRenderer.WindowIsMaximized = window.WindowState == NativeWindowState.Maximized;
        }
        else if(window.WindowState == NativeWindowState.Normal)
        {
            window.Browser?.UpdateHtml("window_class", HtmlAction.SetTooltip, loc._("Maximize"));
            window.Browser?.UpdateHtml("window_class", HtmlAction.AddClass, "fullScreen");
            window.Browser?.UpdateHtml("window_class", HtmlAction.RemoveClass, "fullScreen_double");
        }
        else
        {
            window.Browser?.UpdateHtml("window_class", HtmlAction.SetTooltip, loc._("Restore"));
            window.Browser?.UpdateHtml("window_class", HtmlAction.RemoveClass, "fullScreen");
            window.Browser?.UpdateHtml("window_class", HtmlAction.AddClass, "fullScreen_double");
        }
    }
    /// <summary>
    /// Handles VisibleChangedNative: layout is recomputed only when the window is visible, so
    /// hiding a window does no layout work.
    /// </summary>
    private void OnWindowRelocated(INativeWindow sender)
    {
        if (Window != null && Window.IsVisibleNative)
        {
            OnLayoutUpdated();
        }
    }
    /// <summary>
    /// Sets the title's focus highlight. gotFocus lets a caller force the focused look when the
    /// native focus flag has not caught up yet. A docked child never highlights its own title; it
    /// forwards its focus state to its parent, so focusing the child highlights the parent. The
    /// caption renderer path returns before any HTML class is touched.
    /// </summary>
    private void OnWindowRelocated(bool? gotFocus = null)
    {
        if (window == null) return;
        if (ChildMode)
        {
            if (captionRenderer != null)
            {
                captionRenderer.Focused = false;
            }
            window.Browser?.UpdateHtml(Plugin.ID_WINDOW_TITLE_TEXT, HtmlAction.RemoveClass, "focus");
            var parent = ParentPlugin as Plugin;
            if (parent != null)
            {
                parent.OnWindowRelocated(window.FocusedNative);
            }
            return;
        }
        if (captionRenderer != null)
        {
            captionRenderer.Focused = window.FocusedNative || gotFocus == true;
            return;
        }
        if (window.FocusedNative || gotFocus == true)
        {
            window.Browser?.UpdateHtml(Plugin.ID_WINDOW_TITLE_TEXT, HtmlAction.AddClass, "focus");
        }
        else
        {
            window.Browser?.UpdateHtml(Plugin.ID_WINDOW_TITLE_TEXT, HtmlAction.RemoveClass, "focus");
        }
    }

    /// <summary>
    /// A locked panel cannot be dragged: the move is cancelled and the same warning used for
    /// blocked closes is shown.
    /// </summary>
    private void Window_Moving(NativeCancelEventArgs ev)
    {
        if (Locked)
        {
            WarnTryingClosePanel();
            ev.Cancel = true;
        }
    }

    private bool childMode = false;

    /// <summary>
    /// Allow to create child window (foreign window) for a plugin.
    /// </summary>
    public bool ChildMode
    {
        // The taskbar entry is changed only for windows whose parameters allow one, and it is
        // hidden while the plugin is a child. This reads PluginInfo and, when a taskbar entry is
        // allowed, the window, so both must already be set.
        get => childMode;
        set
        {
            childMode = value;
            if (PluginInfo.WindowParameters.ShowInTaskbar)
            {
                window.ShowInTaskbarNative = !childMode;
            }
            OnChildModeChanged();
        }
    }

    private bool fullScreenMode;

    /// <summary>
    /// Need to set true to switch a screen to full screen mode
    /// </summary>
    public virtual bool FullScreenMode
    {
        // Besides storing the flag, entering or leaving full screen hides or restores the caption
        // buttons, adds or removes the " - Full Screen" title suffix, and notifies
        // OnFullScreenModeChanged listeners.
        get => fullScreenMode;
        set
        {
            fullScreenMode = value;

            UpdateCaptionButtonsVisibility();
            UpdateTitle();
            onFullScreenModeChanged?.Invoke(this);
        }
    }

    private Action<IPlugin> onFullScreenModeChanged;
    public event Action<IPlugin> OnFullScreenModeChanged
    {
        add { onFullScreenModeChanged = (Action<IPlugin>)Delegate.Combine(onFullScreenModeChanged, value); }
        remove { onFullScreenModeChanged = (Action<IPlugin>)Delegate.Remove(onFullScreenModeChanged, value); }
    }

    private IPlugin parentPlugin;
    public IPlugin ParentPlugin
    {
        get => parentPlugin;
        set => parentPlugin = value;
    }

    protected virtual void OnChildModeChanged()
    {
    }

    private bool controlBoxVisible = true;
    public bool ControlBoxVisible
    {
        get => controlBoxVisible;
        set
        {
            controlBoxVisible = value;
            UpdateCaptionButtonsVisibility();
        }
    }

    /// <summary>
    /// Caption buttons show only when the panel is unlocked, the control box is visible and full
    /// screen is off. The renderer additionally gates each button by window parameters; for
    /// example, minimize needs ShowInTaskbar. The HTML caption toggles the minimize, title and
    /// close elements together.
    /// </summary>
    private void UpdateCaptionButtonsVisibility()
    {
        bool buttonsVisible = !Locked && ControlBoxVisible && !FullScreenMode;
        
        if (captionRenderer != null)
        {
            captionRenderer.CloseButtonVisible = buttonsVisible;
            captionRenderer.MaximizeButtonVisible = buttonsVisible && PluginInfo.WindowParameters.AllowMaximizeButton; 
            captionRenderer.MinimizeButtonVisible = buttonsVisible && PluginInfo.WindowParameters.ShowInTaskbar;
            captionRenderer.FullscreenButtonVisible = buttonsVisible && PluginInfo.WindowParameters.AllowFullScreenButton;
        }
        else
        {
            if (buttonsVisible)
            {
                Window?.Browser?.UpdateHtml(ID_BUTTON_MINIMIZE, HtmlAction.SetVisible, "visible");
                Window?.Browser?.UpdateHtml(ID_WINDOW_TITLE, HtmlAction.SetVisible, "visible");
                Window?.Browser?.UpdateHtml(ID_BUTTON_CLOSE, HtmlAction.SetVisible, "visible");
            }
            else
            {
                Window?.Browser?.UpdateHtml(ID_BUTTON_MINIMIZE, HtmlAction.SetVisible, "hidden");
                Window?.Browser?.UpdateHtml(ID_WINDOW_TITLE, HtmlAction.SetVisible, "hidden");
                Window?.Browser?.UpdateHtml(ID_BUTTON_CLOSE, HtmlAction.SetVisible, "hidden");
            }
        }
       
    }
    private bool headerVisible = true;
    /// <summary>
    /// Flag, if true window (plugin) header is visible.
    /// </summary>
    public virtual bool HeaderVisible
    {
        get => headerVisible;

        // Requires a window. When the header is hidden the renderer is hidden and the HTML title
        // gets a "border" class; the layout is then recomputed so the working area gains the
        // header's 20 pixels.
        set
        {
            headerVisible = value;
            if (headerVisible)
            {
                if (captionRenderer != null)
                {
                    captionRenderer.Visible = true;
                }

                Window.Browser?.UpdateHtml(ID_WINDOW_TITLE, HtmlAction.RemoveClass, "border");
            }
            else
            {
                if (captionRenderer != null)
                {
                    captionRenderer.Visible = false;
                }

                Window.Browser?.UpdateHtml(ID_WINDOW_TITLE, HtmlAction.AddClass, "border");
            }
            OnLayoutUpdated();
        }
    }

    private bool footerVisible = true;
    /// <summary>
    /// Flag, if true window (plugin) footer is visible.
    /// </summary>
    public bool FooterVisible
    {
        get => footerVisible;

        // The relayout runs through Window.Invoke, that is, on the window's thread;
        // CalculateWorkingArea subtracts the footer only while this flag is true.
        set
        {
            footerVisible = value;
            Window.Invoke(OnBottomObstacleDisplayChanged);
        }
    }

    private bool borderVisible = true;

    public bool BorderVisible
    {
        get => borderVisible;

        // As with the footer, the relayout runs on the window's thread; the flag decides whether
        // CalculateWorkingArea trims 3-pixel borders or shifts the area up by 3 pixels.
        set
        {
            borderVisible = value;
            Window.Invoke(OnBorderVisibilityChanged);

        }
    }

    /// <summary>
    /// Window closing event
    /// </summary>
    /// <param name="ev"></param>
    private void Window_Closing(NativeCancelEventArgs ev)
    {
        // Subscribed in the Window setter, so it is attached before Initialize adds
        // Window_ClosingConfirm; it cancels any close of a locked panel.
        if (Locked)
        {
            WarnTryingClosePanel();
            ev.Cancel = true;
        }
    }

    /// <summary>
    /// Shows a fixed, untranslated notification centred on the screen; closing, moving and
    /// duplicating a locked panel all reuse it.
    /// </summary>
    private void WarnTryingClosePanel()
    {
        Application.Instance.Notifications.ShowNotification("Close", "Trying to close panel was unsuccessful", "Trying to close panel was unsuccessful", NativeWindowDefaultPositionType.CenterScreen);
    }

    private string customPluginTitleTextPrev;

    /// <summary>
    /// Called periodically from outside. First, for a custom title with simple formatting,
    /// UpdateTitle runs only when the text differs from the last tick's. Second, the counter that
    /// starts at 10 drops only on ticks where the plugin is Populated and either visible or docked;
    /// at zero one browser redraw is queued, and the counter then stays at zero, so this redraw
    /// happens once per plugin.
    /// </summary>
    public virtual void OnAsyncTimer()
    {
        if (CustomPluginTitle != null && CustomPluginTitle.UpdateType == CustomPluginTitleType.WithSimpleFormatting)
        {
            var customPluginTitleText = CustomPluginTitle.Text;
            if (customPluginTitleText != customPluginTitleTextPrev)
            {
                UpdateTitle();
                customPluginTitleTextPrev = customPluginTitleText;
            }
        }
        if (fListeningRainbowSteps > 0)
        {
            if (PluginState == PluginState.Populated)
            {
                if (window.IsVisibleNative || ChildMode)
                {
                    fListeningRainbowSteps--;
                    if (fListeningRainbowSteps == 0)
                    {
                        Window.InvokeAsync(Redraw);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true only to match the bool-returning delegate that Window.InvokeAsync receives
    /// throughout this class.
    /// </summary>
    private bool Redraw()
    {
        Window.Browser?.Redraw();
        return true;
    }

    private const int LISTENING_RAINBOW_START_STEP_COUNT = 10;

    private bool locked = false;

    /// <summary>
    /// The native lock is pushed asynchronously on the window thread, and UpdateNativeWindowLock
    /// reads the field when it runs, so after quick toggles the latest value wins. The caption
    /// buttons update at once and the virtual hook runs last.
    /// </summary>
    public bool Locked
    {
        get => locked;
        set
        {
            locked = value;
            Window?.InvokeAsync(UpdateNativeWindowLock);
            UpdateCaptionButtonsVisibility();

            OnLockedChanged();
        }
    }

    private bool UpdateNativeWindowLock()
    {
        Window.Locked = locked;
        return true;
    }

    protected virtual void OnLockedChanged()
    {
    }

    public virtual void UpdateSettings()
    {
    }
    /// <summary>
    /// Method, perform drag and drop actions.
    /// </summary>
    /// <param name="data">List of elements to drag</param>
    public void DoDragDrop(object[] data)
    {
        if (data != null)
        {
            var dataWithPlugin = new object[data.Length + 1];
            dataWithPlugin[0] = (this);
            data.CopyTo(dataWithPlugin, 1);
            data = dataWithPlugin;
        }

        Window.DoDragDrop(data);
    }

    private PluginCreationType _PluginType;

    /// <summary>
    /// Gets type of the plugin (said how the plugin was created).
    /// </summary>
    public PluginCreationType CreationType
    {
        get => _PluginType;
        set => _PluginType = value;
    }

    /// <summary>
    /// Each entry is built in its own try block, so one property that throws (for example a failing
    /// CurrentSymbol override) is logged without dropping the other entries. The keys produced here
    /// are what the setter, SettingsToLayout and the duplicate and template filters match on.
    /// </summary>
    public virtual IList<SettingItem> Settings
    {
        get
        {
            var settings = new List<SettingItem>();
            try
            {
                if (CurrentSymbol != null)
                {
                    settings.Add(new SettingItemSymbol("Symbol", CurrentSymbol) { VisibilityMode = VisibilityMode.DisableTemplatesOnly });
                }
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }
            try
            {
                if (CurrentAccount != null)
                {
                    settings.Add(new SettingItemAccount("Account", CurrentAccount) { VisibilityMode = VisibilityMode.DisableTemplatesOnly });
                }
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }
            try
            {
                settings.Add(new SettingItemString("Linking status", SymbolLinkColor) { VisibilityMode = VisibilityMode.DisableTemplatesOnly });
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }

            try
            {
                settings.Add(new SettingItemBoolean("Dockable", ChildMode) { VisibilityMode = VisibilityMode.DisableTemplatesOnly });
                // Offered only for a docked plugin without a parent plugin once it is Populated;
                // the setter below does not read this key.
                if (ChildMode && ParentPlugin == null && PluginState == PluginState.Populated)
                {
                    settings.Add(new SettingItemBoolean("Hide bottom chart", true) { VisibilityMode = VisibilityMode.DisableTemplatesOnly });
                }
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }

            try
            {
                if (Window != null)
                {
                    settings.Add(new SettingItemBoolean("Stay on top", Window.TopMostNative) { VisibilityMode = VisibilityMode.DisableTemplatesOnly });
                }
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }

            try
            {
                if (AllowCustomTitle)
                {
                    // The key stays "customTitle", which the setter matches, while the displayed
                    // label is the localized "Title"; the key is present only while
                    // AllowCustomTitle is true.
                    settings.Add(new SettingItemString("customTitle", CustomTitle, 0) { Text = loc._("Title"), SortIndex = -100 });
                }
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }

            // The alerts group appears only when TableAlertsData is non-null; it is produced by a
            // new AlertsListPlugin wrapper, which holds nothing but a reference back to this
            // plugin.
            if (TableAlertsData != null)
            {
                settings.Add(new SettingItemGroup("Alerts", new AlertsListPlugin(this).Settings) { VisibilityMode = VisibilityMode.DisableTemplatesOnly });
            }

            return settings;
        }
        // Only keys present in the list are applied; absent keys leave the current values
        // untouched. The symbol is applied before the account, a null Account value is skipped,
        // and "Stay on top" is ignored while there is no window.
        set
        {
            var settingsHolder = new SettingsHolder(value);

            if (settingsHolder.TryGetValue("Symbol", out var item))
            {
                CurrentSymbol = item.Value as Symbol;
            }

            if (settingsHolder.TryGetValue("Account", out item) && item.Value != null)
            {
                CurrentAccount = item.Value as Account;
            }

            if (settingsHolder.TryGetValue("Linking status", out item))
            {
                SymbolLinkColor = item.Value.ToString();
            }

            if (settingsHolder.TryGetValue("Dockable", out item))
            {
                ChildMode = (bool)item.Value;
            }

            if (Window != null && settingsHolder.TryGetValue("Stay on top", out item))
            {
                Window.TopMostNative = (bool)item.Value;
            }

            if (settingsHolder.TryGetValue("customTitle", out item))
            {
                // A null value clears the custom title through the CustomTitle setter, just like a
                // blank string.
                CustomTitle = item != null ? item.Value?.ToString() : null;
            }

            if (settingsHolder.TryGetValue("Alerts", out item))
            {
                // Merges the edited alerts into this plugin's TableAlertsData through the
                // wrapper's setter.
                new AlertsListPlugin(this).Settings = (IList<SettingItem>)item.Value;
            }
        }
    }

    /// <summary>
    /// Drops the instance-bound keys (symbol, account, linking colour and docking) so the list can
    /// be stored as a reusable default; "Stay on top", "customTitle" and "Alerts" remain.
    /// </summary>
    public virtual IList<SettingItem> SettingsToLayout
    {
        get
        {
            var dictionary = new SettingsHolder(Settings);
            dictionary.Remove("Symbol");
            dictionary.Remove("Account");
            dictionary.Remove("Linking status");
            dictionary.Remove("Dockable");
            return dictionary.Values.ToList();
        }
    }

    /// <summary>
    /// Re-keys the full settings through SettingsHolder without removing anything; derived plugins
    /// override it to narrow the list.
    /// </summary>
    public virtual IList<SettingItem> SettingsForSymbol
    {
        get
        {
            return new SettingsHolder(Settings).Values.ToList();
        }
    }

    /// <summary>
    /// Keeps symbol, account and linking colour for the copy, but FilterSettingsForDublicate
    /// removes "Dockable" so the copy opens as its own window rather than as a child.
    /// </summary>
    public IList<SettingItem> SettingsToDuplicate
    {
        get
        {
            return FilterSettingsForDublicate(Settings);
        }
    }

    /// <summary>
    /// Also applied when templates are applied, so neither path changes the docking state.
    /// </summary>
    protected virtual IList<SettingItem> FilterSettingsForDublicate(IList<SettingItem> settings)
    {
        var dictionary = new SettingsHolder(settings);
        dictionary.Remove("Dockable");
        return dictionary.Values.ToList();
    }

    protected virtual IList<SettingItem> FilterSettingsBeforeApplyTemplate(IList<SettingItem> settings)
    {
        return settings;
    }

    public virtual void ProcessSettingsVisualGroups(IList<SettingItem> settings)
    {
    }

    /// <summary>
    /// Contains supported types of drag to plugin
    /// and logic for filtering objects from drag data.
    /// </summary>
    public PluginDataObjectFilterHandler DataObjectFilter = obj => true;

    /// <summary>
    /// Action for process dropped data in plugin.
    /// </summary>
    /// <param name="ev">Data which was drag to plugin.</param>
    public virtual void OnDragDrop(NativeDragEventArgs ev)
    {
        if (ev != null && (object[])ev.Data != null)
            Task.Run(() => {
                foreach (var obj in (object[])ev.Data)
                {
                    {
                        if (obj is ICurrentSymbol currentSymbol && currentSymbol.CurrentSymbol != null)
                            CurrentSymbol = Core.Instance.GetSymbol(currentSymbol.CurrentSymbol.CreateInfo());
                    }

                    {
                        if (obj is ICurrentAccount currentAccount && currentAccount.CurrentAccount != null)
                            CurrentAccount = currentAccount.CurrentAccount;
                    }
                }
            });
    }

    /// <summary>
    /// Occurs when the mouse is dragged over the window.
    /// </summary>
    public virtual void OnDragOverNative(NativeDragEventArgs obj)
    {
        try
        {
            if (((object[])obj.Data)[0] == this)
            {
                obj.Effects = NativeDragDropEffects.None;
                obj.Handled = true;
                return;
            }

            var dataTypes = new List<Type>();
            for (var i = 0; i < ((object[])obj.Data).Length; i++)
                dataTypes.Add(((object[])obj.Data)[i].GetType());

            var effects = NativeDragDropEffects.None;

            var dragDropSupportedTypes = DragDropSupportedTypes;
            for (var i = 0; i < dataTypes.Count; i++)
                for (var j = 0; j < dragDropSupportedTypes.Count; j++)
                    if (dragDropSupportedTypes[j].IsAssignableFrom(dataTypes[i]))
                    {
                        effects = NativeDragDropEffects.Copy;
                        break;
                    }

            obj.Effects = effects;
            obj.Handled = true;
        }
        catch (Exception ex)
        {
            Core.Instance.Loggers.Log(ex, "On Drag Over");
        }
    }

    /// <summary>
    /// A new list is returned on each read; derived plugins override it to declare the types they
    /// accept.
    /// </summary>
    protected virtual List<Type> DragDropSupportedTypes
    {
        get
        {
            return new List<Type>();
        }
    }

    /// <summary>
    /// Counted down by OnAsyncTimer; starts at 10.
    /// </summary>
    private int fListeningRainbowSteps = LISTENING_RAINBOW_START_STEP_COUNT;


    /// <summary>
    /// Allow to customize plugin title
    /// </summary>
    protected bool AllowCustomTitle = true;

    /// <summary>
    /// Contains information about simulation connection is used.
    /// </summary>
    public bool isSimulated;

    /// <summary>
    /// Contains information about text for displaying a simulatedLabel.
    /// </summary>
    public string SimulationText = string.Empty;

    /// <summary>
    /// Renderer of the window caption when the plugin doesn't use a browser.
    /// </summary>
    protected WindowCaptionRenderer captionRenderer;

    /// <summary>
    /// Set when the plugin window has already been closed.
    /// </summary>
    protected bool IsClosedAlready;


    #region Constructors

    /// <summary>
    /// Returned by AllowShowNextTimeOnClosing unless a derived class overrides it.
    /// </summary>
    private readonly bool _allowShowNextTimeOnClosing = true;

    /// <summary>
    /// Implicit constructor instantiates an object using default parameters.
    /// </summary>
    protected Plugin()
    {
        EventHandlersCache = new Dictionary<string, List<PluginEventHandler>>();
        PluginState = PluginState.Constructor;
        ID = Guid.NewGuid().ToString("N");
        resolveLockObj = new object();
    }
    #endregion Constructors


    #region Methods
    /// <summary>
    /// Guards OnConnectionStateChanged so overlapping connection notifications cannot interleave
    /// Populate and Localize.
    /// </summary>
    readonly object resolveLockObj;

    /// <summary>
    /// The symbol is resolved before the account because SetAccount reads CurrentSymbol to pick an
    /// account on the same connection. Both are resolved through Core by their creation info, so
    /// the plugin holds the core's instances rather than the objects passed in.
    /// </summary>
    public virtual void Populate(PluginParameters args = null)
    {
        var symbol = SetSymbol(args);
        if (symbol != null)
        {
            symbol = Core.Instance.GetSymbol(symbol.CreateInfo());
            CurrentSymbol = symbol;
        }

        var account = SetAccount(args);
        if (account != null)
        {
            // A healthy account whose connection is Connected is swapped for the connection's own
            // account with the same Id; when none matches, the core account is kept.
            account = Core.Instance.GetAccount(account.CreateInfo());

            try
            {
                if (account != null && account.State == BusinessObjectState.Fine)
                {
                    var connection = account.Connection;
                    if (connection != null && connection.State == ConnectionState.Connected)
                    {
                        // Once the account's connection is connected, the account is resolved
                        // again from that connection's accounts by its ID.
                        account = account.Connection.BusinessObjects.Accounts.FirstOrDefault(a => a.Id == account.Id) ?? account;
                    }
                }
            }
            catch(Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }

            CurrentAccount = account;
        }
       
    }


    /// <summary>
    /// Order of precedence: the "symbol" argument, the current symbol, the application's default
    /// symbol, then the first core symbol. The result is null only when every source is empty.
    /// </summary>
    private Symbol SetSymbol(PluginParameters args = null)
    {
        var symbol = args == null ? null : args.GetValue<Symbol>("symbol", null);
        if (symbol == null)
        {
            symbol = CurrentSymbol ?? Application.Instance.Settings.GetDefaultSymbol() ?? Core.Instance.Symbols.FirstOrDefault();
        }
        return symbol;
    }

    /// <summary>
    /// The account candidate comes, in order, from the "account" argument, the current account, the
    /// default account for CurrentSymbol, and the last selected account when there is no symbol or
    /// it shares the symbol's connection. AccountOf then swaps in the symbol's default account on a
    /// mismatch, and the first core account is the final fallback. For example, with the symbol on
    /// connection A and the last selected account on B, that account is skipped and the symbol's
    /// default account is used.
    /// </summary>
    private Account SetAccount(PluginParameters args = null)
    {
        var account = args == null ? null : args.GetValue<Account>("account", null);
        if (account == null)
        {
            account = CurrentAccount ?? Application.Instance.Settings.GetDefaultAccount(CurrentSymbol);
            if (account == null)
            {
                if (Application.Instance.LastSelectedAccount != null)
                {
                    if (CurrentSymbol == null || CurrentSymbol.ConnectionId == Application.Instance.LastSelectedAccount.ConnectionId)
                    {
                        account = Application.Instance.LastSelectedAccount;
                    }
                }
            }
        }
        var preResult = account;
        if (CurrentSymbol != null)
        {
            preResult = AccountOf(CurrentSymbol, preResult);
        }
        return preResult ?? Core.Instance.Accounts.FirstOrDefault();
    }

    /// <summary>
    /// The account, or the symbol's default account where the account is none or on another
    /// connection than the symbol's: a connection takes orders only of its own accounts, so a panel
    /// given a symbol later (a linked panel's, one picked) takes its account too.
    /// </summary>
    public static Account AccountOf(Symbol symbol, Account account)
    {
        if (symbol != null && (account == null || symbol.ConnectionId != account.ConnectionId))
        {
            return symbol.GetDefaultAccount();
        }
        return account;
    }

    /// <summary>
    /// Resources are registered before the template is loaded, so paths the template refers to
    /// already resolve when it renders.
    /// </summary>
    public void PreLoadHTML()
    {
        PreloadImages();
        LoadHtml();
    }

    /// <summary>
    /// Initializes the plugin window.
    /// </summary>
    public virtual void Initialize()
    {
        Window.Resize += Window_Resize;
        window.ClosingNative += Window_ClosingConfirm;
        window.OnActionButtonClick += OnHeaderCustomButtonClick;
        window.OnFullScreenButtonClick += OnHeaderFullScreenButtonClick;
        window.OnCaptionButtonHoveredChanged += Window_OnCaptionButtonHoveredChanged;

        LinkingStateViewControler = new DefaultLinkingViewController(window, ID_WINDOW_TITLE_TEXT);
        SymbolLinkColor = LinkState.BaseColor;
        AllowSymbolLinking = false;

        headerContextMenu = new NativeContextMenu();

        // In the HTML caption, a click on the element with the maximize id opens the header
        // context menu.
        window.Browser?.AddEventHandler(Plugin.ID_BUTTON_MAXIMIZE, HtmlActionEvents.Click, Window_OnHeaderCustomButtonClick, true);

        // A click on the title toggles between the Normal and Maximized window states.
        Window.Browser?.AddEventHandler(Plugin.ID_WINDOW_TITLE, HtmlActionEvents.Click, OnWindowMoveClick, true);
        Window.Browser?.UpdateHtml(ID_WINDOW_TITLE, HtmlAction.SetTooltip, loc._("Maximize"));

        Window.Browser?.AddEventHandler(Plugin.ID_BUTTON_CLOSE, HtmlActionEvents.Click, Window_window_close, true);

        // Only plugins without a browser draw a native caption; all others rely on the HTML title
        // elements.
        if (PluginInfo.WindowParameters.BrowserUsageType == BrowserUsageType.None)
        {
            InitializeCaptionRenderer();
            UpdateCaptionButtonsVisibility();
        }

        // Runs after the caption renderer exists, so the first title also reaches the renderer.
        UpdateTitle();

        // Watches transitions to Connected, Disconnected and Reset; OnConnectionStateChanged
        // receives them.
        connectionStateObserver = new ConnectionStateObserver(this, ConnectionStateObserverPriority.Normal, ConnectionState.Connected, ConnectionState.Disconnected, ConnectionState.Reset);
    }

    private void OnHeaderCustomButtonClick()
    {
        ShowHeaderContextMenu();
    }

    /// <summary>
    /// Full screen is requested through an application command, and only for windows whose
    /// parameters allow the full-screen button.
    /// </summary>
    private void OnHeaderFullScreenButtonClick()
    {
        if (PluginInfo.WindowParameters.AllowFullScreenButton)
        {
            Application.Instance.SendCommand(new ApplicationCommandSetFullScreenMode()
            {
                Plugin = this,
                Fullscreen = true
            });
        }
    }

    /// <summary>
    /// With the renderer, the hovered button type is handed over as is. In HTML exactly one of the
    /// minimize, close and linker elements carries the "hover" class; the Default type maps to the
    /// linker button, and every other element is cleared.
    /// </summary>
    private void Window_OnCaptionButtonHoveredChanged(NativeWindowCaptionButtonType type)
    {
        if (captionRenderer != null)
        {
            captionRenderer.NativeWindowCaptionButtonType = type;
        }
        else
        {
            if (type == NativeWindowCaptionButtonType.Minimize)
            {
                window.Browser?.UpdateHtml(ID_BUTTON_MINIMIZE, HtmlAction.AddClass, "hover");
            }
            else
            {
                window.Browser?.UpdateHtml(ID_BUTTON_MINIMIZE, HtmlAction.RemoveClass, "hover");
            }

            if (type == NativeWindowCaptionButtonType.Close)
            {
                window.Browser?.UpdateHtml(ID_BUTTON_CLOSE, HtmlAction.AddClass, "hover");
            }
            else
            {
                window.Browser?.UpdateHtml(ID_BUTTON_CLOSE, HtmlAction.RemoveClass, "hover");
            }

            if (type == NativeWindowCaptionButtonType.Default)
            {
                window.Browser?.UpdateHtml(ID_LINKER_BUTTON, HtmlAction.AddClass, "hover");
            }
            else
            {
                window.Browser?.UpdateHtml(ID_LINKER_BUTTON, HtmlAction.RemoveClass, "hover");
            }
        }
    }

    /// <summary>
    /// A close triggered from the HTML close button is tagged as a user close, so the lock check
    /// and close confirmation apply.
    /// </summary>
    private void Window_window_close(string elementId, object newValue)
    {
        Window.Close(PluginClosingContext.User);
    }

    /// <summary>
    /// Two passes. The first maps site paths to branding resource names, keeping only names that
    /// start with the plugin's folder name. The second turns each embedded resource name into a
    /// site path and registers a stream for it with the browser, preferring the branded stream when
    /// the map has that path. A single try block covers the loop, so one failure stops the
    /// remaining registrations.
    /// </summary>
    private void PreloadImages()
    {
        Dictionary<string, string> allImagesDict = new Dictionary<string, string>();
        try
        {
            // Get all resourced files for all asseblies
            var allResources = Application.Instance.BrandingInformation.GetResourceNames();
            if (allResources != null)
            {
                allResources = allResources.Where(IsItAssemblyResource).ToArray();
                for (int n = 0; n < allResources.Length; ++n)
                {
                    var brandedResourcedPath = Path.Combine(WindowParameters.HTML_SITE_ROOT + FilesHelper.PluginsFolder, allResources[n]);
                    brandedResourcedPath = brandedResourcedPath.Replace('\\', '/');
                    allImagesDict[brandedResourcedPath] = allResources[n];
                }
            }
        }
        catch (Exception ex)
        {
            Core.Instance.Loggers.Log(ex);
        }


        try
        {

            var assembly = Assembly.GetAssembly(GetType());
            if (assembly == null)
                return;

            var resources = assembly.GetManifestResourceNames();
            for (int i = 0; i < resources.Length; i++)
            {
                var resource_name = resources[i];

                // Every dot becomes a separator, then the last separator turns back into a dot to
                // restore the extension: "Chart.images.icon.png" becomes "Chart\images\icon\png"
                // and then "Chart\images\icon.png"; backslashes then become forward slashes for
                // the site path.
                string resource_path = Path.Combine(WindowParameters.HTML_SITE_ROOT + FilesHelper.PluginsFolder, resource_name.Replace('.', '\\'));
                int dotPos = resource_path.LastIndexOf('\\');
                if (dotPos >= 0)
                {
                    resource_path = resource_path.Substring(0, dotPos) + '.' + resource_path.Substring(dotPos + 1);
                }
                resource_path = resource_path.Replace('\\', '/');
                Stream resource_stream = null;
                if (allImagesDict.ContainsKey(resource_path))
                {
                    resource_stream = Application.Instance.BrandingInformation.GetResource(allImagesDict[resource_path]);
                }
                else
                {
                    resource_stream = assembly.GetManifestResourceStream(resource_name);
                }

                Window.Browser.RegisterResource(resource_path, resource_stream);
            }
        }
        catch (Exception ex)
        {
            Core.Instance.Loggers.Log(ex);
        }
    }

    /// <summary>
    /// Looks for the embedded resource "&lt;FolderName&gt;.&lt;IconName&gt;" first; when it is
    /// absent and the default icon file exists, that icon is written into a new MemoryStream.
    /// Returns null when there is no assembly or no icon source, and the caller owns the stream
    /// returned.
    /// </summary>
    public Stream IconStream
    {
        get
        {
            var assembly = Assembly.GetAssembly(GetType());
            if (assembly == null)
                return null;

            Stream result = null;
            try
            {
                string resource_name = PluginInfo.FolderName + "." + PluginInfo.IconName;
                result = assembly?.GetManifestResourceStream(resource_name);
                if (result == null && File.Exists(FilesHelper.DefaultIconFile))
                {
                    var defaultIcon = new Icon(FilesHelper.DefaultIconFile);
                    result = new MemoryStream();
                    defaultIcon.Save(result);
                }
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }
            return result;
        }
    }

    /// <summary>
    /// Verifies if a resourse element is related to an assembly, and not browser resourses
    /// </summary>
    /// <param name="resourceName"></param>
    /// <returns></returns>
    private bool IsItAssemblyResource(string resourceName)
    {
        return resourceName.StartsWith(this.PluginInfo.FolderName);
    }

    /// <summary>
    /// Delegate for resizing window
    /// </summary>
    protected virtual void Window_Resize(Size newSize)
    {
    }

    /// <summary>
    /// The close is cancelled exactly when Close returns true, which happens while a confirmation
    /// box awaits the user's answer; once Yes is chosen, closeAction closes the window again.
    /// </summary>
    private void Window_ClosingConfirm(NativeCancelEventArgs ev)
    {
        ev.Cancel = Close(null, ev.Context);
    }

    /// <summary>
    /// The renderer draws into a control created for the title element id, and its action and
    /// full-screen buttons reuse the handlers wired to the native window's caption events.
    /// </summary>
    protected virtual void InitializeCaptionRenderer()
    {
        captionRenderer = new WindowCaptionRenderer(Window.CreateRenderingControl(ID_WINDOW_TITLE));
        captionRenderer.Initialize();
        captionRenderer.OnActionButtonClick += OnHeaderCustomButtonClick;
        captionRenderer.OnFullscreenButtonClick += OnHeaderFullScreenButtonClick;
    }

    /// <summary>
    /// Starts from the window bounds, or from newSize when it is not empty. For example, bounds
    /// (100, 50, 650, 248) with header, footer and border visible give Y = 50 + 20 = 70, height =
    /// 248 - 20 - 25 - 3 = 200, X = 103 and width = 650 - 6 = 644. Without a border the area
    /// instead moves up by 3 pixels.
    /// </summary>
    protected virtual Rectangle CalculateWorkingArea(Size newSize)
    {
        var rectangle = window.Bounds;
        if(!newSize.IsEmpty)
            rectangle.Size = newSize;
        if (HeaderVisible)
        {
            rectangle.Height -= PANEL_HEADER_HEIGHT;
            rectangle.Y += PANEL_HEADER_HEIGHT;
        }
        if (FooterVisible)
        {
            rectangle.Height -= PANEL_FOOTER_HEIGHT;
        }
        if (BorderVisible)
        {
            rectangle.X += PANEL_BORDER_WIDTH;
            rectangle.Width -= PANEL_BORDER_WIDTH * 2;
            rectangle.Height -= PANEL_BORDER_WIDTH;
        }
        else
        {
            rectangle.Y -= PANEL_BORDER_WIDTH;
        }
        return rectangle;
    }

    /// <summary>
    /// Allow to perform action in window closed event.
    /// </summary>
    protected virtual void OnWindowClose()
    {
        onBeforeDispose?.Invoke(this);
        this.Dispose();
    }

    /// <summary>
    /// Release the plugin resources.
    /// </summary>
    public virtual void Dispose()
    {
        connectionStateObserver?.Dispose();
        if (captionRenderer != null)
        {
            captionRenderer.Dispose();
            captionRenderer = null;
        }
        if (Window != null)
        {
            Window.ClosedNative -= OnWindowClose;
            window.ClosingNative -= Window_ClosingConfirm;

            Window.Close(PluginClosingContext.Unknown);
            Window.Dispose();
            this.window = null;
        }
    }

    /// <summary>
    /// Update window texts.
    /// </summary>
    public virtual void Localize()
    {
        Window.Browser?.UpdateHtml(ID_WINDOW_TITLE, HtmlAction.SetTooltip, loc._("Minimize"));
    }

    /// <summary>
    /// Loads the plugin's HTML template into the browser.
    /// </summary>
    protected void LoadHtml()
    {
        if (PluginInfo.WindowParameters.BrowserUsageType == BrowserUsageType.None)
        {
            return;
        }
        var templatePath = PluginInfo.TemplatePath;
        if (string.IsNullOrEmpty(templatePath))
            return;

        string resource_path = PluginInfo.FolderName + "/" + PluginInfo.TemplateName;

        var assembly = Assembly.GetAssembly(GetType());
        Stream html_stream = assembly?.GetManifestResourceStream(resource_path);

        if (html_stream != null)
        {
            using (StreamReader sr = new StreamReader(html_stream))
            {
                Window.Browser.LoadHTML(templatePath, sr.ReadToEnd(), PluginInfo.FolderName);
            }
        }
        else
        {
            Window.Browser.LoadHTML(templatePath);
        }
    }

    /// <summary>
    /// The menu is shown as a separate context-menu plugin opened by command, with the menu and its
    /// position as parameters; a null menu is ignored.
    /// </summary>
    protected virtual void ShowContextMenu(NativeContextMenu contextMenu)
    {
        if (contextMenu == null)
        {
            return;
        }

        Application.Instance.SendCommand(new ApplicationCommandOpenPlugin()
        {
            Name = CONTEXT_MENU,
            Parameters = new PluginParameters(PluginArgNames.sender, contextMenu)
                                    .Add(PluginArgNames.position, contextMenu.Position)
        });
    }

    /// <summary>
    /// Same pattern as ShowContextMenu, opening the table filter popup plugin.
    /// </summary>
    protected void ShowFilterMenu(TableFilterMenu filterMenu)
    {
        if (filterMenu == null)
        {
            return;
        }

        Application.Instance.SendCommand(new ApplicationCommandOpenPlugin()
        {
            Name = TABLE_FILTER_MENU,
            Parameters = new PluginParameters(PluginArgNames.sender, filterMenu)
                .Add(PluginArgNames.position, filterMenu.Position)
        });
    }

    private void OnWindowMinimizeClick(string element_id, object newValue)
    {
        Window.InvokeAsync(OnWindowMinimizeClick);
    }
    private bool OnWindowMinimizeClick()
    {
        Window.WindowState = NativeWindowState.Minimized;
        return true;
    }

    private void OnWindowMoveClick(string element_id, object newValue)
    {
        Window.InvokeAsync(OnWindowMoveClick);      
    }

    /// <summary>
    /// Toggles only between Normal and Maximized; a minimized window is left as it is.
    /// </summary>
    private bool OnWindowMoveClick()
    {
        if (window.WindowState == NativeWindowState.Normal)
        {
            Window.WindowState = NativeWindowState.Maximized;
        }
        else if (window.WindowState == NativeWindowState.Maximized)
        {
            Window.WindowState = NativeWindowState.Normal;
        }
        return true;
    }


    private void MakeScreenshot_Click(NativeMenuItem item)
    {
        SaveScreenshotToClipboard();
    }

    /// <summary>
    /// No-op without a window; otherwise the screenshot command is sent on the window's thread.
    /// </summary>
    public void SaveScreenshotToClipboard()
    {
        if (window == null)
        {
            return;
        }
        window.InvokeAsync(MakeScreenshot);
    }

    private bool MakeScreenshot()
    {
        Application.Instance.SendCommand(new ApplicationCommandMakeScreenshot() { Window = this.Window });
        return true;
    }

    /// <summary>
    /// Saves settings as default to folder for plugins in user data path
    /// </summary>  
    public void SaveCurrentSettingsAsDefault()
    {
        var settings = SettingsToLayout;
        ClearAccounts(settings);
        var path = Path.Combine(FilesHelper.PathUserDefaultPluginSettingsFolder, Name);
        FilesHelper.CheckFolder(path);
        Serializer.SerializeXML(Path.Combine(path, "filters.dat"), new List<IXElementSerialization>(settings));
    }

    /// <summary>
    /// Nulls every account item, descending into nested groups, while keeping the items themselves.
    /// An exception is logged and ends the pass.
    /// </summary>
    public static void ClearAccounts(IList<SettingItem> settings)
    {
        try
        {
            if (settings == null)
            {
                return;
            }
            foreach (var item in settings)
            {
                var accountItem = item as SettingItemAccount;
                if (accountItem != null)
                {
                    accountItem.Value = null;
                }
                var groupItem = item as SettingItemGroup;
                if (groupItem != null)
                {
                    var items = groupItem.Value as IList<SettingItem>;
                    if (items != null)
                    {
                        ClearAccounts(items);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Core.Instance.Loggers.Log(ex);
        }
    }

    /// <summary>
    /// Unlike ClearAccounts, symbol items are removed outright. They are collected first and
    /// removed after the loop, because removing from the list while enumerating it would break the
    /// enumeration; nested groups are cleaned recursively within the loop.
    /// </summary>
    public static void ClearSymbols(IList<SettingItem> settings)
    {
        try
        {
            if (settings == null)
            {
                return;
            }
            List<SettingItem> list = new List<SettingItem>();
            foreach (var item in settings)
            {
                var symbolItem = item as SettingItemSymbol;
                if (symbolItem != null)
                {
                    list.Add(symbolItem);
                }
                var groupItem = item as SettingItemGroup;
                if (groupItem != null)
                {
                    var items = groupItem.Value as IList<SettingItem>;
                    if (items != null)
                    {
                        ClearSymbols(items);
                    }
                }
            }
            foreach (var item in list)
            {
                settings.Remove(item);
            }
        }
        catch (Exception ex)
        {
            Core.Instance.Loggers.Log(ex);
        }
    }

    /// <summary>
    /// Applies the factory default settings of the plugin.
    /// </summary>
    protected virtual void ApplyFactorySettings()
    {
    }


    #endregion Methods

    #region Event handlers

    /// <summary>
    /// Store the plugin events in cache.
    /// </summary>
    Dictionary<string, List<PluginEventHandler>> EventHandlersCache { get; set; }

    /// <summary>
    /// Allow to subscribe to internal plugin event.
    /// </summary>
    /// <param name="eventName">Event name.</param>
    /// <param name="eventHandeler">Event handler.</param>
    public void SubscribeEvent(string eventName, PluginEventHandler eventHandeler)
    {
        List<PluginEventHandler> eventHandelers;
        if (!EventHandlersCache.TryGetValue(eventName, out eventHandelers))
        {
            if (PluginInfo.SupportedEvents == null || Array.IndexOf(PluginInfo.SupportedEvents, eventName) < 0)
                throw new Exception(string.Format(loc.key("Plugin '{0}' is not able to rize an event '{1}'. Contact the plugin developer in order to add an event."), Name, eventName));
            eventHandelers = new List<PluginEventHandler>();
            EventHandlersCache[eventName] = eventHandelers;
        }

        eventHandelers.Add(eventHandeler);
    }

    /// <summary>
    /// Allow to unsubscribe from internal plugin event.
    /// </summary>
    /// <param name="eventName">Event name.</param>
    /// <param name="eventHandeler">Event handler.</param>
    public void UnSubscribeEvent(string eventName, PluginEventHandler eventHandeler)
    {
        List<PluginEventHandler> eventHandelers;
        if (EventHandlersCache.TryGetValue(eventName, out eventHandelers)) eventHandelers?.Remove(eventHandeler);
    }

    /// <summary>
    /// Method for rizing an event in plugin.
    /// </summary>
    /// <param name="eventName">Event name.</param>
    /// <param name="args">Event arguments.</param>
    public void RizeEvent(string eventName, params object[] args)
    {
        List<PluginEventHandler> eventHandelers;
        if (EventHandlersCache != null && EventHandlersCache.TryGetValue(eventName, out eventHandelers))
            foreach (var eventHandeler in new List<PluginEventHandler>(eventHandelers)) eventHandeler?.Invoke(this, args);
        else if (Array.IndexOf(PluginInfo.SupportedEvents, eventName) < 0)
            throw new Exception(string.Format(loc._("Plugin '{0}' is not able to rize an event '{1}'. Contact the plugin developer in order to add an event."), Name, eventName));
    }

    /// <summary>
    /// Method for getting a shared propery value from plugin 
    /// </summary>
    /// <param name="propertyName"></param>
    /// <returns></returns>
    public object GetSharedPropertyValue(string propertyName)
    {
        // Each of these three members hands the call to PluginInfo.SharedMembers with this plugin
        // as the target instance.
        return PluginInfo.SharedMembers.GetPropertyValue(this, propertyName);
    }

    /// <summary>
    /// Method for setting shared propery value for plugin 
    /// </summary>
    /// <param name="propertyName"></param>
    /// <param name="value"></param>
    public void SetSharedPropertyValue(string propertyName, object value)
    {
        PluginInfo.SharedMembers.SetPropertyValue(this, propertyName, value);
    }

    /// <summary>
    /// Method for calling a method in the provided plugin
    /// </summary>
    /// <param name="methodName"></param>
    /// <param name="args"></param>
    public object InvokeMethod(string methodName, params object[] args)
    {
        return PluginInfo.SharedMembers.InvokeMethod(this, methodName, args);
    }

    #endregion Event handlers
    /// <summary>
    /// A single menu instance created in Initialize; each showing replaces its items and position.
    /// </summary>
    private NativeContextMenu headerContextMenu;

    /// <summary>
    /// These fields are reassigned on every rebuild of the header menu, and
    /// Window_OnHeaderCustomButtonClick adjusts their visibility after the rebuild.
    /// </summary>
    protected List<NativeMenuItem> headerContextMenuItems;
    protected NativeMenuItem CreatePanelItem;
    protected NativeMenuItem DuplicatePanelItem;
    protected NativeMenuItem TopMostItem;
    protected NativeMenuItem MakeScreenshotItem;
    protected NativeMenuItem SaveTemplateItem;
    protected NativeMenuItem ApplyTemplateItem;
    protected NativeMenuItem LayoutItem;
    protected NativeMenuItem CreateBindMenuItem;

    private NativeMenuItem exportDataItem;
    /// <summary>
    /// Virtual so a derived plugin can substitute its own export entry; the base returns the item
    /// built most recently.
    /// </summary>
    protected virtual NativeMenuItem ExportDataItem => exportDataItem;

    /// <summary>
    /// Initialize action for plugin header.
    /// </summary>
    protected virtual void InitializeHeaderContextMenuItems()
    {
        List<NativeMenuItem> headerContextMenuItems = new List<NativeMenuItem>();

        if (AllowSymbolLinking)
        {
            // The submenu icon shows the current link colour; each colour entry is checkable and
            // checked when it equals SymbolLinkColor, and "Unlink" carries the base colour.
            linkerMenuItem = new NativeMenuItem()
            {
                Text = loc._("Synchronization"),
                ImagePath = GetIconPath(LinkState.BaseColor)
            };
            if (linkerMenuItem != null)
                linkerMenuItem.ImagePath = GetIconPath(SymbolLinkColor);

            linkerMenuItem.Items = new List<NativeMenuItem>()
            {
                CreateLinkMenuItem(LinkState.RedColor, "Red"),
                CreateLinkMenuItem(LinkState.OrangeColor, "Orange"),
                CreateLinkMenuItem(LinkState.GreenColor, "Green"),
                CreateLinkMenuItem(LinkState.BlueColor, "Blue"),
                CreateLinkMenuItem(LinkState.PurpleColor, "Purple"),
                CreateLinkMenuItem(LinkState.BaseColor, "Unlink")
            };
            headerContextMenuItems.Add(linkerMenuItem);
        }

        if (PluginInfo.WindowParameters.BindingBehaviour != BindingBehaviour.None)
        {
            headerContextMenuItems.Add(CreateBindMenuItem = new()
            {
                Text = loc._("Bind"),
                Action = OnBinderClick
            });
        }

        if (!FullScreenMode)
        {
            headerContextMenuItems.Add(CreatePanelItem = new()
            {
                Text = loc._("Create"),
                Items = new List<NativeMenuItem>()
                {
                    CreateMenuItem(loc._("General Order Entry"), PluginNames.SINGLE_ORDER_ENTRY),
                    CreateMenuItem(loc._("Chart"), PluginNames.CHART),
                    CreateMenuItem(loc._("Embedded Order Entry"), PluginNames.EMBEDDED_ORDER_ENTRY),
                    CreateMenuItem(loc._("Browser"), PluginNames.BROWSER_PANEL),
                    CreateMenuItem(loc._("Symbol Details"), PluginNames.SYMBOL_INFO),
                    CreateMenuItem(loc._("Time and Sales"), PluginNames.TIMES_SALES),
                    CreateMenuItem(loc._("Market Depth"), PluginNames.MARKET_DEPTH),
                    CreateMenuItem(loc._("TPO Chart"), PluginNames.TPO_CHART),
                }
            });
        }

        headerContextMenuItems.Add(DuplicatePanelItem = new()
        {
            Text = loc._("Duplicate"),
            Action = DuplicatePanel,
            Visible = !FullScreenMode
        });

        headerContextMenuItems.Add(new NativeMenuSeparator());

        headerContextMenuItems.Add(SaveTemplateItem = new()
        {
            Text = loc._("Save Template As..."),
            Action = SaveTemplateClick,
        });

        headerContextMenuItems.Add(ApplyTemplateItem = new()
        {
            Text = loc._("Apply Template...")
        });
        // Template entries are created lazily through this function when the submenu is filled, so
        // newly saved templates appear without rebuilding the menu.
        ApplyTemplateItem.ItemsInitizalizationFunc = ApplyTemplateItem_ItemsInitizalizationFunc;

        headerContextMenuItems.Add(LayoutItem = new()
        {
            Text = loc._("Save panel as default"),
            Action = SaveCurrentSettingsAsDefault_Click,
            Visible = !FullScreenMode
        });

        headerContextMenuItems.Add(new NativeMenuSeparator());

        headerContextMenuItems.Add(TopMostItem = new()
        {
            Text = loc._("PinToTop"),
            Action = TopMostItem_Click,
            IsCheckable = true,
            Checked = false
        });

        headerContextMenuItems.Add(new NativeMenuSeparator());

        //add settings for alerts if needed
        if (AlertsAllowed)
        {
            headerContextMenuItems.Add(new NativeMenuItem()
            {
                Text = loc._("Alerts Settings..."),
                Action = ShowAlertsList
            });
        }

        exportDataItem = new()
        {
            Text = loc._("Export Data..."),
            Action = ExportCallback
        };
        headerContextMenuItems.Add(ExportDataItem);

        MakeScreenshotItem = new()
        {
            Text = loc._("Make Screenshot"),
            Action = MakeScreenshot_Click
        };
        headerContextMenuItems.Add(MakeScreenshotItem);

        // Help is offered only when a help URL exists and localization does not hide "Help";
        // ShowHelp repeats the same check.
        if (!string.IsNullOrEmpty(PluginInfo.HelpURL) && !loc.IsHidden("Help", null, WindowParameters.LOCALIZATION_RESOURCE_FOLDER))
        {
            headerContextMenuItems.Add(new NativeMenuItem()
            {
                Text = loc._("Help"),
                Action = ShowHelp
            });
        }

        if (PluginInfo.AllowSettings)
        {
            headerContextMenuItems.Add(new NativeMenuItem()
            {
                Text = loc._("Panel Settings"),
                Action = ShowPanelSettings
            });
        }

        this.headerContextMenuItems = headerContextMenuItems;
    }

    /// <summary>
    /// Entries are built from whatever list the command's callback has stored by the time
    /// SendCommand returns; a null list yields an empty submenu. Each entry's text is the template
    /// name that ApplyTemplateClick later sends back.
    /// </summary>
    private List<NativeMenuItem> ApplyTemplateItem_ItemsInitizalizationFunc()
    {
        List<string> templates = new List<string>();
        var cmd = new ApplicationCommandGetTemplatesForPlugin()
        {
            PluginName = this.PluginInfo.Name,
            Callback = list => templates = list
        };
        Application.Instance.SendCommand(cmd);

        var items = new List<NativeMenuItem>();
        if (templates != null)
        {
            foreach (var templateName in templates)
            {
                items.Add(new NativeMenuItem()
                {
                    Text = templateName,
                    Action = ApplyTemplateClick
                });
            }
        }
        return items;
    }

    private void SaveCurrentSettingsAsDefault_Click(NativeMenuItem item)
    {
        SaveCurrentSettingsAsDefault();
        Application.Instance.Notifications.ShowNotification("Default settings", "Current settings are saved as default", "Saved", NativeWindowDefaultPositionType.CenterScreenByCurrentMousePosition);
    }

    private void LoadDefaultSettings()
    {
        var fileName = Path.Combine(Path.Combine(FilesHelper.PathUserDefaultPluginSettingsFolder, Name), "filters.dat");
        if (!File.Exists(fileName))
        {
            fileName = Path.Combine(Path.Combine(FilesHelper.PathDefaultsPluginSettingsFolder, Name), "filters.dat");
            if (!File.Exists(fileName))
            {
                ApplyFactorySettings();
                return;
            }
        }
        IList<SettingItem> settings = null;
        double version = default;
        try
        {
            settings = Serializer.DeserializeXML(fileName, ref version, SettingItem.DesserrializationFabric).ConvertAll(item => (SettingItem)item);
        }
        catch (Exception ex)
        {
            Core.Instance.Loggers.Log(ex);
        }
        if (settings != null)
        {
            Settings = settings;
        }
    }

    private void ShowPanelSettings(NativeMenuItem item)
    {
        ShowPanelSettings(WindowParameters.SETTING_GROUP_VIEW);
    }

    /// <summary>
    /// The check is repeated because F1 reaches this method after testing only the URL. When
    /// branding defines a custom help URL, it replaces the FilesHelper.DOC part of the plugin's URL
    /// before the page opens in the external browser.
    /// </summary>
    private void ShowHelp(NativeMenuItem item)
    {
        if (string.IsNullOrEmpty(PluginInfo.HelpURL) || loc.IsHidden("Help", null, WindowParameters.LOCALIZATION_RESOURCE_FOLDER))
        {
            return;
        }
        string url = PluginInfo.HelpURL;
        if (!string.IsNullOrEmpty(Application.Instance.BrandingInformation.HelpCustomURL))
        {
            url = url.Replace(FilesHelper.DOC, Application.Instance.BrandingInformation.HelpCustomURL);
        }
        Application.Instance.Environment.OpenInExternalBrowser(url);
    }

    private void ShowAlertsList(NativeMenuItem item)
    {
        ShowAlertSettings("Filter");
    }

    /// <summary>
    /// Opens the settings screen plugin with this plugin as owner, wrapped in PanelSettingsPlugin
    /// and opened at the given group. The alert settings below use the marker ID + "_Alerts", so
    /// the two requests carry different markers.
    /// </summary>
    protected virtual void ShowPanelSettings(string group = SETTING_GROUP_VIEW)
    {
        Application.Instance.SendCommand(new ApplicationCommandOpenPlugin()
        {
            Name = "SettingsScreenPlugin",
            Marker = ID,
            Owner = this,
            Parameters = new PluginParameters(PluginArgNames.plugin, new PanelSettingsPlugin(this))
                .Add("header", this.PluginInfo.LocalizedTitle + " Settings")
                .Add(PluginArgNames.group, group)
        });
    }

    protected void ShowAlertSettings(string group = "Filter")
    {
        if (!AlertsAllowed)
            return;

        Application.Instance.SendCommand(new ApplicationCommandOpenPlugin()
        {
            Name = "SettingsScreenPlugin",
            Marker = ID + "_Alerts",
            Owner = this,
            Parameters = new PluginParameters(PluginArgNames.plugin, new AlertsListPlugin(this))
                .Add("header", this.PluginInfo.LocalizedTitle + " Settings")
                .Add(PluginArgNames.group, group)
                .Add("title", this.PluginInfo.LocalizedTitle + " Alerts")
        });
    }

    private List<AlertData> tableAlertsData;

    /// <summary>
    /// Every assignment stamps each alert with this plugin as its CommandSender, which is why
    /// AlertsListPlugin reassigns the list after each change: newly added or cloned alerts get
    /// stamped too.
    /// </summary>
    protected virtual List<AlertData> TableAlertsData
    {
        get => tableAlertsData;
        set
        {
            tableAlertsData = value;

            foreach (var alert in tableAlertsData)
                alert.CommandSender = this;
        }
    }

    /// <summary>
    /// Maps each known link colour to its context-menu icon path; any other value yields null.
    /// </summary>
    private string GetIconPath(string linkColor)
    {
        switch (linkColor)
        {
            case var caseRed when caseRed == LinkState.RedColor:
                return Path.Combine(FilesHelper.ContextMenuIcons, LinkState.RedIconName);
            case var case1 when case1 == LinkState.OrangeColor:
                return Path.Combine(FilesHelper.ContextMenuIcons, LinkState.OrangeIconName);
            case var case2 when case2 == LinkState.GreenColor:
                return Path.Combine(FilesHelper.ContextMenuIcons, LinkState.GreenIconName);
            case var case3 when case3 == LinkState.BlueColor:
                return Path.Combine(FilesHelper.ContextMenuIcons, LinkState.BlueIconName);
            case var case4 when case4 == LinkState.PurpleColor:
                return Path.Combine(FilesHelper.ContextMenuIcons, LinkState.PurpleIconName);
            case var @case when @case == LinkState.BaseColor:
                return Path.Combine(FilesHelper.ContextMenuIcons, LinkState.UnlinkIconName);
            default:
                return null;
        }
    }

    private NativeMenuItem CreateLinkMenuItem(string linkColor, string text)
    {
        return new NativeMenuItem()
        {
            IsCheckable = true,
            Checked = SymbolLinkColor == linkColor,
            Action = LinkMenuItem_Click,
            Tag = linkColor,
            Text = loc._(text),
            ImagePath = GetIconPath(linkColor)
        };
    }

    /// <summary>
    /// The menu item's Tag holds the colour string set by CreateLinkMenuItem.
    /// </summary>
    private void LinkMenuItem_Click(NativeMenuItem item)
    {
        SymbolLinkColor = item.Tag.ToString();
    }

    /// <summary>
    /// Runs on every SymbolLinkColor assignment, even to the same colour. It broadcasts the colour
    /// and current symbol by command, updates the title view, the menu icon and the renderer, then
    /// raises SymbolLinkChanged.
    /// </summary>
    private void SetSymbolLinking(string targetColor)
    {
        Application.Instance.SendCommand(new ApplicationCommandApplySymbolLinking() { LinkState = targetColor, Symbol = CurrentSymbol, plugin = this });
        LinkingStateViewControler.ProcessLinkingView(targetColor);
        if (linkerMenuItem != null)
            linkerMenuItem.ImagePath = GetIconPath(SymbolLinkColor);
        if (captionRenderer != null)
        {
            captionRenderer.LinkState = targetColor;
        }
        SymbolLinkChanged?.Invoke(this);
    }

    public event Action<ILinking> SymbolLinkChanged;

    private void DuplicatePanel(NativeMenuItem item)
    {
        DuplicatePanel();
    }

    /// <summary>
    /// Checks in order: a hidden Duplicate menu entry (full screen) blocks direct calls as well,
    /// only Panel types duplicate, and a locked panel only shows the warning. The copy opens offset
    /// by 20 pixels on both axes: bounds (100, 50, 650, 248) become (120, 70, 650, 248).
    /// </summary>
    public void DuplicatePanel()
    {
        if (DuplicatePanelItem != null && !DuplicatePanelItem.Visible)
        {
            return;
        }
        if (PluginInfo != null && PluginInfo.WindowParameters.PluginType != PluginType.Panel)
        {
            return;
        }
        if (Locked)
        {
            WarnTryingClosePanel();
            return;
        }
        var initialInfo = new CreatePluginInitialInfo()
        {
            Settings = this.SettingsToDuplicate,
            Bounds = new(Window.Bounds.X + PANEL_HEADER_HEIGHT, Window.Bounds.Y + PANEL_HEADER_HEIGHT, Window.Bounds.Width, Window.Bounds.Height)
        };

        Application.Instance.SendCommand(new ApplicationCommandOpenPlugin()
        {
            Name = Name,
            Parameters = new PluginParameters(PluginArgNames.plugin, GetDuplicateParameters()),
            CreatePluginInitialInfo = initialInfo,
            CommandCallback = OnDuplicatedPlugin
        });
    }

    /// <summary>
    /// The finally block clears SkipLinkingOut even if copying the linking state throws; the cast
    /// expects the new plugin to derive from Plugin.
    /// </summary>
    protected virtual void OnDuplicatedPlugin(IPlugin plugin)
    {
        try
        {
            ((Plugin)plugin).SkipLinkingOut = true;
            SetLinkingIn(plugin);
        }
        finally
        {
            ((Plugin)plugin).SkipLinkingOut = false;
        }
    }

    private void TopMostItem_Click(NativeMenuItem a)
    {
        Window.TopMostNative = !Window.TopMostNative;
    }

    private void ExportCallback(NativeMenuItem item)
    {
        ExportData();
    }

    /// <summary>
    /// The panel name is overwritten with Title after GetExportData, so overrides need not fill it;
    /// the export screen opens owned by this plugin and keyed by its ID.
    /// </summary>
    protected virtual void ExportData()
    {
        var exportData = GetExportData();
        exportData.PanelName = Title;
        Application.Instance.SendCommand(new ApplicationCommandOpenPlugin()
        {
            Marker = ID,
            Owner = this,
            Name = ExportPlugin.EXPORT_SCREEN,
            Parameters = new PluginParameters().Add(PluginArgNames.plugin, exportData)
        });
    }

    /// <summary>
    /// The panels come from GetPanelsForSaveTemplate, which is only this plugin unless overridden;
    /// a custom title is offered as the template's name.
    /// </summary>
    protected void SaveTemplateClick(NativeMenuItem item)
    {
        var panels = GetPanelsForSaveTemplate();

        var cmd = new ApplicationCommandSaveTemplate() { Panels = panels };
        if (!string.IsNullOrEmpty(CustomTitle))
        {
            cmd.ProposedName = CustomTitle;
        }
        Application.Instance.SendCommand(cmd);
    }

    /// <summary>
    /// The clicked menu item's text is the template name.
    /// </summary>
    protected void ApplyTemplateClick(NativeMenuItem item)
    {
        var cmd = new ApplicationCommandGetSettingsFromTemplate()
        {
            TemplateName = item.Text,
            PluginName = this.PluginInfo.Name,
            Callback = ApplyTemplate
        };
        Application.Instance.SendCommand(cmd);
    }

    /// <summary>
    /// Accounts are nulled, symbols removed and "Dockable" dropped before the subclass filter runs.
    /// Because the Settings setter skips missing keys and null accounts, a template changes neither
    /// the current symbol nor the account, while its linking colour and other settings still apply.
    /// </summary>
    protected virtual void ApplyTemplate(IList<SettingItem> settings)
    {
        try
        {
            if (settings != null)
            {
                ClearAccounts(settings);
                ClearSymbols(settings);
                settings = FilterSettingsForDublicate(settings);
                settings = FilterSettingsBeforeApplyTemplate(settings);
                Settings = settings;
            }

        }
        catch (Exception ex)
        {
            Core.Instance.Loggers.Log(ex);
        }
    }

    public virtual List<IPlugin> GetPanelsForSaveTemplate() => new() { this };

    protected virtual ExporterData GetExportData()
    {
        return new ExporterData()
        {
            PanelName = Title
        };
    }

    protected virtual object GetDuplicateParameters()
    {
        return null;
    }

    /// <summary>
    /// Applies only when both plugins allow linking. Setting the target's colour triggers its own
    /// linking broadcast, and the symbol is then copied when this plugin has one.
    /// </summary>
    protected void SetLinkingIn(IPlugin plugin)
    {
        if (AllowSymbolLinking)
        {
            var pluginWithLinking = plugin as Plugin;
            if (pluginWithLinking != null)
            {
                if (pluginWithLinking.AllowSymbolLinking)
                {
                    pluginWithLinking.SymbolLinkColor = SymbolLinkColor;
                    var symbol = this.CurrentSymbol;
                    if (symbol != null)
                    {
                        pluginWithLinking.CurrentSymbol = symbol;
                    }
                }
            }

        }
    }

    /// <summary>
    /// Displays a context menu in the working area of a window
    /// </summary>
    public void ShowHeaderContextMenu()
    {
        Window_OnHeaderCustomButtonClick("", null);
    }

    /// <summary>
    /// Positions the menu at the mouse, rebuilds its items, then applies visibility rules: export
    /// follows AllowDataExport, Save Template is hidden for docked or full-screen plugins, and Bind
    /// needs a Bindable window that is not docked, locked or full screen. The pin entry is hidden
    /// for docked plugins and otherwise checked to match the window's top-most state.
    /// </summary>
    private void Window_OnHeaderCustomButtonClick(string ID, object newvalue)
    {
        headerContextMenu.Position = Window.Mouse.Position;
        headerContextMenu.Items = HeaderContextMenuItems;

        if (ExportDataItem != null)
        {
            ExportDataItem.Visible = AllowDataExport;
        }

        if (SaveTemplateItem != null)
        {
            SaveTemplateItem.Visible = AllowSaveTemplates && !ChildMode && !FullScreenMode;
        }

        if (ApplyTemplateItem != null)
        {
            ApplyTemplateItem.Visible = AllowSaveTemplates && !FullScreenMode;
        }

        if (CreateBindMenuItem != null)
            CreateBindMenuItem.Visible = PluginInfo.WindowParameters.BindingBehaviour == BindingBehaviour.Bindable && !ChildMode && !Locked && !FullScreenMode;

        if (Window == null || ChildMode)
        {
            TopMostItem.Visible = false;
        }
        else
        {
            if (TopMostItem != null)
                TopMostItem.Checked = Window.TopMostNative;
        }

        ShowContextMenu(headerContextMenu);
    }

    private NativeMenuItem linkerMenuItem;
    /// <summary>
    /// Window.Invoke runs the request on the window's thread before returning; the command asks for
    /// plugin selection with this plugin as the initiator.
    /// </summary>
    protected void OnBinderClick(NativeMenuItem item)
    {
        Window.Invoke(ProcessBinderButtonClick);
    }

    private void ProcessBinderButtonClick()
    {
        Application.Instance.SendCommand(new ApplicationCommandSelectPlugins() { Initiator = this });
    }

    private bool changingSymbolFromLinkingIn;

    /// <summary>
    /// While true, SymbolLinking_Out sends nothing, so a symbol received through linking is not
    /// echoed back to the group.
    /// </summary>
    public bool ChangingSymbolFromLinkingIn { get => changingSymbolFromLinkingIn; set => changingSymbolFromLinkingIn = value; }

    private bool allowSymbolLinking;

    public bool AllowSymbolLinking
    {
        get => allowSymbolLinking;
        set => allowSymbolLinking = value;
    }

    private bool allowDataExport;

    /// <summary>
    /// Allows export data from plugin
    /// </summary>
    public bool AllowDataExport
    {
        get => allowDataExport;
        set => allowDataExport = value;
    }

    /// <summary>
    /// Only Panel-type plugins can save or apply templates by default.
    /// </summary>
    public virtual bool AllowSaveTemplates { get => PluginInfo.WindowParameters.PluginType == PluginType.Panel; }

    /// <summary>
    /// Sends the symbol to the linked group only when a real colour, not the base colour, is set
    /// and the symbol is non-null.
    /// </summary>
    public void SymbolLinking_Out(Symbol symbol)
    {
        if (ChangingSymbolFromLinkingIn)
            return;

        if (SymbolLinkColor != LinkState.BaseColor && symbol != null)
        {
            Application.Instance.SendCommand(new ApplicationCommandSimbolLinkingOut() { Symbol = symbol, plugin = this });
        }
    }

    private string symVolLinkColor;
    /// <summary>
    /// Link status: Unlink/Blue/Red/Green/Orange/Purple
    /// </summary>
    public string SymbolLinkColor
    {
        // There is no equality check: every assignment, the one in Initialize included, runs
        // SetSymbolLinking and broadcasts.
        get => symVolLinkColor;
        set
        {
            symVolLinkColor = value;
            SetSymbolLinking(symVolLinkColor);
        }
    }

    public ILinkingStateViewControler LinkingStateViewControler { get; set; }

    /// <summary>
    /// CurrentSymbol and CurrentAccount are read when the item is clicked, not when the menu is
    /// built, so the new panel gets the values current at that moment.
    /// </summary>
    private NativeMenuItem CreateMenuItem(string text, string pluginName)
    {
        return new NativeMenuItem()
        {
            Text = text,
            Action = (item) =>
            {
                Application.Instance.SendCommand(new ApplicationCommandOpenPlugin()
                {
                    Name = pluginName,
                    Parameters = new PluginParameters()
                        .Add("symbol", CurrentSymbol)
                        .Add("account", CurrentAccount)
                });
            }
        };
    }

    /// <summary>
    /// The base getters return null and the setters ignore values, so symbol-driven behaviour here
    /// (populating, settings, drops, simulation labels, connection dependency) has effect only when
    /// a derived plugin overrides these.
    /// </summary>
    public virtual Symbol CurrentSymbol
    {
        get => null;

        set { }
    }

    public virtual Account CurrentAccount
    {
        get => null;

        set { }
    }

    /// <summary>
    /// Gets or sets the custom plugin title.
    /// </summary>
    /// <value>The custom plugin title.</value>
    protected ICustomPluginTitle CustomPluginTitle { get; set; }

    /// <summary>
    /// Updates the titles of the plugin's window, according to current simulation mode state and plugin's localized title.
    /// </summary>
    protected void UpdateTitle()
    {
        // Localized with the plugin's folder name as the resource context.
        var titleBuilder = new StringBuilder(loc._(Title, this.PluginInfo.FolderName));

        var titleWithDetails = titleBuilder.ToString();

        // A ReplacePluginName title replaces both texts; any other type only appends to the
        // caption. For example "Chart" with an appended " ES" in full screen shows "Chart ES -
        // Full Screen" in the caption, while the native text stays "Chart".
        if (CustomPluginTitle != null)
        {
            if (CustomPluginTitle.Type == CustomPluginTitleType.ReplacePluginName)
            {
                titleBuilder = new StringBuilder(CustomPluginTitle.Text);
                titleWithDetails = titleBuilder.ToString();
            }
            else
            {
                titleBuilder.Append(CustomPluginTitle.Text);
            }
        }

        if (FullScreenMode)
        {
            titleBuilder.Append(loc._(" - Full Screen"));
        }

        if (captionRenderer != null)
        {
            captionRenderer.Text = titleBuilder.ToString();
        }
        else
        {
            // The caption is HTML-encoded before it goes into the browser, so markup characters in
            // a custom title display literally.
            Window.Browser?.UpdateHtml(ID_WINDOW_TITLE_TEXT, HtmlAction.SetInnerHtml, WebUtility.HtmlEncode(titleBuilder.ToString()));
        }

        this.window.Text = titleWithDetails.ToString();

        try
        {
            bool simulationMode = false;
            string simulationText = string.Empty;

            // Check simulation state
            var symbol = CurrentSymbol;
            // Only a symbol that is not in the Fine state is examined: a historical symbol is
            // labelled "Historical", and any other is labelled from its connection.
            if (symbol != null && symbol.State != BusinessObjectState.Fine)
            {
                if (symbol is HistoricalSymbol)
                {
                    simulationMode = true;
                    simulationText = loc.key("Historical");
                }
                else
                {
                    var symbolConnection = Core.Instance.Connections[symbol.ConnectionId];
                    if (symbolConnection != null)
                    {
                        GetConnectionSimulationText(symbolConnection, ref simulationText, ref simulationMode);
                    }
                }
            }

            // The account is consulted only if the symbol set no label, the account is not Fine,
            // and it shares the symbol's connection; without a symbol the account never produces a
            // label.
            if (!simulationMode)
            {
                var account = CurrentAccount;
                if (account != null && account.State != BusinessObjectState.Fine)
                {
                    if (symbol != null)
                    {
                        if (account.ConnectionId == symbol.ConnectionId)
                        {
                            var accountConnection = Core.Instance.Connections[account.ConnectionId];
                            if (accountConnection != null)
                            {
                                GetConnectionSimulationText(accountConnection, ref simulationText, ref simulationMode);
                            }
                        }
                    }
                }
            }

            // Apply simulation settings
            SetSimulationState(simulationMode, simulationText);
        }
        catch (Exception ex)
        {
            Core.Instance.Loggers.Log(ex);
        }

        try
        {
            // Both vendor flags compare the current symbol's connection vendor name with a
            // constant; failures are ignored so the title change below still happens.
            if (captionRenderer != null)
            {
                captionRenderer.IsRithmicData = CurrentSymbol != null && CurrentSymbol.Connection?.VendorName == RithmicConstants.VENDORNAME;
                captionRenderer.IsDxFeedData = CurrentSymbol != null && CurrentSymbol.Connection?.VendorName == DxFeedSymbolStreamValues.VendorName;
            }
        }
        catch { }

        // TitleWithDetails stores the full caption text, and OnTitleChanged fires only when that
        // text actually changed.
        var updatedTitle = titleBuilder.ToString();
        if (TitleWithDetails != updatedTitle)
        {
            TitleWithDetails = updatedTitle;
            onTitleChanged?.Invoke(this);
        }
    }

    /// <summary>
    /// Analyzes the simulation state of the connection and provides the corresponding text
    /// </summary>
    /// <param name="connection"></param>
    /// <param name="simulationModeText"></param>
    /// <param name="simulationMode"></param>
    private void GetConnectionSimulationText(Connection connection, ref string simulationModeText, ref bool simulationMode)
    {
        if (connection.VendorName == WealthziviConstants.VENDORNAME)
        {
            simulationModeText = loc.key("Encrypted");
            simulationMode = true;
            return;
        }

        switch (connection.Type)
        {
            case ConnectionType.Remote:
                simulationModeText = loc.key("Simulated (Remote)");
                simulationMode = true;
                return;
            case ConnectionType.Local:
                simulationModeText = loc.key("Simulated (Local)");
                simulationMode = true;
                return;
            case ConnectionType.ReadOnly:
                simulationModeText = loc.key("Simulated (Read only)");
                simulationMode = true;
                return;
        }
    }

    /// <summary>
    /// Performs actions for changing simulation state.
    /// </summary>
    protected virtual void SetSimulationState(bool simulationMode, string text)
    {
        var updatedSimulationStatus = isSimulated != simulationMode || SimulationText != text;
        isSimulated = simulationMode;
        SimulationText = text;

        if (simulationMode)
        {
            Window.Browser?.UpdateHtml(ID_WINDOW_TITLE_SIMULATED_LABEL, HtmlAction.SetInnerHtml, loc._(text));
            if (captionRenderer != null)
            {
                captionRenderer.SimulatedText = loc._(text);
            }
        }

        Window.Browser?.UpdateHtml(ID_WINDOW_TITLE_SIMULATED_LABEL, HtmlAction.SetVisible, simulationMode ? "visible" : "hidden");
        if (captionRenderer != null)
        {
            captionRenderer.IsSimulated = simulationMode;
        }
        if (updatedSimulationStatus)
        {
            onSimulationStateChanged?.Invoke(this);
        }
    }

    Action<Plugin> onSimulationStateChanged;
    public event Action<Plugin> OnSimulationStateChanged
    {
        add { onSimulationStateChanged = (Action<Plugin>)Delegate.Combine(onSimulationStateChanged, value); }
        remove { onSimulationStateChanged = (Action<Plugin>)Delegate.Remove(onSimulationStateChanged, value); }
    }

    string titleWithDetails;
    public string TitleWithDetails
    {
        get => titleWithDetails;
        private set => titleWithDetails = value;
    }

    Action<Plugin> onTitleChanged;
    public event Action<Plugin> OnTitleChanged
    {
        add { onTitleChanged = (Action<Plugin>)Delegate.Combine(onTitleChanged, value); }
        remove { onTitleChanged = (Action<Plugin>)Delegate.Remove(onTitleChanged, value); }
    }

    /// <summary>
    /// Docked plugins keep their size; for others the measuring runs on a task, off the caller's
    /// thread.
    /// </summary>
    public virtual void AutoSizeWindowToHTMLContent()
    {
        try
        {
            if (childMode)
                return;
            Task.Factory.StartNew(AutoSizeWindowToHTMLContentDelayed);
        }
        catch (Exception ex)
        {
            Core.Instance.Loggers.Log(ex);
        }

    }

    /// <summary>
    /// Adds 16 pixels to each measured dimension and resizes only when both came back as integers;
    /// for example, content of 400 by 300 gives a 416 by 316 window.
    /// </summary>
    private void AutoSizeWindowToHTMLContentDelayed()
    {
        var size = Size.Empty;

        var widthResponse = Window.Browser.GetHtmlValue(null, HtmlGetValueAction.GetWindowSize, "width");
        if (widthResponse.Result is int width)
        {
            size.Width = width + 16;
        }

        var heightResponse = Window.Browser.GetHtmlValue(null, HtmlGetValueAction.GetWindowSize, "height");
        if (heightResponse.Result is int height)
        {
            size.Height = height + 16;
        }

        if (size.Width != 0 && size.Height != 0)
        {
            window.Size = size;
        }
    }

    /// <summary>
    /// Border adds 3 pixels on every side and the header 20 more on top, so with both the margin is
    /// 23 on top and 3 elsewhere; unlike CalculateWorkingArea, the footer is not included.
    /// </summary>
    protected NativeThickness NonClientMargin
    {
        get
        {
            var result = new NativeThickness();
            if (BorderVisible)
                result.Add(PANEL_BORDER_WIDTH, PANEL_BORDER_WIDTH, PANEL_BORDER_WIDTH, PANEL_BORDER_WIDTH);
            if (HeaderVisible)
                result.AddTop(PANEL_HEADER_HEIGHT);

            return result;
        }
    }

    /// <summary>
    /// The renderer is pinned to the top, 20 pixels high, inset by the 3-pixel border.
    /// </summary>
    protected virtual void OnLayoutUpdated()
    {
        if (captionRenderer != null)
        {
            captionRenderer.Layout.Margin = new NativeThickness(PANEL_BORDER_WIDTH);
            captionRenderer.Layout.VerticalAlignment = NativeVerticalAlignment.Top;
            captionRenderer.Layout.Height = PANEL_HEADER_HEIGHT;
        }
    }

    public void UpdateLayout()
    {
        this.OnLayoutUpdated();
    }

    /// <summary>
    /// Both focus events go through the virtual OnFocusChanged so derived plugins can react once
    /// for either direction.
    /// </summary>
    private void OnWindowGotFocus()
    {
        OnFocusChanged();
    }

    private void Window_WindowLostFocus(INativeWindow _)
    {
        OnFocusChanged();
    }

    private void OnBottomObstacleDisplayChanged()
    {
        OnLayoutUpdated();
    }

    private void OnBorderVisibilityChanged()
    {
        OnLayoutUpdated();
    }



    /// <summary>
    /// Escape first leaves full screen and is marked handled, so the same key press cannot also
    /// close the plugin. Otherwise Escape closes plugins of type Other, and F1 opens help when a
    /// help URL exists.
    /// </summary>
    public virtual void OnKeyDown(NativeKeyEventArgs ev)
    {
        if (ev.Key == NativeKey.Escape && FullScreenMode)
        {
            Application.Instance.SendCommand(new ApplicationCommandSetFullScreenMode()
            {
                Plugin = this,
                Fullscreen = false
            });
            ev.Handled = true;
        }

        if (ev.Key == NativeKey.Escape && !ev.Handled)
        {
            if (PluginInfo.WindowParameters.PluginType == PluginType.Other)
            {
                if (Window != null)
                {
                    Window.Close(PluginClosingContext.Unknown);
                    ev.Handled = true;
                }
            }
        }

        if (ev.Key == NativeKey.F1 && !ev.Handled)
        {
            if (!string.IsNullOrEmpty(this.PluginInfo.HelpURL))
            {
                ShowHelp(null);
                ev.Handled = true;
            }
        }
    }

    public virtual void OnKeyUp(NativeKeyEventArgs ev)
    {
    }

    /// <summary>
    /// The new ID also changes equality and the hash code, so it must not change while the plugin
    /// sits in a hashed collection.
    /// </summary>
    public virtual void ReplaceGUID(Dictionary<string, string> guidMaps)
    {
        if (guidMaps.TryGetValue(this.ID, out string value))
        {
            this.ID = value;
        }
    }


    #region THEMES SUPPORT CODE START
    public virtual void OnThemeChanged()
    {
        try
        {
            window?.OnThemeChanged();
        }
        catch (Exception ex)
        {
            Core.Instance.Loggers.Log(ex);
        }
    }

    /// <summary>
    /// Tries the image file under "&lt;FolderName&gt;/&lt;resources folder&gt;/&lt;app images
    /// folder&gt;/&lt;name&gt;" first, then the embedded resource "&lt;assembly
    /// name&gt;.&lt;resources folder&gt;.&lt;name&gt;". A missing stream makes the Bitmap
    /// constructor throw, which is logged; null is returned when both sources fail.
    /// </summary>
    protected Bitmap LoadImageFromResources(string name)
    {
        try
        {
            var image = Resources.LoadImage(Path.Combine(this.PluginInfo.FolderName, Resources.RESOURCES_FOLDER_NAME, Resources.RESOURCES_APPIMAGES_FOLDER_NAME, name));
            if (image != null)
            {
                return image;
            }
        }
        catch (Exception ex)
        {
            Core.Instance.Loggers.Log(ex);
        }
        try
        {
            var assembly = GetType().GetTypeInfo().Assembly;

            // Try to get the image stream from manifest resources
            // The bitmap is copied, as one read from a stream needs the stream for its whole life.
            using (var stream = assembly.GetManifestResourceStream($"{assembly.GetName().Name}.{Resources.RESOURCES_FOLDER_NAME}.{name}"))
            using (var original = new Bitmap(stream))
            {
                return new Bitmap(original);
            }
        }
        catch (Exception ex)
        {
            Core.Instance.Loggers.Log(ex);
        }

        return null;
    }



    #endregion

    /// <summary>
    /// Non-panels never depend on connections, and a panel with neither symbol nor account depends
    /// on all of them. Otherwise it is closed with the connections its symbol depends on plus the
    /// account's connection, listed once each; for example, symbol and account both on "A" give
    /// ["A"].
    /// </summary>
    public virtual ConnectionDependency GetConnectionStateDependency()
    {
        if (PluginInfo?.WindowParameters.PluginType != PluginType.Panel)
            return ConnectionDependency.NoDependency;

        if (CurrentSymbol == null && CurrentAccount == null)
            return ConnectionDependency.TotalDependency;

        var ids = new List<string>();
        if (CurrentSymbol != null)
        {
            var cd = CurrentSymbol.GetConnectionStateDependency();
            ids.AddRange(cd.DependentConnectionsIds);
        }
        if (CurrentAccount != null)
        {
            ids.Add(CurrentAccount.ConnectionId);
        }
        return new ConnectionDependency()
        {
            Behavior = ConnectionDependencyBehavior.Close,
            DependentConnectionsIds = ids.Distinct().ToArray()
        };
    }

    /// <summary>
    /// Ignored until the plugin is Populated. Populate without arguments resolves the current
    /// symbol and account again against the changed connection, under a lock so overlapping
    /// notifications run one at a time.
    /// </summary>
    public virtual void OnConnectionStateChanged(Connection connection, ConnectionStateChangedEventArgs e)
    {
        if (PluginState < PluginState.Populated)
            return;

        lock(resolveLockObj)
        {
            Populate();
            this.Localize();
        }
    }

    /// <summary>
    /// The return value means "cancel the pending native close". Only a user close that has not
    /// already happened is intercepted; with confirmation on, the box is shown and true is returned
    /// while the answer is pending. closeAction sets IsClosedAlready before closing, so the second
    /// pass through ClosingNative returns false and lets the close proceed.
    /// </summary>
    public virtual bool Close(Action onSuccess, PluginClosingContext context = PluginClosingContext.Unknown)
    {
        Action closeAction = delegate
        {
            onSuccess?.InvokeSafely();
            IsClosedAlready = true;
            Window?.Close(PluginClosingContext.Unknown);
        };

        if (context == PluginClosingContext.User && !IsClosedAlready)
        {
            if (UseCloseConfirmation)
            {
                var messageBoxParameters = new MessageBoxParameters()
                {
                    Message = loc._("All unsaved data on " + this.PluginInfo.Title + " will be lost. \r\nDo you want to close it?"),
                    Buttons = MessageBoxButton.YesNo,
                    AllowShowNextTime = AllowShowNextTimeOnClosing,
                    NotShowNextTime = false
                };
                // When "don't show again" is allowed, the checkbox decides whether the next close
                // asks again; Yes closes on the window's thread, and No leaves the window open.
                messageBoxParameters.Callback = (x) =>
                {
                    if (AllowShowNextTimeOnClosing)
                    {
                        UseCloseConfirmation = !messageBoxParameters.NotShowNextTime;
                    }
                    if (x == MessageBoxResult.Yes)
                    {
                        Window.InvokeAsync(() =>
                        {
                            closeAction();
                            return true;
                        });
                    }
                };
                Application.Instance.Notifications.ShowMessageBox(messageBoxParameters, ID);
                return true;
            }
            else
            {
                closeAction();
            }
        }
        return false;
    }

    protected virtual bool AllowShowNextTimeOnClosing { get => _allowShowNextTimeOnClosing; }

    private bool useCloseConfirmation = false;
    public virtual bool UseCloseConfirmation
    {
        get => useCloseConfirmation;
        set => useCloseConfirmation = value;
    }


    /// <summary>
    /// Executes through the hotkey table in PluginInfo and reports whether a hotkey was handled.
    /// </summary>
    public bool ProcessHotkey(NativeKeyEventArgs args, object sender)
    {
        return PluginInfo.Hotkeys.TryExecuteHotkey(this, args);
    }

    public virtual bool ContainsActiveAlgoLogic()
    {
        return false;
    }

    protected virtual void OnFocusChanged()
    {
        OnWindowRelocated();
    }

    /// <summary>
    /// Plugins with more than one browser override this to point focus checks at the right one.
    /// </summary>
    protected virtual IHTMLNativeControl GetActiveBrowser()
    {
        return Window?.Browser;
    }

    public static bool IsInputFocused(Plugin plugin, NativeKeyEventArgs e)
    {
        return IsFocusedTemplate(plugin, e, HtmlGetValueAction.IsElementExists, newElementId: ElementIds.DIV_SETTINGS_CONTENT);
    }

    public static bool IsAnyInputFocused(Plugin plugin, NativeKeyEventArgs e)
    {
        return IsFocusedTemplate(plugin, e, HtmlGetValueAction.IsAnyInputFocused);
    }

    /// <summary>
    /// Returns false while the browser lacks focus, and for Escape or Enter, so those keys always
    /// reach the plugin's own handling. Otherwise the browser is asked and only a bool true result
    /// counts.
    /// </summary>
    private static bool IsFocusedTemplate(Plugin plugin, NativeKeyEventArgs e, HtmlGetValueAction action, string newElementId = "")
    {
        if (
             !(plugin.GetActiveBrowser()?.FocusedNative ?? false) ||
             e.Key == NativeKey.Escape ||
             e.Key == NativeKey.Enter)
        {
            return false;
        }

        return plugin.GetActiveBrowser().GetHtmlValue(newElementId, action)?.Result is bool focused && focused;
    }

    /// <summary>
    /// Returns null rather than an empty list when there is no symbol.
    /// </summary>
    public virtual IList<Symbol> GetUsedSymbols()
    {
        return CurrentSymbol == null ? null : new List<Symbol>() { CurrentSymbol };
    }

    /// <summary>
    /// The symbol is replaced only when the rollover map has an entry for the current one.
    /// </summary>
    public virtual void Rollover(RolloverParameters parameters, CancellationToken token)
    {
        if (CurrentSymbol != null && parameters?.SymbolsMap != null && parameters.SymbolsMap.TryGetValue(CurrentSymbol, out Symbol newSymbol))
            CurrentSymbol = newSymbol;
    }

    /// <summary>
    /// Equality rests on the ID alone, so two instances sharing an ID compare equal; Equals(object)
    /// additionally requires the same runtime type.
    /// </summary>
    public bool Equals(Plugin other)
    {
        if (other == null)
        {
            return false;
        }

        if (this == other)
        {
            return true;
        }

        return id == other.id;
    }

    public override bool Equals(object obj)
    {
        if (obj == null)
        {
            return false;
        }

        if (this == obj)
        {
            return true;
        }

        if (obj.GetType() != this.GetType())
        {
            return false;
        }

        return Equals((Plugin)obj);
    }

    public override int GetHashCode()
    {
        return id.GetHashCode();
    }

    /// <summary>
    /// Exposes the table alerts of a plugin as settings.
    /// </summary>
    private class AlertsListPlugin : ICustomizable
    {
        private const string NEW_ALERT_NAME_PREFIX = "Action ";
        private const string CLONE_SUFFIX = " - clone";

        private const string ALERTS_LIST = "AlertsList";
        private const string FILTER_ALERT = "FilterAlert";

        private readonly Plugin plugin;

        public AlertsListPlugin(Plugin plugin)
        {
            this.plugin = plugin;
        }

        /// <summary>
        /// Regular alerts (neither filter nor search) go into the "AlertsList" group, each with
        /// clone and delete actions that carry the alert ID in Tag. The first filter alert is
        /// exposed separately as "FilterAlert", and search alerts are not exposed.
        /// </summary>
        public IList<SettingItem> Settings
        {
            get
            {
                IList<SettingItem> settings = new List<SettingItem>();
                try
                {
                    var alertsGroup = new SettingItemVisualGroup(loc._("Alerts"), 10, null)
                    {
                        SecondActionInfo = new GroupActionInfo(AddAlertAction)
                        {
                            Tooltip = "Add alert",
                            ManualChangesApplyingType = ManualChangesApplyingType.Deferred
                        },
                        CollapseBehaviour = SettingsGroupCollapseBehaviour.AlwaysExpanded
                    };

                    var alertItems = new List<SettingItem>();
                    foreach (var alert in plugin.TableAlertsData)
                    {
                        if (!alert.FilterAlert && !alert.SearchAlert)
                        {
                            alertItems.Add(new SettingItemAlert(alert.Name, alert)
                            {
                                Text = WebUtility.HtmlEncode(alert.Name),
                                VisualGroup = new SettingItemVisualGroup(loc._(alert.Name), 0, alertsGroup)
                                {
                                    FirstActionInfo = new GroupActionInfo(CloneAlertAction)
                                    {
                                        Tag = alert.ID,
                                        IconType = IconType.Copy,
                                        NeedActionConfirmation = false,
                                        Marker = plugin.ID,
                                        Tooltip = loc._("Clone")
                                    },
                                    SecondActionInfo = new GroupActionInfo(RemoveAlertAction)
                                    {
                                        Tag = alert.ID,
                                        IconType = IconType.Delete,
                                        NeedActionConfirmation = true,
                                        ConfirmationText = loc._("Do you want to delete this alert?"),
                                        Marker = plugin.ID,
                                        Tooltip = loc._("Delete"),
                                        ManualChangesApplyingType = ManualChangesApplyingType.Immediately
                                    }
                                },
                                ApplyingType = SettingItemApplyingType.Manual
                            });
                        }
                    }

                    settings.Add(new SettingItemGroup(ALERTS_LIST, alertItems)
                    {
                        VisualGroup = alertsGroup,
                        AllowCreateEmptyGroup = true
                    });
                }
                catch (Exception ex)
                {
                    Core.Instance.Loggers.Log(ex);
                }

                try
                {
                    var filterAlert = plugin.TableAlertsData.FirstOrDefault(alert => alert.FilterAlert);
                    if (filterAlert != null)
                    {
                        settings.Add(new SettingItemAlert(FILTER_ALERT, filterAlert)
                        {
                            VisualGroup = new SettingItemVisualGroup(loc._("Filter"), 0, null),
                            ApplyingType = SettingItemApplyingType.Manual
                        });
                    }
                }
                catch (Exception ex)
                {
                    Core.Instance.Loggers.Log(ex);
                }

                return settings;
            }
            // List items are merged by ID: a known ID replaces the alert at its position and an
            // unknown one is appended, so nothing is deleted here. Reassigning TableAlertsData
            // re-stamps each alert's CommandSender.
            set
            {
                var settingsHolder = new SettingsHolder(value);

                if (settingsHolder.TryGetValue(ALERTS_LIST, out var item))
                {
                    var alerts = plugin.TableAlertsData;
                    foreach (var alertItem in (List<SettingItem>)item.Value)
                    {
                        var alert = (AlertData)alertItem.Value;
                        int index = alerts.FindIndex(existing => existing.ID == alert.ID);
                        if (index == -1)
                            alerts.Add(alert);
                        else
                            alerts[index] = alert;
                    }
                    plugin.TableAlertsData = alerts;
                }

                if (settingsHolder.TryGetValue(FILTER_ALERT, out item))
                {
                    var filterAlert = (AlertData)item.Value;
                    var alerts = plugin.TableAlertsData;
                    // The edited filter alert takes the place of the first filter alert in the
                    // list.
                    var currentFilterAlert = alerts.First(alert => alert.FilterAlert);
                    int index = alerts.IndexOf(currentFilterAlert);
                    alerts[index] = filterAlert;
                    plugin.TableAlertsData = alerts;
                }
            }
        }

        /// <summary>
        /// Deep-copies the alert through an XML round trip and gives the copy a new GUID. A name
        /// already containing " - clone" is cut back to end at that suffix, so "X - clone2" becomes
        /// "X - clone"; otherwise the suffix is appended. If the name is taken, the lowest free
        /// index is added, e.g. "X - clone1". Returns the new name, or null when the source is
        /// missing or copying fails.
        /// </summary>
        private string CloneAlert(string alertId)
        {
            try
            {
                var alerts = plugin.TableAlertsData;
                var sourceAlert = alerts.FirstOrDefault(alert => alert.ID == alertId);
                if (sourceAlert == null)
                    return null;

                var element = new XElement("Alert", sourceAlert.ToXElement());
                var clonedAlert = new AlertData();
                clonedAlert.FromXElement(element, new DeserializationInfo(SettingItem.DesserrializationFabric));
                clonedAlert.ID = Guid.NewGuid().ToString();

                int suffixIndex = clonedAlert.Name.IndexOf(CLONE_SUFFIX);
                if (suffixIndex != -1)
                    clonedAlert.Name = clonedAlert.Name.Substring(0, suffixIndex + CLONE_SUFFIX.Length);
                else
                    clonedAlert.Name += CLONE_SUFFIX;

                if (alerts.Where(alert => !alert.FilterAlert && !alert.SearchAlert).Select(alert => alert.Name).ToList().Contains(clonedAlert.Name))
                    clonedAlert.Name += GetNextIndex(clonedAlert.Name).ToString();

                alerts.Add(clonedAlert);
                plugin.TableAlertsData = alerts;
                return clonedAlert.Name;
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log("Failed to clone alert: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Picks the smallest free "Action N" name, starting at 1: with "Action 1" and "Action 3"
        /// present, the new alert is "Action 2". It starts disabled and is neither a colouring,
        /// filter nor search alert.
        /// </summary>
        private string AddAlert()
        {
            var alerts = plugin.TableAlertsData;
            int index = GetNextIndex(NEW_ALERT_NAME_PREFIX);
            var alert = new AlertData()
            {
                Name = NEW_ALERT_NAME_PREFIX + index.ToString(),
                Enabled = false,
                IsColoringAlert = false,
                FilterAlert = false,
                SearchAlert = false
            };
            alerts.Add(alert);
            plugin.TableAlertsData = alerts;
            return alert.Name;
        }

        /// <summary>
        /// Deletion is deferred: the alert is only flagged ToRemove. The returned name belongs to
        /// the last alert in the list whose name differs from the removed one.
        /// </summary>
        protected string RemoveAlert(string alertId)
        {
            var alerts = plugin.TableAlertsData;
            var alert = alerts.FirstOrDefault(a => a.ID == alertId);
            alert.ToRemove = true;
            plugin.TableAlertsData = alerts;
            return alerts.LastOrDefault(a => a.Name != alert.Name)?.Name;
        }

        /// <summary>
        /// Only regular alerts are counted, and indexes are tried from 1 upward until
        /// "&lt;prefix&gt;&lt;index&gt;" is free.
        /// </summary>
        private int GetNextIndex(string namePrefix)
        {
            var names = plugin.TableAlertsData.Where(alert => !alert.FilterAlert && !alert.SearchAlert).Select(alert => alert.Name).ToList();
            int index = 1;
            while (names.Contains(namePrefix + index.ToString()))
            {
                index++;
            }
            return index;
        }

        private string AddAlertAction(object actionInfo)
        {
            return AddAlert();
        }

        /// <summary>
        /// The clicked group action's Tag carries the alert ID set in the Settings getter.
        /// </summary>
        private string CloneAlertAction(object actionInfo)
        {
            return CloneAlert(((GroupActionInfo)actionInfo).Tag.ToString());
        }

        private string RemoveAlertAction(object actionInfo)
        {
            return RemoveAlert(((GroupActionInfo)actionInfo).Tag.ToString());
        }
    }
}
