/*
 * Maps a CashItem's bar history onto chart series positions and converts between chart time,
 * fractional positions and per-bar screen data. Setting the item or growing its history rebuilds
 * FIndexList, ZeroTimes and dataBlocks through RecalcIndices, or through RecalcIndicesSmart when
 * one bar is added to a long history. FIndexList holds one entry per series position, dataBlocks
 * records where runs of evenly spaced bars start, and the left and right borders bound the mapped
 * time range. GetTime, FindIntervalBinary, FindIntervalExactly and FindTimeExactly read these
 * structures to go from position to time and back. CacheScreenData walks a visible position range
 * and builds ChartScreenData with prices, date separators and footprint data, calling
 * CashItem_CacheLoad first so GetValue's relative and log converters have their basis. Aggregated
 * volume-analysis data is cached per bar by a background task started from
 * CashItem_UpdateAggregatorYScale and read under a lock on that cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Series positions are not history indices: padding bars and filled empty bars shift them, so
    /// a caller turning a position into a bar or a time has to go through GetIndex or GetTime.
    /// </summary>
    public class ChartCashItemSeries : ChartBaseSeries
    {
        /// <summary>
        /// History size above which a one-bar expansion takes the incremental RecalcIndicesSmart
        /// path instead of a full rebuild.
        /// </summary>
        private const int TOO_MUCH_BARS = 10000;
        /// <summary>
        /// Marker stored in FIndexList for left padding positions. Being negative it fails every
        /// non-negative test, so GetValue returns 0 for it; GetTime checks for it before the filler
        /// branch, and CacheScreenData skips such positions entirely.
        /// </summary>
        private const int NOT_EXIST = -123456789;
        /// <summary>
        /// Smallest pixel height a volume-analysis price cell may have before
        /// UpdateVolumeAnalysisForcedAggregationLevel merges cells.
        /// </summary>
        private const int MIN_PX_CELL_Y_SIZE = 4;

        protected CashItem cashItem;

        /// <summary>
        /// Requested range: RecalcIndices keeps bars whose left time is at or after From, and it
        /// enforces To only in Custom range mode.
        /// </summary>
        public DateTime From, To;
        /// <summary>
        /// Set by the CashItem setter for linear timelines whose period is one day or more and not
        /// second-based; it makes gaps and overlaps between consecutive bars start new blocks.
        /// </summary>
        protected bool DayBasedData = false;
        /// <summary>
        /// True when the period has zero ticks or the aggregation uses a non-linear time scale;
        /// position and time conversions then interpolate within each bar's own span instead of
        /// using blocks.
        /// </summary>
        public bool NonLinearTimeline;
        /// <summary>
        /// Left time of the first mapped bar, moved earlier by PaddingTime when padding is present.
        /// RightRelativeBorder is the right time of the last mapped bar, and times beyond either
        /// border are extrapolated with relativePeriodBar.
        /// </summary>
        public long LeftRelativeBorder;
        public long RightRelativeBorder;

        private Chart stack;
        public ChartHistoryRangeMode RangeMode;
        private Action indexesRecalculated;
        /// <summary>
        /// Set only by Dispose; it stops CacheScreenData mid-loop and keeps the background volume
        /// cache from starting.
        /// </summary>
        private bool canceled;

        /// <summary>
        /// Absolute period length in ticks, raised to at least ten seconds on non-linear timelines.
        /// It is used for extrapolation past the borders and for padding; it differs from the
        /// public RelativePeriodBar, which keeps the raw period ticks.
        /// </summary>
        private long relativePeriodBar = 1L;

        /// <summary>
        /// Values seen at the previous CashItem_UpdateAggregatorYScale call, compared there to
        /// decide when the volume cache has to be rebuilt.
        /// </summary>
        private double lastTickSize;
        private double lastCustomStep;
        private int lastCashItemHistoricalDataCount;
        /// <summary>
        /// Forces the next CashItem_UpdateAggregatorYScale call to restart the background cache
        /// build even when tick size, step and bar count are unchanged.
        /// </summary>
        public bool NeedRecalculateVolumeAnalysis;
        /// <summary>
        /// Cancels the running cache build when a new one is started.
        /// </summary>
        private CancellationTokenSource recalcClusterDataTask;

        public CashItem CashItem
        {
            get => cashItem;
            // Handlers are detached from the old item before switching, so a replaced item no
            // longer drives recalculation of this series.
            set
            {
                if (cashItem != null)
                {
                    cashItem.HistoryExpanded -= CashItem_HistoryExpanded;
                    cashItem.QuoteProcessed -= CashItem_QuoteProcessed;
                }

                cashItem = value;
                if (cashItem != null)
                {
                    cashItem.HistoryExpanded += CashItem_HistoryExpanded;
                    cashItem.QuoteProcessed += CashItem_QuoteProcessed;
                    // The timeline flags below have to be set before RecalcIndices, which reads
                    // RelativePeriodBar and DayBasedData while it builds blocks.
                    RelativePeriodBar = cashItem.historicalData.Period.Ticks;
                    // A period of -1 ticks is treated as 0, which marks the timeline as non-linear
                    // on the next statement.
                    if (RelativePeriodBar == -1)
                        RelativePeriodBar = 0;
                    relativePeriodBar = Math.Abs(cashItem.historicalData.Period.Ticks);
                    NonLinearTimeline = RelativePeriodBar == 0 ||
                        cashItem.historicalData.Aggregation.TimeScaleType == TimeScaleType.NonLinear;
                    DayBasedData = !NonLinearTimeline && cashItem.historicalData.Period >= Period.DAY1 &&
                        cashItem.historicalData.Period.BasePeriod != BasePeriod.Second;
                    // Example: a non-linear chart with a 1-second period (10,000,000 ticks)
                    // extrapolates with 100,000,000 ticks, ten seconds per bar.
                    if (NonLinearTimeline && relativePeriodBar < 10 * TimeSpan.TicksPerSecond)
                        relativePeriodBar = 10 * TimeSpan.TicksPerSecond;
                    RecalcIndices();
                    // relativePeriodChart is read only by the FindIntervalBinary fallback that
                    // estimates a position from the time elapsed since position 0.
                    relativePeriodChart = Math.Abs(cashItem.historicalData.Period.Ticks);
                }
                else
                    relativePeriodChart = 1d;
            }
        }
        private double relativePeriodChart = 1d;

        /// <summary>
        /// One entry per series position: a non-negative value is the history index of a real bar,
        /// a value -k is a filled empty bar whose left time is ZeroTimes[k], and NOT_EXIST is a
        /// left padding bar.
        /// </summary>
        public List<int> FIndexList = new List<int>();
        /// <summary>
        /// Left times of filled empty bars. Entry 0 is a placeholder 0, so the first filler gets -1
        /// and never collides with history index 0.
        /// </summary>
        public List<long> ZeroTimes = new List<long>();
        /// <summary>
        /// Raw period ticks, 0 on a non-linear timeline; FindBlockBinary divides by it to place a
        /// time inside a block.
        /// </summary>
        public long RelativePeriodBar = 1;

        /// <summary>
        /// Runs of consecutive positions that share an even time step, each holding its first
        /// position and left time, plus hole markers for collapsed gaps. They are built in history
        /// order, so they stay sorted by LeftTime as long as the history is, which
        /// FindBlockBinary's binary search needs.
        /// </summary>
        public List<ChartCashItemSeriesDataBlock> dataBlocks = new List<ChartCashItemSeriesDataBlock>();
        /// <summary>
        /// Number of empty positions placed before the first bar; change it through PaddingLeft so
        /// the mapping is rebuilt.
        /// </summary>
        public int PaddingBarsCount = 0;

        /// <summary>
        /// Replaced as a whole by CacheScreenData; a failed or cancelled pass leaves the previous
        /// storage in place.
        /// </summary>
        public ChartCashItemSeriesCacheScreenDataStorage ChartScreenData = new ChartCashItemSeriesCacheScreenDataStorage();

        public override int Count
        {
            // Counts padding and filled empty bars too, so it can exceed HistoricalDataCount.
            get => FIndexList.Count;
        }
        public int HistoricalDataCount => CashItem?.historicalData?.Count ?? 0;
        private bool calcTimeSeparators = true;
        public bool CalcTimeSeparators
        {
            get { return calcTimeSeparators; }
            set { calcTimeSeparators = value; }
        }
        /// <summary>
        /// Lets derived series turn off the incremental one-bar update in CashItem_HistoryExpanded.
        /// </summary>
        protected bool UseRecalcIndicesSmart = true;
        /// <summary>
        /// When a derived series returns true, CacheScreenData converts only the first bar's time
        /// to the chart time zone and applies the same offset to every later bar.
        /// </summary>
        protected virtual bool FastTimeConverting => false;

        public event Action IndexesRecalculated
        {
            add => indexesRecalculated = (Action)Delegate.Combine(indexesRecalculated, value);
            remove => indexesRecalculated = (Action)Delegate.Remove(indexesRecalculated, value);
        }
        public ChartCashItemSeriesSettings settings;

        /// <summary>
        /// CashItem is assigned last because its setter runs RecalcIndices, which needs settings,
        /// From, To and RangeMode to be set already.
        /// </summary>
        public ChartCashItemSeries(Chart chart, CashItem newCashItem, DateTime from, DateTime to,
            ChartCashItemSeriesSettings settings,
            ChartHistoryRangeMode customRange,
            bool loadVolumeData = true, object token = null, bool forceReload = false)
        {
            stack = chart;
            this.settings = settings;

            From = from;
            To = to;
            RangeMode = customRange;

            CashItem = newCashItem;
        }

        /// <summary>
        /// Rebuilds the whole position mapping from scratch. IndexesRecalculated is raised in the
        /// finally block, so listeners hear about it even after an early return or a swallowed
        /// exception.
        /// </summary>
        public virtual void RecalcIndices()
        {
            try
            {
                // With no history at all the existing mapping is kept unchanged.
                if (cashItem.historicalData.Count == 0)
                    return;
                // Results are built in locals and assigned only at the end, so an exception inside
                // the loop leaves the previous mapping in place.
                var indexList = new List<int>();
                var cashTimes = new List<long>(); cashTimes.Add(0);
                var dataBlocks = new List<ChartCashItemSeriesDataBlock>();
                long minTime = 0;
                long maxTime = 0;

                int historyExpandCount = CashItem_HistoryExpandCount(cashItem);

                // Except on tick periods the start is floored to the period, so a bar that began
                // just before From still counts; for example From 10:03 on 5-minute bars becomes
                // 10:00.
                var fTime = cashItem.historicalData.Period.BasePeriod == BasePeriod.Tick ?
                    From.Ticks : From.FloorTo(cashItem.historicalData.Period.Duration).Ticks;
                var tTime = To.Ticks;
                // ProcessDateInterval can adjust both bounds through the ref parameters before
                // they are used for filtering.
                Utils.ProcessDateInterval(ref fTime, ref tTime, cashItem,
                    null,
                    false, RangeMode == ChartHistoryRangeMode.Custom
                    );

                IHistoryItem first = cashItem[0];
                // Filled empty bars are spaced by the width of the first history item, not by the
                // period fields.
                long relativePeriodBar = first != null ? first.TicksRight - first.TicksLeft : 0;

                var block = default(ChartCashItemSeriesDataBlock);

                var forIndex = 0;
                ChartCashItemSeriesPaddingDataBlock paddingBlock = null;
                // Padding positions come first: one padding block and PaddingBarsCount NOT_EXIST
                // entries. Its left time is set after the loop, once the first kept bar's time is
                // known.
                if (PaddingBarsCount > 0)
                {
                    dataBlocks.Add(paddingBlock = new ChartCashItemSeriesPaddingDataBlock());
                    for (int i = 0; i < PaddingBarsCount; i++)
                        indexList.Add(NOT_EXIST);
                    forIndex += PaddingBarsCount;
                }
                // The two passes differ only in gap handling: with ShowEmptyBars short gaps get
                // filler positions, otherwise every gap becomes a hole marker.
                if (settings.ShowEmptyBars)
                {
                    IHistoryItem prevItem = null;
                    for (int index = 0; index < cashItem.historicalData.Count; index++)
                    {
                        IHistoryItem item = cashItem[index];
                        long curleft = item.TicksLeft;
                        long curright = item.TicksRight;
                        long prevright = prevItem != null ? prevItem.TicksRight : 0;

                        // A bar is kept when its left time is at or after the start and, in Custom
                        // mode only, before the end; on tick charts a bar exactly at the end time
                        // is also kept.
                        if (curleft >= fTime)
                        {
                            if (!((cashItem.historicalData.Period == Period.TICK1) ? curleft > tTime : curleft >= tTime)
                                || RangeMode != ChartHistoryRangeMode.Custom
                                )
                            {
                                // minTime takes the first kept bar's left time and maxTime the
                                // last kept bar's right time.
                                if (minTime == 0)
                                    minTime = curleft;
                                maxTime = curright;
                                if (prevItem != null && prevright < curleft)
                                {
                                    //вычиленние дыры
                                    var count = CashItem_ByCount(cashItem.historicalData.Aggregation, cashItem.historicalData.Period, prevItem, item);

                                    bool hasTradesInSession = true;

                                    // Gaps of at least historyExpandCount periods collapse into
                                    // one hole block at the current position; shorter gaps get one
                                    // filler position per empty period, and a gap with no whole
                                    // empty period marks a hole only on day-based data.
                                    if (count >= historyExpandCount && hasTradesInSession)
                                    {
                                        block = new ChartCashItemSeriesDataBlock(forIndex, prevright);
                                        block.IsHole = true;
                                        dataBlocks.Add(block);
                                        block = null;
                                    }
                                    else if (count > 0)
                                    {
                                        block = new ChartCashItemSeriesDataBlock(forIndex, curleft);
                                        dataBlocks.Add(block);

                                        // Example: 1-minute bars, previous bar 10:00 to 10:01,
                                        // current bar at 10:04, count 3: fillers at 10:01, 10:02
                                        // and 10:03 get entries -1, -2 and -3 if they are the
                                        // first fillers, and forIndex advances by 3.
                                        for (int i = 0; i < count; i++)
                                        {
                                            var newIndex = prevright + i * relativePeriodBar;
                                            cashTimes.Add(newIndex);
                                            indexList.Add((cashTimes.Count - 1) * -1);
                                            forIndex += 1;
                                        }
                                        block = null;
                                    }
                                    else if (DayBasedData)
                                    {
                                        // Here the hole marker takes the previous bar's position,
                                        // forIndex - 1, instead of the current one.
                                        block = new ChartCashItemSeriesDataBlock(forIndex - 1, prevright);
                                        block.IsHole = true;
                                        dataBlocks.Add(block);
                                        block = null;
                                    }
                                }
                                else if (DayBasedData && prevItem != null && prevright > curleft)
                                {
                                    block = null;
                                }
                                else if (cashItem.historicalData.Period.BasePeriod == BasePeriod.Year ||
                                    cashItem.historicalData.Period.BasePeriod == BasePeriod.Month)
                                {
                                    block = null;
                                }
                                // A block stays open while bars follow each other without a gap,
                                // so a run of contiguous bars is one block whose inner positions
                                // are derived by dividing by the period.
                                if (block == null)
                                {
                                    block = new ChartCashItemSeriesDataBlock(forIndex, curleft);
                                    dataBlocks.Add(block);
                                }
                                indexList.Add(index);
                                forIndex += 1;

                                prevItem = item;
                            }
                        }
                    }
                }
                else
                {
                    IHistoryItem prevItem = null;
                    for (int index = 0; index < cashItem.historicalData.Count; index++)
                    {
                        IHistoryItem item = cashItem[index];
                        long curleft = item.TicksLeft;
                        long curright = item.TicksRight;
                        long prevright = prevItem != null ? prevItem.TicksRight : 0;

                        if (curleft >= fTime)
                        {
                            if (!((cashItem.historicalData.Period == Period.TICK1) ? curleft > tTime : curleft >= tTime)
                                || RangeMode != ChartHistoryRangeMode.Custom
                                )
                            {
                                if (minTime == 0)
                                    minTime = curleft;
                                maxTime = curright;
                                // Without empty bars, any gap on a timeline with a nonzero period
                                // marks a hole at the previous position; non-linear timelines
                                // (RelativePeriodBar 0) never split blocks on gaps.
                                if (prevItem != null && prevright < curleft && RelativePeriodBar != 0)
                                {
                                    block = new ChartCashItemSeriesDataBlock(forIndex - 1, prevright);
                                    block.IsHole = true;
                                    dataBlocks.Add(block);
                                    block = null;
                                }
                                else if (DayBasedData && prevItem != null && prevright > curright)
                                {
                                    block = null;
                                }
                                else if (cashItem.historicalData.Period.BasePeriod == BasePeriod.Year ||
                                    cashItem.historicalData.Period.BasePeriod == BasePeriod.Month)
                                {
                                    block = null;
                                }
                                if (block == null)
                                {
                                    block = new ChartCashItemSeriesDataBlock(forIndex, curleft);
                                    dataBlocks.Add(block);
                                }
                                indexList.Add(index);
                                forIndex += 1;

                                prevItem = item;
                            }
                        }
                    }
                }
                // Example: 5 padding bars on 1-minute data move the left border five minutes
                // before the first kept bar, and the padding block starts there.
                if (paddingBlock != null)
                {
                    var ltimePaddingLeft = minTime - PaddingTime;
                    paddingBlock.LeftTime = ltimePaddingLeft;
                    minTime = ltimePaddingLeft;
                }

                // The lists are swapped in whole, so readers see either the old mapping or the new
                // one.
                FIndexList = indexList;
                ZeroTimes = cashTimes;
                LeftRelativeBorder = minTime;
                RightRelativeBorder = maxTime;
                this.dataBlocks = dataBlocks;
            }
            catch { }
            finally
            {
                OnIndexesRecalculated();
            }
        }

        /// <summary>
        /// Appends only the newest history bar to the existing mapping, mutating FIndexList,
        /// ZeroTimes and dataBlocks in place. It updates RightRelativeBorder but not
        /// LeftRelativeBorder, does not raise IndexesRecalculated, and swallows exceptions.
        /// </summary>
        public virtual void RecalcIndicesSmart()
        {
            try
            {
                var indexList = FIndexList;
                var cashTimes = ZeroTimes;
                var dataBlocks = this.dataBlocks;

                int historyExpandCount = CashItem_HistoryExpandCount(cashItem);

                var fTime = From.Ticks;
                var tTime = To.Ticks;
                Utils.ProcessDateInterval(ref fTime, ref tTime, cashItem,
                    null,
                    false, RangeMode == ChartHistoryRangeMode.Custom);

                IHistoryItem first = cashItem[0];
                // Filler spacing again comes from the first history item's width.
                long relativePeriodBar = first != null ? first.TicksRight - first.TicksLeft : 0;

                var block = default(ChartCashItemSeriesDataBlock);

                var forIndex = 0;
                // The next position continues after the last mapped position.
                if (dataBlocks.Count > 0)
                    forIndex = indexList.Count;

                // The newest bar is the one being appended; its predecessor is searched separately
                // because the bar right before it may lie outside the range.
                var index = cashItem.historicalData.Count - 1;
                var item = cashItem[cashItem.historicalData.Count - 1];
                var prevItem = GetIndexPrevIndex();
                var curleft = item.TicksLeft;
                var curright = item.TicksRight;
                // This takes the right edge of prevItem, so the gap test below compares the new
                // item with the bar before it.
                var prevright = prevItem != null ? prevItem.TicksRight : 0;

                if (settings.ShowEmptyBars)
                {
                    // Operator precedence makes this read as before the start, or past the end in
                    // Custom mode, the same filter RecalcIndices uses; a filtered bar leaves the
                    // mapping as it is.
                    if (curleft < fTime || ((cashItem.historicalData.Period == Period.TICK1) ? curleft > tTime : curleft >= tTime)
                        && RangeMode == ChartHistoryRangeMode.Custom
                        )
                        return;

                    // Gap handling mirrors the ShowEmptyBars branch of RecalcIndices, applied to
                    // this one pair of bars.
                    if (prevItem != null && prevright < curleft)
                    {
                        var count = CashItem_ByCount(cashItem.historicalData.Aggregation, cashItem.historicalData.Period, prevItem, item);

                        bool hasTradesInSession = true;

                        if (count >= historyExpandCount && hasTradesInSession)
                        {
                            block = new ChartCashItemSeriesDataBlock(forIndex, prevright);
                            block.IsHole = true;
                            dataBlocks.Add(block);
                            block = null;
                        }
                        else if (count > 0)
                        {
                            block = new ChartCashItemSeriesDataBlock(forIndex, curleft);
                            dataBlocks.Add(block);

                            for (int i = 0; i < count; i++)
                            {
                                var newIndex = prevright + i * relativePeriodBar;
                                cashTimes.Add(newIndex);
                                indexList.Add((cashTimes.Count - 1) * -1);
                                forIndex += 1;
                            }
                            block = null;
                        }
                        else if (DayBasedData)
                        {
                            block = new ChartCashItemSeriesDataBlock(forIndex - 1, prevright);
                            block.IsHole = true;
                            dataBlocks.Add(block);
                            block = null;
                        }
                    }
                    else if (DayBasedData && prevItem != null && prevright > curleft)
                    {
                        block = null;
                    }
                    else if (cashItem.historicalData.Period.BasePeriod == BasePeriod.Year ||
                        cashItem.historicalData.Period.BasePeriod == BasePeriod.Month)
                    {
                        block = null;
                    }
                    if (block == null)
                    {
                        block = new ChartCashItemSeriesDataBlock(forIndex, curleft);
                        dataBlocks.Add(block);
                    }
                    // forIndex is not advanced after this entry because nothing else is added in
                    // this call.
                    indexList.Add(index);
                }
                else
                {
                    if (curleft < fTime || ((cashItem.historicalData.Period == Period.TICK1) ? curleft > tTime : curleft >= tTime)
                        && RangeMode == ChartHistoryRangeMode.Custom
                        )
                        return;

                    if (prevItem != null && prevright < curleft && RelativePeriodBar != 0)
                    {
                        block = new ChartCashItemSeriesDataBlock(forIndex - 1, prevright);
                        block.IsHole = true;
                        dataBlocks.Add(block);
                        block = null;
                    }
                    else if (DayBasedData && prevItem != null && prevright > curleft)
                    {
                        block = null;
                    }
                    else if (cashItem.historicalData.Period.BasePeriod == BasePeriod.Year ||
                        cashItem.historicalData.Period.BasePeriod == BasePeriod.Month)
                    {
                        block = null;
                    }
                    if (block == null)
                    {
                        block = new ChartCashItemSeriesDataBlock(forIndex, curleft);
                        dataBlocks.Add(block);
                    }
                    indexList.Add(index);
                }
                // The right border moves to the newest bar's right edge; the left border is left
                // as it was.
                RightRelativeBorder = curright;
            }
            catch { }
        }

        /// <summary>
        /// Latest bar before the newest one, scanning from the end, whose left time falls in the From..To range (upper
        /// bound only in Custom mode).
        /// </summary>
        private IHistoryItem GetIndexPrevIndex()
        {
            // With a single history item the loop starts at -1 and null comes back, so the newest
            // bar is treated as having no predecessor.
            int hdCount = cashItem.historicalData.Count;
            if (hdCount == 0)
                return null;
            var fTime = From.Ticks;
            var tTime = To.Ticks;
            for (int i = hdCount - 2; i >= 0; i--)
            {
                IHistoryItem item = cashItem[i];
                long curleft = item.TicksLeft;
                if (curleft >= fTime)
                {
                    if (!((cashItem.historicalData.Period == Period.TICK1) ? curleft > tTime : curleft >= tTime)
                        || RangeMode != ChartHistoryRangeMode.Custom
                        )
                        return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the value of the bar at a series position, with level cast to PriceType.
        /// Padding, filler and out-of-range positions give 0, as does an empty or absent item.
        /// </summary>
        public override double GetValue(int index, int level)
        {
            double res = 0;
            if (cashItem == null || cashItem.historicalData.Count == 0)
                return res;
            var prtype = (PriceType)level;
            index = GetIndex(index, ChartCashItemSeriesGetIndexType.Exactly);
            if (index < 0)
                res = 0;
            else
            {
                res = cashItem[index, prtype];
                // Volume types are returned raw; prices go through the relative or log converter,
                // whose basis CashItem_CacheLoad sets, so that call has to happen first for those
                // modes.
                if (prtype != PriceType.Volume &&
                    prtype != PriceType.VolumeUsd &&
                    prtype != PriceType.VolumeDown
                    )
                {
                    switch (settings.DataType)
                    {
                        case ChartCashItemSeriesDataType.Relative:
                            res = settings.relativeDataConverter.Calculate(res);
                            break;
                        case ChartCashItemSeriesDataType.Log:
                            res = settings.logDataConverter.Calculate(res);
                            break;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Counts whole empty periods between two bars. Example: 1-minute bars with left times
        /// 10:00 and 10:04 give (4 - 1) / 1 = 3. Non-linear aggregation, adjacent bars and
        /// overlapping bars give 0.
        /// </summary>
        private static int CashItem_ByCount(HistoryAggregation aggregation, Period period, IHistoryItem prevItem, IHistoryItem item)
        {
            if (aggregation.TimeScaleType == TimeScaleType.NonLinear)
                return 0;
            long periodTicks = period.Ticks;
            long count = (item.TicksLeft - (prevItem.TicksLeft + periodTicks)) / periodTicks;
            return (int)(count > 0 ? count : 0);
        }

        /// <summary>
        /// Exactly returns the raw FIndexList entry, which is negative for fillers and NOT_EXIST
        /// for padding; ExactlyOrNearestNonEmpty moves right to the first real bar. Both return -1
        /// for a position outside the list.
        /// </summary>
        public int GetIndex(int index, ChartCashItemSeriesGetIndexType getIndexType = ChartCashItemSeriesGetIndexType.Exactly)
        {
            if (getIndexType == ChartCashItemSeriesGetIndexType.Exactly)
            {
                if (index < 0 || index >= FIndexList.Count)
                    return -1;
                return FIndexList[index];
            }

            //ChartCashItemSeriesGetIndexType.ExactlyOrNearestNonEmpty
            if (index < 0 || index >= FIndexList.Count)
                return -1;
            var indexRealInCashItem = FIndexList[index];
            if (indexRealInCashItem < 0)
            {
                // Example: entries [-1, -2, 7] asked at position 0 give 7; if only negative
                // entries remain up to the end, the result is -1.
                while (indexRealInCashItem < 0)
                {
                    index++;
                    if (index >= FIndexList.Count)
                        return -1;
                    indexRealInCashItem = FIndexList[index];
                }
                return indexRealInCashItem;
            }
            else
                return indexRealInCashItem;
        }

        /// <summary>
        /// Threshold of empty periods at or above which a gap collapses into a hole instead of
        /// being filled. Example: 5-minute bars give 24 * 60 / 5 = 288, one day of bars; periods
        /// from a day up to a month use the ratio of MONTH1 to the period, longer ones 12. Tick and
        /// shorter periods give 0, so every gap there becomes a hole.
        /// </summary>
        private static int CashItem_HistoryExpandCount(CashItem cashItem)
        {
            if (cashItem == null)
                return 0;
            var period = cashItem.historicalData.Period;
            if (period > Period.TICK1)
            {
                if (period < Period.DAY1)
                    return (int)(24 * Period.HOUR1.Ticks / period.Ticks);
                else if (period < Period.MONTH1)
                    return (int)(Period.MONTH1.Ticks / period.Ticks);
                else return 12;
            }
            return 0;
        }

        /// <summary>
        /// Builds a new screen-data storage for positions start to end, starting at 0 when start is
        /// negative, and replaces ChartScreenData with it. Positions past Count are extrapolated as
        /// holes, and padding positions get no entry.
        /// </summary>
        public void CacheScreenData(int start, int end, Symbol ins)
        {
            try
            {
                var period = cashItem.historicalData.Period;
                var historyAggregation = cashItem != null ? cashItem.historicalData.Aggregation : new HistoryAggregationTime(Period.MIN1);
                var res = new ChartCashItemSeriesCacheScreenDataStorage();
                var showWeekSep = false;
                var showYearSep = false;
                var showMonthSep = false;
                long minTime = 0;
                long maxTime = 0;

                // The position before start seeds the previous day, week, month and year, so the
                // first visible bar can already carry a separator.
                GetTime(start > 0 ? start - 1 : start, ref minTime, ref maxTime);
                var start0Time = Core.Instance.TimeUtils.ConvertFromUTCToTimeZone(new DateTime(minTime, DateTimeKind.Utc), stack.Model.CurrentTimeZone);
                var prevDay = start0Time.Day;
                var prevWeek = System.Globalization.CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(start0Time, System.Globalization.CalendarWeekRule.FirstDay, DayOfWeek.Monday);
                var prevMonth = start0Time.Month;
                var prevYear = start0Time.Year;
                // Allowed separator kinds depend on period: day lines up to 4 hours, week lines up
                // to a day, month lines below a month, year lines below a year.
                var showTimeSeparators = period <= Period.HOUR4;
                var showWeekSeparators = period <= Period.DAY1;
                var showMonthSeparators = period < Period.MONTH1;
                var showYearSeparators = period < Period.YEAR1;

                // Has to run before any GetValue call below, since it sets the converters' basis
                // from the screen start.
                CashItem_CacheLoad(start, ins);

                int from = Math.Max(0, start);

                long prevRight = long.MinValue;

                // A nonzero vertical scale updates the forced aggregation level and may restart
                // the background volume cache.
                if (stack.MainWindow.YScale != 0)
                    CashItem_UpdateAggregatorYScale(stack.MainWindow.YScale);

                for (int i = from; i <= end; i++)
                {
                    if (canceled)
                        return;

                    ChartCashItemSeriesCacheScreenData r = new ChartCashItemSeriesCacheScreenData();
                    GetTime(i, ref minTime, ref maxTime);
                    r.Time = minTime;
                    r.TimeRight = maxTime;
                    if (i < 0)
                        r.Hole = true;
                    // Padding positions (NOT_EXIST) produce no screen entry; fillers and positions
                    // past the end become holes.
                    var index = GetIndex(i);
                    if (index != NOT_EXIST)
                    {
                        if (index < 0)
                            r.Hole = true;
                        r.BaseIntervalIndex = index;
                        if (index >= 0 && index < cashItem.historicalData.Count)
                        {
                            var volumeAnalysisDat = cashItem.historicalData[index, SeekOriginHistory.Begin].VolumeAnalysisData;
                            // With cells merged (level above 1), the raw per-bar data is replaced:
                            // a cached aggregate looked up by the bar's left time, which matches
                            // the cache keys, a fresh snapshot for the newest bar, or nothing
                            // until the background task has cached that bar.
                            if (volumeAnalysisDat != null && VolumeAnalysisForcedAggregationLevel > 1 && stack.VolumeAnalysisRenderersSet.ClusterVisible)
                            {
                                ChartCashItemSeries_CachedVolumeRangeInfo cachedMatching;
                                bool hasCached;
                                lock (cachedVolumeInfo)
                                    hasCached = cachedVolumeInfo.TryGetValue(minTime, out cachedMatching);
                                if (hasCached)
                                {
                                    volumeAnalysisDat = cachedMatching.GetAggregatedData(VolumeAnalysisForcedAggregationLevel);
                                }
                                else if (index == cashItem.historicalData.Count - 1)
                                {
                                    volumeAnalysisDat = volumeAnalysisDat.CreateAggregatedSnapshot(
                                        TickSizeForVolumeAnalysisAggregation * VolumeAnalysisForcedAggregationLevel);
                                }
                                else
                                    volumeAnalysisDat = null;
                            }

                            r.volumeAnalysisData = volumeAnalysisDat;

                            // A footprint bar is created only when cluster display is on and
                            // volume-analysis data is available for the bar.
                            if (r.volumeAnalysisData != null && stack.VolumeAnalysisRenderersSet.ClusterVisible)
                            {
                                r.footprintBar = new BarCacheItem(r.volumeAnalysisData, stack.VolumeAnalysisRenderersSet.ClusterChartRenderer);
                                r.footprintBar.Symbol = stack.Model.Symbol;
                            }
                        }
                        if (i < 0 || index == -1)
                            r.Hole = true;
                        if (i < 0)
                        {
                            r.Time = LeftRelativeBorder + i * relativePeriodBar;
                        }
                        // For the aggregation named by VolumeHistoryAggregation.WorkType with a
                        // tick count of 1, Open and Close are filled from Ask and Bid and High and
                        // Low stay unset.
                        if (historyAggregation.Name == VolumeHistoryAggregation.WorkType && ((HistoryAggregationTick)historyAggregation).TicksCount == 1)
                        {
                            r.Open = GetValue(i, (int)PriceType.Ask);
                            r.Close = GetValue(i, (int)PriceType.Bid);
                            r.Volume = GetVolume(i);
                            r.QuoteAssetVolume = GetValue(i, (int)PriceType.QuoteAssetVolume);
                        } else {
                            r.Open = GetValue(i, (int)PriceType.Open);
                            r.High = GetValue(i, (int)PriceType.High);
                            r.Low = GetValue(i, (int)PriceType.Low);
                            r.Close = GetValue(i, (int)PriceType.Close);
                            r.Volume = GetVolume(i);
                            r.QuoteAssetVolume = GetValue(i, (int)PriceType.QuoteAssetVolume);
                        }

                        // Bars without a positive time are not converted and get placeholder day,
                        // month and year values of 1.
                        var fastTimeConverting = r.Time > 0;
                        if (fastTimeConverting)
                        {
                            if (FastTimeConverting)
                            {
                                // Example: if the first bar converts to three hours ahead of UTC,
                                // prevRight holds that offset in ticks and every later bar is
                                // shifted by it without calling the time zone conversion.
                                if (prevRight != long.MinValue)
                                    r.DateTime = new DateTime(r.Time + prevRight, DateTimeKind.Unspecified);
                                else
                                {
                                    r.DateTime = Core.Instance.TimeUtils.ConvertFromUTCToTimeZone(new DateTime(r.Time, DateTimeKind.Utc), stack.Model.CurrentTimeZone);
                                    prevRight = r.DateTime.Ticks - r.Time;
                                }
                            } else
                                r.DateTime = Core.Instance.TimeUtils.ConvertFromUTCToTimeZone(new DateTime(r.Time, DateTimeKind.Utc), stack.Model.CurrentTimeZone);

                            if (r.footprintBar != null)
                                r.footprintBar.UtcTimeTicks = r.Time;
                            r.Day = r.DateTime.Day;
                            r.Month = r.DateTime.Month;
                            r.Year = r.DateTime.Year;
                        } else {
                            r.Day = 1;
                            r.Month = 1;
                            r.Year = 1;
                        }
                        var minLow = r.Low;
                        var maxHigh = r.High;
                        // Tick bars take their range from open and close.
                        if (period == Period.TICK1)
                        {
                            minLow = Math.Min(r.Open, r.Close);
                            maxHigh = Math.Max(r.Open, r.Close);
                        }
                        // Holes never affect the range, and a zero low counts only for a bar with
                        // a positive time.
                        if (!r.Hole && minLow < res.MinLow)
                            if (minLow != 0)
                                res.MinLow = minLow;
                            else if (cashItem != null && fastTimeConverting)
                                res.MinLow = minLow;
                        if (!r.Hole && maxHigh > res.MaxHigh)
                            res.MaxHigh = maxHigh;
                        if (calcTimeSeparators)
                        {
                            // Later checks override earlier ones, so a bar that starts a new year
                            // shows a year separator over a month, week or day one. Week and month
                            // changes stay pending until a bar that also starts a new day, while a
                            // year change is shown at once.
                            bool space = prevDay != r.Day;
                            if (showTimeSeparators)
                            {
                                if (space)
                                    r.DateSeparatorType = DateSeparatorType.Day;
                            }
                            if (showWeekSeparators)
                            {
                                r.Week = System.Globalization.CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(r.DateTime, System.Globalization.CalendarWeekRule.FirstDay, DayOfWeek.Monday);
                                if (prevWeek != r.Week)
                                    showWeekSep = true;

                                if (showWeekSep && space)
                                {
                                    showWeekSep = false;
                                    r.DateSeparatorType = DateSeparatorType.Week;
                                }
                            }
                            if (showMonthSeparators)
                            {
                                if (prevMonth != r.Month)
                                    showMonthSep = true;
                                if (showMonthSep && space)
                                {
                                    showMonthSep = false;
                                    r.DateSeparatorType = DateSeparatorType.Month;
                                }
                            }
                            if (showYearSeparators)
                            {
                                if (prevYear != r.Year)
                                    showYearSep = true;
                                if (showYearSep)
                                {
                                    showYearSep = false;
                                    r.DateSeparatorType = DateSeparatorType.Year;
                                }
                            }
                        }

                        // r.Week stays 0 when week separators are off, so prevWeek then follows 0
                        // as well.
                        prevDay = r.Day;
                        prevWeek = r.Week;
                        prevMonth = r.Month;
                        prevYear = r.Year;
                        if (index > -1)
                        {
                            r.HistoryItem = this.CashItem.historicalData[index, SeekOriginHistory.Begin];
                            foreach (var indicator in stack.IndicatorRenderers.Select(_ => _.Indicator))
                            {
                                // Indicators are asked by offset from the newest bar, so the last
                                // history bar is offset 0; the first non-null appearance wins.
                                var barAppearance = indicator.GetBarAppearance(HistoricalDataCount - index - 1);
                                if (barAppearance != null)
                                {
                                    r.BarAppearance = barAppearance;
                                    break;
                                }
                            }
                        }
                        res.Add(r);
                    }
                }
                // If no bar set the range, so it is still at the starting extremes, the previous
                // range is kept.
                if (res.MinLow == double.MaxValue || res.MaxHigh == double.MinValue)
                {
                    if (ChartScreenData != null)
                    {
                        res.MinLow = ChartScreenData.MinLow;
                        res.MaxHigh = ChartScreenData.MaxHigh;
                    }
                }
                ChartScreenData = res;
                return;
            }
            catch { }
        }

        /// <summary>
        /// Aggregated volume-analysis data keyed by bar left time; written by the background task
        /// and read by CacheScreenData, both under a lock on this dictionary.
        /// </summary>
        private Dictionary<long, ChartCashItemSeries_CachedVolumeRangeInfo> cachedVolumeInfo = new Dictionary<long, ChartCashItemSeries_CachedVolumeRangeInfo>();
        private int volumeAnalysisForcedAggregationLevel = 1;

        /// <summary>
        /// Money-volume symbols report VolumeUsd and others Volume; both go through GetValue, so
        /// fillers and padding give 0.
        /// </summary>
        public double GetVolume(int index)
        {
            var vType = cashItem.historicalData.Symbol.VolumeType == SymbolVolumeType.Money ? PriceType.VolumeUsd : PriceType.Volume;
            return GetValue(index, (int)vType);
        }

        /// <summary>
        /// canceled is set first so any running CacheScreenData loop and cache build stop; clearing
        /// CashItem goes through the setter, which detaches the history handlers.
        /// </summary>
        public override void Dispose()
        {
            canceled = true;
            CashItem = null;
            settings = null;
            base.Dispose();
        }

        /// <summary>
        /// Detaches the history handlers but keeps the item, so the mapping stops following history
        /// changes while reads keep working.
        /// </summary>
        public void DisableCashItemEvents()
        {
            if (cashItem != null)
            {
                cashItem.HistoryExpanded -= CashItem_HistoryExpanded;
                cashItem.QuoteProcessed -= CashItem_QuoteProcessed;
            }
        }

        /// <summary>
        /// Width of count bars in ticks. Example: a period of 600,000,000 ticks (one minute) with
        /// count 3 gives 1,800,000,000.
        /// </summary>
        public static double GetTime(Period period, int count)
        {
            return Math.Abs(period.Ticks) * count;
        }

        private double GetTime(int count)
        {
            return GetTime(cashItem.historicalData.Period, count);
        }

        /// <summary>
        /// Gives the left and right time of a series position. A negative position, an absent item
        /// or an empty mapping gives 0 and 0.
        /// </summary>
        public void GetTime(int index, ref long lt, ref long rt)
        {
            int indexCount = FIndexList.Count;
            if (index < 0 || cashItem == null || indexCount == 0)
            {
                lt = 0;
                rt = 0;
                return;
            }

            int seriesIndex;
            if (index >= 0 && index < indexCount)
            {
                seriesIndex = index;
                index = GetIndex(index, ChartCashItemSeriesGetIndexType.Exactly);
                // Example with 3 padding bars: position 0 starts three periods before the first
                // real block and position 2 one period before it.
                if (index == NOT_EXIST)
                {
                    lt = LeftRelativeBorderIgnorePadding + (seriesIndex - PaddingBarsCount) * relativePeriodBar;
                    rt = lt + relativePeriodBar;
                }
                else if (index < 0)
                {
                    lt = ZeroTimes[index * -1];
                    rt = lt + (long)GetTime(1);
                }
                else
                {
                    lt = cashItem[index].TicksLeft;
                    rt = cashItem[index].TicksRight;
                }
            }
            else
            {
                var lastIndex = GetIndex(indexCount - 1, ChartCashItemSeriesGetIndexType.Exactly);
                if (lastIndex >= 0)
                {
                    lt = cashItem[lastIndex].TicksLeft + relativePeriodBar * (index - indexCount + 1);
                    rt = lt + relativePeriodBar;
                }
            }
        }

        /// <summary>
        /// Поиск по времени интервала, в котором располагается это время при помощи бин поиска
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public int FindIntervalBinary(long time)
        {
            // Binary search over positions by left time, narrowing until bottom and top are equal
            // or adjacent; an empty series gives -1.
            int top = this.Count - 1;
            int bottom = 0;
            long dataTime = 0;
            long dataRightTime = 0;

            while ((top - bottom) > 1)
            {
                int center = bottom + ((top - bottom) / 2);

                GetTime(center, ref dataTime, ref dataRightTime);

                if (time >= dataTime)
                    bottom = center;
                else
                    top = center;
            }

            if (top - bottom == 0)
            {
                GetTime(bottom, ref dataTime, ref dataRightTime);
                // A right time exactly one tick before the left time is treated as zero width.
                if ((dataTime - dataRightTime) == 1)
                    dataRightTime = dataTime;
                if (time >= dataTime && time <= dataRightTime)
                    return bottom;
                else
                    if (bottom > 0)
                    return (bottom - 1);
                else
                    return -1;
            }
            else if (top - bottom == 1)
            {
                GetTime(bottom, ref dataTime, ref dataRightTime);
                long dataTime2 = 0;
                long dataRightTime2 = 0;
                GetTime(top, ref dataTime2, ref dataRightTime2);
                if ((dataTime - dataRightTime) == 1)
                    dataRightTime = dataTime;
                if ((dataTime2 - dataRightTime2) == 1)
                    dataRightTime2 = dataTime2;
                // Checks run in order: inside bottom, inside top, between the two left times
                // (bottom), then the fallbacks.
                if (time >= dataTime && time <= dataRightTime)
                    return bottom;
                else if (time >= dataTime2 && time <= dataRightTime2)
                    return top;
                else if (time > dataTime && time < dataTime2)
                    return bottom;
                else
                    if (cashItem != null && cashItem.historicalData.Period < Period.TICK1 &&
                        top == cashItem.historicalData.Count - 1)
                    return top;
                else if (time > dataRightTime)
                    return -1;
                else
                    if (bottom > 0)
                    return (bottom - 1);
                else
                {
                    // The last resort estimates a position from the time since position 0 divided
                    // by the chart period; e.g. 90 seconds after it on 1-minute bars gives 1.
                    long zeroDataTime = 0;
                    long dummy = 0;
                    GetTime(0, ref zeroDataTime, ref dummy);
                    return (int)((time - zeroDataTime) / (double)relativePeriodChart);
                }
            }
            return -1;
        }

        /// <summary>
        /// Поиск по времени интервала, в котором располагается это время при помощи бин поиска, с поддержкой цельных блоков (ширина блока - ширина равномерной временной шкалы - точек на 1 день, и скачки по блокам, бара для разных дней несравнимы)
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public double FindBlockBinary(long time, PointConverterSettings settings = null)
        {
            // Finds the last block whose left time is at or before time, then steps inside it by
            // the period. Example: a block at position 10 starting 10:00 on 1-minute bars maps
            // 10:02:30 to 12.5. With no blocks the result is 0.
            if (dataBlocks.Count == 0)
                return 0;

            int left = 0;
            int right = dataBlocks.Count - 1;

            while ((right - left) > 1)
            {
                int center = left + ((right - left) / 2);
                var dataTime = dataBlocks[center].LeftTime;

                if (time >= dataTime)
                    left = center;
                else
                    right = center;
            }

            ChartCashItemSeriesDataBlock block = null;
            if (right == left)
                block = dataBlocks[right];
            else if (right - left == 1)
            {
                var rightBlo = dataBlocks[right];
                block = rightBlo.LeftTime <= time ? rightBlo : dataBlocks[left];
            }

            // A time inside a hole maps to the hole's position, or with showRightBorder to the
            // larger of the two block positions the search ended on.
            if (block.IsHole)
            {
                if (settings != null && settings.showRightBorder)
                    return Math.Max(dataBlocks[right].LeftIndex, dataBlocks[left].LeftIndex);
                else
                    return block.LeftIndex;
            }

            return block.LeftIndex + (time - block.LeftTime) / (double)RelativePeriodBar;
        }

        /// <summary>
        /// Turns a time into a fractional position. Example: 30 seconds before the left border on
        /// 1-minute bars gives -0.5. Tick and non-linear timelines interpolate between real bar
        /// times; other timelines use the block search.
        /// </summary>
        public double FindIntervalExactly(long time, PointConverterSettings settings = null)
        {
            if (time < LeftRelativeBorder)
                return (double)(time - LeftRelativeBorder) / relativePeriodBar;

            // Past the right border, positions continue by the period from Count, or from Count -
            // 1 on tick charts.
            if (time >= RightRelativeBorder)
            {
                if (cashItem.historicalData.Period >= Period.TICK1 || time > RightRelativeBorder)
                {
                    return (cashItem != null && cashItem.historicalData.Period == Period.TICK1 ? Count - 1 : Count) +
                        (double)(time - RightRelativeBorder) / relativePeriodBar;
                }
            }

            // Tick bars: the fraction runs from this bar's left time to the next bar's left time.
            if (cashItem.historicalData.Period == Period.TICK1)
            {
                var intervalIndex = FindIntervalBinary(time);
                long timeLeft = 0;
                long dummy = 0;
                GetTime(intervalIndex, ref timeLeft, ref dummy);
                var bottom = timeLeft;

                GetTime(intervalIndex + 1, ref timeLeft, ref dummy);
                var top = timeLeft;

                if (top == bottom)
                    return intervalIndex;

                long diff = time - bottom;
                return intervalIndex + (double)diff / (top - bottom);
            }
            // Non-linear bars: the fraction runs within the bar's own span; past its right edge
            // the gap up to the next bar is used instead, and at or beyond the next bar the result
            // is capped at 1.
            if (NonLinearTimeline)
            {
                var intervalIndex = FindIntervalBinary(time);
                long bottomTime = 0;
                long maxRightTime = 0;
                GetTime(intervalIndex, ref bottomTime, ref maxRightTime);
                var bottom = bottomTime;

                var top = maxRightTime;

                long diff = time - bottom;
                if (top == bottom)
                    return intervalIndex;

                var res = (double)diff / (top - bottom);
                if (res > 1)
                {
                    GetTime(intervalIndex + 1, ref bottomTime, ref maxRightTime);
                    if (time < bottomTime)
                        res = diff / (double)(bottomTime - bottom);
                    else
                        res = 1;
                }
                return intervalIndex + res;

            }
            return FindBlockBinary(time, settings);
        }

        /// <summary>
        /// Inverse of FindIntervalExactly. Example: position 2.5 on linear 1-minute bars gives bar
        /// 2's left time plus 30 seconds; positions below 0 or from the count on are extrapolated
        /// from the borders.
        /// </summary>
        public long FindTimeExactly(double barIndex)
        {
            long periodBar = relativePeriodBar;

            var count = cashItem != null && cashItem.historicalData.Period == Period.TICK1 ? Count - 1 : Count;
            if (barIndex < 0)
                return (long)(LeftRelativeBorder + barIndex * periodBar);
            else if (barIndex >= count)
                return (long)((barIndex - count) * periodBar + RightRelativeBorder);
            else
            {
                var intervalIndex = (int)barIndex;
                long timeRes = 0;
                long timeRightRes = 0;
                GetTime(intervalIndex, ref timeRes, ref timeRightRes);
                var timeLeft = timeRes;

                // The step inside a bar comes from the next bar on tick charts and from the bar's
                // own span on non-linear timelines.
                if (cashItem.historicalData.Period == Period.TICK1)
                {
                    GetTime(intervalIndex + 1, ref timeRes, ref timeRightRes);
                    periodBar = timeRes - timeLeft;
                }
                else if (NonLinearTimeline)
                {
                    GetTime(intervalIndex, ref timeRes, ref timeRightRes);
                    periodBar = timeRightRes - timeLeft;
                }

                return timeLeft + (long)((barIndex - intervalIndex) * periodBar);
            }
        }

        private void OnIndexesRecalculated()
        {
            DelegateExtensions.InvokeSafely(indexesRecalculated);
        }

        /// <summary>
        /// The incremental path is taken only when exactly one bar was added and the history is
        /// over TOO_MUCH_BARS; every other change rebuilds fully.
        /// </summary>
        private void CashItem_HistoryExpanded(CashItem cashItem, int prevCount, int newCount)
        {
            if (UseRecalcIndicesSmart && newCount == prevCount + 1 && cashItem.historicalData.Count > TOO_MUCH_BARS)
            {
                RecalcIndicesSmart();
            }
            else
            {
                RecalcIndices();
            }
        }

        /// <summary>
        /// On non-linear timelines the right border follows the newest bar's right edge on every
        /// quote, without a full recalculation.
        /// </summary>
        private void CashItem_QuoteProcessed(CashItem obj)
        {
            if (NonLinearTimeline && obj.historicalData.Count > 0)
                RightRelativeBorder = obj[obj.historicalData.Count - 1].TicksRight;
        }

        /// <summary>
        /// Picks the basis for relative and log price display and stores it in both converters.
        /// BeginOfScreen uses the open of the first real bar at or after position start + 1 (or of
        /// the first mapped entry when start is negative), BeginOfData the first mapped entry,
        /// BeginOfDay the symbol's Open; a zero open leaves the basis 0.
        /// </summary>
        private void CashItem_CacheLoad(int start, Symbol ins)
        {
            double open = 0;
            double _basis = 0;
            int hisBarNumb = FIndexList.Count > 0 ? FIndexList[0] : -1;

            ChartCashItemSeriesDataTypeBasisType basisType = settings.BasisType;
            switch (basisType)
            {
                case ChartCashItemSeriesDataTypeBasisType.BeginOfScreen:
                    if (start >= 0)
                    {
                        start = GetIndex(start + 1, ChartCashItemSeriesGetIndexType.ExactlyOrNearestNonEmpty);
                        if (start >= 0)
                        {
                            open = cashItem[start, PriceType.Open];
                            if (open != 0)
                            {
                                _basis = open;
                            }
                        }
                    }
                    else if (hisBarNumb != -1)
                    {
                        open = cashItem[hisBarNumb, PriceType.Open];
                        if (open != 0)
                        {
                            _basis = open;
                        }
                    }
                    break;

                case ChartCashItemSeriesDataTypeBasisType.BeginOfData:
                    if (hisBarNumb != -1)
                    {
                        _basis = cashItem[hisBarNumb, PriceType.Open];
                    }
                    break;

                case ChartCashItemSeriesDataTypeBasisType.BeginOfDay:
                    if (ins != null)
                    {
                        open = ins.Open;
                        if (open != 0)
                        {
                            _basis = open;
                        }
                    }
                    break;
            }
            settings.logDataConverter.BasisValue = settings.relativeDataConverter.BasisValue = _basis;
        }

        /// <summary>
        /// Example: 5 padding bars on 1-minute data give 3,000,000,000 ticks.
        /// </summary>
        public long PaddingTime => PaddingBarsCount * relativePeriodBar;

        /// <summary>
        /// The first real block's left time when a padding block leads, otherwise
        /// LeftRelativeBorder; GetTime measures padding positions from it.
        /// </summary>
        public long LeftRelativeBorderIgnorePadding
        {
            get
            {
                if (PaddingBarsCount > 0 && dataBlocks[0] is ChartCashItemSeriesPaddingDataBlock && dataBlocks.Count > 1)
                    return dataBlocks[1].LeftTime;
                return LeftRelativeBorder;
            }
        }

        /// <summary>
        /// Rebuilds the whole mapping with count padding positions in front.
        /// </summary>
        public void PaddingLeft(int count, bool clearPrev = true)
        {
            PaddingBarsCount = count;
            RecalcIndices();
        }

        public int VolumeAnalysisForcedAggregationLevel { get => volumeAnalysisForcedAggregationLevel; set => volumeAnalysisForcedAggregationLevel = value; }

        /// <summary>
        /// Multiplies the level by 10 until a merged cell is at least MIN_PX_CELL_Y_SIZE pixels
        /// tall, stopping at 1000. Example: yScale times tick size of 0.125 gives 1.25 at 10 and
        /// 12.5 at 100, so 100. Returns 1 when settings forbid forced aggregation.
        /// </summary>
        private int UpdateVolumeAnalysisForcedAggregationLevel(double yScale)
        {
            if (settings != null && !settings.AllowVolumeAnalysisForcedAggregationLevel)
                return 1;
            var tickSie = TickSizeForVolumeAnalysisAggregation;

            var forcedScaleLevel = 1;
            double yLevelScale = yScale * tickSie * forcedScaleLevel;
            while (yLevelScale < MIN_PX_CELL_Y_SIZE && forcedScaleLevel < 1000)
            {
                forcedScaleLevel *= 10;
                yLevelScale = yScale * tickSie * forcedScaleLevel;
            }
            return forcedScaleLevel;
        }

        /// <summary>
        /// Example: tick size 0.25 with custom step 2 gives 0.5; a symbol minimum of 1 raises it to
        /// 1.
        /// </summary>
        internal double TickSizeForVolumeAnalysisAggregation
        {
            get
            {
                var tickSie = stack.Model.CurrentSymbolTickSize;
                tickSie *= stack.VolumeAnalysisRenderersSet.GeneralSettings.CustomStep;
                if (!double.IsNaN(stack.Model.Symbol.MinVolumeAnalysisTickSize))
                    tickSie = Math.Max(tickSie, stack.Model.Symbol.MinVolumeAnalysisTickSize);
                return tickSie;
            }
        }

        /// <summary>
        /// Runs on a background task: walks from the second-newest bar back to the first, checks
        /// for cancellation on each bar, and caches aggregates without replacing existing entries.
        /// The newest bar is left out because CacheScreenData aggregates it live.
        /// </summary>
        private void CashItem_CachedVolumeAnalysisInfo(CancellationToken stoppingToken)
        {
            if (cashItem == null || canceled)
                return;
            var tickSie = TickSizeForVolumeAnalysisAggregation;

            for (int i = cashItem.historicalData.Count - 2; i >= 0; i--)
            {
                if (stoppingToken.IsCancellationRequested)
                    return;

                IHistoryItem item = cashItem.historicalData[i, SeekOriginHistory.Begin];
                if (item.VolumeAnalysisData != null)
                {
                    // A bar whose predecessor has no volume-analysis data is skipped, except the
                    // first bar.
                    if (i > 0 && cashItem.historicalData[i - 1, SeekOriginHistory.Begin].VolumeAnalysisData == null)
                        continue;

                    lock (cachedVolumeInfo)
                    {
                        if (!cachedVolumeInfo.ContainsKey(item.TicksLeft))
                            cachedVolumeInfo[item.TicksLeft] = new ChartCashItemSeries_CachedVolumeRangeInfo(
                                item.VolumeAnalysisData,
                                tickSie);
                    }
                }
            }
        }

        /// <summary>
        /// Recomputes the forced level on every call, and restarts the background cache when tick
        /// size, custom step or bar count changed or a rebuild was requested.
        /// </summary>
        private void CashItem_UpdateAggregatorYScale(double yScale)
        {
            VolumeAnalysisForcedAggregationLevel = UpdateVolumeAnalysisForcedAggregationLevel(yScale);
            var tickSie = stack.Model.CurrentSymbolTickSize;
            var customStep = stack.VolumeAnalysisRenderersSet.GeneralSettings.CustomStep;
            var count = cashItem.historicalData.Count;

            if (lastTickSize != tickSie
                || lastCustomStep != customStep
                || lastCashItemHistoricalDataCount != count
                || NeedRecalculateVolumeAnalysis)
            {
                // Only tick size or step changes clear stored entries; a new bar count keeps them,
                // since entries are keyed by bar left time and the task skips keys already
                // present.
                if (lastTickSize != tickSie
                    || lastCustomStep != customStep)
                    lock (cachedVolumeInfo)
                        cachedVolumeInfo.Clear();
                NeedRecalculateVolumeAnalysis = false;
                // The previous build is cancelled before a new token source replaces it.
                recalcClusterDataTask?.Cancel();
                recalcClusterDataTask = new CancellationTokenSource();
                if (stack.VolumeAnalysisRenderersSet.ClusterVisible)
                {
                    // The cache is built in the background and read by CacheScreenData under a
                    // lock on the cache.
                    Task.Run(() => CashItem_CachedVolumeAnalysisInfo(recalcClusterDataTask.Token));
                }

            }
            // Recorded even when nothing was restarted, so the next call compares against the
            // current values.
            lastTickSize = tickSie;
            lastCustomStep = customStep;
            lastCashItemHistoricalDataCount = count;
        }
    }
}
