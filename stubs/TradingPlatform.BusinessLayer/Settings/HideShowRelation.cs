// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Collections.Generic;
using System.Linq;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// Shows the dependent setting while its parent selector holds one of the given items.
    /// </summary>
    public class HideShowRelation : SettingItemRelationVisibility
    {
        public HideShowRelation(string parentName, List<SelectItem> shownFor)
            : base(parentName, shownFor?.Cast<object>().ToArray() ?? new object[0])
        {
        }
    }
}
