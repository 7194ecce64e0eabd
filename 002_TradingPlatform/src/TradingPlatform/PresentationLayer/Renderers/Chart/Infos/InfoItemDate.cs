/*
 * Shows the date a bar opens on, converted from the series' start ticks into the chart's current
 * time zone. The date uses the current culture's short date pattern.
 */
using System;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Infos {
    class InfoItemDate : ChartInfoItem {
        #region Properties

        protected override string LongName { get { return BusinessLayer.loc.key(j.ll.겨걗()); } }
        protected override string ShortName { get { return BusinessLayer.loc.key(j.ll.걉걱()); } }

        #endregion //Properties

        #region Constructors

        public InfoItemDate(Chart chart) : base(chart) {
        }

        #endregion //Constructors

        #region Methods

        public override string GetFormattedValue(int index, bool useShortFormat) {
            if (InfoItemData.IsOutOfRange(index, this.Series))
                return base.GetFormattedValue(index, useShortFormat);

            long time = 0;
            long timeEnd = 0;
            // The time zone shift can move a bar that starts near midnight onto a neighbouring
            // date.
            this.Series.GetTime(index, ref time, ref timeEnd);

            return Core.Instance.TimeUtils.ConvertFromUTCToTimeZone(new DateTime(time), this.chart.Model.CurrentTimeZone).ToShortDateString();
        }

        #endregion //Methods
    }

}
