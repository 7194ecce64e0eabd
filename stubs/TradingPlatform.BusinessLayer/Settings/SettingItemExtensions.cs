// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Collections.Generic;
using System.Linq;

namespace TradingPlatform.BusinessLayer
{
    public static class SettingItemExtensions
    {
        /// <summary>
        /// The first setting of the list with that name, or null.
        /// </summary>
        public static SettingItem GetItemByName(this IEnumerable<SettingItem> settings, string name) =>
            settings?.FirstOrDefault(i => i != null && i.Name == name);
    }
}
