// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer
{
    public class HistoryEventArgs : EventArgs
    {
        internal HistoryEventArgs(IHistoryItem historyItem) => this.HistoryItem = historyItem;

        /// <summary>The item that was added or changed.</summary>
        public IHistoryItem HistoryItem { get; }
    }
}
