/*
 * Holds one shared crosshair point (symbol, time and price) that charts publish to and read from,
 * so their crosshairs can follow each other. Update stores the three values and raises Updated.
 * Listeners then call IsAppliedToChart to check whether the stored point lies inside a given
 * chart's visible price and time range. While Enabled is false, updates are dropped and every
 * chart is reported as not applied.
 */
using System;
using System.Linq;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class ChartCrossHairSynchronizer
    {
        private static ChartCrossHairSynchronizer instance = null;

        private Symbol symbol = null;
        public Symbol Symbol { get { return symbol; } private set { symbol = value; } }

        double price = 0D;
        public double Price { get { return price; } private set { price = value; } }

        long time = 0L;
        public long Time { get { return time; } private set { time = value; } }

        bool enabled = true;
        public bool Enabled { get { return enabled; } set { enabled = value; } }

        public event Action Updated;

        /// <summary>
        /// The instance is created on first access and reused after that.
        /// </summary>
        public static ChartCrossHairSynchronizer Instance => instance ?? (instance = new ChartCrossHairSynchronizer());

        public void Update(Symbol symbol, long time, double price)
        {
            if (!Enabled)
                return;

            Symbol = symbol;
            Time = time;
            Price = price;
            // Listeners are notified only after all three values are set.
            Updated?.Invoke();
        }

        /// <summary>
        /// Reset goes through Update, so it is ignored while the synchronizer is disabled, and
        /// otherwise it still raises Updated.
        /// </summary>
        public void Reset() => Update(null, 0, 0D);

        public bool IsAppliedToChart(Chart chart)
        {
            if (!Enabled)
                return false;

            //price not in visible range - don't lock time line on chart with hidden price range
            if (chart == null || chart.Model.Symbol != Symbol || chart.MainWindow == null || Price < chart.MainWindow.FminFloatY || Price > chart.MainWindow.FmaxFloatY)
                return false;

            //time is out of visible range
            if (chart.MainCashItemSeries == null ||
                    chart.MainCashItemSeries.ChartScreenData == null ||
                    chart.MainCashItemSeries.ChartScreenData.Count < 1 ||
                    Time < chart.MainCashItemSeries.ChartScreenData[0].Time ||
                    Time > chart.MainCashItemSeries.ChartScreenData[chart.MainCashItemSeries.ChartScreenData.Count - 1].Time)
                return false;

            // Reached only when the symbol matches, the price is within the visible min and max,
            // and the time lies between the first and last screen data entries, with both ends
            // inclusive.
            return true;
        }

    }
}
