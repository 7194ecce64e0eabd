/*
 * Shows the series value read with selector 13 through the Format extension. It is the only item
 * here that passes useShortFormat on rather than ignoring it.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Infos {
    class InfoItemValueClose : ChartInfoItem {
        #region Properties

        protected override string LongName { get { return BusinessLayer.loc.key(j.ll.걼겻()); } }
        protected override string ShortName { get { return BusinessLayer.loc.key(j.ll.겨겏()); } }

        #endregion //Properties

        #region Constructors

        public InfoItemValueClose(Chart chart) : base(chart) {
        }

        #endregion //Constructors

        #region Methods

        public override string GetFormattedValue(int index, bool useShortFormat) {

            if (InfoItemData.IsOutOfRange(index, this.Series))
                return base.GetFormattedValue(index, useShortFormat);

            // Zero goes to Format as its first argument; out-of-range indexes have already
            // returned the base fallback text.
            return this.Series.GetValue(index, 13).Format(0, useShortFormat);
        }

        #endregion //Methods
    }
}
