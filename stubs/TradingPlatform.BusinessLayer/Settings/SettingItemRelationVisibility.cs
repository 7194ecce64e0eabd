// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Collections.Generic;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// Shows the dependent setting only while its parent holds one of the given values.
    /// </summary>
    public class SettingItemRelationVisibility : SettingItemRelation
    {
        public SettingItemRelationVisibility(string parentName, params object[] values)
            : this(new Dictionary<string, IEnumerable<object>> { [parentName] = values })
        {
        }

        public SettingItemRelationVisibility(Dictionary<string, IEnumerable<object>> dependencies)
            : base(dependencies, null)
        {
            this.RelationDelegate = this.Apply;
        }

        private bool Apply(SettingItemRelationParameters parameters)
        {
            bool visible = this.Matches(parameters);
            if (parameters.DependentItem.Visible == visible)
                return false;
            parameters.DependentItem.Visible = visible;
            return true;
        }
    }
}
