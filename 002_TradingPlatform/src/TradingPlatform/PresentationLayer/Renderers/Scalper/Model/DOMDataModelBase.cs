/*
 * Turns the symbol's aggregated order book into the rows of a vertical price ladder, and maps rows
 * to prices and pixels. RecalculateItems reads the Level 2 asks and bids and derives the best bid,
 * ask, high and low, rounded to the active tick size. It can then re-centre the view, and walks
 * prices from Tick_Top downward, emitting ask, spread and bid rows until TickOnScalperCount rows
 * exist. It publishes the rows, together with price and index maps, under ObjectSynchronizer.
 * Last-trade events feed BeginScrolling, which keeps the last price, size and direction used to
 * tag rows. Settings reads and writes the view options, and Dispose detaches the symbol and Core
 * subscriptions taken by the Symbol setter and the constructor.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.PresentationLayer.Renderers.LadderView;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TimeZone = TradingPlatform.BusinessLayer.TimeZone;
using TradingPlatform.PresentationLayer.Plugins.Scalper.DOMRenderer;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

public class DOMDataModelBase : Level2ModelBase
{
    private const int LimitOfTicksOfScroll = 100;

    private const int StepDecimalPlaces = 1;

    private const int DecimalPlacesTickSize = 3;

    /// <summary>
    /// Price of the last, lowest row published by RecalculateItems. CalculateAutocenterDirection
    /// uses it as the lower, inclusive edge of the visible range.
    /// </summary>
    private double _tickBottom;

    /// <summary>
    /// Most recent target value queued into animationQueue by ProcessCenterAnimation.
    /// </summary>
    private double _currentTickTop;

    /// <summary>
    /// Turns CustomTickSize on. While false, the stored _customTickSize is kept but CustomTickSize
    /// reports NaN, so every caller falls back to the symbol tick.
    /// </summary>
    private bool _useCustomTickSize;

    /// <summary>
    /// The ask and bid aggregates (total, largest and smallest size) are rebuilt from the
    /// aggregated book on every RecalculateItems pass, not accumulated across passes.
    /// </summary>
    private double _asksTotal;

    private double _maxAskSize;

    private double _minAskSize;

    private double _bidsTotal;

    private double _maxBidSize;

    private double _minBidSize;

    /// <summary>
    /// Null means no explicit container. The SessionsContainer getter then falls back to
    /// DefaultSessionsContainer.Instance.
    /// </summary>
    private ISessionsContainer _sessionsContainer;

    /// <summary>
    /// Backing delegate for SessionChanged, raised only through CalculateScaledItems.
    /// </summary>
    private Action SessionChangedField;

    /// <summary>
    /// CutPrice and CutDigitsCount are stored and round-tripped through Settings. Nothing in this
    /// class reads them for its own calculations.
    /// </summary>
    private bool _cutPrice;

    private int _cutDigitsCount;

    /// <summary>
    /// The default value means "follow Core's globally selected time zone" (see CurrentTimeZone).
    /// </summary>
    private TimeZone _timeZone;

    private Action TimeZoneChangedField;

    private DeltaCalculationTypeWithDefault _deltaCalculationType;

    private Action DeltaCalculationTypeChangedField;

    private double _volumeAnalysisFilterVolume;

    private Action FilteredVolumeChangedField;

    /// <summary>
    /// Kept even while UseCustomTickSize is false, and written back into the "CustomTickSize"
    /// settings item. The constructor sets it to 1.0.
    /// </summary>
    private double _customTickSize;

    /// <summary>
    /// Raised both when the custom tick size changes and when UseCustomTickSize flips.
    /// </summary>
    private Action _customTickSizeChanged;

    /// <summary>
    /// Decimal places of the custom tick, recomputed whenever CustomTickSize changes.
    /// </summary>
    private int _digitsCustomTickSize;

    private Action<double> ScrolledField;

    /// <summary>
    /// Which price auto-centering aims at: bid, ask, or by default the mid or ask (see
    /// GetAutoCentrePrice).
    /// </summary>
    private ScalperAutoCenterType _scalperAutoCenterType;

    /// <summary>
    /// Together with _keepCurrentPriceInView, this encodes the three AutoCenteringMode values.
    /// </summary>
    private bool _autoCenter;

    private Action AutoCenteringModeChangedField;

    /// <summary>
    /// Supplies trade object prices to show inside a collapsed spread. When it is null, a collapsed
    /// spread gets no rows at all.
    /// </summary>
    private readonly IShowInSpread _showInSpread;

    private Action AutocenterChangedField;

    private bool _collapseSpread;

    private Action _collapseSpreadChanged;

    private bool _isMouseTradingLocked;

    private Action _isMouseTradingLockedChanged;

    private bool _isKeyBoardTradingActive;

    private Action _isKeyBoardTradingActiveChanged;

    /// <summary>
    /// Raw price of the last trade. It is NaN from the constructor until a trade or the symbol's
    /// Last is seen, and it is compared against row prices when the custom tick is off.
    /// </summary>
    private double _currentLastPrice;

    /// <summary>
    /// The last price rounded to the custom tick. CustomTickSizeReset clears it to NaN when the
    /// custom tick is off.
    /// </summary>
    private double _validLastPrice;

    private double _aggressorSize;

    /// <summary>
    /// Direction of the last trade relative to the previous one, set only by
    /// CalculateTradePriceDirection.
    /// </summary>
    private TradePriceDirection _directionLastDeal;

    internal bool IsByRequest;

    /// <summary>
    /// Whether the focus price lies above, below or inside the visible rows. RecalculateItems
    /// recomputes it before and after publishing.
    /// </summary>
    public ScalperAutocenterDirection CenterDirection;

    /// <summary>
    /// Selects KeepInView behaviour: RunAutocenter animates toward the focus price instead of
    /// jumping there.
    /// </summary>
    private bool _keepCurrentPriceInView;

    /// <summary>
    /// True while the session container follows the symbol's own container. Settings sets it false
    /// once a custom container is chosen.
    /// </summary>
    private bool _useSymbolSessionsContainer;

    /// <summary>
    /// Set by the first NewLast event. Once true, the next NewDayBar unsubscribes its handler, so
    /// day bars stop driving the last price. The Symbol setter clears it.
    /// </summary>
    private bool noQuote;

    /// <summary>
    /// Session high/low source, used by RecalculateItems when its Enable flag is on.
    /// </summary>
    private readonly SessionLevels.SessionHighLowTracker _highLowBySessionData;

    /// <summary>
    /// VWAP source. Its CurrentVwap is compared against row prices to set the Vwap flag.
    /// </summary>
    private readonly DOMViewDataProvider _vwapScalperDataModel;

    private ScalperRecentCumulativeLevelsCache _recentCumulativeLevelsCache;

    /// <summary>
    /// Row-index-to-price and price-to-row-index maps. RecalculateItems rebuilds them on every pass
    /// and swaps them in under the lock, and the pixel conversion methods read them.
    /// </summary>
    private Dictionary<int, double> _indexToPriceDictionary;

    private Dictionary<double, int> _priceToIndexDictionary;

    public double TickBottom
    {
        get
        {
            return _tickBottom;
        }
        private set
        {
            _tickBottom = value;
        }
    }

    /// <summary>
    /// Notifies only on an actual change, through the same event as a custom size change.
    /// </summary>
    internal bool UseCustomTickSize
    {
        get
        {
            return _useCustomTickSize;
        }
        set
        {
            if (_useCustomTickSize != value)
            {
                _useCustomTickSize = value;
                _customTickSizeChanged?.Invoke();
            }
        }
    }

    public double BidsTotal
    {
        get
        {
            return _bidsTotal;
        }
        private set
        {
            _bidsTotal = value;
        }
    }

    public double MaxBidSize
    {
        get
        {
            return _maxBidSize;
        }
        private set
        {
            _maxBidSize = value;
        }
    }

    public double MinBidSize
    {
        get
        {
            return _minBidSize;
        }
        private set
        {
            _minBidSize = value;
        }
    }

    public double AsksTotal
    {
        get
        {
            return _asksTotal;
        }
        private set
        {
            _asksTotal = value;
        }
    }

    public double MaxAskSize
    {
        get
        {
            return _maxAskSize;
        }
        private set
        {
            _maxAskSize = value;
        }
    }

    public double MinAskSize
    {
        get
        {
            return _minAskSize;
        }
        private set
        {
            _minAskSize = value;
        }
    }

    /// <summary>
    /// The getter never returns null. The setter skips work when handed the same reference. On a
    /// change, the tracker receives the raw field, which may be null, and CalculateScaledItems
    /// refreshes it and raises SessionChanged.
    /// </summary>
    public ISessionsContainer SessionsContainer
    {
        get
        {
            return _sessionsContainer ?? DefaultSessionsContainer.Instance;
        }
        set
        {
            if (object.ReferenceEquals(_sessionsContainer, value))
            {
                return;
            }

            _sessionsContainer = value;
            _highLowBySessionData.SessionsContainer = _sessionsContainer;
            CalculateScaledItems();
        }
    }

    /// <summary>
    /// Lock-free subscription: the handler is combined with a snapshot of the delegate and
    /// published with CompareExchange. If another thread replaced the delegate in the meantime, the
    /// loop retries, so concurrent adds and removes are not lost. Every event below uses the same
    /// loop.
    /// </summary>
    public event Action SessionChanged
    {
        add
        {
            Action action = SessionChangedField;
            Action action2;
            do
            {
                action2 = action;
                Action value2 = (Action)MulticastDelegate.Combine(action2, value);
                action = Interlocked.CompareExchange(ref SessionChangedField, value2, action2);
            }
            while ((object)action != action2);
        }
        remove
        {
            Action action = SessionChangedField;
            Action action2;
            do
            {
                action2 = action;
                Action value2 = (Action)MulticastDelegate.Remove(action2, value);
                action = Interlocked.CompareExchange(ref SessionChangedField, value2, action2);
            }
            while ((object)action != action2);
        }
    }

    public bool CutPrice
    {
        get
        {
            return _cutPrice;
        }
        set
        {
            _cutPrice = value;
        }
    }

    public int CutDigitsCount
    {
        get
        {
            return _cutDigitsCount;
        }
        set
        {
            _cutDigitsCount = value;
        }
    }

    public TimeZone CurrentTimeZone
    {
        get
        {
            // The default zone means "none chosen", so the getter reports whatever zone Core
            // currently has selected.
            if (_timeZone == default(TimeZone))
            {
                return Core.Instance.TimeUtils.SelectedTimeZone;
            }

            return _timeZone;
        }
        set
        {
            // When the chosen zone matches Core's selected zone by TimeZoneInfo.Id, default is
            // stored instead, so later changes to the global selection carry through.
            // TimeZoneChanged fires on every set, even an unchanged one.
            if (value.TimeZoneInfo.Id == Core.Instance.TimeUtils.SelectedTimeZone.TimeZoneInfo.Id)
            {
                _timeZone = default(TimeZone);
            }
            else
            {
                _timeZone = value;
            }

            TimeZoneChangedField?.Invoke();
        }
    }

    public event Action TimeZoneChanged
    {
        add
        {
            Action action = TimeZoneChangedField;
            Action action2;
            do
            {
                action2 = action;
                Action value2 = (Action)MulticastDelegate.Combine(action2, value);
                action = Interlocked.CompareExchange(ref TimeZoneChangedField, value2, action2);
            }
            while ((object)action != action2);
        }
        remove
        {
            Action action = TimeZoneChangedField;
            Action action2;
            do
            {
                action2 = action;
                Action value2 = (Action)MulticastDelegate.Remove(action2, value);
                action = Interlocked.CompareExchange(ref TimeZoneChangedField, value2, action2);
            }
            while ((object)action != action2);
        }
    }

    public DeltaCalculationTypeWithDefault DeltaCalculationType
    {
        get
        {
            return _deltaCalculationType;
        }
        set
        {
            // The cache gets the new type whenever it exists. Subscribers are notified on every
            // set, even with an unchanged value.
            _deltaCalculationType = value;
            if (_recentCumulativeLevelsCache != null)
            {
                _recentCumulativeLevelsCache.DeltaCalculation = value;
            }

            DeltaCalculationTypeChangedField?.Invoke();
        }
    }

    public event Action DeltaCalculationTypeChanged
    {
        add
        {
            Action action = DeltaCalculationTypeChangedField;
            Action action2;
            do
            {
                action2 = action;
                Action value2 = (Action)MulticastDelegate.Combine(action2, value);
                action = Interlocked.CompareExchange(ref DeltaCalculationTypeChangedField, value2, action2);
            }
            while ((object)action != action2);
        }
        remove
        {
            Action action = DeltaCalculationTypeChangedField;
            Action action2;
            do
            {
                action2 = action;
                Action value2 = (Action)MulticastDelegate.Remove(action2, value);
                action = Interlocked.CompareExchange(ref DeltaCalculationTypeChangedField, value2, action2);
            }
            while ((object)action != action2);
        }
    }

    public double VolumeAnalysisFilterVolume
    {
        get
        {
            return _volumeAnalysisFilterVolume;
        }
        set
        {
            // Notifies only when the threshold actually changes, using exact double equality.
            if (_volumeAnalysisFilterVolume != value)
            {
                _volumeAnalysisFilterVolume = value;
                FilteredVolumeChangedField?.Invoke();
            }
        }
    }

    public event Action FilteredVolumeChanged
    {
        add
        {
            Action action = FilteredVolumeChangedField;
            Action action2;
            do
            {
                action2 = action;
                Action value2 = (Action)MulticastDelegate.Combine(action2, value);
                action = Interlocked.CompareExchange(ref FilteredVolumeChangedField, value2, action2);
            }
            while ((object)action != action2);
        }
        remove
        {
            Action action = FilteredVolumeChangedField;
            Action action2;
            do
            {
                action2 = action;
                Action value2 = (Action)MulticastDelegate.Remove(action2, value);
                action = Interlocked.CompareExchange(ref FilteredVolumeChangedField, value2, action2);
            }
            while ((object)action != action2);
        }
    }

    internal double CustomTickSize
    {
        get
        {
            // NaN signals that no custom tick is active. Callers test it with IsNanOrDefault and
            // then fall back to Symbol.TickSize.
            if (!UseCustomTickSize)
            {
                return double.NaN;
            }

            return _customTickSize;
        }
        set
        {
            // On a change, this recomputes the precision from the decimal form of the value,
            // clears the rounded last price if the custom tick is off, then notifies. Setting a
            // size does not enable UseCustomTickSize.
            if (_customTickSize != value)
            {
                _customTickSize = value;
                CustomTickSizePrecision = CoreMath.GetValuePrecision((decimal)value);
                CustomTickSizeReset();
                _customTickSizeChanged?.Invoke();
            }
        }
    }

    public event Action CustomTickSizeChanged
    {
        add
        {
            Action action = _customTickSizeChanged;
            Action action2;
            do
            {
                action2 = action;
                Action value2 = (Action)MulticastDelegate.Combine(action2, value);
                action = Interlocked.CompareExchange(ref _customTickSizeChanged, value2, action2);
            }
            while ((object)action != action2);
        }
        remove
        {
            Action action = _customTickSizeChanged;
            Action action2;
            do
            {
                action2 = action;
                Action value2 = (Action)MulticastDelegate.Remove(action2, value);
                action = Interlocked.CompareExchange(ref _customTickSizeChanged, value2, action2);
            }
            while ((object)action != action2);
        }
    }

    public int CustomTickSizePrecision
    {
        get
        {
            return _digitsCustomTickSize;
        }
        private set
        {
            _digitsCustomTickSize = value;
        }
    }

    /// <summary>
    /// Price of the top ladder row. It is NaN until ResetScale, a scroll or auto-centering sets it,
    /// and RecalculateItems does nothing while it is NaN. A value of 0, set by ResetScale when
    /// there is no data, also stops row building.
    /// </summary>
    public double Tick_Top = double.NaN;

    /// <summary>
    /// Zero after ResetScale finds no data, which makes CalculateTickTop skip. Otherwise it holds
    /// the symbol's tick size.
    /// </summary>
    public double Tick_Value = 0.1;

    public event Action<double> Scrolled
    {
        add
        {
            Action<double> action = ScrolledField;
            Action<double> action2;
            do
            {
                action2 = action;
                Action<double> value2 = (Action<double>)MulticastDelegate.Combine(action2, value);
                action = Interlocked.CompareExchange(ref ScrolledField, value2, action2);
            }
            while ((object)action != action2);
        }
        remove
        {
            Action<double> action = ScrolledField;
            Action<double> action2;
            do
            {
                action2 = action;
                Action<double> value2 = (Action<double>)MulticastDelegate.Remove(action2, value);
                action = Interlocked.CompareExchange(ref ScrolledField, value2, action2);
            }
            while ((object)action != action2);
        }
    }

    private bool AutoCenter
    {
        get
        {
            return _autoCenter;
        }
        set
        {
            _autoCenter = value;
            AutocenterChangedField?.Invoke();
        }
    }

    public AutoCenteringMode AutoCenteringMode
    {
        // Two flags map to three modes. With AutoCenter off the mode is NoCentering, whatever
        // _keepCurrentPriceInView holds. With it on, the keep-in-view flag chooses between
        // KeepInView and AutoCentering.
        get
        {
            if (!AutoCenter)
            {
                return AutoCenteringMode.NoCentering;
            }

            if (_keepCurrentPriceInView)
            {
                return AutoCenteringMode.KeepInView;
            }

            return AutoCenteringMode.AutoCentering;
        }
        set
        {
            // Each listed case also raises AutocenterChanged through the AutoCenter setter before
            // AutoCenteringModeChanged. An unlisted value changes nothing but still raises
            // AutoCenteringModeChanged.
            switch (value)
            {
                case AutoCenteringMode.NoCentering:
                    _keepCurrentPriceInView = false;
                    AutoCenter = false;
                    break;
                case AutoCenteringMode.AutoCentering:
                    _keepCurrentPriceInView = false;
                    AutoCenter = true;
                    break;
                case AutoCenteringMode.KeepInView:
                    _keepCurrentPriceInView = true;
                    AutoCenter = true;
                    break;
            }
            AutoCenteringModeChangedField?.Invoke();
        }
    }

    public event Action AutoCenteringModeChanged
    {
        add
        {
            Action action = AutoCenteringModeChangedField;
            Action action2;
            do
            {
                action2 = action;
                Action value2 = (Action)MulticastDelegate.Combine(action2, value);
                action = Interlocked.CompareExchange(ref AutoCenteringModeChangedField, value2, action2);
            }
            while ((object)action != action2);
        }
        remove
        {
            Action action = AutoCenteringModeChangedField;
            Action action2;
            do
            {
                action2 = action;
                Action value2 = (Action)MulticastDelegate.Remove(action2, value);
                action = Interlocked.CompareExchange(ref AutoCenteringModeChangedField, value2, action2);
            }
            while ((object)action != action2);
        }
    }

    internal IShowInSpread ShowInSpread => _showInSpread;

    public event Action AutocenterChanged
    {
        add
        {
            Action action = AutocenterChangedField;
            Action action2;
            do
            {
                action2 = action;
                Action value2 = (Action)MulticastDelegate.Combine(action2, value);
                action = Interlocked.CompareExchange(ref AutocenterChangedField, value2, action2);
            }
            while ((object)action != action2);
        }
        remove
        {
            Action action = AutocenterChangedField;
            Action action2;
            do
            {
                action2 = action;
                Action value2 = (Action)MulticastDelegate.Remove(action2, value);
                action = Interlocked.CompareExchange(ref AutocenterChangedField, value2, action2);
            }
            while ((object)action != action2);
        }
    }

    public bool CollapseSpread
    {
        get
        {
            return _collapseSpread;
        }
        set
        {
            _collapseSpread = value;
            _collapseSpreadChanged?.Invoke();
        }
    }

    public event Action CollapseSpreadChanged
    {
        add
        {
            Action action = _collapseSpreadChanged;
            Action action2;
            do
            {
                action2 = action;
                Action value2 = (Action)MulticastDelegate.Combine(action2, value);
                action = Interlocked.CompareExchange(ref _collapseSpreadChanged, value2, action2);
            }
            while ((object)action != action2);
        }
        remove
        {
            Action action = _collapseSpreadChanged;
            Action action2;
            do
            {
                action2 = action;
                Action value2 = (Action)MulticastDelegate.Remove(action2, value);
                action = Interlocked.CompareExchange(ref _collapseSpreadChanged, value2, action2);
            }
            while ((object)action != action2);
        }
    }

    public bool IsMouseTradingLocked
    {
        get
        {
            return _isMouseTradingLocked;
        }
        set
        {
            _isMouseTradingLocked = value;
            _isMouseTradingLockedChanged?.Invoke();
        }
    }

    public event Action IsMouseTradingLockedChanged
    {
        add
        {
            Action action = _isMouseTradingLockedChanged;
            Action action2;
            do
            {
                action2 = action;
                Action value2 = (Action)MulticastDelegate.Combine(action2, value);
                action = Interlocked.CompareExchange(ref _isMouseTradingLockedChanged, value2, action2);
            }
            while ((object)action != action2);
        }
        remove
        {
            Action action = _isMouseTradingLockedChanged;
            Action action2;
            do
            {
                action2 = action;
                Action value2 = (Action)MulticastDelegate.Remove(action2, value);
                action = Interlocked.CompareExchange(ref _isMouseTradingLockedChanged, value2, action2);
            }
            while ((object)action != action2);
        }
    }

    public bool IsKeyBoardTradingActive
    {
        get
        {
            return _isKeyBoardTradingActive;
        }
        set
        {
            _isKeyBoardTradingActive = value;
            _isKeyBoardTradingActiveChanged?.Invoke();
        }
    }

    public event Action IsKeyBoardTradingActiveChanged
    {
        add
        {
            Action action = _isKeyBoardTradingActiveChanged;
            Action action2;
            do
            {
                action2 = action;
                Action value2 = (Action)MulticastDelegate.Combine(action2, value);
                action = Interlocked.CompareExchange(ref _isKeyBoardTradingActiveChanged, value2, action2);
            }
            while ((object)action != action2);
        }
        remove
        {
            Action action = _isKeyBoardTradingActiveChanged;
            Action action2;
            do
            {
                action2 = action;
                Action value2 = (Action)MulticastDelegate.Remove(action2, value);
                action = Interlocked.CompareExchange(ref _isKeyBoardTradingActiveChanged, value2, action2);
            }
            while ((object)action != action2);
        }
    }

    public double CorrectLastPrice
    {
        // With a custom tick active, this returns the rounded price, so the Last flag in
        // RecalculateItems matches rows generated on the custom grid.
        get
        {
            if (!UseCustomTickSize)
            {
                return _currentLastPrice;
            }

            return _validLastPrice;
        }
    }

    public double CurrentSize
    {
        get
        {
            return _aggressorSize;
        }
        private set
        {
            _aggressorSize = value;
        }
    }

    public TradePriceDirection CurrentPriceDirection
    {
        get
        {
            return _directionLastDeal;
        }
        private set
        {
            _directionLastDeal = value;
        }
    }

    public int NumberOfLevels { get; private set; }

    public override Symbol Symbol
    {
        // Order matters here. Unsubscribing must run while Symbol still refers to the old
        // instrument, and the last price is seeded before resubscribing, so the first NewLast
        // judges direction against it. A null symbol or a NaN Last seeds NaN for both price and
        // size.
        set
        {
            UnsubscribeFromSymbol();
            base.Symbol = value;
            if (value != null && !double.IsNaN(value.Last))
            {
                BeginScrolling(value.Last, value.LastSize);
            }
            else
            {
                BeginScrolling(double.NaN, double.NaN);
            }
            // Re-arms the NewDayBar fallback for the new symbol.
            noQuote = false;
            SubscribeToSymbol();
            // Follows the symbol's container only when no custom container has been chosen.
            if (_useSymbolSessionsContainer)
            {
                SessionsContainer = base.Symbol?.FindSessionsContainer();
            }
            // The helpers are pointed at the new symbol after the base change.
            // _recentCumulativeLevelsCache is dereferenced without a check and must already exist,
            // which the constructor provides.
            _vwapScalperDataModel.Instrument = value;
            _highLowBySessionData.Symbol = value;
            _highLowBySessionData.Refresh();
            _recentCumulativeLevelsCache.CurrentSymbol = value;
            LiquidityChangesCache.CurrentSymbol = value;
        }
    }

    public bool PauseScrollAnimation { get; set; }

    internal ScalperRecentCumulativeLevelsCache RecentCumulativeLevelsCache
    {
        get
        {
            return _recentCumulativeLevelsCache;
        }
        private set
        {
            _recentCumulativeLevelsCache = value;
        }
    }

    internal ScalperLiquidityChangesCache LiquidityChangesCache { get; private set; }

    public bool IsIndicatorModeActive => IsVwapLoading;

    public bool ReduceOnlyMode { get; set; }

    public bool MarkPriceMode { get; set; }

    public bool IsVwapLoading => _vwapScalperDataModel.IsLoading;

    internal bool GetMBOBidItems { get; set; }

    internal bool GetMBOAskItems { get; set; }

    private bool GetMBOItems
    {
        // True when either side requests MBO items. The value is passed into the book query in
        // RecalculateItems.
        get
        {
            if (!GetMBOBidItems)
            {
                return GetMBOAskItems;
            }

            return true;
        }
    }

    internal bool CalculateHighLowBySession
    {
        get
        {
            return _highLowBySessionData.Enable;
        }
        // Changing either option refreshes the tracker at once, so the next RecalculateItems reads
        // updated high and low values.
        set
        {
            _highLowBySessionData.Enable = value;
            _highLowBySessionData.Refresh();
        }
    }

    internal ChartHistoryType HighLowBySessionHistoryType
    {
        get
        {
            return _highLowBySessionData.HistoryType;
        }
        set
        {
            _highLowBySessionData.HistoryType = value;
            _highLowBySessionData.Refresh();
        }
    }

    /// <summary>
    /// Subscribes to Core's custom session events, which Dispose detaches, and creates the helpers,
    /// passing them this instance. The cumulative levels cache receives the initial delta type, and
    /// the VWAP provider is told it is loaded straight away. The custom tick defaults to 1.0 but
    /// stays inactive because UseCustomTickSize starts false.
    /// </summary>
    public DOMDataModelBase(IShowInSpread showInSpread)
    {
        _showInSpread = showInSpread;
        _indexToPriceDictionary = new Dictionary<int, double>();
        _priceToIndexDictionary = new Dictionary<double, int>();
        _currentLastPrice = double.NaN;
        NumberOfLevels = 10;
        _deltaCalculationType = DeltaCalculationTypeWithDefault.Default;
        _customTickSize = 1.0;
        _scalperAutoCenterType = ScalperAutoCenterType.Center;
        _useSymbolSessionsContainer = true;
        Core.Instance.CustomSessions.Updated += OnCustomSessionsUpdated;
        Core.Instance.CustomSessions.Assignments.Updated += OnCustomSessionAssignmentsUpdated;
        _highLowBySessionData = new SessionLevels.SessionHighLowTracker();
        RecentCumulativeLevelsCache = new ScalperRecentCumulativeLevelsCache(this, _deltaCalculationType);
        LiquidityChangesCache = new ScalperLiquidityChangesCache(this);
        _vwapScalperDataModel = new DOMViewDataProvider(this);
        _vwapScalperDataModel.OnLoaded();
    }

    /// <summary>
    /// Rebuilds Items from top to bottom: ask rows from Tick_Top down to the best ask or the view
    /// bottom, then spread rows, then bid rows until TickOnScalperCount rows exist. Each row gets
    /// High, Low, BestBid/BestAsk, Last and Vwap flags by exact price equality. Any exception is
    /// logged and swallowed. Because Items is replaced only at the end, the previous rows remain
    /// after a failure.
    /// </summary>
    public override void RecalculateItems()
    {
        try
        {
            // A NaN Tick_Top means the view has not been positioned yet.
            if (double.IsNaN(Tick_Top))
            {
                return;
            }

            if (Symbol == null || Symbol.State == BusinessObjectState.Fake)
            {
                return;
            }

            List<ScalperDataItemBase> list = new List<ScalperDataItemBase>();
            // maxSize is reset here and ends as the largest level size over both sides.
            maxSize = 0.0;
            // Levels are aggregated by price on the custom tick when one is active, otherwise on
            // the symbol tick. Cumulative sizes and imbalance percentages are requested because
            // the rows copy them.
            DepthOfMarketAggregatedCollections depthOfMarketAggregatedCollections = Symbol.DepthOfMarket.GetDepthOfMarketAggregatedCollections(new GetDepthOfMarketParameters
            {
                GetLevel2ItemsParameters = new GetLevel2ItemsParameters
                {
                    AggregateMethod = AggregateMethod.ByPrice,
                    CustomTickSize = (CustomTickSize.IsNanOrDefault() ? Symbol.TickSize : CustomTickSize),
                    CalculateCumulative = true,
                    LevelsCount = NumberOfLevels,
                    ImplicitOrderBookType = ((!SupportImpliedBook) ? ImplicitOrderBookType.None : BookType),
                    GetMBOItems = GetMBOItems
                },
                CalculateImbalancePercent = true
            });
            Level2Item[] asks = depthOfMarketAggregatedCollections.Asks;
            double num = 0.0;
            double num2 = 0.0;
            double num3 = 0.0;
            // Sums the ask sizes and tracks the largest one, widening maxSize in the same pass.
            Level2Item[] array = asks;
            foreach (Level2Item level2Item in array)
            {
                if (maxSize < level2Item.Size)
                {
                    maxSize = level2Item.Size;
                }
                num += level2Item.Size;
                if (num2 < level2Item.Size)
                {
                    num2 = level2Item.Size;
                }
                if (num3 > level2Item.Size)
                {
                    num3 = level2Item.Size;
                }
            }
            AsksTotal = num;
            MaxAskSize = num2;
            MinAskSize = num3;
            Level2Item[] bids = depthOfMarketAggregatedCollections.Bids;
            double num4 = 0.0;
            double num5 = 0.0;
            double num6 = 0.0;
            // Same aggregation for the bid side.
            Level2Item[] array2 = bids;
            foreach (Level2Item level2Item2 in array2)
            {
                if (maxSize < level2Item2.Size)
                {
                    maxSize = level2Item2.Size;
                }
                num4 += level2Item2.Size;
                if (num5 < level2Item2.Size)
                {
                    num5 = level2Item2.Size;
                }
                if (num6 > level2Item2.Size)
                {
                    num6 = level2Item2.Size;
                }
            }
            BidsTotal = num4;
            MaxBidSize = num5;
            MinBidSize = num6;
            _ = base.CurrentBid;
            // The code treats index 0 of each array as the best price, for both bids and asks.
            // Without book levels, the symbol's quote is rounded to the active tick; without a
            // quote, the side becomes 0.0.
            if (bids.Length != 0)
            {
                CurrentBid = bids[0].Price;
            }
            else if (!double.IsNaN(Symbol.Bid))
            {
                CurrentBid = CustomTickSize.IsNanOrDefault() ? Symbol.RoundPriceToTickSize(Symbol.Bid) : Symbol.RoundPriceToTickSize(Symbol.Bid, CustomTickSize);
            }
            else
            {
                CurrentBid = 0.0;
            }

            _ = base.CurrentAsk;
            if (asks.Length != 0)
            {
                CurrentAsk = Symbol.RoundPriceToTickSize(asks[0].Price);
            }
            else if (!double.IsNaN(Symbol.Ask))
            {
                CurrentAsk = (CustomTickSize.IsNanOrDefault() ? Symbol.RoundPriceToTickSize(Symbol.Ask) : Symbol.RoundPriceToTickSize(Symbol.Ask, CustomTickSize));
            }
            else
            {
                CurrentAsk = 0.0;
            }

            // A final custom-tick rounding puts the ask on the same grid as the generated rows,
            // whichever branch produced it.
            if (!CustomTickSize.IsNanOrDefault())
            {
                CurrentAsk = Symbol.RoundPriceToTickSize(CurrentAsk, CustomTickSize);
            }

            // When enabled, the session tracker supplies high and low. If the tracker has no data,
            // both become NaN, which never equals a row price, so no row gets High or Low.
            // Otherwise the symbol's own High and Low are rounded and used.
            if (_highLowBySessionData.Enable)
            {
                if (!_highLowBySessionData.NoData)
                {
                    CurrentHigh = (CustomTickSize.IsNanOrDefault() ? Symbol.RoundPriceToTickSize(_highLowBySessionData.CurrentHigh) : Symbol.RoundPriceToTickSize(_highLowBySessionData.CurrentHigh, CustomTickSize));
                    CurrentLow = (CustomTickSize.IsNanOrDefault() ? Symbol.RoundPriceToTickSize(_highLowBySessionData.CurrentLow) : Symbol.RoundPriceToTickSize(_highLowBySessionData.CurrentLow, CustomTickSize));
                }
                else
                {
                    CurrentHigh = (CurrentLow = double.NaN);
                }
            }
            else
            {
                CurrentHigh = (CustomTickSize.IsNanOrDefault() ? Symbol.RoundPriceToTickSize(Symbol.High) : Symbol.RoundPriceToTickSize(Symbol.High, CustomTickSize));
                CurrentLow = (CustomTickSize.IsNanOrDefault() ? Symbol.RoundPriceToTickSize(Symbol.Low) : Symbol.RoundPriceToTickSize(Symbol.Low, CustomTickSize));
            }

            // If rounding left bid and ask on the same price, the ask moves one tick up so the
            // sides stay apart. For example, with a 0.5 custom tick and both at 100.0, the ask
            // becomes 100.5.
            if (CurrentBid == CurrentAsk)
            {
                CurrentAsk = (double)PriceHelper.GetNextTickPrice(Symbol, CurrentAsk, decimal.One, round: true, CustomTickSize);
            }

            // Direction is taken before auto-centering, against the previous TickBottom.
            // Auto-centering may then move Tick_Top.
            CenterDirection = CalculateAutocenterDirection(GetAutoCentrePrice());
            if (AutoCenter)
            {
                RunAutocenter();
            }

            // num7 is the top row price and num8 the price TickOnScalperCount ticks below it. A
            // zero in either means ResetScale found no data.
            double num7 = Tick_Top;
            double num8 = GetTickBottom();
            if (base.Symbol.State == BusinessObjectState.Fake || num7 == 0.0 || num8 == 0.0)
            {
                return;
            }

            // Ask rows start at the higher of the best ask and the view bottom. j indexes the
            // first ask level at or above that price, or the array end if there is none, so book
            // levels and generated prices merge in one upward walk.
            double num9 = Math.Max(CurrentAsk, num8);
            int num10 = asks.Length;
            int j = Array.FindIndex(asks, (Level2Item l2item) => l2item.Price >= num9);
            if (j == -1)
            {
                j = num10;
            }

            // Prices go through decimal to drop binary drift from repeated addition. For example,
            // 0.1 + 0.2 is 0.30000000000000004 as a double but 0.3 after the round trip, so
            // equality with book prices holds. Steps use the tick size on the right side of a
            // variable tick border.
            for (double dlPrice2 = num9; (double)(decimal)dlPrice2 <= num7; dlPrice2 += Tick_ValueFunc(dlPrice2, VariableTickMovemementType.Right))
            {
                dlPrice2 = (double)(decimal)dlPrice2;
                Level2Item level2Item3 = null;
                if (j < num10)
                {
                    level2Item3 = asks[j];
                }

                ScalperDataItemBase scalperDataItemBase;
                // A book level at exactly this price fills the row and advances j. Otherwise a row
                // with size 0 keeps the price grid contiguous.
                if (level2Item3 != null && level2Item3.Price == dlPrice2)
                {
                    j++;
                    scalperDataItemBase = new ScalperDataItemBase
                    {
                        Type = ScalperDataItemType.Ask,
                        Price = level2Item3.Price,
                        Size = level2Item3.Size,
                        Cumulative = level2Item3.Cumulative,
                        Imbalance = level2Item3.ImbalancePercent,
                        DetailedLevels = level2Item3.DetailedLevels
                    };
                    if (maxSize < scalperDataItemBase.Size)
                    {
                        maxSize = scalperDataItemBase.Size;
                    }
                }
                else
                {
                    scalperDataItemBase = new ScalperDataItemBase
                    {
                        Type = ScalperDataItemType.Ask,
                        Price = dlPrice2,
                        Size = 0.0
                    };
                }

                LiquidityChangesCache.SetLiquidityChangesDeltaValueToItem(scalperDataItemBase);
                if (scalperDataItemBase.Price == CurrentHigh)
                {
                    scalperDataItemBase.AdditionalType |= ScalperDataItemAdditionalType.High;
                }

                if (scalperDataItemBase.Price == CurrentLow)
                {
                    scalperDataItemBase.AdditionalType |= ScalperDataItemAdditionalType.Low;
                }

                // BestAsk goes on the first, lowest ask row when there is no ask at all, or on the
                // row equal to CurrentAsk.
                if ((list.Count == 0 && CurrentAsk == 0.0) || CurrentAsk == scalperDataItemBase.Price)
                {
                    scalperDataItemBase.AdditionalType |= ScalperDataItemAdditionalType.BestAsk;
                }

                if (scalperDataItemBase.Price == CorrectLastPrice)
                {
                    scalperDataItemBase.AdditionalType |= ScalperDataItemAdditionalType.Last;
                }

                if (scalperDataItemBase.Price == _vwapScalperDataModel.CurrentVwap)
                {
                    scalperDataItemBase.AdditionalType |= ScalperDataItemAdditionalType.Vwap;
                }

                list.Add(scalperDataItemBase);
            }

            // Ask rows were built lowest first. Reversing them puts the highest price at index 0,
            // matching the top-down order the later rows follow.
            list.Reverse();
            // With the spread expanded, there is one row per tick strictly between bid and ask.
            // Rows start one tick below the ask but no higher than Tick_Top, and are capped by
            // TickOnScalperCount and by a 1000-row guard.
            if (!CollapseSpread)
            {
                int num11 = 0;
                for (double dlPrice2 = Math.Min(Tick_Top, CurrentAsk - Tick_ValueFunc(CurrentAsk, VariableTickMovemementType.Left)); (double)(decimal)dlPrice2 > CurrentBid && dlPrice2 <= num7 && list.Count < TickOnScalperCount; dlPrice2 -= Tick_ValueFunc(dlPrice2, VariableTickMovemementType.Left))
                {
                    dlPrice2 = (double)(decimal)dlPrice2;
                    ScalperDataItemBase scalperDataItemBase2 = new ScalperDataItemBase
                    {
                        Type = ScalperDataItemType.Spread,
                        Price = dlPrice2
                    };
                    if (scalperDataItemBase2.Price == CurrentHigh)
                    {
                        scalperDataItemBase2.AdditionalType |= ScalperDataItemAdditionalType.High;
                    }

                    if (scalperDataItemBase2.Price == CurrentLow)
                    {
                        scalperDataItemBase2.AdditionalType |= ScalperDataItemAdditionalType.Low;
                    }

                    if (scalperDataItemBase2.Price == CorrectLastPrice)
                    {
                        scalperDataItemBase2.AdditionalType |= ScalperDataItemAdditionalType.Last;
                    }

                    if (scalperDataItemBase2.Price == _vwapScalperDataModel.CurrentVwap)
                    {
                        scalperDataItemBase2.AdditionalType |= ScalperDataItemAdditionalType.Vwap;
                    }

                    list.Add(scalperDataItemBase2);
                    num11++;
                    if (num11 > 1000)
                    {
                        break;
                    }
                }
            }
            else if (ShowInSpread != null)
            {
                // With the spread collapsed, only trade object prices strictly inside the spread
                // and not above Tick_Top get rows. They are taken highest first to keep the
                // descending order.
                IEnumerable<double> tradeObjectsPrices = ShowInSpread.GetTradeObjectsPrices();
                foreach (double item in tradeObjectsPrices.OrderByDescending((double q) => q))
                {
                    if (item > CurrentBid && item < CurrentAsk && item <= num7 && list.Count < TickOnScalperCount)
                    {
                        ScalperDataItemBase scalperDataItemBase3 = new ScalperDataItemBase
                        {
                            Type = ScalperDataItemType.Spread,
                            Price = item
                        };
                        if (scalperDataItemBase3.Price == CurrentHigh)
                        {
                            scalperDataItemBase3.AdditionalType |= ScalperDataItemAdditionalType.High;
                        }

                        if (scalperDataItemBase3.Price == CurrentLow)
                        {
                            scalperDataItemBase3.AdditionalType |= ScalperDataItemAdditionalType.Low;
                        }

                        if (scalperDataItemBase3.Price == CorrectLastPrice)
                        {
                            scalperDataItemBase3.AdditionalType |= ScalperDataItemAdditionalType.Last;
                        }

                        if (scalperDataItemBase3.Price == _vwapScalperDataModel.CurrentVwap)
                        {
                            scalperDataItemBase3.AdditionalType |= ScalperDataItemAdditionalType.Vwap;
                        }

                        list.Add(scalperDataItemBase3);
                    }
                }
            }

            // Bid rows start at the lower of the best bid and Tick_Top. j indexes the first bid
            // level at or below that price, since bids run from the best, highest price downward.
            num9 = Math.Min(CurrentBid, num7);
            num10 = bids.Length;
            j = Array.FindIndex(bids, (Level2Item level2item) => level2item.Price <= num9);
            if (j == -1)
            {
                j = num10;
            }

            double num12 = num9;
            // Ends only when the list reaches TickOnScalperCount, so bid rows fill whatever space
            // the ask and spread rows left.
            while (list.Count < TickOnScalperCount)
            {
                num12 = (double)(decimal)num12;
                Level2Item level2Item4 = null;
                if (j < num10)
                {
                    level2Item4 = bids[j];
                }

                ScalperDataItemBase scalperDataItemBase4;
                if (level2Item4 != null && level2Item4.Price == num12)
                {
                    j++;
                    scalperDataItemBase4 = new ScalperDataItemBase
                    {
                        Type = ScalperDataItemType.Bid,
                        Price = level2Item4.Price,
                        Size = level2Item4.Size,
                        Cumulative = level2Item4.Cumulative,
                        Imbalance = level2Item4.ImbalancePercent,
                        DetailedLevels = level2Item4.DetailedLevels
                    };
                    if (maxSize < scalperDataItemBase4.Size)
                    {
                        maxSize = scalperDataItemBase4.Size;
                    }
                }
                else
                {
                    scalperDataItemBase4 = new ScalperDataItemBase
                    {
                        Type = ScalperDataItemType.Bid,
                        Price = num12,
                        Size = 0.0
                    };
                }

                LiquidityChangesCache.SetLiquidityChangesDeltaValueToItem(scalperDataItemBase4);
                if (scalperDataItemBase4.Price == CurrentHigh)
                {
                    scalperDataItemBase4.AdditionalType |= ScalperDataItemAdditionalType.High;
                }

                if (scalperDataItemBase4.Price == CurrentLow)
                {
                    scalperDataItemBase4.AdditionalType |= ScalperDataItemAdditionalType.Low;
                }

                if (scalperDataItemBase4.Price == CurrentBid)
                {
                    scalperDataItemBase4.AdditionalType |= ScalperDataItemAdditionalType.BestBid;
                }

                if (scalperDataItemBase4.Price == CorrectLastPrice)
                {
                    scalperDataItemBase4.AdditionalType |= ScalperDataItemAdditionalType.Last;
                }

                if (scalperDataItemBase4.Price == _vwapScalperDataModel.CurrentVwap)
                {
                    scalperDataItemBase4.AdditionalType |= ScalperDataItemAdditionalType.Vwap;
                }

                list.Add(scalperDataItemBase4);
                // Steps down using the tick size on the left side of a variable tick border.
                num12 -= Tick_ValueFunc(num12, VariableTickMovemementType.Left);
            }

            // Index k is the row's position from the top. If a price appeared twice, the later
            // index would win in the price-to-index map.
            Dictionary<int, double> dictionary = new Dictionary<int, double>();
            Dictionary<double, int> dictionary2 = new Dictionary<double, int>();
            for (int k = 0; k < list.Count; k++)
            {
                ScalperDataItemBase scalperDataItemBase5 = list[k];
                dictionary[k] = scalperDataItemBase5.Price;
                dictionary2[scalperDataItemBase5.Price] = k;
            }

            // The maps and Items are swapped together under the lock, so readers holding it see
            // one consistent set. TickBottom becomes the last row's price.
            lock (ObjectSynchronizer)
            {
                _priceToIndexDictionary = dictionary2;
                _indexToPriceDictionary = dictionary;
                Items.Clear();
                Items = list;
                if (list.Count > 0)
                {
                    TickBottom = list.Last().Price;
                }
            }

            // Recomputed after TickBottom is updated, so the published direction uses the new
            // bottom edge.
            CenterDirection = CalculateAutocenterDirection(GetAutoCentrePrice());
        }
        catch (Exception exception)
        {
            Core.Instance.Loggers.Log(exception);
        }
    }

    /// <summary>
    /// Returns the size of one price step at price, and a custom tick wins outright. Otherwise the
    /// price is rounded and its variable tick segment is looked up. At a segment border, the
    /// neighbouring segment in the direction of travel is used, so a Right move from a right border
    /// takes the next segment's size. Returns 0.0 when no segment covers the price.
    /// </summary>
    public double Tick_ValueFunc(double price, VariableTickMovemementType moveType = VariableTickMovemementType.Unknown)
    {
        if (!CustomTickSize.IsNanOrDefault())
        {
            return CustomTickSize;
        }

        Symbol symbol = Symbol;
        decimal num = (decimal)symbol.RoundPriceToTickSize(price);
        VariableTick variableTick = symbol.FindVariableTick((double)num);
        if (variableTick == null)
        {
            return 0.0;
        }

        if (moveType == VariableTickMovemementType.Right && variableTick.RightBorder == (double)num)
        {
            variableTick = PriceHelper.GetNextVariableTick(symbol, variableTick);
        }

        if (moveType == VariableTickMovemementType.Left && variableTick.LeftBorder == (double)num)
        {
            variableTick = PriceHelper.GetPreviousVariableTick(symbol, variableTick);
        }

        return variableTick.TickSize;
    }

    private double GetTickBottom()
    {
        // Counts TickOnScalperCount steps below Tick_Top, on the custom tick when one is active.
        return (double)PriceHelper.GetNextTickPrice(Symbol, Tick_Top, -TickOnScalperCount, round: true, CustomTickSize);
    }

    private void CalculateTickTop(int height, decimal center)
    {
        // Skipped when Tick_Value is 0 (no data) or the center is 0, leaving Tick_Top unchanged.
        if (Tick_Value == 0.0 || center == decimal.Zero)
        {
            return;
        }

        Tick_Top = GetTickTopForCenter(height, (double)center);
    }

    /// <summary>
    /// Steps up from the rounded center by the number of rows that fit in half the height, minus
    /// one. For example, height 400 and Tick_HeightPixel 20 give round(10) - 1 = 9 steps, so a
    /// 100.00 center on a 0.25 tick yields 102.25. Returns Tick_Top unchanged while the row height
    /// is 0.
    /// </summary>
    public double GetTickTopForCenter(int height, double center)
    {
        if (Tick_HeightPixel == 0)
        {
            return Tick_Top;
        }

        decimal num = (decimal)Symbol.RoundPriceToTickSize(center);
        int num2 = (int)Math.Round((double)height / 2.0 / (double)Tick_HeightPixel) - 1;
        for (int i = 0; i < num2; i++)
        {
            num += (decimal)Tick_ValueFunc((double)num, VariableTickMovemementType.Right);
        }

        return (double)num;
    }

    /// <summary>
    /// Positions the ladder around the current quote. isNoQuoteOnResetScale stays true only on the
    /// no-data path, which zeros Tick_Top and Tick_Value so RecalculateItems and CalculateTickTop
    /// skip. A missing bid is taken one tick below the ask, and a missing ask one tick above the
    /// bid, before both are rounded and stored.
    /// </summary>
    public override void ResetScale()
    {
        isNoQuoteOnResetScale = true;
        if (HasNoData)
        {
            Tick_Top = 0.0;
            Tick_Value = 0.0;
            CurrentBid = (CurrentAsk = 0.0);
            return;
        }

        Tick_Value = Symbol.TickSize;
        double num = Symbol.Bid;
        double num2 = Symbol.Ask;
        if (double.IsNaN(num))
        {
            num = (double)PriceHelper.GetNextTickPrice(Symbol, num2, decimal.MinusOne, round: true, CustomTickSize);
        }
        else if (double.IsNaN(num2))
        {
            num2 = (double)PriceHelper.GetNextTickPrice(Symbol, num, decimal.One, round: true, CustomTickSize);
        }

        isNoQuoteOnResetScale = false;
        num = Symbol.RoundPriceToTickSize(num);
        num2 = Symbol.RoundPriceToTickSize(num2);
        CurrentBid = num;
        CurrentAsk = num2;
        double autoCentrePrice = GetAutoCentrePrice();
        // Tick_Top is centred on the auto-centre price derived from the bid and ask just stored.
        CalculateTickTop((int)Height, (decimal)autoCentrePrice);
    }

    internal override void ScrollUp(int ticks)
    {
        if (Symbol == null)
        {
            return;
        }

        // Moves Tick_Top by ticks steps in the negative direction, the same direction
        // GetTickBottom uses.
        double num = (double)PriceHelper.GetNextTickPrice(Symbol, Tick_Top, -ticks, round: true, CustomTickSize);
        // With a collapsed spread, a top landing in the range above the bid up to the ask snaps to
        // the bid, so the top row is never a price with no row.
        if (CollapseSpread && CurrentBid != 0.0 && CurrentAsk != 0.0 && num <= CurrentAsk && num > CurrentBid)
        {
            num = Symbol.RoundPriceToTickSize(CurrentBid);
        }

        // The result is rounded to the custom tick, and Scrolled reports the new top.
        if (!CustomTickSize.IsNanOrDefault())
        {
            num = Symbol.RoundPriceToTickSize(num, CustomTickSize);
        }

        Tick_Top = num;
        ScrolledField?.Invoke(num);
    }

    internal override void ScrollDown(int ticks)
    {
        if (Symbol == null)
        {
            return;
        }

        // Mirror of ScrollUp: a positive step count. With a collapsed spread, a top landing from
        // the bid up to just below the ask snaps to the ask.
        double num = (double)PriceHelper.GetNextTickPrice(Symbol, Tick_Top, ticks, round: true, CustomTickSize);
        if (CollapseSpread && CurrentBid != 0.0 && CurrentAsk != 0.0 && num < CurrentAsk && num >= CurrentBid)
        {
            num = Symbol.RoundPriceToTickSize(CurrentAsk);
        }

        if (!CustomTickSize.IsNanOrDefault())
        {
            num = Symbol.RoundPriceToTickSize(num, CustomTickSize);
        }

        Tick_Top = num;
        ScrolledField?.Invoke(Tick_Top);
    }

    private double GetAutoCentrePrice()
    {
        // The default type uses the mid price, or the ask when the spread is collapsed. For
        // example, bid 99.50 and ask 100.00 give 99.75, which is then rounded to the symbol tick.
        double num = _scalperAutoCenterType switch
        {
            ScalperAutoCenterType.Bid => CurrentBid, 
            ScalperAutoCenterType.Ask => CurrentAsk, 
            _ => (!CollapseSpread) ? ((CurrentBid + CurrentAsk) / 2.0) : CurrentAsk, 
        };
        return Symbol.RoundPriceToTickSize(num);
    }

    /// <summary>
    /// Returns Up when the focus is above the top row, Down when it is at or below the bottom row,
    /// and None otherwise. The bottom edge is inclusive; the top edge is not.
    /// </summary>
    private ScalperAutocenterDirection CalculateAutocenterDirection(double focusPrice)
    {
        double tickTop = Tick_Top;
        double tickBottom = TickBottom;
        if (focusPrice > tickTop)
        {
            return ScalperAutocenterDirection.Up;
        }

        if (focusPrice <= tickBottom)
        {
            return ScalperAutocenterDirection.Down;
        }

        return ScalperAutocenterDirection.None;
    }

    /// <summary>
    /// AutoCentering recalculates Tick_Top on every pass. KeepInView instead hands over to
    /// ProcessCenterAnimation.
    /// </summary>
    private void RunAutocenter()
    {
        if (double.IsNaN(Tick_Top))
        {
            return;
        }

        if (Symbol == null)
        {
            return;
        }

        double autoCentrePrice = GetAutoCentrePrice();
        if (!_keepCurrentPriceInView)
        {
            CalculateTickTop((int)Height, (decimal)autoCentrePrice);
        }
        else
        {
            ProcessCenterAnimation(autoCentrePrice);
        }
    }

    /// <summary>
    /// Queues intermediate Tick_Top values in the inherited animationQueue to move the view toward
    /// the centre. Nothing is queued while paused or while the focus is inside the view. When the
    /// target is more than 100 ticks away, the queue is replaced with the target alone. Otherwise
    /// steps are queued only when the queue is empty; because num3 is 1, every step is enqueued.
    /// </summary>
    public void ProcessCenterAnimation(double autoCentrePrice)
    {
        if (PauseScrollAnimation)
        {
            return;
        }

        ScalperAutocenterDirection scalperAutocenterDirection = CalculateAutocenterDirection(autoCentrePrice);
        decimal num = (decimal)Symbol.RoundPriceToTickSize(Tick_Top);
        double tickTopForCenter = GetTickTopForCenter((int)Height, autoCentrePrice);
        // num2 is the tick count between the current rounded top and the target top, on the custom
        // tick when one is active.
        long num2 = (long)PriceHelper.GetTickCount(Symbol, (double)num, num - (decimal)tickTopForCenter, round: true, CustomTickSize);
        int num3 = 1;
        if (num2 > 100)
        {
            animationQueue.Clear();
            _currentTickTop = tickTopForCenter;
            animationQueue.Enqueue(_currentTickTop);
            return;
        }

        if (scalperAutocenterDirection == ScalperAutocenterDirection.Up && animationQueue.Count == 0)
        {
            // Steps up from the current top one tick at a time, queueing each value.
            for (int i = 0; i < num2; i++)
            {
                num += (decimal)Tick_ValueFunc((double)num, VariableTickMovemementType.Right);
                if (i % num3 == 0 || i == num2 - 1)
                {
                    _currentTickTop = (double)num;
                    animationQueue.Enqueue(_currentTickTop);
                }
            }
        }
        else
        {
            if (scalperAutocenterDirection != ScalperAutocenterDirection.Down || animationQueue.Count != 0)
            {
                return;
            }

            // Steps down from the current top one tick at a time, queueing each value.
            for (int j = 0; j < num2; j++)
            {
                num -= (decimal)Tick_ValueFunc((double)num, VariableTickMovemementType.Left);
                if (j % num3 == 0 || j == num2 - 1)
                {
                    _currentTickTop = (double)num;
                    animationQueue.Enqueue(_currentTickTop);
                }
            }
        }
    }

    /// <summary>
    /// For example, top 10, index 3 and a row height of 20 give 70.
    /// </summary>
    public int IndexToPixel(int top, int index)
    {
        return top + index * Tick_HeightPixel;
    }

    /// <summary>
    /// Returns 0 for an index outside the current rows.
    /// </summary>
    public double IndexToPrice(int index)
    {
        _indexToPriceDictionary.TryGetValue(index, out var value);
        return value;
    }

    /// <summary>
    /// Returns 0 for a price that is not on the ladder, which is also the top row's index.
    /// </summary>
    public int PriceToIndex(double price)
    {
        _priceToIndexDictionary.TryGetValue(price, out var value);
        return value;
    }

    /// <summary>
    /// Falls back to top when the price is not a current row.
    /// </summary>
    public int PriceToPixel(int top, double price)
    {
        int result = top;
        if (_priceToIndexDictionary.TryGetValue(price, out var value))
        {
            result = IndexToPixel(top, value);
        }

        return result;
    }

    /// <summary>
    /// Integer division truncates toward zero. For example, top 10, pixel 55 and a row height of 20
    /// give index 2.
    /// </summary>
    public int PixelToIndex(int top, int pixel)
    {
        return (pixel - top) / Tick_HeightPixel;
    }

    /// <summary>
    /// Chains pixel to index to price, so a pixel outside the rows yields 0.
    /// </summary>
    public double PixelToPrice(int top, int pixel)
    {
        int index = PixelToIndex(top, pixel);
        return IndexToPrice(index);
    }

    public override IList<SettingItem> Settings
    {
        get
        {
            // Builds the list from current state. Each item's name is the key the setter reads
            // back.
            List<SettingItem> list = new List<SettingItem>();
            List<SelectItem> list2 = new List<SelectItem>();
            // One choice per ScalperAutoCenterType value, carrying the enum's integer value.
            ScalperAutoCenterType[] array = (ScalperAutoCenterType[])Enum.GetValues(typeof(ScalperAutoCenterType));
            for (int num = 0; num < array.Length; num++)
            {
                ScalperAutoCenterType value = array[num];
                list2.Add(new SelectItem(value.ToString(), (int)value)
                {
                    Text = loc._(value.ToString())
                });
            }

            List<SelectItem> list3 = new List<SelectItem>
            {
                new SelectItem(loc._("Market"), 0),
                new SelectItem(loc._("Limit"), 1),
                new SelectItem(loc._("Mouse Tracking"), 2)
            };
            List<SelectItem> list4 = new List<SelectItem>
            {
                new SelectItem(loc._("Ladder"), 0),
                new SelectItem(loc._("Spread"), 1),
                new SelectItem(loc._("Both"), 2)
            };
            // The tick size and digit count inputs are visible only while their toggles are on.
            SettingItemRelationVisibility relation = new SettingItemRelationVisibility("UseCustomTickSize", new object[1] { true });
            SettingItemRelationVisibility relation2 = new SettingItemRelationVisibility("CutPrice", new object[1] { true });
            list.Add(new SettingItemBoolean("UseCustomTickSize", UseCustomTickSize)
            {
                Text = loc._("Show custom tick size"),
                SortIndex = 18
            });
            list.Add(new SettingItemDouble("CustomTickSize", _customTickSize)
            {
                Text = loc._("Tick size"),
                DecimalPlaces = 8,
                Increment = 1E-08,
                Minimum = 1E-08,
                Relation = relation,
                SortIndex = 19
            });
            list.Add(new SettingItemBoolean("CutPrice", CutPrice)
            {
                Text = loc._("Cut last price"),
                SortIndex = 22
            });
            list.Add(new SettingItemInteger("CutDigitsCount", CutDigitsCount)
            {
                Text = loc._("Main level digits count"),
                Minimum = 0,
                Maximum = 100,
                Increment = 1,
                Relation = relation2,
                SortIndex = 24
            });
            // The selected item is found by the integer value of AutoCenteringMode, and the setter
            // casts it back the same way.
            list.Add(new SettingItemSelectorLocalized("BookingMode", list3.GetItemByValue((int)AutoCenteringMode), list3)
            {
                Text = loc._("Booking mode"),
                SortIndex = 30,
                VisibilityMode = VisibilityMode.Always
            });
            // Enabled only through the boolean key that the setter also reads as a fallback for
            // BookingMode.
            list.Add(new SettingItemSelectorLocalized("ScalperAutoCenterType", list2.GetItemByValue((int)_scalperAutoCenterType), list2)
            {
                Text = loc._("Auto center type"),
                SortIndex = 35,
                Relation = new SettingItemRelationEnability("КлавишиДляРазмещенияИОтменыОрдеров", new object[1] { true }),
                VisibilityMode = VisibilityMode.TradeMode
            });
            list.Add(new SettingItemSelectorLocalized("ImplicitOrderBookType", list4.GetItemByValue((int)BookType), list4)
            {
                Text = loc._("Book type"),
                SortIndex = 37,
                VisibilityMode = (SupportImpliedBook ? VisibilityMode.Always : VisibilityMode.TradeMode)
            });
            list.Add(new SettingItemInteger("NumberOfLevels", NumberOfLevels, 36)
            {
                Text = loc._("Number of levels"),
                Minimum = 1
            });
            list.Add(new SettingItemBoolean("CollapseSpread", CollapseSpread)
            {
                Text = loc._("Collapse spread"),
                SortIndex = 40
            });
            list.Add(new SettingItemBoolean("IsMouseTradingLocked", IsMouseTradingLocked)
            {
                VisibilityMode = VisibilityMode.TradeMode
            });
            list.Add(new SettingItemBoolean("IsKeyBoardTradingActive", IsKeyBoardTradingActive)
            {
                VisibilityMode = VisibilityMode.TradeMode
            });
            // The filter step follows the displayed quantity unit: the lot step in lot mode, the
            // notional step otherwise, and 1.0 without a symbol.
            double num2 = 1.0;
            if (Symbol != null)
            {
                num2 = (ScalperRendererBase.DisplayQuantityInLots ? Symbol.LotStep : Symbol.NotionalValueStep);
            }

            list.Add(new SettingItemDouble("VolumeAnalysisFilterUserVolumes", VolumeAnalysisFilterVolume, 50)
            {
                Text = loc._("Filter: Show Volumes"),
                Increment = num2,
                DecimalPlaces = CoreMath.GetValuePrecision((decimal)num2),
                Minimum = 0.0,
                ApplyingType = SettingItemApplyingType.Light
            });
            // "Off", with a null value, stands for following the symbol's container. It is
            // selected whenever _useSymbolSessionsContainer is true. Otherwise the current custom
            // container is matched by id, falling back to the first item.
            SelectItem selectItem = new SelectItem("Off", null);
            List<SelectItem> list5 = new List<SelectItem> { selectItem };
            list5.AddRange(Core.Instance.CustomSessions.Select((CustomSessionsContainer i) => new SelectItem(i.Name, i.Id)));
            string settingValueId = (SessionsContainer as CustomSessionsContainer)?.Id;
            SelectItem selectedItem = (!_useSymbolSessionsContainer ? (list5.FirstOrDefault((SelectItem a) => (string)a.Value == settingValueId) ?? list5.First()) : selectItem);
            list.Add(new SettingItemSelectorLocalized("SessionId", selectedItem, list5, 60)
            {
                Text = loc._("Session container"),
                ApplyingType = SettingItemApplyingType.Light
            });
            List<SelectItem> availableDeltaCalculationItems = VolumeAnalysisUtils.GetAvailableDeltaCalculationItems(Symbol);
            // The current delta type is wrapped in a new SelectItem that carries its integer
            // value.
            list.Add(new SettingItemSelectorLocalized("DeltaCalculationType", new SelectItem("Delta", (int)DeltaCalculationType), availableDeltaCalculationItems, 70)
            {
                Text = loc._("Delta calculation type"),
                ApplyingType = SettingItemApplyingType.Light
            });
            // Nested groups expose each helper's own settings, and the setter hands them back by
            // the same names.
            list.Add(new SettingItemGroup("VWAP", _vwapScalperDataModel.Settings));
            list.Add(new SettingItemGroup("TrailOfLastTrades", RecentCumulativeLevelsCache.Settings));
            list.Add(new SettingItemGroup("LiquidityChanges", LiquidityChangesCache.Settings));
            return list;
        }
        set
        {
            // Applies only the keys that are present, so a partial list changes only those
            // options.
            SettingsHolder settingsHolder = new SettingsHolder(value);
            // BookingMode takes priority. The boolean key is read only when BookingMode is absent,
            // mapping true to AutoCentering and false to NoCentering.
            if (settingsHolder.TryGetValue("BookingMode", out var value2))
            {
                AutoCenteringMode = (AutoCenteringMode)((SelectItem)value2.Value).Value;
            }
            else if (settingsHolder.TryGetValue("КлавишиДляРазмещенияИОтменыОрдеров", out value2))
            {
                AutoCenteringMode = (((bool)value2.Value) ? AutoCenteringMode.AutoCentering : AutoCenteringMode.NoCentering);
            }

            if (settingsHolder.TryGetValue("ScalperAutoCenterType", out value2))
            {
                _scalperAutoCenterType = (ScalperAutoCenterType)((SelectItem)value2.Value).Value;
            }

            if (settingsHolder.TryGetValue("ImplicitOrderBookType", out value2))
            {
                BookType = (ImplicitOrderBookType)((SelectItem)value2.Value).Value;
            }

            if (settingsHolder.TryGetValue("CollapseSpread", out value2))
            {
                CollapseSpread = (bool)value2.Value;
            }

            if (settingsHolder.TryGetValue("IsMouseTradingLocked", out value2))
            {
                IsMouseTradingLocked = (bool)value2.Value;
            }

            if (settingsHolder.TryGetValue("IsKeyBoardTradingActive", out value2))
            {
                IsKeyBoardTradingActive = (bool)value2.Value;
            }

            // UseCustomTickSize is applied before CustomTickSize, so the CustomTickSizeReset
            // triggered by a size change sees the new flag.
            if (settingsHolder.TryGetValue("UseCustomTickSize", out value2))
            {
                UseCustomTickSize = (bool)value2.Value;
            }

            if (settingsHolder.TryGetValue("CustomTickSize", out value2))
            {
                CustomTickSize = (double)value2.Value;
            }

            if (settingsHolder.TryGetValue("CutPrice", out value2))
            {
                CutPrice = (bool)value2.Value;
            }

            if (settingsHolder.TryGetValue("CutDigitsCount", out value2))
            {
                CutDigitsCount = (int)value2.Value;
            }

            if (settingsHolder.TryGetValue("NumberOfLevels", out value2))
            {
                NumberOfLevels = (int)value2.Value;
            }

            // These three items are read by name from the raw list rather than through
            // settingsHolder.
            if (value.GetItemByName("VolumeAnalysisFilterUserVolumes") is SettingItemDouble settingItemDouble)
            {
                VolumeAnalysisFilterVolume = (double)settingItemDouble.Value;
            }

            if (value.GetItemByName("DeltaCalculationType") is SettingItemSelectorLocalized settingItemSelectorLocalized)
            {
                DeltaCalculationType = (DeltaCalculationTypeWithDefault)(int)((SelectItem)settingItemSelectorLocalized.Value).Value;
            }

            // When the id resolves to no custom container, the setting reverts to following the
            // symbol's own container and re-enables that mode.
            if (value.GetItemByName("SessionId") is SettingItemSelectorLocalized settingItemSelectorLocalized2)
            {
                string value3 = settingItemSelectorLocalized2.GetValue<string>();
                ISessionsContainer sessionsContainer = Core.Instance.CustomSessions[value3];
                if (sessionsContainer == null)
                {
                    _useSymbolSessionsContainer = true;
                    sessionsContainer = Symbol?.FindSessionsContainer();
                }
                else
                {
                    _useSymbolSessionsContainer = false;
                }
                SessionsContainer = sessionsContainer;
            }

            // Each helper receives its nested settings list unchanged.
            if (settingsHolder.TryGetValue("VWAP", out value2))
            {
                _vwapScalperDataModel.Settings = (IList<SettingItem>)value2.Value;
            }

            if (settingsHolder.TryGetValue("TrailOfLastTrades", out value2))
            {
                RecentCumulativeLevelsCache.Settings = (IList<SettingItem>)value2.Value;
            }

            if (settingsHolder.TryGetValue("LiquidityChanges", out value2))
            {
                LiquidityChangesCache.Settings = (IList<SettingItem>)value2.Value;
            }
        }
    }

    /// <summary>
    /// Paired with UnsubscribeFromSymbol. Both act on whatever Symbol refers to at call time.
    /// </summary>
    private void SubscribeToSymbol()
    {
        if (Symbol != null)
        {
            Symbol.NewLast += Symbol_NewLast;
            Symbol.NewDayBar += Symbol_NewDayBar;
        }
    }

    private void UnsubscribeFromSymbol()
    {
        if (Symbol != null)
        {
            Symbol.NewLast -= Symbol_NewLast;
            Symbol.NewDayBar -= Symbol_NewDayBar;
        }
    }

    /// <summary>
    /// Clears the rounded last price only while the custom tick is off.
    /// </summary>
    private void CustomTickSizeReset()
    {
        if (!UseCustomTickSize)
        {
            _validLastPrice = double.NaN;
        }
    }

    /// <summary>
    /// Every trade updates the last price. Setting noQuote makes the next NewDayBar detach its own
    /// handler.
    /// </summary>
    private void Symbol_NewLast(Symbol symbol, Last last)
    {
        noQuote = true;
        BeginScrolling(last.Price, last.Size);
    }

    /// <summary>
    /// Day bars feed the last price only until a real trade arrives, and only when their Last is a
    /// number that differs from the current raw last price.
    /// </summary>
    private void Symbol_NewDayBar(Symbol symbol, DayBar last)
    {
        if (noQuote)
        {
            if (Symbol != null)
            {
                Symbol.NewDayBar -= Symbol_NewDayBar;
            }
        }
        else if (!double.IsNaN(last.Last) && _currentLastPrice != last.Last)
        {
            BeginScrolling(last.Last, last.LastSize);
        }
    }

    /// <summary>
    /// With a custom tick active, direction is judged on rounded prices, so two trades that round
    /// to the same price give NoChanged. Otherwise raw prices are compared. The raw price and size
    /// are stored in both cases.
    /// </summary>
    private void BeginScrolling(double price, double size)
    {
        if (UseCustomTickSize)
        {
            double validLastPrice = _validLastPrice;
            _validLastPrice = Symbol.RoundPriceToTickSize(price, CustomTickSize);
            CalculateTradePriceDirection(validLastPrice, _validLastPrice);
        }
        else
        {
            CalculateTradePriceDirection(_currentLastPrice, price);
        }

        _currentLastPrice = price;
        CurrentSize = size;
    }

    /// <summary>
    /// Undoes the constructor's Core subscriptions and the symbol subscriptions, disposes each
    /// helper, then the base.
    /// </summary>
    public override void Dispose()
    {
        Core.Instance.CustomSessions.Updated -= OnCustomSessionsUpdated;
        Core.Instance.CustomSessions.Assignments.Updated -= OnCustomSessionAssignmentsUpdated;
        UnsubscribeFromSymbol();
        _highLowBySessionData.Dispose();
        RecentCumulativeLevelsCache.Dispose();
        LiquidityChangesCache.Dispose();
        _vwapScalperDataModel.Dispose();
        base.Dispose();
    }

    /// <summary>
    /// Runs the base tick first, then the helpers' periodic methods.
    /// </summary>
    public override void TimerTick()
    {
        base.TimerTick();
        _highLowBySessionData?.CheckSession();
        _vwapScalperDataModel?.OnTimer();
        RecentCumulativeLevelsCache?.SizeIsAccumulated();
        LiquidityChangesCache?.SizeIsAccumulated();
    }

    /// <summary>
    /// Reacts only to the container currently in use. A removed container resets SessionsContainer
    /// to null, so the getter falls back to the default container; any other change refreshes the
    /// levels.
    /// </summary>
    private void OnCustomSessionsUpdated(object sender, CustomSessionEventArgs args)
    {
        if (!object.ReferenceEquals(args.Container, SessionsContainer))
        {
            return;
        }

        if (args.Lifecycle == EntityLifecycle.Removed)
        {
            SessionsContainer = null;
        }
        else
        {
            CalculateScaledItems();
        }
    }

    /// <summary>
    /// Re-resolves the symbol's container only while following it. A chosen custom container is
    /// left alone.
    /// </summary>
    private void OnCustomSessionAssignmentsUpdated(object sender, CustomSessionEventArgs args)
    {
        if (_useSymbolSessionsContainer)
        {
            SessionsContainer = Symbol?.FindSessionsContainer();
        }
    }

    /// <summary>
    /// Refreshes the tracker before notifying, so SessionChanged subscribers read updated levels.
    /// </summary>
    private void CalculateScaledItems()
    {
        _highLowBySessionData.Refresh();
        SessionChangedField?.InvokeSafely();
    }

    /// <summary>
    /// NaN on either side makes both comparisons false, so the first trade after a NaN seed reports
    /// NoChanged.
    /// </summary>
    private void CalculateTradePriceDirection(double oldPrice, double newPrice)
    {
        if (newPrice > oldPrice)
        {
            CurrentPriceDirection = TradePriceDirection.Up;
        }
        else if (newPrice < oldPrice)
        {
            CurrentPriceDirection = TradePriceDirection.Down;
        }
        else
        {
            CurrentPriceDirection = TradePriceDirection.NoChanged;
        }
    }
}
