/*
 * Colours delta cells, where the footprint value is signed, using two level lists handled by the
 * base class. Positive values are matched against the first list and zero or negative values
 * against the second. When no level matches, the back colour falls back by sign.
 */
#region Imports
using System;
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using CSharpAPI;
using ClusterCustomColoringImplementation;
#endregion Imports

namespace 걤
{
    internal class DeltaClusterLevelColoringModifier : ClusterCustomColoring
    {
        #region Constructor
        private const string DeltaModifierId = "Delta";

        public DeltaClusterLevelColoringModifier(string id = DeltaModifierId) : base(id)
        {
        }
        /// <summary>
        /// The first list passed in is the down list and the second is the up list. Both are handed
        /// to the base class, which stores them.
        /// </summary>
        public DeltaClusterLevelColoringModifier(List<CustomPluginLevelItem> clusterLevelDownColoringModifierList, List<CustomPluginLevelItem> clusterLevelUpColoringModifierList, string id = DeltaModifierId) : base(clusterLevelDownColoringModifierList, clusterLevelUpColoringModifierList, id)
        {
        }

        #endregion Constructor


        #region Protected methods
        internal override Color GetRightColor(long timestamp, double footprintValue, double levelValue, int priceIncrement = 0)
        {
            var colorLevel = this.GetColoringLevel(timestamp, footprintValue, levelValue, priceIncrement);

            if (colorLevel != null)
            {
                return colorLevel.RightColor;
            }

            // Zero takes the first back colour here. GetColoringLevel, however, searches the
            // second list for zero.
            if (footprintValue >= 0)
            {
                return this.DefaultFirstBackColor;
            }

            return this.DefaultSecondBackColor;
        }
        /// <summary>
        /// The same selection rule as the default modifier is applied to one of two lists, chosen
        /// by sign. The method returns the checked, in-session level with the largest Value whose
        /// threshold the value reaches, or null when none does.
        /// </summary>
        protected override ClusterCustomColoringLevel GetColoringLevel(long timestamp, double footprintValue, double levelValue, int priceIncrement)
        {
            ClusterCustomColoringLevel result = null;
            // Only strictly positive values use the first list. Zero goes to the else branch.
            if (footprintValue > 0)
            {
                foreach (var modifierEntry in _customLevels[loc.LEVEL_FIRST_COLUMN])
                {
                    if (!modifierEntry.Level.IsChecked)
                    {
                        continue;
                    }

                    if (modifierEntry.SessionsContainer != null && !modifierEntry.SessionsContainer.ContainsDate(timestamp))
                    {
                        continue;
                    }

                    var value = this.ConvertLevel(modifierEntry.Level, levelValue);

                    // A positive value must be at least the converted threshold.
                    if (footprintValue < value)
                    {
                        continue;
                    }

                    if (result == null || result.Value < modifierEntry.Level.Value)
                    {
                        result = modifierEntry.Level;
                    }
                }
            }
            else
            {
                foreach (var modifierEntry in _customLevels[loc.LEVEL_SECON_COLUMN])
                {
                    if (!modifierEntry.Level.IsChecked)
                    {
                        continue;
                    }

                    if (modifierEntry.SessionsContainer != null && !modifierEntry.SessionsContainer.ContainsDate(timestamp))
                    {
                        continue;
                    }

                    var value = this.ConvertLevel(modifierEntry.Level, levelValue);

                    // Negative values are compared by magnitude, so the threshold's sign does not
                    // matter. For example, a footprint of -40 against a converted -30 or 30
                    // passes, because 40 is at least 30.
                    if (Math.Abs(footprintValue) < Math.Abs(value))
                    {
                        continue;
                    }

                    if (result == null || result.Value < modifierEntry.Level.Value)
                    {
                        result = modifierEntry.Level;
                    }
                }
            }

            return result;
        }

        #endregion Private methods
    }
}
