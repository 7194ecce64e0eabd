/*
 * Shows the series value read with selector 20 as a plain number. Out-of-range indexes get the
 * base fallback text, and values for which IsNanOrDefault reports true get the same text.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Infos
{
    internal class InfoItemLimitVolume : ChartInfoItem
    {
        #region Properties

        protected override string ShortName { get { return BusinessLayer.loc.key(j.ll.겨격()); } }
        protected override string LongName { get { return BusinessLayer.loc.key(j.ll.겨걛()); } }

        #endregion //Properties

        #region Constructors

        public InfoItemLimitVolume(Chart chart) : base(chart) {
        }

        #endregion //Constructors

        #region Methods

        public override string GetFormattedValue(int index, bool useShortFormat) {
            if (InfoItemData.IsOutOfRange(index, this.Series))
                return base.GetFormattedValue(index, useShortFormat);

            double limitVolume = this.Series.GetValue(index, 20);

            if (limitVolume.IsNanOrDefault())
                return j.ll.걺걇();

            // This uses a fixed number format string, not the quantity formatter used by the
            // quantity and open interest items.
            return limitVolume.ToString(j.ll.겨걅());
        }

        #endregion //Methods
    }
}
