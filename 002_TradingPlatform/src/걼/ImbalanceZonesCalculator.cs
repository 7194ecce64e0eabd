/*
 * Finds diagonal imbalances in each bar's volume profile and turns runs of them into price zones.
 * A zone extends to the right until a later candle body overlaps it. Update handles one bar under
 * syncRoot: it reuses that bar's ImbalanceBarData, flags each level by comparing sell volume at
 * one price with buy volume one price up, and feeds the levels through a new ImbalanceZoneBuilder.
 * The current bar's zones sit in RealTimeZones and move to HistoryZones, capped at the newest
 * 1000, when a new bar starts or during replay.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using CSharpAPI;

namespace 걼
{
    internal class ImbalanceZonesCalculator
    {
        public List<BotTraderUltra.FootprintIndicator.DataStructures.FootprintRectangle> HistoryZones
        {
            get { return historyZones; }
            private set { historyZones = value; }
        }

        public List<BotTraderUltra.FootprintIndicator.DataStructures.FootprintRectangle> RealTimeZones
        {
            get { return realTimeZones; }
            private set { realTimeZones = value; }
        }

        public bool IsFullUpdated
        {
            get { return isFullUpdated; }
            private set { isFullUpdated = value; }
        }

        public ImbalanceZonesCalculator(CSharpAPI.ImbalanceCluster config)
        {
            this.config = config;
            HistoryZones = new List<BotTraderUltra.FootprintIndicator.DataStructures.FootprintRectangle>();
            RealTimeZones = new List<BotTraderUltra.FootprintIndicator.DataStructures.FootprintRectangle>();
            BarsCache = new Dictionary<long, ImbalanceBarData>();
        }

        /// <summary>
        /// With isHistory true, the previous call's zones move to history even for a cached bar.
        /// Live ticks on the same bar pass false, so that bar's zones are rebuilt and replaced on
        /// each call rather than piling up.
        /// </summary>
        public void Update(IHistoryItem item, IHistoryItem prevItem, bool isHistory = false)
        {
            if (item?.VolumeAnalysisData == null)
            {
                return;
            }

            try
            {
                lock (syncRoot)
                {
                    bool isNewBar = false;
                    // Bars are identified by TicksLeft, so repeated updates of one bar reuse its
                    // level objects, and only the first call counts as a new bar.
                    if (!BarsCache.TryGetValue(item.TicksLeft, out ImbalanceBarData barData))
                    {
                        BarsCache[item.TicksLeft] = barData = new ImbalanceBarData();
                        isNewBar = true;
                    }

                    double ratioHigh = 0.0;
                    double ratioLow = 0.0;

                    if (isHistory || isNewBar)
                    {
                        int movedCount = 0;
                        foreach (BotTraderUltra.FootprintIndicator.DataStructures.FootprintRectangle zone in RealTimeZones)
                        {
                            HistoryZones.Add(zone);
                            // The trim fires at the first moved zone and at every 1000th after it,
                            // which keeps the list near the cap during a large move; the check
                            // after the loop removes the rest. With 1000 history zones and 5 to
                            // move, the first add trims one and the final check trims four,
                            // leaving the newest 1000.
                            if (movedCount % MaxHistoryZonesCount == 0 && HistoryZones.Count > MaxHistoryZonesCount)
                            {
                                HistoryZones.RemoveRange(0, HistoryZones.Count - MaxHistoryZonesCount);
                            }
                            movedCount++;
                        }
                        if (HistoryZones.Count > MaxHistoryZonesCount)
                        {
                            HistoryZones.RemoveRange(0, HistoryZones.Count - MaxHistoryZonesCount);
                        }
                    }

                    // A new builder per call keeps runs from carrying over between bars. Prices
                    // are sorted ascending because the builder takes a run's first price as its
                    // bottom.
                    ImbalanceZoneBuilder builder = new ImbalanceZoneBuilder(config);
                    List<double> prices = item.VolumeAnalysisData.PriceLevels.Keys.ToList();
                    prices.Sort();

                    // Each pass pairs a level with the next one up. A bar with one price has no
                    // pair, so it produces no flags, no zones and ratios of 0.
                    for (int i = 0; i < prices.Count - 1; i++)
                    {
                        double lowerPrice = prices[i];
                        double upperPrice = prices[i + 1];
                        VolumeAnalysisItem lowerItem = item.VolumeAnalysisData.PriceLevels[lowerPrice];
                        VolumeAnalysisItem upperItem = item.VolumeAnalysisData.PriceLevels[upperPrice];
                        double sellVolume = lowerItem.SellVolume;
                        double buyVolume = upperItem.BuyVolume;

                        // Each price gets its level object from the bar's cache, so flags set by
                        // an earlier update of this bar are overwritten rather than recreated.
                        if (!barData.PriceLevelCache.TryGetValue(lowerPrice, out ImbalancePriceLevel lowerLevel))
                        {
                            barData.PriceLevelCache[lowerPrice] = lowerLevel = new ImbalancePriceLevel();
                        }
                        if (!barData.PriceLevelCache.TryGetValue(upperPrice, out ImbalancePriceLevel upperLevel))
                        {
                            barData.PriceLevelCache[upperPrice] = upperLevel = new ImbalancePriceLevel();
                        }

                        // A price is the upper level of one pair and the lower level of the next,
                        // so these flags are rewritten on each pass and end up set only on the
                        // lowest and highest prices.
                        lowerLevel.IsBottomLevel = i == 0;
                        lowerLevel.IsTopLevel = false;
                        upperLevel.IsTopLevel = i + 1 == prices.Count - 1;
                        upperLevel.IsBottomLevel = false;

                        if (lowerLevel.IsTopBottomLevel)
                        {
                            lowerLevel.HasNoBuyVolume = lowerItem.BuyVolume == 0.0;
                            lowerLevel.HasNoSellVolume = sellVolume == 0.0;
                            if (lowerItem.SellVolume != 0.0)
                            {
                                // Ratios are rounded to two places: 50 sold at the bottom price
                                // and 120 at the next price up give ratioLow 2.4. A zero divisor
                                // leaves the ratio at 0.
                                ratioLow = Math.Round(upperItem.SellVolume / lowerItem.SellVolume, 2);
                            }
                        }
                        else
                        {
                            lowerLevel.HasNoBuyVolume = false;
                            lowerLevel.HasNoSellVolume = false;
                        }

                        if (upperLevel.IsTopBottomLevel)
                        {
                            upperLevel.HasNoBuyVolume = buyVolume == 0.0;
                            upperLevel.HasNoSellVolume = upperItem.SellVolume == 0.0;
                            if (upperItem.BuyVolume != 0.0)
                            {
                                ratioHigh = Math.Round(lowerItem.BuyVolume / upperItem.BuyVolume, 2);
                            }
                        }
                        else
                        {
                            upperLevel.HasNoBuyVolume = false;
                            upperLevel.HasNoSellVolume = false;
                        }

                        // If both diagonal volumes are under FilteredValue, the pair is not an
                        // imbalance at any level.
                        if (buyVolume < config.FilteredValue && sellVolume < config.FilteredValue)
                        {
                            lowerLevel.IsSellImbalance = false;
                            upperLevel.IsBuyImbalance = false;
                        }
                        else
                        {
                            // The first checked level that either side meets wins, with sell
                            // tested before buy, and a zero on the other side counts as a match.
                            // At level value 3, sell 300 against buy 100 gives 3.0 and marks a
                            // sell imbalance at the lower price. Sell 100 against buy 250 matches
                            // neither way, which clears both flags and sets both indexes to -1
                            // before the next level is tried.
                            for (int levelIndex = 0; levelIndex < config.SortedImbalanceLevels.Count; levelIndex++)
                            {
                                ClusterCustomColoringLevel level = config.SortedImbalanceLevels[levelIndex];
                                if (level.IsChecked && sellVolume != 0.0 && (buyVolume == 0.0 || sellVolume / buyVolume >= level.Value))
                                {
                                    lowerLevel.ImbalanceSellColoringLevelIndex = levelIndex;
                                    lowerLevel.IsSellImbalance = true;
                                    upperLevel.IsBuyImbalance = false;
                                    break;
                                }
                                if (level.IsChecked && buyVolume != 0.0 && (sellVolume == 0.0 || buyVolume / sellVolume >= level.Value))
                                {
                                    upperLevel.ImbalanceBuyColoringLevelIndex = levelIndex;
                                    lowerLevel.IsSellImbalance = false;
                                    upperLevel.IsBuyImbalance = true;
                                    break;
                                }
                                lowerLevel.IsSellImbalance = false;
                                lowerLevel.ImbalanceSellColoringLevelIndex = -1;
                                upperLevel.IsBuyImbalance = false;
                                upperLevel.ImbalanceBuyColoringLevelIndex = -1;
                            }
                        }

                        // The buy flag of each level was set by the pair below and its sell flag
                        // by this pair; the top level has no pair above, so it is passed after the
                        // last pair.
                        builder.Process(lowerLevel, lowerPrice, item.TicksLeft);
                        if (upperLevel.IsTopLevel)
                        {
                            builder.Process(upperLevel, upperPrice, item.TicksLeft);
                        }
                    }

                    barData.RatioHigh = ratioHigh;
                    barData.RatioLow = ratioLow;
                    // Without a previous bar that has data, DeltaChange keeps its earlier value,
                    // which is 0 for a new bar.
                    if (prevItem?.VolumeAnalysisData != null)
                    {
                        barData.DeltaChange = item.VolumeAnalysisData.Total.Delta - prevItem.VolumeAnalysisData.Total.Delta;
                    }

                    double open = item[PriceType.Open];
                    double close = item[PriceType.Close];
                    bool isBearish = open > close;
                    bool isBullish = close > open;
                    bool isDoji = close == open;

                    // A zone whose range misses the candle body stays open with RightTime
                    // long.MaxValue. When the body touches it, RightTime is set to this bar, and
                    // the next bar marks it finished. Updates of the same bar keep TicksLeft, so a
                    // zone can reopen if the body moves away. For a zone from 100 to 102, a
                    // bullish bar from 103 to 105 leaves it open, and a bullish bar from 101 to
                    // 104 pins it to that bar.
                    foreach (BotTraderUltra.FootprintIndicator.DataStructures.FootprintRectangle zone in HistoryZones)
                    {
                        if (zone.IsFinished)
                        {
                            continue;
                        }
                        if (zone.RightTime != long.MaxValue && zone.RightTime < item.TicksLeft)
                        {
                            zone.IsFinished = true;
                        }
                        else if ((isBearish && (zone.BottomPrice > open || zone.TopPrice < close))
                            || (isBullish && (zone.BottomPrice > close || zone.TopPrice < open))
                            || (isDoji && (zone.BottomPrice > close || zone.TopPrice < close)))
                        {
                            zone.RightTime = long.MaxValue;
                        }
                        else
                        {
                            zone.RightTime = item.TicksLeft;
                        }
                    }

                    // The builder's list replaces RealTimeZones rather than being copied into it;
                    // zones already moved to HistoryZones are separate entries and are not
                    // affected by the Clear.
                    if (builder.Zones.Count > 0)
                    {
                        RealTimeZones = builder.Zones;
                    }
                    else
                    {
                        RealTimeZones.Clear();
                    }
                    prices.Clear();
                }
            }
            catch (Exception ex)
            {
                // A failure is logged and not rethrown, so Recalculate goes on to the next bar.
                Core.Instance.Loggers.Log(ex, j.ll.겱걀(), LoggingLevel.System, null);
            }
        }

        /// <summary>
        /// IsFullUpdated is false during the whole replay and becomes true after the last bar.
        /// BarsCache is not cleared, so cached level objects are reused.
        /// </summary>
        public void Recalculate(HistoricalData historicalData)
        {
            IsFullUpdated = false;
            HistoryZones?.Clear();
            RealTimeZones?.Clear();
            for (int i = 0; i < historicalData.Count; i++)
            {
                // Bars are read from the start of the series, so each bar follows its predecessor,
                // which the zone extension and DeltaChange depend on.
                IHistoryItem prevItem = i > 0 ? historicalData[i - 1, SeekOriginHistory.Begin] : null;
                this.Update(historicalData[i, SeekOriginHistory.Begin], prevItem, true);
            }
            IsFullUpdated = true;
        }

        /// <summary>
        /// Empties each bar's level cache before dropping the bars, then clears HistoryZones. It
        /// does nothing when BarsCache is empty, and it leaves RealTimeZones as they are.
        /// </summary>
        internal void Clear()
        {
            if (BarsCache.Count > 0)
            {
                foreach (ImbalanceBarData barData in BarsCache.Values)
                {
                    barData?.PriceLevelCache?.Clear();
                }
                BarsCache.Clear();
                HistoryZones?.Clear();
            }
        }

        /// <summary>
        /// Cap on HistoryZones; the oldest zones are removed first.
        /// </summary>
        private const int MaxHistoryZonesCount = 1000;

        private readonly CSharpAPI.ImbalanceCluster config;

        public Dictionary<long, ImbalanceBarData> BarsCache;

        private List<BotTraderUltra.FootprintIndicator.DataStructures.FootprintRectangle> historyZones;

        private List<BotTraderUltra.FootprintIndicator.DataStructures.FootprintRectangle> realTimeZones;

        private bool isFullUpdated;

        /// <summary>
        /// Update holds this lock for the whole of one bar's work.
        /// </summary>
        private readonly object syncRoot = new object();
    }
}
