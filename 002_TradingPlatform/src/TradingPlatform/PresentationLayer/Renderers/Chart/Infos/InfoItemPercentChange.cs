/*
 * Shows the percentage move of the series value read with selector 3 from the previous bar to this
 * one, rounded to two decimals. Both bars must lie inside the series, so the first bar always gets
 * the base fallback text.
 */
using System;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Infos {
    class InfoItemPercentChange : ChartInfoItem {
        #region Properties

        protected override string LongName { get { return BusinessLayer.loc.key(j.ll.걺걒()); } }
        protected override string ShortName { get { return BusinessLayer.loc.key(j.ll.겨겎()); } }

        #endregion //Properties

        #region Constructors

        public InfoItemPercentChange(Chart chart) : base(chart) {
        }

        #endregion //Constructors

        #region Methods

        public override string GetFormattedValue(int index, bool useShortFormat) {
            if (InfoItemData.IsOutOfRange(index, this.Series) || InfoItemData.IsOutOfRange(index - 1, this.Series))
                return base.GetFormattedValue(index, useShortFormat);

            double previousValue = this.Series.GetValue(index - 1, 3);
            double currentValue = this.Series.GetValue(index, 3);

            // On Log series both values are reverted through the series' log converter first, so
            // the change is measured on reverted numbers.
            if (this.Series.settings.DataType == ChartCashItemSeriesDataType.Log) {
                previousValue = this.Series.settings.logDataConverter.Revert(previousValue);
                currentValue = this.Series.settings.logDataConverter.Revert(currentValue);
            }

            // Previous 100 and current 103 give 3. Dividing by the absolute previous value keeps
            // the sign tied to the direction of the move: previous -50 and current -40 give +20.
            double change = Math.Round((currentValue - previousValue) / Math.Abs(previousValue) * 100, 2);

            // The change is computed before this check, but it is returned only for a nonzero
            // previous value; otherwise the fallback text comes back.
            if (previousValue != 0)
                return change.ToString(j.ll.겨겁());

            return j.ll.걺걇();
        }

        #endregion //Methods
    }

}
