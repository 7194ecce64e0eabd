/*
 * Builds per-price trade volume from the current symbol's trades, split into a bid side, an ask
 * side and a last-trade part. OnLast rounds each trade price to the custom tick size if one is
 * used, then credits the volume to the aggressive side chosen by the delta calculation type.
 * OnQuote tracks the best bid and ask prices. When one moves away, it marks the old level's side
 * to be reset, and that reset waits for a later trade that comes at least a set delay after the
 * side was last updated. Reset strategies clear the bid and ask volume on a signal. A symbol
 * change or a tick size change drops all levels.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.PresentationLayer.Renderers.LadderView;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;
using ScalperInternals;
using ScalperInternals.Recent;

namespace TradingPlatform.PresentationLayer.Plugins.VolumeAnalysisLite.Data
{
    internal class VolumeAnalysisData : ICurrentSymbol, IDisposable, ICustomizable
    {
        private DeltaCalculationType _deltaCalculationType;
        /// <summary>
        /// Best ask and bid prices from the last quote, rounded like the level keys; Clear sets
        /// them back to 0.
        /// </summary>
        private double _currentSpreadPriceAsk, _currentSpreadPriceBid;
        private readonly DOMDataModelBase _domData;
        private readonly IDictionary<double, PersonalRecentCumulativeSnapshot> _levels;
        private Symbol _currentSymbol;
        private DeltaCalculationTypeWithDefault _deltaCalculation;
        private double _resetLastCumulatedTradeSizeDelay;
        /// <summary>
        /// The same delay as _resetLastCumulatedTradeSizeDelay, kept in ticks so OnLast can compare
        /// it directly with tick timestamps.
        /// </summary>
        private double _resetLastCumulatedTradeSizeDelay_Ticks;
        private ResetStrategy _resetStrategyBase;
        private ResetByMarketData _resetByMarketData;
        private ResetByTime _resetByTime;
        private ResetByPrice _resetByPrice;
        private ResetStrategyBase _resetStrategy;

        public Symbol CurrentSymbol
        {
            get => _currentSymbol;
            set
            {
                Clear();
                if (_currentSymbol != null)
                    UnSubscribeToCurrentSymbol(_currentSymbol);

                _currentSymbol = value;

                if (_currentSymbol != null)
                {
                    SubscribeToCurrentSymbol(_currentSymbol);
                    // The effective delta calculation depends on the symbol, so it is computed
                    // again whenever a symbol is set.
                    _deltaCalculationType = VolumeAnalysisUtils.ConvertToDeltaCalculationType(DeltaCalculation, _currentSymbol);
                }
                _resetByPrice.CurrentSymbol = value;
            }
        }

        public DeltaCalculationTypeWithDefault DeltaCalculation
        {
            get => _deltaCalculation;
            set
            {
                _deltaCalculation = value;
                // Without a symbol the conversion is skipped and the previous effective type
                // remains until CurrentSymbol is set.
                if (CurrentSymbol != null)
                    _deltaCalculationType = VolumeAnalysisUtils.ConvertToDeltaCalculationType(value, CurrentSymbol);
            }
        }

        public double ResetLastCumulatedTradeSizeDelay
        {
            get => _resetLastCumulatedTradeSizeDelay;
            set
            {
                _resetLastCumulatedTradeSizeDelay = value;
                // Seconds are converted to ticks; for example the default 2.5 s gives 2.5 ×
                // 10,000,000 = 25,000,000 ticks.
                _resetLastCumulatedTradeSizeDelay_Ticks = value * TimeSpan.TicksPerSecond;
            }
        }

        internal ResetStrategy ResetType
        {
            get => _resetStrategyBase;
            private set
            {
                _resetStrategyBase = value;
                if (_resetStrategy != null)
                    _resetStrategy.Unsubscribe(OnReset);

                // Same selection as in LiquidityData: the old strategy is detached, and the new
                // one is cleared before it is subscribed to OnReset.
                switch (value)
                {
                    case ResetStrategy.ByMarketData:
                        _resetStrategy = _resetByMarketData;
                        break;
                    case ResetStrategy.ByTime:
                        _resetStrategy = _resetByTime;
                        break;
                    case ResetStrategy.ByDOMSortByPriceReading:
                        _resetStrategy = _resetByPrice;
                        break;
                    case ResetStrategy.None:
                    default:
                        _resetStrategy = null;
                        break;
                }

                if (_resetStrategy != null)
                {
                    _resetStrategy.Clear();
                    _resetStrategy.Subscribe(OnReset);
                }
            }
        }

        public VolumeAnalysisData(DOMDataModelBase domData, DeltaCalculationTypeWithDefault deltaCalculation)
        {
            _domData = domData;
            // DeltaCalculation is assigned before any symbol exists, so the effective type stays
            // at its default until CurrentSymbol is set.
            DeltaCalculation = deltaCalculation;
            ResetLastCumulatedTradeSizeDelay = 2.5;
            _levels = new ConcurrentDictionary<double, PersonalRecentCumulativeSnapshot>();

            _resetByMarketData = new ResetByMarketData();
            _resetByTime = new ResetByTime();
            _resetByPrice = new ResetByPrice();
            ResetType = ResetStrategy.None;

            _domData.CustomTickSizeChanged += _domData_CustomTickSizeChanged;
        }

        internal bool TryGetData(double price, out PersonalRecentCumulativeSnapshot? level)
        {
            return _levels.TryGetValue(price, out level);
        }

        internal void Clear(RecentCumulativeLevelType type)
        {
            // Each flag in type selects one part to reset at every level; the levels stay in the
            // map.
            var askType = type.HasFlag(RecentCumulativeLevelType.Ask);
            var bidType = type.HasFlag(RecentCumulativeLevelType.Bid);
            var lastType = type.HasFlag(RecentCumulativeLevelType.Last);

            foreach (var level in _levels.Values)
            {
                if (askType)
                    level!.Ask.Reset();
                if (bidType)
                    level!.Bid.Reset();
                if (lastType)
                    level!.Last.Reset();
            }
        }

        internal void Clear()
        {
            _levels.Clear();
            _resetStrategy?.Clear();
            // Spread prices return to 0 so the next quote is treated as a move from no known
            // price.
            _currentSpreadPriceBid = 0;
            _currentSpreadPriceAsk = 0;
        }

        internal void OnNewSample()
        {
            // Market-data resets are fed only here, using the current UTC time in ticks.
            if (ResetType == ResetStrategy.ByMarketData)
                _resetByMarketData.NewSample(Core.Instance.TimeUtils.DateTimeUtcNow.Ticks);
        }


        public IList<SettingItem> Settings
        {
            get
            {
                var separatorGroup = new SettingItemSeparatorGroup(loc._(Resources.General, null, Resources.VolumeAnalysisContext), 40);

                var settings = new List<SettingItem>
                {
                    new SettingItemDouble(Resources.ResetLastCumulatedTradeSizeDelay, ResetLastCumulatedTradeSizeDelay, 10)
                    {
                        Minimum = 0,
                        Maximum = 10,
                        Increment = 0.01,
                        DecimalPlaces = 2,
                        SeparatorGroup = separatorGroup,
                        Text = loc._(Resources.ResetLastCumulatedTradeSizeDelayText, null, Resources.VolumeAnalysisContext)
                    },
                };

                var byMarketData = new SelectItem(loc._(ResetStrategy.ByMarketData.GetDescription(), null, Resources.VolumeAnalysisContext), (int)ResetStrategy.ByMarketData);
                var byTime = new SelectItem(loc._(ResetStrategy.ByTime.GetDescription(), null, Resources.VolumeAnalysisContext), (int)ResetStrategy.ByTime);
                var byPriceReading = new SelectItem(loc._(ResetStrategy.ByDOMSortByPriceReading.GetDescription(), null, Resources.VolumeAnalysisContext), (int)ResetStrategy.ByDOMSortByPriceReading);

                settings.Add(new SettingItemSelectorLocalized(Resources.ResetType, new SelectItem(Resources.SelectedValue, (int)ResetType), new List<SelectItem>
                {
                    new (loc._(ResetStrategy.None.GetDescription(), null, Resources.VolumeAnalysisContext), (int)ResetStrategy.None),
                    byMarketData,
                    byTime,
                    byPriceReading
                }, 20)
                {
                    Text = loc._(Resources.Settings, null, Resources.VolumeAnalysisContext),
                    SeparatorGroup = separatorGroup
                });

                var otherSettings = _resetByMarketData.Settings.ToList();
                otherSettings.ForEach(x =>
                {
                    x.SeparatorGroup = separatorGroup;
                    x.SortIndex = 30;
                    x.Relation = new SettingItemRelationVisibility(Resources.ResetType, new object[] { byMarketData });
                });
                settings.Add(new SettingItemGroup("Resets by market data", otherSettings));

                otherSettings = _resetByTime.Settings.ToList();
                otherSettings.ForEach(x =>
                {
                    x.SeparatorGroup = separatorGroup;
                    x.SortIndex = 30;
                    x.Relation = new SettingItemRelationVisibility(Resources.ResetType, new object[] { byTime });
                });
                settings.Add(new SettingItemGroup(Resources.ResetsByTime, otherSettings));

                otherSettings = _resetByPrice.Settings.ToList();
                otherSettings.ForEach(x =>
                {
                    x.SeparatorGroup = separatorGroup;
                    x.SortIndex = 30;
                    x.Relation = new SettingItemRelationVisibility(Resources.ResetType, new object[] { byPriceReading });
                });
                settings.Add(new SettingItemGroup("Resets by price reading", otherSettings));

                return settings;
            }
            set
            {
                var settingsByName = new SettingsHolder(value);

                if (settingsByName.TryGetValue(Resources.ResetLastCumulatedTradeSizeDelay, out var setting))
                {
                    // The stored value is unboxed directly as a double.
                    ResetLastCumulatedTradeSizeDelay = (double)setting.Value;
                }
                // The reset type is applied before the strategy groups, so the newly selected
                // strategy also receives its settings.
                if (settingsByName.TryGetValue(Resources.ResetType, out setting))
                {
                    if (setting.Value is SelectItem selectItem)
                        ResetType = (ResetStrategy)selectItem.Value;
                }

                // These group names must match the names used in the getter, or the saved strategy
                // settings are ignored.
                if (settingsByName.TryGetValue("Resets by market data", out setting))
                {
                    if (setting.Value is IList<SettingItem> resetSettings)
                        _resetByMarketData.Settings = resetSettings;
                }

                if (settingsByName.TryGetValue(Resources.ResetsByTime, out setting))
                {
                    if (setting.Value is IList<SettingItem> resetSettings)
                        _resetByTime.Settings = resetSettings;
                }

                if (settingsByName.TryGetValue("Resets by price reading", out setting))
                {
                    if (setting.Value is IList<SettingItem> resetSettings)
                        _resetByPrice.Settings = resetSettings;
                }
            }
        }

        private void SubscribeToCurrentSymbol(Symbol currentSymbol)
        {
            if (currentSymbol == null)
                return;

            currentSymbol.NewLast += OnLast;
            currentSymbol.NewQuote += OnQuote;
        }

        private void UnSubscribeToCurrentSymbol(Symbol currentSymbol)
        {
            if (currentSymbol == null)
                return;

            currentSymbol.NewLast -= OnLast;
            currentSymbol.NewQuote -= OnQuote;
        }

        private void OnLast(Symbol symbol, Last last)
        {
            // The market-data strategy is driven by OnNewSample, so trades go only to the time and
            // price strategies.
            if (ResetType != ResetStrategy.ByMarketData)
            {
                _resetStrategy?.OnLast(last);
            }

            // The price is rounded the same way as quotes in OnQuote, so trade levels and the
            // tracked spread prices use matching keys.
            var lastPrice = _domData.UseCustomTickSize ?
                CurrentSymbol.RoundPriceToTickSize(last.Price, _domData.CustomTickSize) : last.Price;

            if (!_levels.TryGetValue(lastPrice, out var level))
                _levels[lastPrice] = level = new PersonalRecentCumulativeSnapshot();
            // Assignment replaces the flags from the previous trade, so ChangedLevels describes
            // only the latest trade at this level.
            level.ChangedLevels = RecentCumulativeLevelType.Last;

            var flagBid = false;
            var flagAsk = false;

            // Any other effective type leaves both flags false, and the trade then adds only to
            // the Last part.
            switch (_deltaCalculationType)
            {
                case DeltaCalculationType.AggressorFlag:
                    flagBid = last.AggressorFlag == AggressorFlag.Sell;
                    flagAsk = last.AggressorFlag == AggressorFlag.Buy;
                    break;
                case DeltaCalculationType.TickDirection:
                    flagBid = last.TickDirection == TickDirection.Down;
                    flagAsk = last.TickDirection == TickDirection.Up;
                    break;
            }

            RecentCumulativeLevel? itemData = null;
            if (flagBid)
            {
                itemData = level.Bid;
                level.ChangedLevels |= RecentCumulativeLevelType.Bid;
            }
            else if (flagAsk)
            {
                itemData = level.Ask;
                level.ChangedLevels |= RecentCumulativeLevelType.Ask;
            }


            // A side marked by OnQuote is reset only once the delay has passed since its last
            // update. With the 2.5 s default, a sell 1 s after the previous one still adds to the
            // old total, while a sell 3 s later starts a new total.
            if (itemData != null)
            {
                if (itemData.NeedToReset)
                {
                    if (Core.Instance.TimeUtils.DateTimeUtcNow.Ticks - itemData.LastUpdatedTime >= _resetLastCumulatedTradeSizeDelay_Ticks)
                        itemData.Reset();
                }
                itemData.Add(last);
            }

            // The Last part restarts whenever the DOM reports that the trade price moved, so it
            // holds only trades since the last price change.
            if (_domData.CurrentPriceDirection != TradePriceDirection.NoChanged)
                level.Last.Reset();

            level.Last.Add(last);
        }


        private void OnQuote(Symbol symbol, Quote quote)
        {
            // When the best ask moves, for example from 100.25 to 100.50, the level at 100.25 gets
            // its Ask side marked for a delayed reset and keeps its volume until then.
            var quoteAsk = _domData.UseCustomTickSize ?
                CurrentSymbol.RoundPriceToTickSize(quote.Ask, _domData.CustomTickSize) : quote.Ask;
            if (_currentSpreadPriceAsk != quoteAsk)
            {
                if (_levels.TryGetValue(_currentSpreadPriceAsk, out var data))
                    data.Ask.NeedToReset = true;
            }
            _currentSpreadPriceAsk = quoteAsk;

            // The bid side follows the same rule as the ask side, using the level at the previous
            // best bid.
            var quoteBid = _domData.UseCustomTickSize ?
                CurrentSymbol.RoundPriceToTickSize(quote.Bid, _domData.CustomTickSize) : quote.Bid;
            if (_currentSpreadPriceBid != quoteBid)
            {
                if (_levels.TryGetValue(_currentSpreadPriceBid, out var data))
                    data.Bid.NeedToReset = true;
            }
            _currentSpreadPriceBid = quoteBid;
        }

        private void _domData_CustomTickSizeChanged()
        {
            // Levels keyed by the old tick size no longer match the rounded prices, so every level
            // and both spread prices are dropped.
            Clear();
        }

        private void OnReset(ResetStrategyBase strategy)
        {
            // A reset signal clears only the bid and ask volume; the Last part and the levels
            // themselves stay.
            Clear(RecentCumulativeLevelType.Ask | RecentCumulativeLevelType.Bid);
        }

        /// <summary>
        /// Event handlers are detached before the strategies are disposed, so no late trade, quote
        /// or reset reaches a disposed object.
        /// </summary>
        public void Dispose()
        {
            if (_currentSymbol != null)
                UnSubscribeToCurrentSymbol(_currentSymbol);
            if (_domData != null)
                _domData.CustomTickSizeChanged -= _domData_CustomTickSizeChanged;
            if (_resetStrategy != null)
                _resetStrategy.Unsubscribe(OnReset);
            _resetByMarketData?.Dispose();
            _resetByTime?.Dispose();
            _resetByPrice?.Dispose();
            Clear();
        }
    }
}
