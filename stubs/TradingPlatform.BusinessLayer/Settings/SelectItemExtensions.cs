// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Collections.Generic;
using System.Linq;

namespace TradingPlatform.BusinessLayer
{
    public static class SelectItemExtensions
    {
        /// <summary>
        /// The first item whose value equals value; null when none does.
        /// </summary>
        public static SelectItem GetItemByValue<T>(this IEnumerable<SelectItem> items, T value) =>
            items?.FirstOrDefault(i => i != null && Equals(i.Value, value));
    }
}
