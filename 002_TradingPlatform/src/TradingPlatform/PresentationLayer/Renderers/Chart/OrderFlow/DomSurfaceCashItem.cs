/*
 * When DOM surface historical data is disposed, its compressed items are kept per symbol and
 * passed to the next historical data created for that symbol. Each live data object's
 * Level2DataInitialized event is also relayed through this item's own event. ClearCache drops
 * every stored list.
 */
using System;
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow
{
    public class DomSurfaceCashItem : CashItem
    {
        private Dictionary<Symbol, List<IHistoryItem>> historyItemCache = new Dictionary<Symbol, List<IHistoryItem>>();

        public event Action Level2DataInitialized;

        protected override HistoricalData CreateHistoricalData(HistoryRequestParameters request)
        {
            // If nothing is cached for the symbol, historyItems stays null and is passed on as
            // null.
            historyItemCache.TryGetValue(request.Symbol, out var historyItems);
            var historicalData = new DomSurfaceHistoricalData(request.Symbol, historyItems);
            historicalData.Level2DataInitialized += OnLevel2DataInitialized;
            return historicalData;
        }

        private void OnLevel2DataInitialized()
        {
            Level2DataInitialized?.Invoke();
        }

        protected override void DisposeHistoricalData(HistoricalData historicalData)
        {
            if (historicalData is DomSurfaceHistoricalData domSurfaceHistoricalData)
            {
                // The relay handler is removed before the items are cached, so the disposed object
                // no longer raises this item's event. The compressed list replaces any earlier
                // entry for the same symbol.
                domSurfaceHistoricalData.Level2DataInitialized -= OnLevel2DataInitialized;
                historyItemCache[domSurfaceHistoricalData.Symbol] = domSurfaceHistoricalData.Compress();
            }

            base.DisposeHistoricalData(historicalData);
        }

        public void ClearCache()
        {
            historyItemCache.Clear();
        }
    }
}
