/*
 * Series for an overlay symbol that lines up its bars with the chart's main series. Every time the
 * master series recalculates its indexes, this series rebuilds FIndexList. Slot i then holds the
 * overlay bar shown at master bar i, or a negative gap number. Dispose removes the event
 * subscription.
 */
using System;
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class ChartOverlaySeries : ChartCashItemSeries
    {
        #region field(s)
        private readonly ChartCashItemSeries _masterSeries;
        #endregion


        #region Constructor
        public ChartOverlaySeries(
            Chart chart,
            CashItem cacheItem,
            ChartCashItemSeriesSettings settings)
            : base(chart,cacheItem, chart.Model.HistoryFrom, chart.Model.HistoryTo, settings, ChartHistoryRangeMode.Last)
        {
            // The master is the chart's main series at construction; the cast throws if that
            // series is not a ChartCashItemSeries.
            _masterSeries = (ChartCashItemSeries)chart.mainPriceRenderer.Series;
            _masterSeries.IndexesRecalculated += _masterSeries_IndexesRecalculated;
            this.RecalcIndices();
        }
        #endregion


        #region method(s)
        public override void RecalcIndices()
        {
            if (_masterSeries?.CashItem is null)
                return;

            // A copy of the master list, so the overlay has exactly one slot per master bar.
            var newIndexList = new List<int>(_masterSeries.FIndexList.ToArray());
            // ZeroTimes[0] is a placeholder, so the time for gap number -k is stored at
            // ZeroTimes[k].
            var newZeroTimesList = new List<long> { 0 };

            // Renko bars are matched by position, filling slots from the right end with the latest
            // overlay bars and -1 once overlay bars run out.
            if (_masterSeries.CashItem.historicalData.Aggregation.TimeScaleType == TimeScaleType.Renko)
            {
                var lastIndex = cashItem.historicalData.Count - 1;
                for (var i = newIndexList.Count - 1; i >= 0; i--)
                {
                    newIndexList[i] = lastIndex;
                    lastIndex--;
                    if (lastIndex < 0)
                    {
                        newIndexList[i] = -1;
                    }
                }
            }
            else
            {

                // The search starts at the overlay bar for the master's left border time, clamped
                // to 0. It only moves forward, as a single merge pass over both time-ordered
                // lists.
                int currentBarNumberReverse, newIndex = (int)cashItem.historicalData.GetIndexByTime(_masterSeries.LeftRelativeBorder, SeekOriginHistory.Begin);
                if (newIndex < 0)
                    newIndex = 0;

                currentBarNumberReverse = 1;
                for (int i = 0; i < newIndexList.Count; i++)
                {
                    long tleft = 0, tright = 0, ticksLeft;

                    _masterSeries.GetTime(i, ref tleft, ref tright);
                    // Once overlay data is exhausted, every remaining master slot becomes a gap.
                    if (newIndex >= cashItem.historicalData.Count)
                    {
                        HandleNoData(i, tleft);
                        continue;
                    }

                    var tFromX = tleft;

                    ticksLeft = cashItem[newIndex].TicksLeft;
                    // Day-based times are shifted by half a bar period and floored to midnight, so
                    // bars of the same day match despite different intraday stamps.
                    if (DayBasedData)
                    {
                        tFromX += RelativePeriodBar / 2;
                        tFromX -= (tFromX % TimeSpan.TicksPerDay);

                        ticksLeft += RelativePeriodBar / 2;
                        ticksLeft -= (ticksLeft % TimeSpan.TicksPerDay);
                    }

                    // Advances until the overlay time reaches the master time, stopping at the
                    // last overlay bar.
                    while (ticksLeft < tFromX)
                    {
                        if (newIndex + 1 >= cashItem.historicalData.Count)
                            break;

                        ticksLeft = cashItem[++newIndex].TicksLeft;
                        if (DayBasedData)
                        {
                            ticksLeft += RelativePeriodBar / 2;
                            ticksLeft -= (ticksLeft % TimeSpan.TicksPerDay);
                        }
                    }

                    // An exact time match takes the overlay bar and moves past it; otherwise the
                    // master bar has no overlay bar and becomes a gap.
                    if (ticksLeft == tFromX)
                    {
                        newIndexList[i] = newIndex++;
                        continue;
                    }

                    HandleNoData(i, tleft);
                }

                // Gaps are numbered -1, -2, … in order, and each stores the master bar's left time
                // for drawing.
                void HandleNoData(int index, long time)
                {
                    newIndexList[index] = -currentBarNumberReverse;
                    newZeroTimesList.Add(time);
                    currentBarNumberReverse++;
                }
            }

            // Both lists are replaced together after the whole pass.
            this.FIndexList = newIndexList;
            this.ZeroTimes = newZeroTimesList;
        }

        public override void RecalcIndicesSmart()
        {
            // No incremental path; a full rebuild is done.
            RecalcIndices();
        }

        public override void Dispose()
        {
            if (_masterSeries is not null)
            {
                // Unsubscribing keeps the master series from calling back into a disposed overlay
                // series.
                _masterSeries.IndexesRecalculated -= _masterSeries_IndexesRecalculated;
            }
            base.Dispose();
        }
        #endregion


        #region event(s)
        private void _masterSeries_IndexesRecalculated()
        {
            this.RecalcIndices();
        }
        #endregion
    }
}
