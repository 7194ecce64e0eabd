// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
// It names presentation-layer types, so it is compiled with the presentation layer (see the README's Stand-ins section).
using System.Collections.Generic;

namespace TradingPlatform.BusinessLayer.Utils
{
    /// <summary>
    /// Conditions of a table alert that hold together.
    /// </summary>
    public class ConditionGroup
    {
        public List<ConditionItem> ConditionItems { get; set; } = new List<ConditionItem>();
    }
}
