/*
 * Shows the series value read with selector 9 as an instrument price. Out-of-range indexes get the
 * base fallback text, and values that are not positive get the same text.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Infos {
    class InfoItemAsk : ChartInfoItem {
        public InfoItemAsk(Chart chart) : base(chart) {
        }

        protected override string LongName {
            get {
                return BusinessLayer.loc.key(j.ll.걺겇());

            }
        }

        protected override string ShortName {
            get {
                return BusinessLayer.loc.key(j.ll.걉겴());

            }
        }

        public override string GetFormattedValue(int index, bool useShortFormat) {
            if (InfoItemData.IsOutOfRange(index, this.Series))
                return base.GetFormattedValue(index, useShortFormat);

            double ask = this.Series.GetValue(index, 9);

            // The negated comparison sends NaN to the fallback text as well as zero and negative
            // values.
            if (!(ask > 0))
                return j.ll.걺걇();

            return this.Instrument.FormatPrice(ask);
        }
    }
}
