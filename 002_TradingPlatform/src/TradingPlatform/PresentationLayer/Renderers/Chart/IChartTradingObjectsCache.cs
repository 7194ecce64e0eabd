/*
 * Chart cache of trading objects: orders and positions are added and removed one at a time, and
 * trades are added one at a time or as one array when historical loading finishes.
 */
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public interface IChartTradingObjectsCache
    {
        void AddOrder(IOrder order);
        void AddPosition(Position position);
        void RemoveOrder(IOrder order);
        void RemovePosition(Position position);

        void AddNewTrade(Trade trade);
        void OnHistoricalTradesLoadingFinished(Trade[] trades);
    }
}
