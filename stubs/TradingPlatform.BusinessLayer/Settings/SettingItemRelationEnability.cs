// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Collections.Generic;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// Enables the dependent setting only while its parent holds one of the given values.
    /// </summary>
    public class SettingItemRelationEnability : SettingItemRelation
    {
        public SettingItemRelationEnability(string parentName, params object[] values)
            : this(new Dictionary<string, IEnumerable<object>> { [parentName] = values })
        {
        }

        public SettingItemRelationEnability(Dictionary<string, IEnumerable<object>> dependencies)
            : base(dependencies, null)
        {
            this.RelationDelegate = this.Apply;
        }

        private bool Apply(SettingItemRelationParameters parameters)
        {
            bool enabled = this.Matches(parameters);
            if (parameters.DependentItem.Enabled == enabled)
                return false;
            parameters.DependentItem.Enabled = enabled;
            return true;
        }
    }
}
