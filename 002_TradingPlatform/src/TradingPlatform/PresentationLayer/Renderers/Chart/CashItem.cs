using System;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Represents base class for classes that represents information and should be cached on the presentation layer.
    /// </summary>
    public class CashItem
    {
        /// <summary>
        /// Historical data storage.
        /// </summary>
        public HistoricalData historicalData;
        /// <summary>
        /// The bar count as of the last reload or expansion; it is the old count passed to
        /// HistoryExpanded.
        /// </summary>
        private int historyBar;

        /// <summary>
        /// Occurs when more history is added.
        /// </summary>
        public event ExpandEventDelegate HistoryExpanded;

        /// <summary>
        /// Occurs when an update quote is processed.
        /// </summary>
        public event Action<CashItem> QuoteProcessed;

        /// <summary>
        /// Gets history item by index, counted from the beginning of the history.
        /// </summary>
        /// <param name="index">Index</param>
        /// <returns>HistoyItemBar</returns>
        public IHistoryItem this[int index]
        {
            get
            {
                if (historicalData == null)
                    return null;
                // An index at or past the end gives null rather than throwing.
                if (index >= historicalData.Count)
                    return null;
                return historicalData[index, SeekOriginHistory.Begin];
            }
        }

        /// <summary>
        /// Gets the specific price type from the historical data given the bar data.
        /// </summary>
        /// <param name="index">Index in the cached historical data</param>
        /// <param name="priceType">Price type to get</param>
        /// <returns>Price type value</returns>
        public double this[int index, PriceType priceType]
        {
            get
            {
                // Out-of-range indexes and missing data give 0, which callers cannot tell apart
                // from a real zero price.
                if (historicalData == null || index >= historicalData.Count)
                    return 0;
                if (index < 0)
                    return 0;
                IHistoryItem item = this[index];
                if (item == null)
                    return 0;
                return item[priceType];
            }
        }

        /// <summary>
        /// Reloads the data
        /// </summary>
        /// <param name="request">History request parameters</param>
        public void Reload(HistoryRequestParameters request)
        {
            // Subclasses are notified before the new history is fetched.
            OnBeforeReload(request);

            // create new historical data
            HistoricalData newHistoricalData = CreateHistoricalData(request);

            // Validate whether the request was not cancelled while receiving data
            if (request.CancellationToken.IsCancellationRequested)
                return;

            // remove links from the previous data
            var oldHistoricalData = historicalData;
            if (oldHistoricalData != null)
            {
                // The handlers are detached before the swap so the old data can no longer raise
                // events into this cache.
                oldHistoricalData.NewHistoryItem -= HistoricalData_NewHistoryItem;
                oldHistoricalData.HistoryItemUpdated -= HistoricalData_HistoryItemUpdated;
            }

            historicalData = newHistoricalData;
            // Subclasses see the new data before event handlers are attached, so no update can
            // arrive during that call.
            OnApplyHistoricalData();

            historyBar = historicalData.Count;

            // load events
            historicalData.NewHistoryItem += HistoricalData_NewHistoryItem;
            historicalData.HistoryItemUpdated += HistoricalData_HistoryItemUpdated;

            // free previous data
            DisposeHistoricalData(oldHistoricalData);
        }

        /// <summary>
        /// Gets the remaining time until the current period is closed.
        /// </summary>
        public string GetTimeToNext()
        {
            return historicalData.GetTimeToNextBar();
        }

        /// <summary>
        /// Callback notified before data reloading.
        /// </summary>
        /// <param name="request">Historical request</param>
        protected virtual void OnBeforeReload(HistoryRequestParameters request)
        {
        }

        /// <summary>
        /// Callback notified to apply all data sensitive changes.
        /// </summary>
        protected virtual void OnApplyHistoricalData()
        {
        }

        /// <summary>
        /// Destroy the history from memory
        /// </summary>
        protected virtual void DisposeHistoricalData(HistoricalData historicalData)
        {
            historicalData?.Dispose();
        }

        /// <summary>
        /// Create the history
        /// </summary>
        protected virtual HistoricalData CreateHistoricalData(HistoryRequestParameters request)
        {
            return request?.Symbol.GetHistory(request);
        }

        /// <summary>
        /// Handle the NewHistoryItem event of Historical data.
        /// Default behavior handle only new bar.
        /// </summary>
        /// <param name="sender">Instance that sent event</param>
        /// <param name="e">Event Arguments</param>
        protected virtual void HistoricalData_NewHistoryItem(object sender, HistoryEventArgs e)
        {
            // Example: with historyBar 100 and Count 102, HistoryExpanded gets (100, 102), and
            // historyBar then becomes 102.
            int newHistoryBar = historicalData.Count;
            // Trigger update cash event dispened when one or more history itens are added.
            HistoryExpanded?.Invoke(this, historyBar, newHistoryBar);
            historyBar = newHistoryBar;
        }

        /// <summary>
        /// Handle the HistoryItemUpdated event of historical data.
        /// </summary>
        /// <param name="sender">Instance that sent event</param>
        /// <param name="e">Event Arguments</param>
        protected virtual void HistoricalData_HistoryItemUpdated(object sender, HistoryEventArgs e)
        {
            // Trigger the update cash event dispened when update quote is processed.
            QuoteProcessed?.Invoke(this);
        }
    }
}
