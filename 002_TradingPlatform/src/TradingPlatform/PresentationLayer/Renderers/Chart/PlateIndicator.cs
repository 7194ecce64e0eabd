using System.Globalization;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins.Chart.Plates;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// The plate of an indicator: its short name and the values of its visible lines at the bar.
    /// </summary>
    public class PlateIndicator : PlateBase
    {
        private Indicator indicator;

        public PlateIndicator(ChartIndicatorRenderer renderer)
        {
            this.Renderer = renderer;
        }

        public ChartIndicatorRenderer Renderer { get; }

        /// <summary>
        /// The indicator shown (the renderer's unless another was put in its place).
        /// </summary>
        public Indicator PTLIndicator
        {
            get => this.indicator ?? this.Renderer?.Indicator;
            set => this.indicator = value;
        }

        protected override string GetTitle() => this.PTLIndicator?.ShortName ?? string.Empty;

        protected override string GetValues(ChartCashItemSeries series, int index)
        {
            var ind = this.PTLIndicator;
            if (ind == null || index < 0 || index >= ind.Count)
                return string.Empty;
            var values = ind.LinesSeries.Where(l => l.Visible)
                .Select(l => l.GetValue(index, SeekOriginHistory.Begin))
                .Where(v => !double.IsNaN(v))
                .Select(v => v.ToString("0.#####", CultureInfo.CurrentCulture));
            return string.Join("  ", values);
        }
    }
}
