/*
 * Shows the spread between the series values read with selectors 1 and 2 as a tick count, which
 * the symbol formats as an offset. The item starts hidden. Its labels use the spread keys with
 * distinct short and long suffixes.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Infos {
    class InfoItemBidAskSpreadInPips : ChartInfoItem {
        #region Properties

        protected override string ShortName { get { return j.ll.겨겑() + BusinessLayer.loc.key(j.ll.걩걜()) + j.ll.걳겓() + BusinessLayer.loc.key(j.ll.겨갽()) + j.ll.겨걐(); } }
        protected override string LongName { get { return j.ll.겨겑() + BusinessLayer.loc.key(j.ll.걺걑()) + j.ll.걳겓() + BusinessLayer.loc.key(j.ll.걺겖()) + j.ll.겨겟(); } }

        #endregion //Properties

        #region Constructors

        public InfoItemBidAskSpreadInPips(Chart chart) : base(chart) {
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

            // CalculateTicks gets the second value first and the first value second, and
            // FormatOffset gets null as its second argument. No rounding to the model tick size
            // happens here.
            return symbol.FormatOffset(symbol.CalculateTicks(second, first), null);
        }

        #endregion //Methods
    }
}
