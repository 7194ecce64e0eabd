/*
 * Shows the gap between the series values read with selectors 1 and 2 as a percentage of the
 * second, rounded to two decimals. The item starts hidden, and its labels reuse the spread keys
 * plus a suffix.
 */
using System;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Infos {
    class InfoItemBidAskSpreadInPercents : ChartInfoItem {
        #region Properties

        protected override string ShortName { get { return j.ll.겨겑() + BusinessLayer.loc.key(j.ll.걩걜()) + j.ll.걳겓() + BusinessLayer.loc.key(j.ll.겨갽()) + j.ll.겨갿(); } }
        protected override string LongName { get { return j.ll.겨겑() + BusinessLayer.loc.key(j.ll.걺걑()) + j.ll.걳겓() + BusinessLayer.loc.key(j.ll.걺겖()) + j.ll.겨갿(); } }

        #endregion //Properties

        #region Constructors

        public InfoItemBidAskSpreadInPercents(Chart chart) : base(chart) {
            this.Visible = false;
        }

        #endregion //Constructors

        #region Methods

        public override string GetFormattedValue(int index, bool useShortFormat) {
            if (InfoItemData.IsOutOfRange(index, this.Series))
                return base.GetFormattedValue(index, useShortFormat);

            double first = this.Series.GetValue(index, 1);
            double second = this.Series.GetValue(index, 2);

            // First 102 and second 100 give 2 × 100 / 100 = 2, while first 100.5 and second 100
            // give 0.5. The text uses the current culture's decimal separator.
            return Math.Round(((((first - second) * 100) / second)), 2).ToString(System.Globalization.CultureInfo.CurrentCulture);
        }

        #endregion //Methods 
    }
}
