/*
 * Shows the difference between the series values read with selectors 1 and 2, rounded to the
 * model's current tick size and formatted as a price. The item starts hidden. Its labels join
 * localized keys with fixed separators.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Infos {
    class InfoItemBidAskSpread : ChartInfoItem {
        #region Properties

        protected override string ShortName { get { return j.ll.겨겑() + BusinessLayer.loc.key(j.ll.걩걜()) + j.ll.걳겓() + BusinessLayer.loc.key(j.ll.겨갽()); } }
        protected override string LongName { get { return j.ll.겨겑() + BusinessLayer.loc.key(j.ll.걺걑()) + j.ll.걳겓() + BusinessLayer.loc.key(j.ll.걺겖()); } }

        #endregion //Properties

        #region Constructors

        public InfoItemBidAskSpread(Chart chart) : base(chart) {
            this.Visible = false;
        }

        #endregion //Constructors

        #region Methods

        public override string GetFormattedValue(int index, bool useShortFormat) {
            if (InfoItemData.IsOutOfRange(index, this.Series))
                return base.GetFormattedValue(index, useShortFormat);

            double first = this.Series.GetValue(index, 1);
            double second = this.Series.GetValue(index, 2);

            Symbol symbol = this.chart.Model.Symbol;

            // With first 1.2050, second 1.2030 and a tick size of 0.0001, the rounded spread is
            // 0.0020 before formatting.
            double spread = symbol.RoundPriceToTickSize(first - second, this.chart.Model.CurrentSymbolTickSize);

            return symbol.FormatPrice(spread);
        }

        #endregion //Methods
    }
}
