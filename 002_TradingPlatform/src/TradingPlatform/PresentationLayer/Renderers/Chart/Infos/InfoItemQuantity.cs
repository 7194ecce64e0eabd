/*
 * Shows the series value read with selector 12 as a quantity. The chart's value provider formats
 * it, in lots or not according to Chart.DisplayQuantityInLots.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Infos {
    class InfoItemQuantity : ChartInfoItem {
        public InfoItemQuantity(Chart chart) : base(chart) {
        }

        protected override string LongName {
            get {
                return BusinessLayer.loc.key(j.ll.걼겥());

            }
        }

        protected override string ShortName {
            get {
                return BusinessLayer.loc.key(j.ll.걉겔());

            }
        }

        public override string GetFormattedValue(int index, bool useShortFormat) {
            if (InfoItemData.IsOutOfRange(index, this.Series))
                return base.GetFormattedValue(index, useShortFormat);

            double quantity = this.Series.GetValue(index, 12);
            var rangeBars = this.chart.Model.Aggregation as TradingPlatform.BusinessLayer.HistoryAggregationRangeBars;

            // For Forex symbols on a range bar aggregation, the value is replaced by 0 before
            // formatting, so those charts show a zero quantity.
            if (this.chart.Instrument.SymbolType == SymbolType.Forex && rangeBars != null)
                quantity = 0;

            return chart.FormattedValueProvider.FormatQuantity(quantity, this.Instrument, Chart.DisplayQuantityInLots);
        }
    }
}
