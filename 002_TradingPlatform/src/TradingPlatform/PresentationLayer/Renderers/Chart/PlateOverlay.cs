using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins.Chart.Plates;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// The plate of an overlay (another symbol drawn on the chart): its symbol and close at the
    /// bar.
    /// </summary>
    public class PlateOverlay : PlateBase
    {
        public PlateOverlay(ChartOverlay overlay)
        {
            this.ChartOverlay = overlay;
        }

        public ChartOverlay ChartOverlay { get; }

        protected override string GetTitle() => this.ChartOverlay?.Symbol?.Name ?? string.Empty;

        protected override string GetValues(ChartCashItemSeries series, int index)
        {
            var symbol = this.ChartOverlay?.Symbol;
            if (series == null || symbol == null || index < 0 || index >= series.Count)
                return string.Empty;
            double close = series.GetValue(index, (int)PriceType.Close);
            return double.IsNaN(close) ? string.Empty : symbol.FormatPrice(close);
        }
    }
}
