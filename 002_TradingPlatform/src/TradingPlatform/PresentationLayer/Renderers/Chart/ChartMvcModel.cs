/*
 * Holds the state of one chart (symbol, account, aggregation, drawing style, history range, time
 * zone, tick size and sessions container) and turns it into a history request. Most setters store
 * their value and call OnModelItemChanged with a ModelDataType tag, so listeners can tell which
 * part changed. Some setters also correct dependent state: setting Aggregation re-checks the
 * allowed drawing styles and the history type, and setting Symbol re-checks the history type and,
 * in automatic mode, picks a new sessions container. The Settings property writes this state out
 * as SettingItem lists and reads it back in a fixed order. The constructor subscribes to
 * custom-session events, and Dispose removes those handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.MVC.Model;
using TradingPlatform.PresentationLayer.Renderers.Chart.Extensions;
using TimeZone = TradingPlatform.BusinessLayer.TimeZone;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

public partial class ChartMvcModel : MvcModelBase<ModelDataType>, ICustomizable
{
    /// <summary>
    /// One static dictionary is shared by every chart instance. Its keys are localization keys, and
    /// each value is a Today-type range with a fixed period. GetAllowedRanges returns this same
    /// object, so a change made through it is seen by every chart.
    /// </summary>
    private static readonly Dictionary<string, DateTimeRange> AllowedRanges = new()
    {
        [loc.key(HistoryRange1Hour)] = new DateTimeRange(Period.HOUR1, DateTimeRangeType.Today),
        [loc.key(HistoryRange3Hours)] = new DateTimeRange(Period.HOUR3, DateTimeRangeType.Today),
        [loc.key(HistoryRange6Hours)] = new DateTimeRange(Period.HOUR6, DateTimeRangeType.Today),
        [loc.key(HistoryRange12Hours)] = new DateTimeRange(Period.HOUR12, DateTimeRangeType.Today),
        [loc.key(HistoryRange1Day)] = new DateTimeRange(Period.DAY1, DateTimeRangeType.Today),
        [loc.key(HistoryRange3Days)] = new DateTimeRange(new Period(BasePeriod.Day, 3), DateTimeRangeType.Today),
        [loc.key(HistoryRange5Days)] = new DateTimeRange(new Period(BasePeriod.Day, 5), DateTimeRangeType.Today),
        [loc.key(HistoryRange10Days)] = new DateTimeRange(new Period(BasePeriod.Day, 10), DateTimeRangeType.Today),
        [loc.key(HistoryRange20Days)] = new DateTimeRange(new Period(BasePeriod.Day, 20), DateTimeRangeType.Today),
        [loc.key(HistoryRange1Month)] = new DateTimeRange(Period.MONTH1, DateTimeRangeType.Today),
        [loc.key(HistoryRange3Months)] = new DateTimeRange(new Period(BasePeriod.Month, 3), DateTimeRangeType.Today),
        [loc.key(HistoryRange6Months)] = new DateTimeRange(new Period(BasePeriod.Month, 6), DateTimeRangeType.Today),
        [loc.key(HistoryRange1Year)] = new DateTimeRange(Period.YEAR1, DateTimeRangeType.Today),
        [loc.key(HistoryRange3Years)] = new DateTimeRange(new Period(BasePeriod.Year, 3), DateTimeRangeType.Today),
        [loc.key(HistoryRange5Years)] = new DateTimeRange(new Period(BasePeriod.Year, 5), DateTimeRangeType.Today),
        [loc.key(HistoryRange10Years)] = new DateTimeRange(new Period(BasePeriod.Year, 10), DateTimeRangeType.Today),
        [loc.key(HistoryRange20Years)] = new DateTimeRange(new Period(BasePeriod.Year, 20), DateTimeRangeType.Today),
        [loc.key(HistoryRange50Years)] = new DateTimeRange(new Period(BasePeriod.Year, 50), DateTimeRangeType.Today)
    };

    /// <summary>
    /// A default value means "follow the application's selected time zone" rather than a fixed
    /// zone.
    /// </summary>
    private TimeZone currentTimeZone;
    private double customTickSize;
    private int customTickSizePrecision;
    private bool useCustomTickSize;
    public bool RequestChartReloading = false;
    private ISessionsContainer sessionsContainer;
    private Symbol symbol;
    private Symbol prevSymbol;
    private Account account;
    private HistoryAggregation aggregation;
    private ChartDrawingType style;
    private bool showZeroes;
    private bool showAllSessions;
    private ChartHistoryType historyType;
    private List<ChartDrawingType> chartStyles;
    /// <summary>
    /// Remembers the last drawing type chosen for each aggregation name, so switching back to an
    /// aggregation restores its style.
    /// </summary>
    private readonly Dictionary<string, ChartDrawingType> aggregationStyle;
    private DateTimeRange range;
    /// <summary>
    /// When true, the sessions container follows the symbol, and custom-session assignment changes
    /// replace it.
    /// </summary>
    private bool ChangeSessionAutomatically;

    public TimeZone CurrentTimeZone
    {
        get
        {
            // Returning the live application zone, instead of a copy, lets the chart track later
            // changes to the global selection.
            if (currentTimeZone == default(TimeZone))
                return Core.Instance.TimeUtils.SelectedTimeZone;

            return currentTimeZone;
        }
        set
        {
            // Zones are compared by TimeZoneInfo.Id. Picking the zone the application already uses
            // stores default, so the chart keeps following the global zone if it changes later.
            if (value.TimeZoneInfo.Id == Core.Instance.TimeUtils.SelectedTimeZone.TimeZoneInfo.Id)
                currentTimeZone = default(TimeZone);
            else
                currentTimeZone = value;

            OnModelItemChanged(new ChartModelItem(ModelDataType.TimeZone));
        }
    }

    public double CurrentSymbolTickSize
    {
        get
        {
            // A custom tick size takes priority over the symbol's own. With no symbol and no
            // custom size, the result is NaN, not zero.
            if (UseCustomTickSize)
                return CustomTickSize;
            else if (Symbol != null)
                return Symbol.TickSize;
            else
                return double.NaN;
        }
    }

    public double MinimalSymbolTickSize
    {
        get
        {
            if (UseCustomTickSize)
                return CustomTickSize;

            // Without a custom size, the result is the first entry of the symbol's variable tick
            // list. It is 0.0 when there is no symbol or the list is empty; it does not fall back
            // to Symbol.TickSize.
            var value = 0.0;

            if (Symbol != null)
            {
                if (Symbol.VariableTickList?.Count > 0)
                    value = Symbol.VariableTickList[0].TickSize;
            }

            return value;
        }
    }

    public double CustomTickSize
    {
        get
        {
            // The getter reports NaN while custom tick size is off, even though the field keeps
            // its value. Settings reads the field directly so the stored number is not lost.
            if (UseCustomTickSize)
                return customTickSize;
            else
                return double.NaN;
        }
        set
        {
            customTickSize = value;
            // Precision is recomputed on every assignment. The double-to-decimal cast throws
            // OverflowException for NaN, infinities or values outside the decimal range.
            CustomTickSizePrecision = CoreMath.GetValuePrecision((decimal)value);

            OnModelItemChanged(new ChartModelItem(ModelDataType.CustomTickSize));
        }
    }

    public int CustomTickSizePrecision
    {
        get
        {
            return customTickSizePrecision;
        }
        private set
        {
            customTickSizePrecision = value;
        }
    }

    public bool UseCustomTickSize
    {
        get
        {
            return useCustomTickSize;
        }
        set
        {
            useCustomTickSize = value;
            // Turning the flag on or off uses the same CustomTickSize tag as changing the value,
            // because CurrentSymbolTickSize depends on both.
            OnModelItemChanged(new ChartModelItem(ModelDataType.CustomTickSize));
        }
    }

    public ISessionsContainer SessionsContainer
    {
        // A null field falls back to DefaultSessionsContainer.Instance, so readers never get null.
        // The setter compares against the raw field, so assigning the same reference raises no
        // event.
        get => sessionsContainer ?? DefaultSessionsContainer.Instance;
        private set
        {
            if (sessionsContainer == value)
                return;

            sessionsContainer = value;
            OnModelItemChanged(new ChartModelItem(ModelDataType.CustomSession));
        }
    }

    public Symbol Symbol
    {
        get
        {
            return symbol;
        }
        set
        {
            // PrevSymbol is overwritten on every assignment, including when the same symbol is set
            // again.
            PrevSymbol = symbol;
            symbol = value;
            // The relations are updated before the Symbol event, so listeners see a history type
            // that is already valid. UpdateHistoryTypeRelation may raise its own HistoryType event
            // first.
            UpdateAggregationRelation();
            UpdateHistoryTypeRelation();
            OnModelItemChanged(new ChartModelItem(ModelDataType.Symbol));

            // In automatic mode, a null symbol leaves the field null, so the getter falls back to
            // the default container.
            if (ChangeSessionAutomatically)
                SessionsContainer = Symbol?.FindSessionsContainer();
        }
    }

    public Symbol PrevSymbol
    {
        get
        {
            return prevSymbol;
        }
        private set
        {
            prevSymbol = value;
        }
    }

    public Account Account
    {
        get
        {
            return account;
        }
        set
        {
            account = value;
            UpdateAggregationRelation();
            OnModelItemChanged(new ChartModelItem(ModelDataType.Account));
        }
    }

    public HistoryAggregation Aggregation
    {
        get
        {
            return aggregation;
        }
        set
        {
            // UpdateStyles and UpdateHistoryTypeRelation both read Aggregation. A null aggregation
            // makes GetKey throw when UpdateStyles runs.
            aggregation = value;
            OnModelItemChanged(new ChartModelItem(ModelDataType.Aggregation));
            UpdateStyles();
            UpdateHistoryTypeRelation();
        }
    }

    public ChartDrawingType ChartDrawingType
    {
        get
        {
            return style;
        }
        set
        {
            // The choice is remembered under the current aggregation name before it is validated.
            // If UpdateStyles finds it is not allowed, it replaces it. For example, setting Bar on
            // a Kagi aggregation stores Bar for that aggregation, but the style becomes Kagi
            // because the Kagi list holds neither Bar nor Candle.
            style = value;
            string key = GetKey();
            if (key != null)
                aggregationStyle[key] = style;
            UpdateStyles();
        }
    }

    public bool ShowZeroes
    {
        get
        {
            return showZeroes;
        }
        set
        {
            showZeroes = value;
            OnModelItemChanged(new ChartModelItem(ModelDataType.ShowEmptyBars));
        }
    }

    public bool ShowAllSessions
    {
        get
        {
            return showAllSessions;
        }
        set
        {
            showAllSessions = value;
            OnModelItemChanged(new ChartModelItem(ModelDataType.ShowAllSession));
        }
    }

    public HistoryType HistoryType
    {
        get
        {
            // In Default mode the type comes from the symbol, except that a one-tick aggregation
            // switches it to BidAsk unless the symbol uses Mark. For example, a Last symbol with
            // TicksCount 1 gives BidAsk, and with TicksCount 5 gives Last. Without a symbol the
            // result is Last.
            if (this.ChartHistoryType == ChartHistoryType.Default)
            {
                if (this.Symbol != null)
                {
                    // The && short-circuit makes the cast to HistoryAggregationTick run only when
                    // the aggregation's name is the tick name.
                    bool isOne = this.Aggregation.Name == TickAggregationName && (this.Aggregation as HistoryAggregationTick).TicksCount == 1;

                    var historyType = this.Symbol.HistoryType;

                    if (historyType != HistoryType.Mark && isOne)
                        historyType = HistoryType.BidAsk;

                    return historyType;
                }

                return HistoryType.Last;
            }

            // An explicit choice made by the user is mapped directly, without looking at the
            // symbol.
            return this.ChartHistoryType.ToHistoryType();
        }
    }

    /// <summary>
    /// Both bounds are read from Range each time, so they reflect the latest SetRange call.
    /// </summary>
    public DateTime HistoryFrom => Range.From;

    public DateTime HistoryTo => Range.To;

    [Obsolete("Мусор")]
    public ChartHistoryRangeMode RangeMode => ChartHistoryRangeMode.Last;

    public ChartHistoryType ChartHistoryType
    {
        get
        {
            return historyType;
        }
        set
        {
            historyType = value;
            OnModelItemChanged(new ChartModelItem(ModelDataType.HistoryType));
        }
    }

    public DateTimeRange Range
    {
        get
        {
            return range;
        }
        // Range is replaced only in the constructor; SetRange later changes the existing instance
        // in place.
        private set
        {
            range = value;
        }
    }

    public ChartMvcModel()
    {
        // The history type goes through its property, so it already raises a HistoryType event
        // during construction.
        this.ChartHistoryType = ChartHistoryType.Default;
        // The style is written to the field directly, because the ChartDrawingType setter calls
        // GetKey, which reads Aggregation.Name, and Aggregation is still null here.
        this.style = ChartDrawingType.Candle;
        this.showAllSessions = true;
        this.customTickSize = 1.0;
        this.aggregationStyle = new Dictionary<string, ChartDrawingType>();
        this.chartStyles = new List<ChartDrawingType>();
        // The initial range is three days, created without an explicit range type.
        this.Range = new DateTimeRange(new Period(BasePeriod.Day, 3));
        ChangeSessionAutomatically = true;
        // Both handlers are attached to Core.Instance, so Dispose must detach them; otherwise the
        // model stays referenced by those events.
        Core.Instance.CustomSessions.Updated += CoreSessions_Updated;
        Core.Instance.CustomSessions.Assignments.Updated += Assignments_Updated;
    }

    /// <summary>
    /// Метод для получения возможных диапазонов. 
    /// </summary>
    public Dictionary<string, DateTimeRange> GetAllowedRanges() => AllowedRanges;

    /// <summary>
    /// Gives a read-only view of the same static dictionary, usable without an instance.
    /// </summary>
    public static IReadOnlyDictionary<string, DateTimeRange> GetAllowedRangesCache() => AllowedRanges;

    /// <summary>
    /// Здесь можно указать все доступные стили для графика
    /// </summary>
    public List<ChartDrawingType> GetAllowedStyles()
    {
        var list = new List<ChartDrawingType>();
        // The application name is lowercased before the substring check; the result only decides
        // whether the Mitano style is offered.
        var isQuant = Application.Instance.BrandingInformation.ApplicationName.ToLower().Contains(string_127);

        // Each branch adds at least one style, which UpdateStyles relies on when it falls back to
        // chartStyles[0].
        switch (this.Aggregation.Name)
        {
            case TimeAggregationName:
            case HeikenAshiAggregationName:
            case RenkoAggregationName:
                list.Add(ChartDrawingType.Candle);
                list.Add(ChartDrawingType.Bar);
                list.Add(ChartDrawingType.Line);
                list.Add(ChartDrawingType.DotLine);
                list.Add(ChartDrawingType.Area);
                if (isQuant)
                    list.Add(ChartDrawingType.Mitano);

                break;
            case VolumeAggregationName:

                list.Add(ChartDrawingType.Candle);
                list.Add(ChartDrawingType.Bar);
                list.Add(ChartDrawingType.Line);
                list.Add(ChartDrawingType.DotLine);
                list.Add(ChartDrawingType.Area);
                if (isQuant)
                    list.Add(ChartDrawingType.Mitano);

                break;
            case TickAggregationName:
                // A one-tick chart has no bars to draw, so only Line is offered.
                if ((Aggregation as HistoryAggregationTick).TicksCount == 1)
                {
                    list.Add(ChartDrawingType.Line);
                    break;
                }

                list.Add(ChartDrawingType.Candle);
                list.Add(ChartDrawingType.Bar);
                list.Add(ChartDrawingType.Line);
                list.Add(ChartDrawingType.DotLine);
                list.Add(ChartDrawingType.Area);
                if (isQuant)
                    list.Add(ChartDrawingType.Mitano);

                break;
            // Range bars get the standard five styles, but never Mitano.
            case RangeBarsAggregationName:
                list.Add(ChartDrawingType.Candle);
                list.Add(ChartDrawingType.Bar);
                list.Add(ChartDrawingType.Line);
                list.Add(ChartDrawingType.DotLine);
                list.Add(ChartDrawingType.Area);

                break;
            case KagiAggregationName:
                list.Add(ChartDrawingType.Kagi);

                break;
            case PointsAndFiguresAggregationName:
                list.Add(ChartDrawingType.PointsAndFigures);

                break;
            default:
                // Свечка работает в любом случае
                list.Add(ChartDrawingType.Candle);

                break;
        }

        return list;
    }

    public void SetRange(DateTimeRange range)
    {
        // The period and range type are copied into the existing Range object, so that object
        // stays the same instance.
        this.Range.SetRange(range.Period, range.RangeType);
        OnModelItemChanged(new ChartModelItem(ModelDataType.Range));
    }

    public override void Dispose()
    {
        Core.Instance.CustomSessions.Updated -= CoreSessions_Updated;
        Core.Instance.CustomSessions.Assignments.Updated -= Assignments_Updated;
        this.account = null;
        PrevSymbol = symbol = null;
    }

    protected virtual void UpdateHistoryTypeRelation()
    {
        // With no symbol, the current history type is kept unchecked.
        if (symbol == null)
            return;

        bool isAllowed = ChartHistoryType.IsAllowed(this.Symbol, this.Aggregation);

        // An explicit history type that does not fit the symbol and aggregation is reset to
        // Default, which raises a HistoryType event.
        if (!isAllowed)
            ChartHistoryType = ChartHistoryType.Default;
    }

    private void UpdateStyles()
    {
        // The allowed list is rebuilt before choosing, so all three steps below test the current
        // aggregation.
        this.chartStyles = this.GetAllowedStyles();
        var key = GetKey();

        // 1) Если есть запись, проверим, можно ли её применить:
        if (key is not null &&
            aggregationStyle.ContainsKey(key) &&
            chartStyles.Contains(aggregationStyle[key]))
        {
            style = aggregationStyle[key];
        }
        // 2) Иначе, если хотим Candle, надо сначала проверить, разрешён ли он:
        else if (chartStyles.Contains(ChartDrawingType.Candle))
        {
            style = ChartDrawingType.Candle;
        }
        // 3) Ни того, ни другого нет -> берём первый из разрешённых
        else
        {
            // This relies on GetAllowedStyles never returning an empty list.
            style = chartStyles[0];
        }

        // The Style event is raised even when the style did not change.
        OnModelItemChanged(new ChartModelItem(ModelDataType.Style));
    }

    private string GetKey()
    {
        return this.Aggregation.Name;
    }

    private void UpdateAggregationRelation()
    {

    }

    /// <summary>
    /// Метод который обновляет интервал к любому появившемуся обновлению 
    /// </summary>
    public virtual void UpdateRangeRelation()
    {
        // Without an aggregation, the range is left as it is.
        if (Aggregation == null)
            return;

        // The range is reset to the aggregation's default, going through SetRange so a Range event
        // is raised.
        this.SetRange(new DateTimeRange(Aggregation.DefaultRange));
    }

    #region Properties
    public IList<SettingItem> Settings
    {
        get
        {
            var groupSeparator = new SettingItemSeparatorGroup(loc._(DataGroupText, group: SettingsLocalizationGroup), 20);
            List<SettingItem> result = new();
            // If building any item throws, the error is logged and the items added so far are
            // returned, so callers can receive a partial list.
            try
            {
                //Chart Type
                result.Add(
                    new SettingItemInteger(ChartDrawingTypeSettingName, (int)this.ChartDrawingType)
                    {
                        VisibilityMode = VisibilityMode.All
                    });

                //Aggregation & DrawParameters
                var aggregationSettings = new List<SettingItem>
                {
                    new SettingItemGroup(this.Aggregation.Name, this.Aggregation.Settings)
                };
                // The aggregation is nested as an outer group holding one inner group named after
                // the aggregation. The setter reads that inner name back to find the aggregation.
                result.Add(
                    new SettingItemGroup(AggregationSettingName, aggregationSettings)
                    {
                        VisibilityMode = VisibilityMode.All
                    });

                //Range
                result.Add(
                    new SettingItemRangeSelector(RangeSettingName, Range)
                    {
                        VisibilityMode = VisibilityMode.All
                    });

                // The custom tick size input is shown only while the UseCustomTickSize item is
                // true.
                var condition = new SettingItemRelationVisibility(UseCustomTickSizeSettingName, true);
                result.Add(
                   new SettingItemBoolean(UseCustomTickSizeSettingName, UseCustomTickSize)
                   {
                       Text = loc._(UseCustomTickSizeText, group: SettingsLocalizationGroup),
                   });
                //Custom TickSize
                result.Add(
                    new SettingItemDouble(CustomTickSizeSettingName, customTickSize)
                    {
                        Text = loc._(CustomTickSizeText, group: SettingsLocalizationGroup),
                        DecimalPlaces = 8,
                        Increment = 0.00000001,
                        Minimum = 0.00000001,
                        Relation = condition,
                        Visible = UseCustomTickSize
                    });

                #region TimeZone

                var timeZoneItems = new List<SelectItem>();

                // An empty value stands for "application time zone". The setter maps an empty
                // selection back to the global zone.
                timeZoneItems.Add(new SelectItem(ApplicationTimeZoneText, string.Empty));

                var timeZoneItemList = TimeZoneInfo.GetSystemTimeZones().Select(tz => new TradingPlatform.BusinessLayer.TimeZone(TimeZoneType.System, tz)).Select(tz => new SelectItem(TradingPlatform.BusinessLayer.TimeZone.ShortName(tz) + TradingPlatform.BusinessLayer.TimeZone.Cities(tz), tz.TimeZoneInfo.ToSerializedString())).ToList();
                timeZoneItems.AddRange(timeZoneItemList);

                // Because && binds tighter than ||, the selected item is either the empty entry
                // when no zone is stored, or the entry whose serialized zone matches the stored
                // one.
                result.Add(
                    new SettingItemSelectorLocalized(TimeZoneSettingName, timeZoneItems.FirstOrDefault(x => currentTimeZone == default(TradingPlatform.BusinessLayer.TimeZone) && x.Value.ToString() == string.Empty || x.Value.ToString() == currentTimeZone.TimeZoneInfo.ToSerializedString()), timeZoneItems)
                    {
                        Text = loc._(TimeZoneText, group: SettingsLocalizationGroup),
                    }
                    );


                #endregion TimeZone

                //ShowAllSessions
                result.Add(
                    new SettingItemBoolean(ShowAllSessionsSettingName, ShowAllSessions, 100)
                    {
                        Text = loc._(ShowAllSessionsText, group: SettingsLocalizationGroup),
                        ApplyingType = SettingItemApplyingType.Chart,
                    });
                #region CustomSessionsContainer
                // A null value marks automatic mode, which follows the symbol.
                var firstItem = new SelectItem(AutomaticSessionsText, null);
                var sessionsContainerItems = new List<SelectItem>
                {
                    firstItem
                };

                sessionsContainerItems.AddRange(Core.Instance.CustomSessions.Select(x => new SelectItem(x.Name, x.Id)));

                var sessionsContainerId = (SessionsContainer as CustomSessionsContainer)?.Id;
                // In automatic mode, the first item is selected. Otherwise the item with the
                // current container's Id is selected, falling back to the first item when no
                // custom container matches.
                var sessionsContainerItem = ChangeSessionAutomatically
                    ? firstItem
                    : sessionsContainerItems.FirstOrDefault(x => x.Value as string == sessionsContainerId) ?? sessionsContainerItems.First();

                result.Add(
                    new SettingItemSelectorLocalized(SessionsContainerSettingName, sessionsContainerItem, sessionsContainerItems, 110)
                    {
                        Text = loc._(SessionsText, group: SettingsLocalizationGroup),
                        ApplyingType = SettingItemApplyingType.Chart,
                    });

                #endregion CustomSessionsContainer
            }
            catch (Exception e)
            {
                Core.Instance.Loggers.Log(e, SettingsReadFailedMessage);
            }

            return result;
        }
        set
        {
            // The order matters. The aggregation is applied first, so the drawing type is checked
            // against the new aggregation's styles. UseCustomTickSize is applied before
            // CustomTickSize.
            SettingsHolder settings = new(value);

            if (settings.TryGetValue(AggregationSettingName, out var property))
            {
                if (property is SettingItemGroup group)
                {
                    if (group.Value is List<SettingItem> obj && obj.Count >= 1)
                    {
                        // The aggregation is found by name among the registered ones. The clone,
                        // not the registered entry, receives the settings. An unknown name leaves
                        // the current aggregation unchanged.
                        var agg = Core.Instance.HistoryAggregations.All.FirstOrDefault(x => x.Name == obj[0].Name);
                        if (agg != null)
                        {
                            var aggregation = agg.Clone() as HistoryAggregation;
                            aggregation.Settings = obj[0].Value as IList<SettingItem>;
                            this.Aggregation = aggregation;
                        }
                    }
                }
            }

            // The value is unboxed as int and then cast to the enum.
            if (settings.TryGetValue(ChartDrawingTypeSettingName, out property))
                this.ChartDrawingType = (ChartDrawingType)(int)property.Value;
           
            if (settings.TryGetValue(RangeSettingName, out property))
            {
                if (property.Value is DateTimeRange range)
                    SetRange(range);
            }

            // A From/To pair is turned into the allowed range whose span differs least from to
            // minus from. Because OrderBy is stable, the first such range in enumeration order
            // wins a tie.
            if (settings.TryGetValue(FromSettingName, out var property1) && settings.TryGetValue(ToSettingName, out var property2))
            {
                var from = (DateTime)((SettingItemDateTime)property1).Value;
                var to = (DateTime)((SettingItemDateTime)property2).Value;

                var ranges = this.GetAllowedRanges().Values;
                if (ranges.Any())
                {
                    var stableRange = ranges.OrderBy(x => Math.Abs((x.To - x.From).Ticks - (to.Ticks - from.Ticks))).First();
                    SetRange(stableRange);
                }
            }

            try
            {
                // An empty selection follows the application zone. A value that cannot be parsed
                // is logged, and the remaining settings are still applied.
                if (settings.TryGetValue(TimeZoneSettingName, out property) && property.Value != null)
                {
                    var selectedTimeZone = ((SelectItem)property.Value).Value.ToString();

                    if (string.IsNullOrEmpty(selectedTimeZone))
                        CurrentTimeZone = Core.Instance.TimeUtils.SelectedTimeZone;
                    else
                        CurrentTimeZone = new BusinessLayer.TimeZone(TimeZoneType.System, TimeZoneInfo.FromSerializedString(selectedTimeZone));
                }

            }
            catch (Exception e)
            {
                Core.Instance.Loggers.Log(e, SettingsApplyFailedMessage);
            }
            if (settings.TryGetValue(SessionsContainerSettingName, out property))
            {
                var containerId = property.GetValue<string>();
                var container = BusinessLayer.Core.Instance.CustomSessions[containerId];
                // An unknown or removed container id switches back to automatic mode and takes
                // sessions from the symbol. A null Symbol leaves the container null, so the
                // getter falls back to the default container.
                if (container == null)
                {
                    ChangeSessionAutomatically = true;
                    container = this.Symbol?.FindSessionsContainer();

                }
                else
                {
                    ChangeSessionAutomatically = false;
                }
                SessionsContainer = container;
            }

            // The flag is applied on its own. Setting CustomTickSize afterwards recomputes the
            // precision and raises its event again.
            if (settings.TryGetValue(UseCustomTickSizeSettingName, out property))
            {
                UseCustomTickSize = (bool)property.Value;
            }

            if (settings.TryGetValue(ShowAllSessionsSettingName, out property))
            {
                this.ShowAllSessions = (bool)property.Value;
            }


            if (settings.TryGetValue(CustomTickSizeSettingName, out property))
                this.CustomTickSize = (double)property.Value;
        }
    }
    #endregion

    /// <summary>
    /// Applies the same one-tick BidAsk rule as HistoryType, but ignores ChartHistoryType. The
    /// symbol must not be null.
    /// </summary>
    internal static HistoryType ShowOnChart(HistoryAggregation aggregation, Symbol symbol)
    {
        HistoryType historyType;

        if (symbol.HistoryType != HistoryType.Mark)
        {
            bool isOne = aggregation.IsOneTick();
            if (isOne)
                historyType = HistoryType.BidAsk;
            else
                historyType = symbol.HistoryType;
        }
        else
            historyType = symbol.HistoryType;

        return historyType;
    }

    internal HistoryRequestParameters ToHistoryRequest()
    {
        // Only the start time is sent. ExcludeOutOfSession is the inverse of ShowAllSessions, and
        // UsePrevCloseAsOpenPriceBar is false when the symbol or its metadata is missing.
        HistoryRequestParameters result = new HistoryRequestParameters
        {
            FromTime = this.HistoryFrom,
            Symbol = this.Symbol,
            HistoryType = this.HistoryType,
            Aggregation = this.Aggregation,
            SessionsContainer = this.SessionsContainer,
            ExcludeOutOfSession = !this.ShowAllSessions,
            UsePrevCloseAsOpenPriceBar = this.Symbol?.HistoryMetadata?.UsePrevCloseAsOpenPriceBar ?? default
        };

        return result;
    }

    private void CoreSessions_Updated(object sender, CustomSessionEventArgs e)
    {
        // Only events about this chart's own container matter. The comparison uses the getter, so
        // events about the default container also pass.
        if (e.Container != this.SessionsContainer)
            return;

        // A removed container is cleared, and the getter then falls back to the default container.
        // Any other change only raises a CustomSession event so the chart reloads sessions.
        if (e.Lifecycle == EntityLifecycle.ObjectRemoved)
            this.SessionsContainer = null;
        else
            OnModelItemChanged(new ChartModelItem(ModelDataType.CustomSession));
    }

    private void Assignments_Updated(object sender, CustomSessionEventArgs e)
    {
        // Manual selections are kept; only automatic mode reacts to assignment changes.
        if (!ChangeSessionAutomatically)
            return;

        // The setter suppresses the event when the symbol's container is unchanged.
        SessionsContainer = Symbol?.FindSessionsContainer();
    }

    /// <summary>
    /// Contracts that the chart's symbol can be rolled over to; empty when the connection offers none.
    /// </summary>
    public IEnumerable<Symbol> GetRolloverMenuItemsByOption(RolloverOption option)
    {
        // The default cancellation token means the lookup cannot be cancelled. A null result
        // becomes an empty sequence, so callers can enumerate without a null check.
        return Core.Instance.GetSymbolsForRollover(this.Symbol, default(System.Threading.CancellationToken)) ?? Enumerable.Empty<Symbol>();
    }
}
