/*
 * Shows the series value read with selector 21 through the chart's formatted value provider as a
 * general value, not a quantity. Out-of-range indexes get the base fallback text.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Infos {
    class InfoItemVolume : ChartInfoItem {
        protected override string LongName {
            get {
                return BusinessLayer.loc.key(j.ll.걺걷());
            }
        }

        protected override string ShortName {
            get {
                return BusinessLayer.loc.key(j.ll.겨겤());
            }
        }

        public InfoItemVolume(Chart chart) : base(chart) {
        }

        public override string GetFormattedValue(int index, bool useShortFormat) {
            if (InfoItemData.IsOutOfRange(index, this.Series))
                return base.GetFormattedValue(index, useShortFormat);

            double volume = this.Series.GetValue(index, 21);
            var rangeBars = this.chart.Model.Aggregation as TradingPlatform.BusinessLayer.HistoryAggregationRangeBars;

            // Forex symbols on a range bar aggregation show 0 instead of the series value, the
            // same rule the quantity item applies.
            if (this.chart.Instrument.SymbolType == SymbolType.Forex && rangeBars != null)
                volume = 0;

            return chart.FormattedValueProvider.FormatValue(volume);
        }
    }
}
