/*
 * Shows the series value read with selector 2 for a bar. InfoItemData.FormatValue formats it, so
 * the series data type decides between relative, log-reverted or plain price output.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Infos {
    class InfoItemValueOpen : ChartInfoItem {
        #region Properties

        protected override string LongName { get { return BusinessLayer.loc.key(j.ll.걺겖()); } }
        protected override string ShortName { get { return BusinessLayer.loc.key(j.ll.겨갽()); } }

        #endregion //Properties

        #region Constructors

        public InfoItemValueOpen(Chart chart) : base(chart) {
        }

        #endregion //Constructors

        #region Methods

        public override string GetFormattedValue(int index, bool useShortFormat) {
            if (InfoItemData.IsOutOfRange(index, this.Series))
                return base.GetFormattedValue(index, useShortFormat);

            // Selector 2 is also the value the spread items subtract and the divisor of the
            // percentage spread.
            return InfoItemData.FormatValue(this.Series.GetValue(index, 2), this.Series, this.Instrument, this.chart.Model);
        }

        #endregion //Methods
    }
}
