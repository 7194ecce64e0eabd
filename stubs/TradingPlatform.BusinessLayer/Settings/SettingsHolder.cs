// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Collections.Generic;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// A list of settings read back by name; where two settings share a name, the first counts.
    /// </summary>
    public class SettingsHolder : Dictionary<string, SettingItem>
    {
        public SettingsHolder(IEnumerable<SettingItem> settings)
        {
            if (settings == null)
                return;
            foreach (var item in settings)
            {
                if (item?.Name != null && !this.ContainsKey(item.Name))
                    this.Add(item.Name, item);
            }
        }

        /// <summary>
        /// The setting of that name, or null.
        /// </summary>
        public SettingItem GetValueOrDefault(string name) => name != null && this.TryGetValue(name, out var item) ? item : null;
    }
}
