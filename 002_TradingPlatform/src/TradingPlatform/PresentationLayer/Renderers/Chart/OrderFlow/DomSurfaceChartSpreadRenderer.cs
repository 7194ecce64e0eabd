/*
 * Spread renderer that takes bid and ask from the chart's Level2 book when the main series holds
 * DomSurfaceHistoricalData, and otherwise leaves the choice to the base renderer.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow
{
    public class DomSurfaceChartSpreadRenderer : ChartSpreadRenderer
    {
        public DomSurfaceChartSpreadRenderer (Chart chart) : base (chart)
        {
        }

        /// <summary>
        /// The first entry of each book side is used. A side whose book is empty falls back to the
        /// symbol's quote, and any other data type, or a missing series, goes to the base method.
        /// </summary>
        protected override void GetBidAsk(Symbol symbol, out double bid, out double ask)
        {
            DomSurfaceHistoricalData data = chart?.MainCashItemSeries?.CashItem?.historicalData as DomSurfaceHistoricalData;
            if (data != null)
            {
                if (data.Level2Bids.Length > 0)
                {
                    bid = data.Level2Bids[0].Price;
                }
                else
                {
                    bid = symbol.Bid;
                }

                if (data.Level2Asks.Length > 0)
                {
                    ask = data.Level2Asks[0].Price;
                }
                else
                {
                    ask = symbol.Ask;
                }
            }
            else
            {
                base.GetBidAsk(symbol, out bid, out ask);
            }
        }
    }
}
