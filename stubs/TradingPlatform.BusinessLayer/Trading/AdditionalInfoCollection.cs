// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Collections.Generic;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>Extra values of a symbol by key; the feed file gives none.</summary>
    public class AdditionalInfoCollection
    {
        private readonly Dictionary<string, AdditionalInfoItem> items = new Dictionary<string, AdditionalInfoItem>();

        public bool TryGetItem(string key, out AdditionalInfoItem item) => this.items.TryGetValue(key, out item);
    }

    public class AdditionalInfoItem
    {
        public object Value { get; internal set; }
    }
}
