/*
 * Shows the series value read with selector 3 for a bar. InfoItemData.FormatValue formats it, so
 * the series data type decides between relative, log-reverted or plain price output.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Infos {
    class InfoItemValueHigh : ChartInfoItem {
        #region Properties

        protected override string LongName { get { return BusinessLayer.loc.key(j.ll.겇겦()); } }
        protected override string ShortName { get { return BusinessLayer.loc.key(j.ll.걉겄()); } }

        #endregion //Properties

        #region Constructors

        public InfoItemValueHigh(Chart chart) : base(chart) {
        }

        #endregion //Constructors

        #region Methods

        public override string GetFormattedValue(int index, bool useShortFormat) {
            if (InfoItemData.IsOutOfRange(index, this.Series))
                return base.GetFormattedValue(index, useShortFormat);

            // Selector 3 is also the value the percent change item compares between consecutive
            // bars.
            return InfoItemData.FormatValue(this.Series.GetValue(index, 3), this.Series, this.Instrument, this.chart.Model);
        }

        #endregion //Methods
    }
}
