// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Collections.Generic;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// Ties a setting to other settings, its parents: for each parent's name, the parent values
    /// the relation looks for (none: any value). RelationDelegate applies it to the dependent.
    /// </summary>
    public class SettingItemRelation
    {
        public SettingItemRelation(Dictionary<string, IEnumerable<object>> dependencies, SettingItemRelationDelegate relationDelegate)
        {
            this.Dependencies = dependencies ?? new Dictionary<string, IEnumerable<object>>();
            this.RelationDelegate = relationDelegate;
        }

        public Dictionary<string, IEnumerable<object>> Dependencies { get; }

        public SettingItemRelationDelegate RelationDelegate { get; set; }

        /// <summary>
        /// Whether the match on each parent is needed (And) or one will do (Or).
        /// </summary>
        public MultipleRelationCondition MultipleRelationCondition { get; set; } = MultipleRelationCondition.Or;

        /// <summary>
        /// Whether the parents' values match: a parent matches when it has no listed values or its
        /// value (or its selected item's value) is among them.
        /// </summary>
        protected bool Matches(SettingItemRelationParameters parameters)
        {
            bool any = false, all = true;
            foreach (var pair in parameters.RelationValuesByParentItem)
            {
                bool match = false, listed = false;
                object value = pair.Key.Value;
                object selected = value is SelectItem item ? item.Value : value;
                foreach (var wanted in pair.Value ?? new object[0])
                {
                    listed = true;
                    object wantedValue = wanted is SelectItem wantedItem ? wantedItem.Value : wanted;
                    if (Equals(wantedValue, selected) || Equals(wanted, value))
                        match = true;
                }
                match |= !listed;
                any |= match;
                all &= match;
            }
            return this.MultipleRelationCondition == MultipleRelationCondition.And ? all : any;
        }
    }
}
