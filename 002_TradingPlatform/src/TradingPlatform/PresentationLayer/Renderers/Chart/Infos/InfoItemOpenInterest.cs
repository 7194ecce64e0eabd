/*
 * Shows the series value read with selector 18 as a quantity through the chart's formatted value
 * provider. Out-of-range indexes and values for which IsNanOrDefault reports true get fallback
 * text.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Infos {
    class InfoItemOpenInterest : ChartInfoItem {
        public InfoItemOpenInterest(Chart chart) : base(chart) {
        }

        protected override string LongName {
            get {
                return BusinessLayer.loc.key(j.ll.걤걮());

            }
        }

        protected override string ShortName {
            get {
                return BusinessLayer.loc.key(j.ll.겨걦());

            }
        }

        public override string GetFormattedValue(int index, bool useShortFormat) {
            if (InfoItemData.IsOutOfRange(index, this.Series))
                return base.GetFormattedValue(index, useShortFormat);

            double openInterest = this.Series.GetValue(index, 18);

            if (openInterest.IsNanOrDefault())
                return j.ll.걺걇();

            // False goes in the third argument, where the quantity item passes
            // Chart.DisplayQuantityInLots.
            return this.chart.FormattedValueProvider.FormatQuantity(openInterest, this.Instrument, false);
        }
    }
}
