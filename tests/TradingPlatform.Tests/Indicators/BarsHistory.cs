/*
 * Builds a one-minute history in memory for indicator tests: each Add appends a bar timed Start
 * plus as many minutes as bars already held, with its open equal to its close and a volume of 60
 * unless one is given.
 */
using System;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.Tests.Indicators
{
    /// <summary>A history the test fills bar by bar (one-minute bars from a fixed start).</summary>
    internal sealed class BarsHistory : HistoricalData
    {
        private static readonly DateTime Start = new DateTime(2026, 12, 11, 14, 30, 0, DateTimeKind.Utc);

        public BarsHistory()
            : base(new HistoryRequestParameters { Aggregation = new HistoryAggregationTime(Period.MIN1), Period = Period.MIN1 })
        {
        }

        protected override bool NeedSubscribe => false;

        /// <summary>
        /// The bar time comes from Count before the add, so the third bar (Count 2) gets Start plus
        /// two minutes; because open equals close, every bar has zero body.
        /// </summary>
        public void Add(double high, double low, double close, double volume = 60) =>
            this.AddNewItem(new HistoryItemBar
            {
                TicksLeft = Start.AddMinutes(this.Count).Ticks,
                Open = close,
                High = high,
                Low = low,
                Close = close,
                Volume = volume,
                Ticks = 1
            });
    }
}
