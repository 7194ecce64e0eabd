/*
 * A search condition that holds the search text and always uses the Equals type.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    public class SearchCondition : ConditionBase
    {
        /// <summary>
        /// Value is lowercased here, so it must not be null; Clone passes the current text back
        /// through this constructor.
        /// </summary>
        public SearchCondition(string Value)
        {
            this.ConditionObject.value = Value.ToLower();
            this.type = TableConditionType.Equals;
        }

        public SearchCondition()
        {
            this.ConditionObject.value = TradingPlatform.PresentationLayer.Renderers.Table.Language.Strings.DefaultText();
            this.type = TableConditionType.Equals;
        }

        public override object Clone()
        {
            return new SearchCondition(this.ConditionObject.value);
        }
    }
}
