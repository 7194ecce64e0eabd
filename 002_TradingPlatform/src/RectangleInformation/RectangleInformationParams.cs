using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace RectangleInformation
{
    /// <summary>
    /// What the measuring rectangle spans, from the corner where the drag started to the current
    /// one: bar indexes, times (ticks) and tick-rounded prices.
    /// </summary>
    public class RectangleInformationParams
    {
        public Symbol Symbol { get; set; }

        public double TickSize { get; set; }

        public Interval<int> Bars { get; set; }

        public Interval<long> TimeTicks { get; set; }

        public Interval<double> Prices { get; set; }

        /// <summary>
        /// The second price less the first, rounded to the tick.
        /// </summary>
        public double PriceDelta { get; set; }

        public ChartCashItemSeries Series { get; set; }

        /// <summary>
        /// The quantity of the order being prepared; NaN when none is.
        /// </summary>
        public double Quantity { get; set; } = double.NaN;

        public IFormattedValueProvider ValueFormatter { get; set; }
    }
}
