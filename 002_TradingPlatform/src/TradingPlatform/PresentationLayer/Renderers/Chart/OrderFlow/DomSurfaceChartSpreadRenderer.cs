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
        /// Uses the top of the stored depth book for each side and falls back to the symbol's quote
        /// only for a side whose array is empty.
        /// </summary>
        protected override void GetBidAsk(Symbol symbol, out double bid, out double ask)
        {
            DomSurfaceHistoricalData data = chart?.MainCashItemSeries?.CashItem?.historicalData as DomSurfaceHistoricalData;
            if (data != null)
            {
                if (data.BidArr.Length > 0)
                {
                    bid = data.BidArr[0].Price;
                }
                else
                {
                    bid = symbol.Bid;
                }

                if (data.AskArr.Length > 0)
                {
                    ask = data.AskArr[0].Price;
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
