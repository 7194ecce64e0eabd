/*
 * Base condition for table alerts: a comparison type plus a text value held in a ConditionObject,
 * saved as two settings under localized key strings.
 */
using TradingPlatform.BusinessLayer;
using System.Collections.Generic;

namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    public class ConditionBase : ICustomizable, System.ICloneable
    {
        public BusinessLayer.Utils.TableConditionType type;
        public ConditionObject ConditionObject = new ConditionObject();

        #region ICustomizable

        public virtual IList<SettingItem> Settings
        {
            get
            {
                return new List<SettingItem>() {
                    new SettingItemInteger(TradingPlatform.PresentationLayer.Renderers.Table.Language.Strings.ConditionTypeKey(), (int)type),
                    new SettingItemString(TradingPlatform.PresentationLayer.Renderers.Table.Language.Strings.ConditionValueKey(), ConditionObject.value)
                };
            }
            set
            {
                // Reads both keys back, casts the stored integer to the condition type, and calls
                // UpdateValues so the parsed number and date forms match the new text.
                SettingsHolder holder = new(value);
                this.type = (BusinessLayer.Utils.TableConditionType)holder[TradingPlatform.PresentationLayer.Renderers.Table.Language.Strings.ConditionTypeKey()].Value;
                this.ConditionObject.value = holder[TradingPlatform.PresentationLayer.Renderers.Table.Language.Strings.ConditionValueKey()].Value.ToString();
                this.ConditionObject.UpdateValues();
            }
        }

        #endregion

        /// <summary>
        /// Returns null here; the search and column conditions override it to return a copy.
        /// </summary>
        public virtual object Clone()
        {
            return null;
        }
    }
}
