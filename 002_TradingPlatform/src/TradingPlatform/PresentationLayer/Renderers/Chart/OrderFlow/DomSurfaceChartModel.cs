/*
 * Chart model that sets the history type to ByBid whenever a symbol is set, whatever type was
 * chosen before.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow
{
    class DomSurfaceChartModel : ChartMvcModel
    {
        /// <summary>
        /// Without a symbol nothing changes; with one, any other history type is replaced by ByBid.
        /// </summary>
        protected override void UpdateHistoryTypeRelation()
        {
            if (Symbol == null)
            {
                return;
            }

            // Set ChartHistoryType to bid if not already set
            if (ChartHistoryType != ChartHistoryType.ByBid)
            {
                ChartHistoryType = ChartHistoryType.ByBid;
            }
        }
    }
}
