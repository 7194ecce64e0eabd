/*
 * Shows the series value read with selector 0 for a bar. InfoItemData.FormatValue formats it, so
 * the series data type decides between relative, log-reverted or plain price output.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Infos {
    class InfoItemValue : ChartInfoItem {
        #region Properties

        protected override string LongName { get { return BusinessLayer.loc.key(j.ll.걺걔()); } }
        protected override string ShortName { get { return BusinessLayer.loc.key(j.ll.겨겭()); } }

        #endregion //Properties

        #region Constructors

        public InfoItemValue(Chart chart) : base(chart) {
        }

        #endregion //Constructors

        #region Methods

        public override string GetFormattedValue(int index, bool useShortFormat) {
            if (InfoItemData.IsOutOfRange(index, this.Series))
                return base.GetFormattedValue(index, useShortFormat);

            // The same helper serves the high, low and open items, so a change there alters all
            // four.
            return InfoItemData.FormatValue(this.Series.GetValue(index, 0), this.Series, this.Instrument, this.chart.Model);
        }

        #endregion //Methods
    }
}
