/*
 * Groups a bar's imbalanced price levels, fed bottom to top, into rectangles covering runs of
 * consecutive levels with the same imbalance side and coloring index. Buy and sell runs are
 * tracked separately, each as an open rectangle and a level count. A rectangle is added to Zones
 * once its run reaches config.ImbalanceZonesCount levels, and it keeps widening while the run goes
 * on.
 */
using System;
using System.Collections.Generic;

namespace 걼
{
    internal class ImbalanceZoneBuilder
    {
        public List<BotTraderUltra.FootprintIndicator.DataStructures.FootprintRectangle> Zones
        {
            get { return zones; }
            private set { zones = value; }
        }

        public ImbalanceZoneBuilder(CSharpAPI.ImbalanceCluster config)
        {
            this.config = config;
            Zones = new List<BotTraderUltra.FootprintIndicator.DataStructures.FootprintRectangle>();
        }

        /// <summary>
        /// Must be called level by level in ascending price order, because the first price of a run
        /// becomes BottomPrice and every later one overwrites TopPrice.
        /// </summary>
        public void Process(ImbalancePriceLevel item, double price, long time)
        {
            // A level with neither imbalance breaks both runs, so a zone only spans consecutive
            // imbalanced levels.
            if (!item.IsBuyImbalance && !item.IsSellImbalance)
            {
                this.Reset(true, true);
            }
            else
            {
                if (item.IsSellImbalance)
                {
                    // A sell-only level ends any open buy run, while a level flagged both ways
                    // keeps both runs going.
                    if (currentBuyZone != null && !item.IsBuyImbalance)
                    {
                        this.Reset(true, false);
                    }
                    // A change in coloring index closes the sell run, and the code below opens a
                    // new one at this price, so a zone never mixes strengths.
                    if (currentSellZone != null && currentSellZone.ImbalanceColoringIndex != item.ImbalanceSellColoringLevelIndex)
                    {
                        this.Reset(false, true);
                    }
                    if (currentSellZone == null)
                    {
                        currentSellZone = new BotTraderUltra.FootprintIndicator.DataStructures.FootprintRectangle
                        {
                            Type = TradingPlatform.BusinessLayer.HistoricalItemCandleSlice.HistoricalCandleSliceType.Sell,
                            LeftTime = time,
                            BottomPrice = price,
                            ImbalanceColoringIndex = item.ImbalanceSellColoringLevelIndex
                        };
                    }
                    currentSellZone.TopPrice = price;
                    sellLevelsCount++;
                }
                if (item.IsBuyImbalance)
                {
                    if (currentSellZone != null && !item.IsSellImbalance)
                    {
                        this.Reset(false, true);
                    }
                    if (currentBuyZone != null && currentBuyZone.ImbalanceColoringIndex != item.ImbalanceBuyColoringLevelIndex)
                    {
                        this.Reset(true, false);
                    }
                    if (currentBuyZone == null)
                    {
                        currentBuyZone = new BotTraderUltra.FootprintIndicator.DataStructures.FootprintRectangle
                        {
                            Type = TradingPlatform.BusinessLayer.HistoricalItemCandleSlice.HistoricalCandleSliceType.Buy,
                            LeftTime = time,
                            BottomPrice = price,
                            ImbalanceColoringIndex = item.ImbalanceBuyColoringLevelIndex
                        };
                    }
                    currentBuyZone.TopPrice = price;
                    buyLevelsCount++;
                }
                // A run is added to Zones only when its count equals the threshold, so it is added
                // once, and later levels still widen it through the same object. With
                // ImbalanceZonesCount 3 and sell imbalances at 100, 101, 102 and 103, the zone is
                // added at 102 spanning 100 to 102, then grows to 103.
                if (buyLevelsCount == config.ImbalanceZonesCount)
                {
                    currentBuyZone.TopPrice = price;
                    Zones.Add(currentBuyZone);
                }
                else
                {
                    bool flag2 = sellLevelsCount == config.ImbalanceZonesCount;
                    if (flag2)
                    {
                        currentSellZone.TopPrice = price;
                        Zones.Add(currentSellZone);
                    }
                }
            }
        }

        /// <summary>
        /// left refers to the buy run and right to the sell run. Dropping the current zone removes
        /// only the builder's reference, so a zone already in Zones stays there.
        /// </summary>
        private void Reset(bool left, bool right)
        {
            if (left)
            {
                buyLevelsCount = 0;
                currentBuyZone = null;
            }
            if (right)
            {
                sellLevelsCount = 0;
                currentSellZone = null;
            }
        }

        private int counter;

        private CSharpAPI.ImbalanceCluster config;

        private List<BotTraderUltra.FootprintIndicator.DataStructures.FootprintRectangle> zones;

        private BotTraderUltra.FootprintIndicator.DataStructures.FootprintRectangle currentBuyZone;

        /// <summary>
        /// Consecutive levels in the open buy run, compared with ImbalanceZonesCount.
        /// </summary>
        private int buyLevelsCount;

        private BotTraderUltra.FootprintIndicator.DataStructures.FootprintRectangle currentSellZone;

        private int sellLevelsCount;
    }
}
