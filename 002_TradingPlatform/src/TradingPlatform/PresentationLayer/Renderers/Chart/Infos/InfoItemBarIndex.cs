/*
 * Reports a bar's position counted back from the newest bar of the main series. Indexes outside
 * the series get the base fallback text.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Infos {
    class InfoItemBarIndex : ChartInfoItem {
        #region Properties

        protected override string LongName { get { return BusinessLayer.loc.key(j.ll.건걋()); } }
        protected override string ShortName { get { return BusinessLayer.loc.key(j.ll.걉겷()); } }

        #endregion //Properties

        #region Constructors

        public InfoItemBarIndex(Chart chart) : base(chart) {
        }

        #endregion //Constructors

        #region Methods

        public override string GetFormattedValue(int index, bool useShortFormat) {
            if (InfoItemData.IsOutOfRange(index, this.Series))
                return base.GetFormattedValue(index, useShortFormat);

            // With 100 bars, index 99 gives 0 and index 0 gives 99.
            return (this.Series.Count - 1 - index).ToString();
        }

        #endregion //Methods
    }

}
