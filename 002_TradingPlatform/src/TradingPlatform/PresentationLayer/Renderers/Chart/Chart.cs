/*
 * Holds one chart's state: its MVC model and controller, its renderers, its trading-tool flags,
 * its localized strings and its lock-free event plumbing. The constructor builds these in a fixed
 * order: model, then controller, caches and settings, then renderers, then theme, then the latency
 * observer, and finally subscriptions to process-wide singletons. Most read-only properties
 * forward to the model or to the trading tools renderer. Several setters (snap mode, plate
 * alignment, chart ID) push the new value into matching renderers. Custom event accessors update
 * their delegate fields with compare-exchange retry loops, so concurrent subscribers cannot
 * overwrite each other.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    #region << Using >>
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Xml.Linq;
    using BusinessLayer;
    using BusinessLayer.Chart;
    using PresentationLayer.Plugins.Renderers.Chart.MVC.View;
    using PresentationLayer.Plugins.Renderers.Chart;
    using PresentationLayer.Plugins;
    using PresentationLayer.Plugins.Renderers;
    using PresentationLayer.Plugins.Renderers.Chart.MVC;
    using PresentationLayer.Renderers.Chart.VolumeAnalysisRenderers.PowerTrades;
    using PresentationLayer.Renderers.LadderView;
    using PresentationLayer.Renderers.Chart.VolumeAnalysisRenderers;
    using TradingPlatform.BusinessLayer.Utils;

    #endregion << Using >>

    #region << Chart >>
    /// <summary>
    /// Base chart class. Has render methods for all families of plotted primitives.
    /// </summary>
    public partial class Chart : ChartBase, ICustomizable, IScrollableChart, ICrosshairable, IMvcView<ModelDataType>, global::TradingPlatform.BusinessLayer.Chart.IChart
    {
        #region << Fields >>
        /// <summary>
        /// Backing field for BackgroundImagePath; it is stored before any loading is attempted, so
        /// it keeps the requested path even when loading fails.
        /// </summary>
        private string _backgroundImagePath;
        /// <summary>
        /// Built from the image file by the BackgroundImagePath setter and set to null when the
        /// path is empty or the file does not exist; if loading throws, the previous brush is kept.
        /// </summary>
        internal TextureBrush BackgroundImageBrush;
        /// <summary>
        /// Shortcut to access model tool drawings collection.
        /// </summary>
        private readonly global::TradingPlatform.BusinessLayer.Chart.IChartDrawingsCollection drawings = new CompositeToolsCache();

        /// <summary>
        /// Recreated on every theme change from the theme's regular font resource.
        /// </summary>
        public Font EvnorixChartFont;

        /// <summary>
        /// Theme bitmap for chart windows, reloaded in OnThemeChanged.
        /// </summary>
        private Image windowbg;

        public ChartWindowsContainer windowsContainer;

        public DataCacheToolsManagers dataCacheToolsManagers;

        private readonly AlertsToolsCache alertsToolsCache;

        /// <summary>
        /// This string and the four fields below it stay null until Localize runs, which fills them
        /// from the localization table with English defaults.
        /// </summary>
        protected string keyboardTradingIsActiveStr;

        private string accountStrFilter;

        private string stopLossStr;

        private string stopStr;

        private string takeProfitStr;

        private string strikeStr;

        #region DataLatency stuff

        /// <summary>
        /// Data Latency handler
        /// </summary>
        private readonly DataLatencyObserver dataLatencyObserver;

        #endregion DataLatency stuff

        /// <summary>
        /// Executes chart commands
        /// </summary>
        private readonly IChartCommandProcessor commandProcessor;
        /// <summary>
        /// Backing delegate for IndicatorsOverlaysChanged; it is only updated through the
        /// compare-exchange loops in that event's accessors.
        /// </summary>
        private Action indicatorsOverlaysChanged;
        private readonly List<ChartOverlay> allIndicatorsOverlays = new List<ChartOverlay>();
        private bool enabledKeyBoardTrading;
        private bool snapToCandle;
        /// <summary>
        /// Exposed through ActionWasContinuedByPressedCTRL; nothing in this class reads it.
        /// </summary>
        private bool actionWasContinuedByPressedCTRL;

        /// <summary>
        /// Backing field for PlatesAlignmentMode, whose setter also copies the value into every
        /// plate renderer.
        /// </summary>
        private ChartPlateRendererAlignmentMode platesAlignmentMode;

        private ChartMvcModel model;
        private ChartMvcController controller;

        /// <summary>
        /// Type of the zoom stick that is plotted on strategy instance.
        /// </summary>
        private ChartZoomStickType zoomStickType;

        /// <summary>
        /// Stores nothing itself and forwards to the trading tools renderer, so that renderer must
        /// be assigned before the property is read or written; ShowingOE and ReduceOnlyMode below
        /// follow the same pattern.
        /// </summary>
        public bool IsOCOMode
        {
            get { return this.EvnorixChartTradingToolsRenderer.IsOCOMode; }
            set { this.EvnorixChartTradingToolsRenderer.IsOCOMode = value; }
        }

        public bool ShowingOE
        {
            get { return this.EvnorixChartTradingToolsRenderer.ShowingOE; }
            set { this.EvnorixChartTradingToolsRenderer.ShowingOE = value; }
        }

        public bool ReduceOnlyMode
        {
            get { return this.EvnorixChartTradingToolsRenderer.ReduceOnlyMode; }
            set { this.EvnorixChartTradingToolsRenderer.ReduceOnlyMode = value; }
        }

        /// <summary>
        /// Renderer for the tool currently being drawn on chart.
        /// </summary>
        private ChartToolRenderer toolsRenderer;

        private ChartToBeginRenderer chartToBeginRenderer;
        private ClusterChartStateRenderer clusterChartStateRenderer;
        public EvnorixChartBarSelectorRenderer barSelectorRenderer;

        public ChartMainPriceRenderer mainPriceRenderer;
        public ChartScalingByRectangleRenderer EvnorixChartScalingByRectangleRenderer;

        public ChartTradingToolsRenderer EvnorixChartTradingToolsRenderer;
        public ChartDayHighLowRenderer DayHighLowRenderer;
        protected ChartSpreadRenderer ChartSpreadRenderer;
        private ChartAuxiliaryRenderer auxiliaryRenderer;
        public ChartOverlayStorageRenderer overlayStorageRenderer;
        public ChartVolumeBarsRenderer volumeBarsRenderer;
        public ChartCrossHairRenderer crossHairRenderer;

        public InfoWindowRenderer InfoWindowRenderer;
        public ChartQuickOERenderer QuickOERenderer;

        public ChartEndOfBarRenderer EndofBarRenderer;
        public SymbolDescriptionOnChartRenderer SymbolDescOnChartRenderer;
        public PowerTradesPresetSettingsManager PowerTradesSettingsManager;
        public ChartPowerTradesRenderer PowerTradesRenderer;

        internal ChartDrawingSettingsToolbarRenderer MainToolbarRenderer;
        public NativeContextMenu MainContextMenu;
        public ChartSelectionRenderer SelectionRenderer;

        public ChartEventTradingRenderer EventTradingRenderer;

        private ChartPreviewRenderer previewRenderer;

        /// <summary>
        /// Renderers that receive ThemeChanged(true), in list order, each time OnThemeChanged runs.
        /// </summary>
        private readonly List<ChartBaseRenderer> renderersList = new List<ChartBaseRenderer>();

        private long chartID;
        /// <summary>
        /// Interpreted through marginRightMeasurement; the constructor starts it at 10 with
        /// Percentage measurement.
        /// </summary>
        private int marginRight;
        private ChartMarginMeasurement marginRightMeasurement;
        public ChartCashItemSeriesSettings cashItemSeriesSettings;
        public ChartPriceScaleRendererSettings priceScaleRendererSettings;
        public ChartTimeScaleRendererSettings timeScaleRendererSettings;

        private bool _volumeProfileVisible;
        public DockStyle VolumeProfileSelectedDock;

        /// <summary>
        /// Backing delegate for SettingsChanged, with accountChanged below backing AccountChanged;
        /// both are changed only through compare-exchange loops.
        /// </summary>
        private EventHandler<ChartEventArgs> settingsChanged;
        private EventHandler<ChartEventArgs> accountChanged;
        protected CashItem cashItem;
        public IGetOrderParameters GetOrderParametersObject;
        private readonly IFormattedValueProvider formattedValueProvider;
        /// <summary>
        /// Shared text layout for this chart: centered on both axes, no wrapping, and an ellipsis
        /// when text is too long.
        /// </summary>
        protected readonly StringFormat sf;
        /// <summary>
        /// Static, so the lots-versus-units display choice is shared by every Chart instance in the
        /// process.
        /// </summary>
        private static bool displayQuantityInLots;

        private bool isHistoryLoading;
        private bool isHistoryReloadRequested;
        private Action<ChartCashItemSeries> mainSeriesChanged;
        private Action<CashItem, bool> cashItemChanged;
        private Action historyLoaded;
        private CancellationTokenSource historyLoadingCancellation;
        private ChartOverlay activeOverlay;
        public ChartOverlay FocusedOverlay;
        public ChartMouseNativeEventArgs lastMouseMoveArgs;
        private bool mouseCaptured;
        public ChartMouseState MouseState;
        private Point mouseDownPoint;
        private int mouseDownBarIndex;
        private double mouseDownPrice;
        private double mouseDownTime;
        private CancellationTokenSource redrawCancellation;
        private Action overlaysUpdated;
        internal Color backColor;
        internal Color foreColor;
        private DrawingAvailability drawingAvailability;
        public INewToolStrategy NewToolStrategy;
        private Point lastMousePoint;
        private Brush backBrush;
        private Brush outerLabelBackBrush;
        private Action onChartLoaded;
        private Action onChartCleared;
        private Action onSymbolChanged;
        private Action onAccountUpdated;
        private Action<string> onStatusMessage;
        private Action<string> onErrorMessage;
        private Action onHistoryLoadStarted;
        private Action onHistoryLoadFinished;
        private Action onDrawingsChanged;
        private Action onSelectionChanged;
        private Action onZoomChanged;
        private Action onScrollChanged;
        private Action<bool> onKeyboardTradingChanged;
        private Action<bool, bool> onPowerTradesVisibilityChanged;
        private Action<ShowToolBarStatusEventArgs> onShowMainToolbar;
        private Action<ShowToolBarStatusEventArgs> onShowDrawingToolbar;
        private Action<ShowToolBarStatusEventArgs> onShowTradingToolbar;
        private Action<ShowToolBarStatusEventArgs> onShowAnalysisToolbar;
        private Action<ShowToolBarStatusEventArgs> onShowSettingsToolbar;
        private Action onRedrawRequested;
        private Action onLayoutChanged;
        private string templateName;
        private VolumeAnalysisRenderersSet volumeAnalysisRenderers;

        public Symbol Instrument
        {
            get
            {
                // Null-conditional, so this returns null instead of throwing when the model is
                // missing; the properties below dereference Model directly.
                return Model?.Symbol;
            }
        }

        public Account Account
        {
            get { return Model.Account; }
        }

        public ChartDrawingType ChartDrawingType
        {
            get { return Model.ChartDrawingType; }
        }

        public ChartHistoryType ChartHistoryType
        {
            get { return Model.ChartHistoryType; }
        }

        public bool ShowAllSessions
        {
            get { return Model.ShowAllSessions; }
        }

        private string sendingSource;
        public string SendingSource
        {
            get
            {
                return this.sendingSource;
            }
            set
            {
                this.sendingSource = value;
            }
        }

        public global::TradingPlatform.BusinessLayer.TimeZone CurrentTimeZone
        {
            get { return Model.CurrentTimeZone; }
        }

        public ISessionsContainer CurrentSessionContainer
        {
            get { return Model.SessionsContainer; }
        }

        public int DataLatencyLimitMs
        {
            get { return this.dataLatencyObserver.DataLatencyLimitMs; }
            set { dataLatencyObserver.DataLatencyLimitMs = value; }
        }

        public IChartCommandProcessor CommandProcessor
        {
            get { return commandProcessor; }
        }

        /// <summary>
        /// Lock-free subscription: the loop reads the current delegate, builds a combined copy, and
        /// installs it only if the field still holds what was read. CompareExchange returns the
        /// value that was actually in the field. If another thread changed it in between, that
        /// value differs from handler and the loop retries from the newer delegate, so no
        /// concurrent subscription is lost.
        /// </summary>
        public event Action IndicatorsOverlaysChanged
        {
            add
            {
                Action handler;
                Action indicatorsOverlaysChanged = this.indicatorsOverlaysChanged;

                do
                {
                    handler = indicatorsOverlaysChanged;
                    Action newHandler = (Action)Delegate.Combine(handler, value);
                    indicatorsOverlaysChanged = Interlocked.CompareExchange(ref this.indicatorsOverlaysChanged, newHandler, handler);
                }
                while (indicatorsOverlaysChanged != handler);
            }
            // Same retry loop as add, using Delegate.Remove; removing a handler that is not
            // subscribed leaves the delegate unchanged.
            remove
            {
                Action handler;
                Action indicatorsOverlaysChanged = this.indicatorsOverlaysChanged;
                do
                {
                    handler = indicatorsOverlaysChanged;
                    Action newHandler = (Action)Delegate.Remove(handler, value);
                    indicatorsOverlaysChanged = Interlocked.CompareExchange(ref this.indicatorsOverlaysChanged, newHandler, handler);
                }
                while (indicatorsOverlaysChanged != handler);
            }
        }

        public bool EnabledKeyBoardTrading
        {
            set { enabledKeyBoardTrading = value; }
            get { return enabledKeyBoardTrading; }
        }

        public bool SnapToCandle
        {
            get { return snapToCandle; }
            // The early return skips redundant work when the value is unchanged. Only renderers of
            // MainWindow that implement ISnapToCandle are told the new mode; renderers in other
            // windows are not visited. The constructor sets this to true after
            // InitializeRenderers, so existing main-window renderers receive the initial mode.
            set
            {
                if (snapToCandle == value)
                {
                    return;
                }

                this.snapToCandle = value;
                foreach (var renderer in MainWindow.Renderers)
                {
                    if (renderer is ISnapToCandle renderer1)
                    {
                        renderer1.ApplyNewSnapMode(this.snapToCandle);
                    }
                }
            }
        }

        public ChartPlateRendererAlignmentMode PlatesAlignmentMode
        {
            get { return platesAlignmentMode; }
            // There is no equality check, so each assignment walks every window of every container
            // and overwrites the AlignmentMode of each ChartPlateRenderer. The constructor assigns
            // Vertical as its first step, before InitializeRenderers, so only renderers that
            // already exist at that point receive it.
            private set
            {
                platesAlignmentMode = value;
                foreach (var plateRenderer in WindowsContainers.SelectMany(container => container.Windows).SelectMany(window => window.Renderers).OfType<ChartPlateRenderer>())
                {
                    plateRenderer.AlignmentMode = value;
                }
            }
        }

        public ChartMvcModel Model
        {
            get { return model; }
            private set { model = value; }
        }

        public ChartMvcController Controller
        {
            get { return this.controller; }
            private set { this.controller = value; }
        }

        public ChartZoomStickType ZoomStickType
        {
            get { return this.zoomStickType; }
            set { this.zoomStickType = value; }
        }

        /// <summary>
        /// The checks run in order. A missing symbol or account denies trading. Spread symbols are
        /// allowed without consulting the rules manager. Otherwise only a RuleViolation status from
        /// the "Trade" rule denies, and any other status allows.
        /// </summary>
        public bool IsTradingAllowed
        {
            get
            {
                if (Instrument == null)
                {
                    return false;
                }

                if (Account == null)
                {
                    return false;
                }

                if (Instrument.SymbolType == SymbolType.Spread)
                {
                    return true;
                }
                if (Core.Instance.RulesManager.IsAllowed("Trade",
                    Account,
                    Instrument).Status == TradingOperationStatus.RuleViolation)
                {
                    return false;
                }


                return true;
            }
        }

        /// <summary>
        /// Null when the main price renderer is not yet created or its series is not a
        /// ChartCashItemSeries.
        /// </summary>
        public ChartCashItemSeries MainCashItemSeries
        {
            get { return this.mainPriceRenderer?.Series as ChartCashItemSeries; }
        }

        #region IScrollableChart Members

        /// <summary>
        /// Explicit implementation, so the container is visible as ChartWindowsContainerBase only
        /// through an IScrollableChart reference.
        /// </summary>
        ChartWindowsContainerBase IScrollableChart.WindowsContainer
        {
            get { return windowsContainer; }
        }

        public bool ActionWasContinuedByPressedCTRL
        {
            get { return this.actionWasContinuedByPressedCTRL; }
            set { this.actionWasContinuedByPressedCTRL = value; }
        }

        #endregion

        #endregion << Fields >>

        #region << Properties >>
        /// <summary>
        /// Any exception from checking or loading the file is logged and swallowed, so setting a
        /// bad path never throws to the caller. The constructor sets an empty string, which yields
        /// a null brush.
        /// </summary>
        internal string BackgroundImagePath
        {
            get { return _backgroundImagePath; }
            set
            {
                _backgroundImagePath = value;
                try
                {
                    if (!string.IsNullOrEmpty(_backgroundImagePath) && File.Exists(_backgroundImagePath))
                    {
                        BackgroundImageBrush = new TextureBrush(Image.FromFile(_backgroundImagePath));
                    }
                    else
                    {
                        BackgroundImageBrush = null;
                    }
                }
                catch (Exception ex)
                {
                    Core.Instance.Loggers.Log(ex);
                }
            }
        }

        public global::TradingPlatform.BusinessLayer.Chart.IChartDrawingsCollection Drawings
        {
            get
            {
                return drawings;
            }
        }

        /// <summary>
        /// Returns an empty string rather than null when no symbol is set, so callers can format it
        /// directly.
        /// </summary>
        public string InstrumentName
        {
            get
            {
                if (Instrument == null)
                {
                    return string.Empty;
                }

                return Instrument.Name;
            }
        }

        public ChartToolRenderer ToolsRenderer
        {
            get { return toolsRenderer; }
            private set { toolsRenderer = value; }
        }

        private bool loadingVolume;

        /// <summary>
        /// Every assignment triggers RedrawBuffer, even when the value is unchanged.
        /// </summary>
        public bool LoadingVolumeExternal
        {
            get { return loadingVolume; }
            set
            {
                loadingVolume = value;
                RedrawBuffer();
            }
        }           


        public ChartPreviewRenderer PreviewRenderer
        {
            get { return previewRenderer; }
            private set { previewRenderer = value; }
        }

        /// <summary>
        /// Propagates the ID into the chartID field of every ChartToolRenderer across all windows
        /// containers, so tool renderers created later do not receive it from this setter.
        /// </summary>
        public long ChartID
        {
            get { return chartID; }
            set
            {
                chartID = value;
                foreach (var toolsRenderer in WindowsContainers.SelectMany(container => container.Windows).SelectMany(window => window.Renderers).OfType<ChartToolRenderer>())
                {
                    toolsRenderer.chartID = chartID;
                }
            }
        }

        /// <summary> Margin between main price window and right edge of chart. </summary>
        private protected int MarginRight
        {
            get { return marginRight; }
            // An unchanged value returns early. Otherwise the visible range end is recomputed as
            // the last bar index plus the margin in bars, but only when the main window and main
            // series exist. For example, 500 bars and a margin of 20 bars gives 499 + 20 = 519.
            // During construction the series is still null, so the initial value of 10 only stores
            // the number.
            set
            {
                if (marginRight == value)
                {
                    return;
                }

                marginRight = value;
                if (MainWindow != null && MainCashItemSeries != null)
                {
                    CheckAndSeti1(MainCashItemSeries.Count - 1 + GetMarginRightBars());
                }
            }
        }

        /// <summary> Margin between main price window and right edge of chart. </summary>
        private protected ChartMarginMeasurement MarginRightMeasurement
        {
            get { return marginRightMeasurement; }
            // Changing the measurement does not recompute the range; the constructor sets it
            // before MarginRight so the first margin is read as a percentage.
            set
            {
                marginRightMeasurement = value;
            }
        }

        public bool VolumeProfileVisible
        {
            get { return _volumeProfileVisible; }
            set { _volumeProfileVisible = value; }
        }
        #endregion << Properties >>

        #region << Events >>

        /// <summary>
        /// Settings changed event. Fires when the chartSettings are changed.
        /// </summary>
        public event EventHandler<ChartEventArgs> SettingsChanged
        {
            add
            {
                EventHandler<ChartEventArgs> handler;
                EventHandler<ChartEventArgs> settingsChanged = this.settingsChanged;

                do
                {
                    handler = settingsChanged;
                    var newHandler = (EventHandler<ChartEventArgs>)Delegate.Combine(handler, value);
                    settingsChanged = Interlocked.CompareExchange(ref this.settingsChanged, newHandler, handler);
                }
                while (settingsChanged != handler);
            }
            remove
            {
                EventHandler<ChartEventArgs> handler;
                EventHandler<ChartEventArgs> settingsChanged = this.settingsChanged;

                do
                {
                    handler = settingsChanged;
                    var newHandler = (EventHandler<ChartEventArgs>)Delegate.Remove(handler, value);
                    settingsChanged = Interlocked.CompareExchange(ref this.settingsChanged, newHandler, handler);
                }
                while (settingsChanged != handler);
            }
        }

        /// <summary>
        /// Account changed event. Fires when the account is changed.
        /// </summary>
        public event EventHandler<ChartEventArgs> AccountChanged
        {
            add
            {
                EventHandler<ChartEventArgs> handler;
                EventHandler<ChartEventArgs> accountChanged = this.accountChanged;

                do
                {
                    handler = accountChanged;
                    var newHandler = (EventHandler<ChartEventArgs>)Delegate.Combine(handler, value);
                    accountChanged = Interlocked.CompareExchange(ref this.accountChanged, newHandler, handler);
                }
                while (accountChanged != handler);
            }
            remove
            {
                EventHandler<ChartEventArgs> handler;
                EventHandler<ChartEventArgs> accountChanged = this.accountChanged;

                do
                {
                    handler = accountChanged;
                    var newHandler = (EventHandler<ChartEventArgs>)Delegate.Remove(handler, value);
                    accountChanged = Interlocked.CompareExchange(ref this.accountChanged, newHandler, handler);
                }
                while (accountChanged != handler);
            }
        }

        public IFormattedValueProvider FormattedValueProvider
        {
            get
            {
                return formattedValueProvider;
            }
        }

        /// <summary>
        /// Static wrapper over displayQuantityInLots; setting it affects all charts.
        /// </summary>
        public static bool DisplayQuantityInLots
        {
            get { return displayQuantityInLots; }
            set { displayQuantityInLots = value; }
        }

        HistoryRequestParametersProgressInfo progressInfo;

        /// <summary>
        /// Starts at DateTime.MaxValue, so any real time compares earlier than it.
        /// </summary>
        DateTime earliestEndTime = DateTime.MaxValue;

        #endregion << Events >>

        #region << Methods >>

        /// <summary>
        /// The steps are order-dependent. The model must exist before the controller, the series
        /// settings and the ModelItemChanged subscription. The renderers must exist before
        /// OnThemeChanged and SnapToCandle, which walk them. The last three lines subscribe to
        /// process-wide singletons, whose events keep a reference to this chart for as long as the
        /// subscriptions stay in place.
        /// </summary>
        public Chart(IRenderingNativeControl control, IGetOrderParameters getOrderParametersObject, IFormattedValueProvider formattedValueProvider) : base(control)
        {
            PlatesAlignmentMode = ChartPlateRendererAlignmentMode.Vertical;
            sf = new StringFormat
            {
                LineAlignment = StringAlignment.Center,
                Alignment = StringAlignment.Center,
                FormatFlags = StringFormatFlags.NoWrap,
                Trimming = StringTrimming.EllipsisCharacter,
            };

            // Measurement is set before the value so the initial margin of 10 is stored as a
            // percentage.
            MarginRightMeasurement = ChartMarginMeasurement.Percentage;
            MarginRight = 10;
            // CreateMvcModel is virtual and is called here from the base constructor, so an
            // override runs before a derived class's own constructor body has executed.
            this.Model = this.CreateMvcModel();
            // Refreshing stays suspended while the rest of the chart is still being built.
            this.Controller = new ChartMvcController(this)
            {
                SuspendRefreshChart = true
            };
            Model.ModelItemChanged += ModelItemChanged;
            this.cashItemSeriesSettings = new ChartCashItemSeriesSettings(Model);
            this.GenerateNewID();
            this.cashItem = this.CashItemFactory();

            this.GetOrderParametersObject = getOrderParametersObject;
            this.formattedValueProvider = formattedValueProvider;
            this.commandProcessor = new UndoRedoChartCommandProcessor { IsUndoRedoAllowed = true };
            this.alertsToolsCache = new AlertsToolsCache(this);
            this.dataCacheToolsManagers = new DataCacheToolsManagers(this);
            // The strategy receives CreateDataCacheTool as its factory, so new tools are built
            // through this chart.
            this.NewToolStrategy = new NewToolStrategy(this.CreateDataCacheTool, this);
            
            this.PowerTradesSettingsManager = new PowerTradesPresetSettingsManager(this);
            this.priceScaleRendererSettings = new ChartPriceScaleRendererSettings();
            this.timeScaleRendererSettings = new ChartTimeScaleRendererSettings();
            this.VolumeProfileSelectedDock = DockStyle.Right;
            this.InitializeRenderers();
            // Applies the current theme once the renderers exist, so they get their initial
            // colors, fonts and brushes.
            this.OnThemeChanged();
            // Since snapToCandle starts false, assigning true passes the equality check and pushes
            // snap mode to the main-window renderers.
            this.SnapToCandle = true;
            this.BackgroundImagePath = string.Empty;

            // Created after OnThemeChanged; it must exist before Localize or DataLatencyLimitMs is
            // used, since both dereference it.
            this.dataLatencyObserver = new DataLatencyObserver
            {
                IsActive = true
            };
            PowerTradesSettingsManager.OnViewModeChanged += PowerTradesSettingsManager_OnViewModeChanged;
            // Both availability managers are refreshed with isLicenceUpdatedEvent false, marking
            // this as a startup check rather than a licence change.
            StochasticIndicatorAvailabilityManager.Instance.AvailabilityModified(isLicenceUpdatedEvent: false);
            LevelIChartOverlaysAvailabilityManager.Instance.AvailabilityModified(isLicenceUpdatedEvent: false);

            Core.Instance.Indicators.ScriptUpdated += Indicator_SettingsChanged;
            ChartCrossHairSynchronizer.Instance.Updated += OnChartCrossHairSynchronizerStateChanged;
            Core.Instance.Licences.LicenceRulesUpdated += OnCoreLicencesLicenceRulesUpdated;
        }

        /// <summary>
        /// On licence rule updates, availability is rechecked first so that the indicator refresh
        /// uses the new result.
        /// </summary>
        private void OnCoreLicencesLicenceRulesUpdated()
        {
            CheckIndicatorsAvailability();
            RefreshIndicatorsState();
        }

        /// <summary>
        /// The synchronizer notifies all subscribed charts; only a chart the synchronizer is
        /// applied to redraws, so the others skip the redraw.
        /// </summary>
        private void OnChartCrossHairSynchronizerStateChanged()
        {
            if (!ChartCrossHairSynchronizer.Instance.IsAppliedToChart(this))
            {
                return;
            }

            RedrawBuffer();
        }

        /// <summary>
        /// View-mode changes are ignored while PowerTrades is disabled; otherwise subscribers are
        /// notified with the flags (true, false).
        /// </summary>
        private void PowerTradesSettingsManager_OnViewModeChanged(PowerTradesViewMode viewMode)
        {
            if (!PowerTradesSettingsManager.PowerTradesEnabled)
            {
                return;
            }

            CallOnPowerTradesVisibilityChanged(true, false);
        }

        /// <summary>
        /// Virtual factory so subclasses can supply their own window type for the given right and
        /// left price scale renderers.
        /// </summary>
        protected virtual ChartWindow ChartWindowFactory(ChartPriceScaleRenderer priceScaleRender, ChartPriceScaleRenderer leftPriceScaleRender)
        {
            return new ChartWindow(priceScaleRender, leftPriceScaleRender);
        }

        /// <summary>
        /// Virtual factory called from the constructor to create the chart's CashItem.
        /// </summary>
        protected virtual CashItem CashItemFactory()
        {
            return new CashItem();
        }

        /// <summary>
        /// Virtual factory for the MVC model; see the constructor for the ordering concern with
        /// virtual calls.
        /// </summary>
        protected virtual ChartMvcModel CreateMvcModel()
        {
            return new ChartMvcModel();
        }

        /// <summary>
        /// Waits for any background drawing to finish and suspends painting before anything is
        /// replaced. An exception from any step skips the remaining steps but is logged. The
        /// finally block always re-enables painting and marks the background dirty, so the next
        /// paint rebuilds it with the new theme.
        /// </summary>
        public override void OnThemeChanged()
        {
            bg.WaitForFinishDrawing();

            this.DisablePainting = true;

            base.OnThemeChanged();

            try 
            {
                renderersList.ForEach(o => o.ThemeChanged(true));

                if (Drawings is IThemeChanged drawingsIThemeChanged)
                {
                    drawingsIThemeChanged.OnThemeChanged();
                }

                this.VolumeAnalysisRenderersSet?.OnThemeChanged();
                PowerTradesSettingsManager?.OnThemeChanged();

                EvnorixChartFont = new Font(Resources.Fonts.Regular9F, FontStyle.Regular);
                windowbg = ThemeManager.Instance.CurrentTheme.GetBitmap(nameof(ChartWindow));
                // Top and bottom colors are reset to the same secondary back color only when
                // layouts are being reset, so user-chosen colors survive a normal theme switch.
                if (Utils.ResetLayouts)
                {
                    BottomColor = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
                    TopColor = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
                }

                priceScaleRendererSettings.ThemeChanged(true);
                timeScaleRendererSettings.ThemeChanged(true);

                // New brushes are built from the current theme's text colors on every theme
                // change.
                backBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryTextColor);
                outerLabelBackBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryTextColor);

                if (Drawings != null)
                {
                    ((IThemeChanged)Drawings).OnThemeChanged();
                }
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }
            finally 
            {
                this.DisablePainting = false;
                bg.IsDirty = true;
            }
        }

        /// <summary>
        /// Base localization runs first, then the latency observer, then the cached label strings
        /// used elsewhere in the chart.
        /// </summary>
        public override void Localize()
        {
            base.Localize();

            dataLatencyObserver.Localize();

            accountStrFilter = loc._(A_DOT_Filter_String, defaultValue: "Account Dot Filter String");
            keyboardTradingIsActiveStr = loc._(KeyboardIsActive_String, defaultValue: "Keyboard is active");
            strikeStr = loc._(Strike_String, defaultValue: "Strike");
            takeProfitStr = loc._(Take_Profit_String, defaultValue: "Take Profit");
            stopStr = loc._(Stop_String, defaultValue: "Stop");
            stopLossStr = loc._(Stop_Loss_String, defaultValue: "Stop Loss");

            // Tool renderers across every window of every container are localized too, so their
            // labels match the chart's language.
            foreach (var toolsRenderer in WindowsContainers.SelectMany(container => container.Windows).SelectMany(window => window.Renderers).OfType<ChartToolRenderer>())
            {
                toolsRenderer.Localize();
            }
        }
        #endregion << Methods >>
    }
    #endregion << Chart >>
}
