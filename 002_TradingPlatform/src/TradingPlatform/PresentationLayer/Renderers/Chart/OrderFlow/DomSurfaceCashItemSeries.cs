/*
 * A chart series for DOM surface data that maps each historical item to its own position, so index
 * i always points to item i. Time separators and smart index recalculation are turned off.
 * RecalcIndices rebuilds the whole index list when FullRecalcIndices is set or the data has
 * shrunk, and otherwise appends indices for new items. It then resets the relative borders from
 * the items at offset 0 from the beginning and from the end. Finally it replaces the data blocks
 * with one block starting at index 0.
 */
using System;
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow
{
    public class DomSurfaceCashItemSeries : ChartCashItemSeries
    {
        private bool fullRecalcIndices;

        protected override bool FastTimeConverting
        {
            get
            {
                return true;
            }
        }

        public DomSurfaceCashItemSeries(
                Chart chart, CashItem newCashItem,
                DateTime from, DateTime to,
                ChartCashItemSeriesSettings settings,
                ChartHistoryRangeMode customRange,
                bool loadVolumeData = true, object token = null,
                bool forceReload = false)
            : base(
                  chart, newCashItem, from, to, settings,
                  customRange, loadVolumeData, token,
                  forceReload)
        {
            CalcTimeSeparators = false;
            UseRecalcIndicesSmart = false;
        }

        public bool FullRecalcIndices
        {
            get
            {
                return fullRecalcIndices;
            }
            set
            {
                fullRecalcIndices = value;
            }
        }

        public override void RecalcIndices()
        {
            try
            {
                // With no items the method returns early, so indices, borders, blocks and the flag
                // all stay as they were.
                if (cashItem.historicalData.Count == 0)
                {
                    return;
                }

                // For example, 7 indices over 5 items are rebuilt as 0 to 4. With 7 indices and 9
                // items, the else branch appends 7 and 8.
                if (FullRecalcIndices || FIndexList.Count > cashItem.historicalData.Count)
                {
                    var indices = new int[cashItem.historicalData.Count];

                    for (var i = 0; i < cashItem.historicalData.Count; i++)
                    {
                        indices[i] = i;
                    }

                    FIndexList = new List<int>(indices);
                }
                else if (FIndexList.Count < cashItem.historicalData.Count)
                {
                    for (var i = FIndexList.Count; i < cashItem.historicalData.Count; i++)
                    {
                        FIndexList.Add(i);
                    }
                }

                if (ZeroTimes == null || ZeroTimes.Count == 0)
                {
                    ZeroTimes = new List<long> { 0 };
                }

                LeftRelativeBorder = cashItem.historicalData[0, SeekOriginHistory.Begin].TicksLeft;
                RightRelativeBorder = cashItem.historicalData[0, SeekOriginHistory.End].TicksRight;

                var dataBlock = new ChartCashItemSeriesDataBlock(0, LeftRelativeBorder);
                dataBlocks = new List<ChartCashItemSeriesDataBlock> { dataBlock };

                // The flag only lasts for one pass, since it is cleared after a successful pass. A
                // caller must set it again to force another full rebuild.
                FullRecalcIndices = false;
            }
            catch { }
        }
    }
}
