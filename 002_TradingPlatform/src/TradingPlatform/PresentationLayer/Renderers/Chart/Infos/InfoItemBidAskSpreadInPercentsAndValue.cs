/*
 * Shows the series values read with selectors 1 and 2 side by side, each formatted as a price,
 * with nothing subtracted or divided. The item starts hidden.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Infos {
    class InfoItemBidAskSpreadInPercentsAndValue : ChartInfoItem {
        #region Properties

        protected override string ShortName { get { return BusinessLayer.loc.key(j.ll.걩걜()) + j.ll.걳겓() + BusinessLayer.loc.key(j.ll.겨갽()); } }
        /// <summary>
        /// Only the long label carries the extra trailing piece; the short label stops after the
        /// second key.
        /// </summary>
        protected override string LongName { get { return BusinessLayer.loc.key(j.ll.걺걑()) + j.ll.걳겓() + BusinessLayer.loc.key(j.ll.걺겖()) + j.ll.겨겼(); } }

        #endregion //Properties

        #region Constructors

        public InfoItemBidAskSpreadInPercentsAndValue(Chart chart) : base(chart) {
            this.Visible = false;
        }

        #endregion //Constructors

        #region Methods

        public override string GetFormattedValue(int index, bool useShortFormat) {
            if (InfoItemData.IsOutOfRange(index, this.Series))
                return base.GetFormattedValue(index, useShortFormat);

            double first = this.Series.GetValue(index, 1);
            double second = this.Series.GetValue(index, 2);
            Symbol symbol = chart.Model.Symbol;

            // The same separator string joins the two prices here as it joins the keys in the
            // labels.
            return symbol.FormatPrice(first) + j.ll.걳겓() + symbol.FormatPrice(second);
        }

        #endregion //Methods
    }
}
