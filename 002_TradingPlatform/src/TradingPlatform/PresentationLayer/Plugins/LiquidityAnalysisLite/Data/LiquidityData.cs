/*
 * Tracks, per DOM price, how bid and ask sizes change, and periodically wipes those counters
 * according to a selectable reset strategy. Incoming DOM items go through AddData into a
 * concurrent price-keyed map of snapshots, which readers query with TryGetData. The reset
 * strategies are driven in two ways. Trades on the current symbol are forwarded to the active
 * strategy, except when market-data resets are selected; those are fed by OnNewSample instead.
 * When the active strategy fires, OnReset zeroes every counter on both sides. Changing the symbol
 * or the custom tick size clears all stored levels, because the keys would no longer match the
 * book.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;
using ScalperInternals;

namespace TradingPlatform.PresentationLayer.Plugins.LiquidityAnalysisLite.Data
{
    internal class LiquidityData : ICurrentSymbol, ICustomizable, IDisposable
    {
        private readonly DOMDataModelBase _domData;
        /// <summary>
        /// Keyed by the DOM price exactly as it arrives in AddData, so lookups must use the same
        /// price value, already rounded to the book's tick size.
        /// </summary>
        private readonly IDictionary<double, PersonalSnapshot> _levels;
        private Symbol _currentSymbol;
        /// <summary>
        /// Holds the selected enum value, while _resetStrategy holds the matching strategy
        /// instance, or null for None.
        /// </summary>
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
                // Levels are cleared before switching so counters from the previous symbol never
                // mix with the new one.
                Clear();
                if (_currentSymbol != null)
                    UnSubscribeToCurrentSymbol(_currentSymbol);

                _currentSymbol = value;

                if (_currentSymbol != null)
                    SubscribeToCurrentSymbol(_currentSymbol);
                // The price-reading strategy gets the symbol on every change, including null,
                // while the trade subscription only happens for a non-null symbol.
                _resetByPrice.CurrentSymbol = value;
            }
        }

        internal ResetStrategy ResetType
        {
            get => _resetStrategyBase;
            private set
            {
                _resetStrategyBase = value;
                // Detaching from the previous strategy first keeps a strategy that is no longer
                // selected from triggering resets.
                if (_resetStrategy != null)
                    _resetStrategy.Unsubscribe(OnReset);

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
                    // The newly selected strategy starts from a clean state before it can raise
                    // OnReset.
                    _resetStrategy.Clear();
                    _resetStrategy.Subscribe(OnReset);
                }
            }
        }

        public LiquidityData(DOMDataModelBase domData)
        {
            _domData = domData;
            _levels = new ConcurrentDictionary<double, PersonalSnapshot>();

            _resetByMarketData = new ResetByMarketData();
            _resetByTime = new ResetByTime();
            _resetByPrice = new ResetByPrice();
            // The three strategy instances must exist before this assignment, because the setter
            // picks among them; with None no strategy is subscribed.
            ResetType = ResetStrategy.None;

            _domData.CustomTickSizeChanged += _domData_CustomTickSizeChanged;
        }

        internal void AddData(ScalperDataItemBase value)
        {
            // A level is created for every incoming price, even for item types that are then
            // ignored, so TryGetData can find levels that hold no bid or ask data.
            if (!_levels.TryGetValue(value.Price, out var level))
                _levels[value.Price] = level = new PersonalSnapshot();

            if ((value.Type != ScalperDataItemType.Bid) && (value.Type != ScalperDataItemType.Ask))
                return;

            var item = value.Type == ScalperDataItemType.Ask ?
                level.Ask : level.Bid;

            // Counters change only when the size differs. For example, sizes 5 then 3 on one side
            // give ChangeSize 5, then -2, with Cumulative 5, then 3 and LiquidityChangesCount 1,
            // then 2.
            if (item.PrevSize != value.Size)
            {
                if (item.PrevSize != 0)
                    item.ChangeSize = value.Size - item.PrevSize;
                else
                    item.ChangeSize = value.Size;
                item.PrevSize = value.Size;
                item.LiquidityChangesCount++;
                item.Cumulative += item.ChangeSize;
            }
        }

        internal bool TryGetData(double price, out PersonalSnapshot? level)
        {
            return _levels.TryGetValue(price, out level);
        }

        internal void Clear()
        {
            _levels.Clear();
            _resetStrategy?.Clear();
        }

        internal void ResetLiquidity(bool ask, bool bid, bool reset1s, ScalperModelColorsType modelColorType)
        {
            // With all three flags false there is nothing to reset, so the level scan is skipped.
            if (!ask && !bid && !reset1s)
                return;

            // modelColorType picks the sides: Ask or Bid resets one side, All resets both, and any
            // other value resets neither.
            var needReset_Ask = modelColorType == ScalperModelColorsType.Ask || modelColorType == ScalperModelColorsType.All;
            var needReset_Bid = modelColorType == ScalperModelColorsType.Bid || modelColorType == ScalperModelColorsType.All;
            // The values are copied to an array so the loop runs over a fixed set while AddData
            // may keep adding levels.
            var levels = _levels.Values.ToArray();
            foreach (var level in levels)
            {
                if (level == null)
                    continue;

                // Each flag clears a different counter: ask clears ChangeSize, bid clears the
                // liquidity change count, and reset1s clears Cumulative.
                if (ask)
                {
                    if (needReset_Ask)
                        level.Ask.ResetChangeSize();
                    if (needReset_Bid)
                        level.Bid.ResetChangeSize();
                }

                if (bid)
                {
                    if (needReset_Ask)
                        level.Ask.ResetLiquidityChanges();
                    if (needReset_Bid)
                        level.Bid.ResetLiquidityChanges();
                }

                if (reset1s)
                {
                    if (needReset_Ask)
                        level.Ask.ResetCumulative();
                    if (needReset_Bid)
                        level.Bid.ResetCumulative();
                }
            }
        }

        internal void OnNewSample()
        {
            // Market-data resets are fed only from here, with the current UTC time in ticks, which
            // is why OnLast skips that strategy.
            if (ResetType == ResetStrategy.ByMarketData)
                _resetByMarketData.NewSample(Core.Instance.TimeUtils.DateTimeUtcNow.Ticks);
        }


        public IList<SettingItem> Settings
        {
            get
            {
                // All reset options and strategy settings share one separator group, so they
                // display together under the general section.
                var separatorGroup = new SettingItemSeparatorGroup(loc._(Resources.General, null, Resources.LiquidityAnalysisContext), 40);
                var byMarketData = new SelectItem(loc._(ResetStrategy.ByMarketData.GetDescription(), null, Resources.LiquidityAnalysisContext), (int)ResetStrategy.ByMarketData);
                var byTime = new SelectItem(loc._(ResetStrategy.ByTime.GetDescription(), null, Resources.LiquidityAnalysisContext), (int)ResetStrategy.ByTime);
                var byPriceReading = new SelectItem(loc._(ResetStrategy.ByDOMSortByPriceReading.GetDescription(), null, Resources.LiquidityAnalysisContext), (int)ResetStrategy.ByDOMSortByPriceReading);

                var settings = new List<SettingItem>
                {
                    new SettingItemSelectorLocalized(Resources.ResetType, new SelectItem(Resources.SelectedValue, (int)ResetType), new List<SelectItem>
                    {
                        new (loc._(ResetStrategy.None.GetDescription(), null, Resources.LiquidityAnalysisContext), (int)ResetStrategy.None),
                        byMarketData,
                        byTime,
                        byPriceReading
                    }, 20)
                    {
                        Text = loc._(Resources.Settings, null, Resources.LiquidityAnalysisContext),
                        SeparatorGroup = separatorGroup
                    },
                };

                // Each strategy's own settings are shown only while its option is selected in the
                // reset type selector, through the visibility relation.
                var otherSettings = _resetByMarketData.Settings.ToList();
                otherSettings.ForEach(x =>
                {
                    x.SeparatorGroup = separatorGroup;
                    x.SortIndex = 30;
                    x.Relation = new SettingItemRelationVisibility(Resources.ResetType, new object[] { byMarketData });
                });
                // The group names used here must match the names looked up in the setter, or saved
                // strategy settings will not be restored.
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

                // The reset type is applied before the strategy groups, so the strategy that was
                // just chosen also receives its settings.
                if (settingsByName.TryGetValue(Resources.ResetType, out var setting))
                {
                    if (setting.Value is SelectItem selectItem)
                        ResetType = (ResetStrategy)selectItem.Value;
                }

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

        private void OnReset(ResetStrategyBase strategy)
        {
            // Any strategy firing resets all three counters on both sides at every level, while
            // the price levels themselves are kept.
            ResetLiquidity(true, true, true, ScalperModelColorsType.All);
        }


        private void SubscribeToCurrentSymbol(Symbol currentSymbol)
        {
            if (currentSymbol == null)
                return;

            currentSymbol.NewLast += OnLast;
        }

        private void UnSubscribeToCurrentSymbol(Symbol currentSymbol)
        {
            if (currentSymbol == null)
                return;

            currentSymbol.NewLast -= OnLast;
        }

        private void OnLast(Symbol symbol, Last last)
        {
            // Trades are passed to the time and price strategies; the market-data strategy is
            // driven by OnNewSample instead.
            if (ResetType != ResetStrategy.ByMarketData)
            {
                _resetStrategy?.OnLast(last);
            }
        }

        private void _domData_CustomTickSizeChanged()
        {
            // Levels stored under the old tick size no longer line up with DOM prices, so they are
            // all dropped.
            Clear();
        }

        /// <summary>
        /// Detaches from the symbol, DOM model and active strategy before disposing the strategies,
        /// so no event reaches a disposed object.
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
