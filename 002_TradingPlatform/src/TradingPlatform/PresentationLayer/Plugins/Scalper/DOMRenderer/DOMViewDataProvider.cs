/*
 * Supplies a DOM ladder with a VWAP value rounded to a price step, plus descending comparers for
 * orders and positions. DOMViewDataProvider runs a VwapProvider whose request is built from its
 * aggregation, history type, instrument and VWAP source settings. Changes to any of these only
 * record a pending flag and a timestamp; OnTimer restarts the calculation once 500 ms pass with no
 * further change, so a burst of edits causes one restart. Each VWAP item from the provider is kept
 * raw and rounded into CurrentVwap, and Dispose detaches every handler that OnLoaded attached.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.History.Aggregations;
using TradingPlatform.PresentationLayer.Renderers.LadderView;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;
using VWAPIndicators;

namespace TradingPlatform.PresentationLayer.Plugins.Scalper.DOMRenderer;

/// <summary>
/// Orders list comparer depending on 'ScalperOrderComparerType' property.
/// </summary>
internal sealed class ScalperOrderComparer : IComparer<IOrder>
{
    /// <summary>
    /// Chooses the sort key: ById compares Id, any other value compares LastUpdateTime.
    /// </summary>
    private readonly ScalperOrderComparerType type;

    /// <summary>
    /// Without an argument the comparer sorts by update time.
    /// </summary>
    public ScalperOrderComparer()
    {
        this.type = ScalperOrderComparerType.ByTime;
    }

    public ScalperOrderComparer(ScalperOrderComparerType type)
    {
        this.type = type;
    }

    /// <summary>
    /// Compares two orders by the apropriate property.
    /// </summary>
    public int Compare(IOrder order1, IOrder order2)
    {
        // A null on either side counts as equal, so nulls keep no fixed place in a sort.
        if (order1 == null || order2 == null)
        {
            return 0;
        }

        if (type == ScalperOrderComparerType.ById)
        {
            // The arguments are swapped, so sorting is descending: the larger Id comes first.
            return order2.Id.CompareTo(order1.Id);
        }

        // Also swapped: the most recently updated order sorts first.
        return order2.LastUpdateTime.CompareTo(order1.LastUpdateTime);
    }
}

/// <summary>
/// Sorts positions descending by open time, so the latest-opened comes first; nulls compare as
/// equal.
/// </summary>
internal sealed class PositionsComparerByOpenTime : IComparer<Position>
{
    public int Compare(Position order1, Position order2)
    {
        if (order1 == null || order2 == null)
        {
            return 0;
        }

        return order2.OpenTime.CompareTo(order1.OpenTime);
    }
}

/// <summary>
/// Sorts descending by total quantity: with quantities 3 and 10, the order of 10 comes first.
/// </summary>
internal sealed class OrderComparerByTotalVolume : IComparer<IOrder>
{
    public int Compare(IOrder order1, IOrder order2)
    {
        if (order1 == null || order2 == null)
        {
            return 0;
        }

        return order2.TotalQuantity.CompareTo(order1.TotalQuantity);
    }
}

/// <summary>
/// Sorts positions descending by quantity, with nulls compared as equal.
/// </summary>
internal sealed class PositionComparerByTotalVolume : IComparer<Position>
{
    public int Compare(Position position1, Position position2)
    {
        if (position1 == null || position2 == null)
        {
            return 0;
        }

        return position2.Quantity.CompareTo(position1.Quantity);
    }
}

/// <summary>
/// Provides a data for LadderView.
/// </summary>
internal class DOMViewDataProvider :
    BaseProvider,
    IDisposable,
    ICustomizable
{
    /// <summary>
    /// Scalper data model.
    /// </summary>
    private readonly DOMDataModelBase model;

    /// <summary>
    /// Vwap data provider.
    /// </summary>
    private readonly VwapProvider vwapProvider;

    /// <summary>
    /// Vwap renderer settings.
    /// </summary>
    private readonly PresentationLayer.Renderers.Chart.VolumeAnalysisRenderers.VWAPRenreder.VwapRendererSettings vwapSettings;

    /// <summary>
    /// Is need to recalculate data.
    /// </summary>
    private bool isNeedToUpdate = false;

    /// <summary>
    /// Last source data time.
    /// </summary>
    private long lastUpdateTime;

    /// <summary>
    /// Need to display after time.
    /// </summary>
    private TimeSpan minDisplayTime;

    /// <summary>
    /// The setter does not restart the VWAP at once; it only schedules the restart that OnTimer
    /// performs.
    /// </summary>
    internal HistoryType HistoryType
    {
        get => historyType;
        set
        {
            if (historyType == value)
            {
                return;
            }

            historyType = value;

            UpdateMarketData();
        }
    }

    /// <summary>
    /// OnLoaded writes this field directly, so its initial value schedules no update.
    /// </summary>
    private HistoryType historyType;

    /// <summary>
    /// Assigning null, as Dispose does, still schedules an update; OnVwapParametersChanged then
    /// returns early.
    /// </summary>
    internal HistoryAggregation HistoryAggregation
    {
        get => historyAggregation;
        set
        {
            if (historyAggregation == value)
            {
                return;
            }

            historyAggregation = value;

            UpdateMarketData();
        }
    }

    private HistoryAggregation historyAggregation;

    public Symbol Instrument
    {
        get => instrument;
        set
        {
            if (instrument == value)
            {
                return;
            }

            instrument = value;
            UpdateMarketData();
        }
    }

    private Symbol instrument;

    internal bool ShowVwap
    {
        get => showVwap;

        set
        {
            if (showVwap == value)
            {
                return;
            }

            showVwap = value;

            // Turning VWAP on waits for the delayed restart, but turning it off stops the provider
            // and zeroes the value immediately.
            if (value)
            {
                UpdateMarketData();
            }
            else
            {
                ResetVwap();
            }
        }
    }

    private bool showVwap;

    /// <summary>
    /// No equality check: every assignment re-rounds the last raw VWAP at once, without restarting
    /// the provider.
    /// </summary>
    internal double? CustomTickSize
    {
        get => customTickSize;
        set
        {
            customTickSize = value;
            UpdateCurrentVwap();
        }
    }

    private double? customTickSize;

    internal double CurrentVwap
    {
        get => currentVwap;
        private set => currentVwap = value;
    }

    private double currentVwap;

    /// <summary>
    /// Unrounded value from the last provider item, kept so a tick size change can be applied
    /// without new data.
    /// </summary>
    private double lastRawVwap;

    /// <summary>
    /// Indicator loads a historical data.
    /// </summary>
    public bool IsLoading => vwapProvider!.IsLoading;

    /// <summary>
    /// Setting HistoryAggregation through its property marks an update pending; OnLoaded clears
    /// that flag.
    /// </summary>
    public DOMViewDataProvider(DOMDataModelBase domModel)
        : base()
    {
        model = domModel;
        vwapProvider = new VwapProvider();
        HistoryAggregation = new HistoryAggregationTime(Period.MIN1);
        vwapSettings = new();
    }

    /// <summary>
    /// Starts listening events.
    /// </summary>
    internal void OnLoaded()
    {
        // Standard deviation is forced off, matching the Settings getter, which removes the
        // standard deviation items.
        if (vwapSettings is not null)
        {
            vwapSettings.ShowStandardDeviation = false;
            vwapSettings.OnRequiredSettingsChanged += VwapSettingsChanged;
        }

        if (model is not null)
        {
            model.SessionChanged += ModelSessionChanged;
            model.CustomTickSizeChanged += ModelCustomTickSizeChanged;
        }

        if (vwapProvider is not null)
        {
            vwapProvider.NewVwapItem += ProviderItemReceived;
            vwapProvider.Loaded += ProviderItemUpdated;
            vwapProvider.UpdateVwapItem += ProviderHistoryUpdated;
        }

        historyType = HistoryType.Ticks;
        isNeedToUpdate = false;
        // MaxValue makes now minus lastUpdateTime negative, so OnTimer does nothing until
        // UpdateMarketData stores a real time.
        lastUpdateTime = long.MaxValue;
        minDisplayTime = TimeSpan.FromMilliseconds(500);
        // The initial tick size is copied from the model without going through the setter.
        customTickSize = model.UseCustomTickSize ? model.CustomTickSize : null;
    }

    /// <summary>
    /// Debounce: with a change at time T, a tick at T+300 ms is skipped and one at T+600 ms
    /// restarts (500 ms is 5,000,000 ticks of 100 ns); a new change at T+400 ms moves the deadline.
    /// </summary>
    internal void OnTimer()
    {
        if (!(isNeedToUpdate)) return;
        if (!(global::TradingPlatform.BusinessLayer.Core.Instance.TimeUtils.DateTimeUtcNow.Ticks - lastUpdateTime > minDisplayTime.Ticks)) return;
        isNeedToUpdate = false;
        lastUpdateTime = long.MaxValue;
        OnVwapParametersChanged(false);
    }

    internal void OnVwapParametersChanged(bool forceReload = false)
    {
        // Clearing first means every early return below leaves CurrentVwap at 0 rather than a
        // stale value.
        ResetVwapValue();

        if (!ShowVwap)
        {
            return;
        }

        if (Instrument is null || Instrument.State == BusinessObjectState.Fake)
        {
            return;
        }

        // The aggregation must resolve to a Period, which is passed to the provider.
        if (HistoryAggregation is null || !HistoryAggregation.TryGetPeriod(out Period period))
        {
            return;
        }

        HistoryAggregationVwapParameters vwapParameters = new()
        {
            PriceType = vwapSettings!.PriceType,
            Period = vwapSettings.Period,
            DataType = vwapSettings.DataType,
            Aggregation = HistoryAggregation,
            StdCalculationType = vwapSettings.StandardDeviationCalcualtionType,
            TimeZone = model.CurrentTimeZone
        };

        // FromTime is now minus the VWAP period from the source settings, so loaded history spans
        // one VWAP period.
        vwapProvider!.Start(new()
        {
            Aggregation = new HistoryAggregationVwap(vwapParameters),
            FromTime = global::TradingPlatform.BusinessLayer.Core.Instance.TimeUtils.DateTimeUtcNow.AddTicks(-vwapSettings.Period.Ticks),
            ToTime = default,
            CancellationToken = CancellationToken.None,
            ForceReload = forceReload,
            Period = period,
            Symbol = Instrument,
            HistoryType = HistoryType,
            SessionsContainer = model.SessionsContainer
        });

        // The value is zeroed again after Start returns; a new value arrives through the provider
        // handlers.
        ResetVwapValue();
    }

    internal void ResetVwap()
    {
        // Used when VWAP display is switched off; the provider is stopped rather than disposed, so
        // it can be started again.
        vwapProvider!.Stop();
        ResetVwapValue();
    }

    private void VwapSettingsChanged()
    {
        // Source setting changes use the same delayed restart as the other parameters.
        UpdateMarketData();
    }

    private void ProviderItemUpdated()
    {
        // Loaded carries no item, so the provider's latest item is used if one exists.
        if (vwapProvider.LastVwapItem is not null)
        {
            calc(vwapProvider.LastVwapItem);
        }
    }

    private void ProviderHistoryUpdated(IVwapHistoryItem item)
    {
        calc(item);
    }

    private void ProviderItemReceived(IVwapHistoryItem item)
    {
        calc(item);
    }

    private void ModelSessionChanged()
    {
        UpdateMarketData();
    }

    private void ModelCustomTickSizeChanged()
    {
        // Mirrors the model's tick size choice; the CustomTickSize setter re-rounds the value.
        if (model.UseCustomTickSize)
        {
            CustomTickSize = model.CustomTickSize;
        }
        else
        {
            CustomTickSize = null;
        }
    }

    #region ICustomizable

    public IList<SettingItem> Settings
    {
        get
        {
            // The getter returns three top-level items whose names must match the keys read back
            // by the setter.
            var settings = new List<SettingItem>()
            {
                new SettingItemBooleanSwitcher ("Display Volume Weighted Average Price", ShowVwap, 10)
                {
                    Text = loc._("VWAP"),
                    SeparatorGroup = new SettingItemSeparatorGroup(string.Empty, -20)
                }
            };

            // Starts from the aggregation's own settings and adds the history type selector and
            // the hidden aggregation name.
            List<SettingItem> vwapSettingsList = HistoryAggregation.Settings.ToList();

            static void ApplyAggregationSeparator(SettingItem r)
            {
                r.ApplyingType = SettingItemApplyingType.Instant;
                r.SeparatorGroup = new SettingItemSeparatorGroup("Volume Weighted Average Price", -10);
            }
            // Each option's value is the HistoryType cast to int; the setter casts it back.
            vwapSettingsList.Add(new SettingItemSelectorLocalized("History calculation type", new SelectItem("Simple Moving Average", (int)historyType),
                new List<SelectItem>()
                {
                    new(loc._(EnumExtensions.GetDescription(HistoryType.Ticks)), (int) HistoryType.Ticks),
                    new(loc._(EnumExtensions.GetDescription(HistoryType.TickAggregation)), (int) HistoryType.TickAggregation),
                    new(loc._(EnumExtensions.GetDescription(HistoryType.Auto)), (int) HistoryType.Auto),
                }, 0) { Text = loc._("Type") });
            // Hidden item carrying the aggregation name, so the setter can find the aggregation in
            // Core.Instance.HistoryAggregations.
            vwapSettingsList.Add(new SettingItemString("Aggregation", historyAggregation.Name, 0) { VisibilityMode = VisibilityMode.Hidden });
            // Every aggregation item applies instantly and is shown under one separator.
            vwapSettingsList.ForEach(ApplyAggregationSeparator);
            settings.Add(new SettingItemGroup("Aggregation Settings", vwapSettingsList, 0));

            static void ApplySourceSeparator(SettingItem r)
            {
                r.SeparatorGroup = new SettingItemSeparatorGroup(loc._("Volume Weighted Average Price"), 0);
            }
            var vwapSourceSettings = vwapSettings!.Settings.ToList();
            // The standard deviation items are dropped because OnLoaded turns the standard
            // deviation off.
            vwapSourceSettings.RemoveAll(s => s.Name == PresentationLayer.Renderers.Chart.VolumeAnalysisRenderers.VWAPRenreder.VwapRendererSettings.SettingNames.SHOW_STD_LINES_SI || s.Name == PresentationLayer.Renderers.Chart.VolumeAnalysisRenderers.VWAPRenreder.VwapRendererSettings.SettingNames.STD_CALCULATION_TYPE_SI);
            vwapSourceSettings.ForEach(ApplySourceSeparator);
            settings.Add(new SettingItemGroup("VWAP Source", vwapSourceSettings, 0));

            return settings;
        }

        set
        {
            // Each branch is applied only if its key is present, so a partial list leaves the
            // other values unchanged.
            Dictionary<string, SettingItem> settingsHolder = new SettingsHolder(value);

            if (settingsHolder.TryGetValue("Display Volume Weighted Average Price", out SettingItem setting))
            {
                ShowVwap = (bool)setting.Value;
            }

            if (settingsHolder.TryGetValue("Aggregation Settings", out SettingItem vwapHistorySettings))
            {
                if (vwapHistorySettings.Value is IList<SettingItem> vwapSettingList)
                {
                    Dictionary<string, SettingItem> vwapHistorySettingsHolder = new SettingsHolder(vwapSettingList);

                    // History type and aggregation are replaced first, so the full list is then
                    // applied to the new aggregation's settings.
                    if (vwapHistorySettingsHolder.TryGetValue("History calculation type", out var historySetting))
                    {
                        if (historySetting.Value is SelectItem selectItem)
                            HistoryType = (HistoryType)selectItem.Value;
                    }

                    if (vwapHistorySettingsHolder.TryGetValue("Aggregation", out var aggregationSetting))
                    {
                        HistoryAggregation = global::TradingPlatform.BusinessLayer.Core.Instance.HistoryAggregations[aggregationSetting.Value as string];
                    }

                    HistoryAggregation.Settings = vwapSettingList;
                    // Schedules one delayed restart that covers all the changes above.
                    UpdateMarketData();
                }
            }

            if (settingsHolder.TryGetValue("VWAP Source", out SettingItem vwapSourceSettingsCustomization))
            {
                vwapSettings!.Settings = vwapSourceSettingsCustomization.Value as IList<SettingItem>;
            }
        }
    }

    #endregion

    #region IDisposable

    /// <summary>
    /// Handlers are detached before the provider is disposed, so no item reaches this object
    /// afterwards.
    /// </summary>
    public void Dispose()
    {
        if (vwapSettings is not null)
        {
            vwapSettings.OnRequiredSettingsChanged -= VwapSettingsChanged;
        }

        if (vwapProvider is not null)
        {
            vwapProvider.NewVwapItem -= ProviderItemReceived;
            vwapProvider.Loaded -= ProviderItemUpdated;
            vwapProvider.UpdateVwapItem -= ProviderHistoryUpdated;
            vwapProvider.Dispose();
        }

        if (model is not null)
        {
            model.SessionChanged -= ModelSessionChanged;
            model.CustomTickSizeChanged -= ModelCustomTickSizeChanged;
        }

        // These go through the setters: the first two mark an update pending, and because
        // Instrument is already null, the CustomTickSize setter returns without rounding.
        HistoryAggregation = null;
        Instrument = null;
        CustomTickSize = null;
    }

    #endregion

    /// <summary>
    /// Shared by all three provider events: stores the raw value and rounds it into CurrentVwap.
    /// </summary>
    private void calc(IVwapHistoryItem item)
    {
        lastRawVwap = item.Value;
        UpdateCurrentVwap();
    }

    private double roundToBLposStep(double price)
    {
        // A custom tick size, when set, overrides the instrument's own tick size as the rounding
        // step.
        if (customTickSize == null)
        {
            return Instrument.RoundPriceToTickSize(price, Instrument.TickSize);
        }
        return Instrument.RoundPriceToTickSize(price, customTickSize.Value);
    }

    /// <summary>
    /// No work is done here; each call pushes back the moment when OnTimer restarts the
    /// calculation.
    /// </summary>
    private void UpdateMarketData()
    {
        isNeedToUpdate = true;
        lastUpdateTime = global::TradingPlatform.BusinessLayer.Core.Instance.TimeUtils.DateTimeUtcNow.Ticks;
    }

    /// <summary>
    /// Updates vwap with new value and adapt to tick size.
    /// </summary>
    private void UpdateCurrentVwap()
    {
        // Rounding needs the instrument's rounding method, so without an instrument CurrentVwap
        // stays unchanged.
        if (Instrument is null)
        {
            return;
        }
        CurrentVwap = roundToBLposStep(lastRawVwap);
    }

    /// <summary>
    /// Sets vwap to 0.
    /// </summary>
    private void ResetVwapValue()
    {
        // Both values are zeroed so a later tick size change cannot bring back an old VWAP.
        CurrentVwap = 0;
        lastRawVwap = 0;
    }
}
