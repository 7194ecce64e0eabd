// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Collections.Generic;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// What a relation is applied with: the setting that changed, the setting that depends on
    /// it, each parent with the values the relation looks for, and whether the settings are
    /// being filled in (not changed by the user).
    /// </summary>
    public class SettingItemRelationParameters
    {
        public SettingItemRelationParameters(SettingItem changedItem, SettingItem dependentItem, IDictionary<SettingItem, IEnumerable<object>> relationValuesByParentItem, bool isPopulating)
        {
            this.ChangedItem = changedItem;
            this.DependentItem = dependentItem;
            this.RelationValuesByParentItem = relationValuesByParentItem;
            this.IsPopulating = isPopulating;
        }

        public SettingItem ChangedItem { get; }

        public SettingItem DependentItem { get; }

        public IDictionary<SettingItem, IEnumerable<object>> RelationValuesByParentItem { get; }

        public bool IsPopulating { get; }
    }
}
