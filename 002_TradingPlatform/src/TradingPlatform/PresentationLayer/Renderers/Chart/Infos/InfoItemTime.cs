/*
 * Shows the time of day a bar opens, converted into the chart's current time zone and formatted
 * with the current culture's long time pattern. Aggregations or history periods too coarse for a
 * time of day get fallback text.
 */
using System;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Infos {
    class InfoItemTime : ChartInfoItem {
        #region Properties

        protected override string LongName { get { return BusinessLayer.loc.key(j.ll.걼걯()); } }
        protected override string ShortName { get { return BusinessLayer.loc.key(j.ll.겏()); } }

        #endregion //Properties

        #region Constructors

        public InfoItemTime(Chart chart) : base(chart) {
        }

        #endregion //Constructors

        #region Methods

        public override string GetFormattedValue(int index, bool useShortFormat) {
            HistoryAggregationTime aggregation = this.chart.Model.Aggregation as HistoryAggregationTime;
            // Week and Month time aggregations are rejected before the range check, so they get
            // this text even for out-of-range indexes.
            if (aggregation != null && (aggregation.Period.BasePeriod == BasePeriod.Week || aggregation.Period.BasePeriod == BasePeriod.Month))
                return j.ll.걺걇();

            if (InfoItemData.IsOutOfRange(index, this.Series))
                return base.GetFormattedValue(index, useShortFormat);

            // If CashItem is null the period is null, the checks below are skipped, and the time
            // is shown.
            Period? period = this.Series.CashItem?.historicalData.Period;

            // Year and Day base periods also get fallback text. The TICK1 comparison keeps tick
            // data out of this branch.
            if (period.HasValue && period != Period.TICK1 && (period.Value.BasePeriod == BasePeriod.Year || period.Value.BasePeriod == BasePeriod.Day))
                return j.ll.걺걇();

            long time = 0;
            long timeEnd = 0;
            this.Series.GetTime(index, ref time, ref timeEnd);

            return Core.Instance.TimeUtils.ConvertFromUTCToTimeZone(new DateTime(time), chart.Model.CurrentTimeZone).ToLongTimeString();
        }

        #endregion //Methods
    }
}
