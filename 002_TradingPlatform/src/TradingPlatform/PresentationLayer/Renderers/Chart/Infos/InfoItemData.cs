/*
 * Helpers shared by info items: a bar index range check and a formatter whose output depends on
 * the series data type.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Infos {
    static class InfoItemData {
        #region Methods

        public static string FormatValue(double value, ChartCashItemSeries series, Symbol symbol, ChartMvcModel model) {
            string result;

            // Relative values get a fixed number format plus a suffix. Log values are reverted and
            // rounded, with NaN as the tick size, before price formatting. Any other type is
            // formatted directly.
            switch (series.settings.DataType) {
                case ChartCashItemSeriesDataType.Relative:
                    result = value.ToString(j.ll.걤걋()) + j.ll.겱걈();
                    break;
                case ChartCashItemSeriesDataType.Log:
                    result = symbol.FormatPrice(symbol.RoundPriceToTickSize(series.settings.logDataConverter.Revert(value), double.NaN), model);
                    break;

                default:
                    result = symbol.FormatPrice(value, model);
                    break;
            }

            return result;
        }

        public static bool IsOutOfRange(int index, ChartCashItemSeries series) {

            // With 10 bars, 9 passes while 10 and -1 fail, and an empty series rejects every
            // index.
            return index < 0 || index >= series.Count;
        }

        #endregion //Methods
    }
}
