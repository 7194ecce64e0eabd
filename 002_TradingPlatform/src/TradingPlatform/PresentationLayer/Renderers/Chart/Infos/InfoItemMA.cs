/*
 * Shows the series value read with selector 11 as an instrument price. The value is formatted as
 * read, with no fallback text for any value.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Infos {
    class InfoItemMA : ChartInfoItem {
        public InfoItemMA(Chart chart) : base(chart) {
        }

        protected override string LongName {
            get {
                return BusinessLayer.loc.key(j.ll.걺겦());
            }
        }

        protected override string ShortName {
            get {
                return BusinessLayer.loc.key(j.ll.겨갽());
            }
        }

        public override string GetFormattedValue(int index, bool useShortFormat) {
            if (InfoItemData.IsOutOfRange(index, this.Series))
                return base.GetFormattedValue(index, useShortFormat);

            // The value goes straight to FormatPrice rather than through InfoItemData.FormatValue,
            // so the series data type does not change the output.
            double value = this.Series.GetValue(index, 11);

            return this.Instrument.FormatPrice(value);
        }
    }
}
