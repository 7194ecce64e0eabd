/*
 * Picks the colours for one footprint cluster cell from a list of user-set levels, with a fallback
 * pair of default colours. A theme change resets the defaults and recolours the levels, and the
 * Settings property turns the levels to and from setting items. Setting names are the modifier Id
 * plus constants, and a level's index in the list is part of its name, so the getter and setter
 * must keep the same order. GetLeftColor and GetRightColor both go through GetColoringLevel, which
 * picks the highest active level the value reaches.
 */
#region Imports
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Renderers;
using CSharpAPI;
using ClusterCustomColoringImplementation;
#endregion Imports

namespace 걤
{
    internal class ClusterLevelColoringModifier : BaseClusterCustomColoring
    {
        #region Fields
        /// <summary>
        /// Fallback colour for GetLeftColor when no level matches. It is set by OnThemeChanged and
        /// by the Settings setter.
        /// </summary>
        public Color DefaultTextColor { get; private set; }
        /// <summary>
        /// Fallback colour for GetRightColor when no level matches. Its alpha is 127 when it is set
        /// from the theme.
        /// </summary>
        public Color DefaultBackColor { get; private set; }

        private const string DefaultModifierId = "Default";

        /// <summary>
        /// Prefix for every setting name this modifier writes and reads, so two modifiers can share
        /// one settings list without clashing.
        /// </summary>
        private readonly string id;
        public string Id { get { return id; } }

        /// <summary>
        /// The position of each item in this list is its id in setting names. Reordering or
        /// inserting items changes which stored values map to which level.
        /// </summary>
        private readonly List<CustomPluginLevelItem> coloringLevels;
        #endregion Fields


        #region Constructor
        public ClusterLevelColoringModifier(string id = DefaultModifierId)
        {
            this.id = id;
            // Builds six default levels with the values 15, 25, 50, 70, 90 and 100.
            this.coloringLevels = new List<CustomPluginLevelItem>
            {
                this.CreateLevel(false, 15, null, null),
                this.CreateLevel(false, 25, null, null),
                this.CreateLevel(false, 50, null, null),
                this.CreateLevel(false, 70, null, null),
                this.CreateLevel(false, 90, null, null),
                this.CreateLevel(false, 100, null, null),
            };
        }
        /// <summary>
        /// This chains to the other constructor, which first builds the six defaults. The caller's
        /// list then replaces them, and it is held by reference.
        /// </summary>
        public ClusterLevelColoringModifier(List<CustomPluginLevelItem> clusterLevelDownColoringModifierList, string modifierId = DefaultModifierId) : this(modifierId)
        {
            this.coloringLevels = clusterLevelDownColoringModifierList;
        }

        #endregion Constructor


        #region IThemeChanged
        public override void OnThemeChanged()
        {
            this.DefaultTextColor = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
            // The alpha of 127 makes the default back colour a half-transparent accent.
            this.DefaultBackColor = Color.FromArgb(127, ThemeManager.Instance.CurrentTheme.AccentColor);
            var newColor = Color.FromArgb(204, ThemeManager.Instance.CurrentTheme.AccentColor);
            // The levels get the theme text colour and a more opaque accent (alpha 204 against 127
            // for the default).
            this.UpdateColors(this.coloringLevels, this.DefaultTextColor, newColor);
        }
        #endregion


        #region ICustomizable
        public override IList<SettingItem> Settings
        {
            get
            {
                // The getter builds a new list on each read. It starts with the default colour
                // pair, then adds two items per level: its value and its session filter.
                var clusterLevelDownSetingItems = new List<SettingItem>
                {
                    new SettingItemPairColor($"{this.Id}{걢겡.걢겳}",
                        new PairColor(this.DefaultTextColor, this.DefaultBackColor,
                            loc._(걢겡.걧, null, 걢겡.걼겔), loc._(걢겡.것, null, 걢겡.걼겔)), 0)
                    {
                        Relation = this.Relation,
                        Text = loc._(걢겡.걢겶, null, 걢겡.걼겔),
                        SeparatorGroup = this.SeparatorGroup,
                    }
                };

                for (int idx = 0; idx < this.coloringLevels.Count; ++idx)
                {
                    var level = this.coloringLevels[idx];
                    // Each level gets its own separator group, numbered from 1 (index 0 gives
                    // group 1). The group takes the modifier group's sort index, or 20 when none
                    // is set.
                    var levelItemSeparatorGroup = new SettingItemSeparatorGroup($"{걢겡.걢겠}{idx + 1}", this.SeparatorGroup?.SortIndex ?? 20);

                    // The name ends with the list index. The setter parses that index back through
                    // GetLevelId.
                    clusterLevelDownSetingItems.Add(new SettingItemClusterColoringLevel($"{this.Id}{걢겡.겱겝}{걢겡.걢겓}{걢겡.겱겝}{idx}",
                        level.Level)
                    {
                        Relation = this.Relation,
                        SeparatorGroup = levelItemSeparatorGroup,
                        Increment = (decimal)Math.Pow(10, -NumericPrecision),
                        NumericPrecision = NumericPrecision,
                    });

                    // This first item has a null value and stands for "no session filter".
                    var defaultSessionsSelectItem = new SelectItem(걢겡.겱걇, null);
                    var selectItems = new List<SelectItem>()
                    {
                        defaultSessionsSelectItem,
                    };

                    selectItems.AddRange(Core.Instance.CustomSessions.Select(x => new SelectItem(x.Name, x.Id)));

                    var selectedContainerId = level.SessionsContainer?.Id;
                    // The selector shows the session whose Id matches the level's container. If
                    // none matches, it falls back to the first, default item.
                    var selectedSerssionSelectItem = selectItems.FirstOrDefault(x => x.Value == selectedContainerId) ?? selectItems.First();
                    clusterLevelDownSetingItems.Add(new SettingItemSelectorLocalized($"{this.Id}{걢겡.겱겝}{걢겡.걢겢}{걢겡.겱겝}{idx}",
                        selectedSerssionSelectItem, selectItems)
                    {
                        Text = loc._(걢겡.걼겫, null, 걢겡.걼겔),
                        Relation = this.Relation,
                        SeparatorGroup = levelItemSeparatorGroup,
                    });
                }

                return clusterLevelDownSetingItems;
            }
            set
            {
                // The value is looked up under the prefixed name first, then under two fixed
                // names. It is applied only when it holds a PairColor, so a missing item leaves
                // the current defaults.
                var settings = value.GetItemByName($"{this.Id}{걢겡.걢겳}") ??
                               value.GetItemByName(걢겡.걢걽) ?? value.GetItemByName(걢겡.걢걍);
                if (settings?.Value is PairColor colorSetting)
                {
                    this.DefaultTextColor = colorSetting.Color1;
                    this.DefaultBackColor = colorSetting.Color2;
                }

                foreach (var settingItem in value)
                {
                    // A level item is any name that contains the level marker and whose suffix
                    // parses as an index. If that item is not a SettingItemClusterColoringLevel,
                    // control falls through to the session check below.
                    if (settingItem.Name.Contains(걢겡.걢겓) && this.GetLevelId(settingItem.Name, out int id))
                    {
                        if (settingItem is SettingItemClusterColoringLevel clusterColorLevel)
                        {
                            // The id defines the index
                            if (this.coloringLevels.Count <= id)
                            {
                                // Indexes past the end of the current list are ignored rather than
                                // growing the list.
                                continue;
                            }
                            // The stored level object is updated in place, so the same instance
                            // stays in coloringLevels.
                            this.coloringLevels[id].Level.UpdateLevel(clusterColorLevel.Value as ClusterCustomColoringLevel);
                            continue;
                        }
                    }

                    if (settingItem.Name.Contains(걢겡.걢겢))
                    {
                        // The prefix is stripped and the rest is parsed as the level index,
                        // reusing the id variable.
                        if (int.TryParse(settingItem.Name.Replace($"{this.Id}{걢겡.걢걆}", 걢겡.걁), out id))
                        {
                            if (settingItem?.Value is SelectItem sessionSelectItem)
                            {
                                if (this.coloringLevels.Count > id)
                                {
                                    // The session is looked up by the selected item's value as a
                                    // string. The default item's null value is passed as null.
                                    this.coloringLevels[id].SessionsContainer = Core.Instance.CustomSessions[sessionSelectItem.Value?.ToString()];
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion ICustomizable


        #region Protected methods
        internal override Color GetLeftColor(long timestamp, double footprintValue, double levelValue, int priceIncrement)
        {
            var colorLevel = this.GetColoringLevel(timestamp, footprintValue, levelValue, priceIncrement);

            if (colorLevel != null)
            {
                return colorLevel.LeftColor;
            }

            // When no active level is reached, the default text colour is used.
            return this.DefaultTextColor;
        }

        internal override Color GetRightColor(long timestamp, double footprintValue, double levelValue, int priceIncrement)
        {
            var colorLevel = this.GetColoringLevel(timestamp, footprintValue, levelValue, priceIncrement);

            if (colorLevel != null)
            {
                return colorLevel.RightColor;
            }

            return this.DefaultBackColor;
        }
        /// <summary>
        /// The method returns the checked level with the largest Value whose session, if any,
        /// contains the timestamp and whose converted threshold is at or below footprintValue. For
        /// example, with converted thresholds 15, 50 and 100 and a footprint of 60, levels 15 and
        /// 50 qualify and 50 wins. The method returns null when no level qualifies.
        /// </summary>
        protected ClusterCustomColoringLevel GetColoringLevel(long timestamp, double footprintValue, double levelValue, int priceIncrement)
        {
            ClusterCustomColoringLevel result = null;
            foreach (var modifierEntry in coloringLevels)
            {
                if (!modifierEntry.Level.IsChecked)
                {
                    continue;
                }

                if (modifierEntry.SessionsContainer != null && !modifierEntry.SessionsContainer.ContainsDate(timestamp))
                {
                    continue;
                }

                // ConvertLevel receives levelValue, so a level's threshold can depend on the
                // cell's reference value.
                var value = this.ConvertLevel(modifierEntry.Level, levelValue);

                if (footprintValue < value)
                {
                    continue;
                }

                // Ties are ranked by the raw Level.Value, not the converted one. With the strict
                // less-than, the first of equal levels is kept.
                if (result == null || result.Value < modifierEntry.Level.Value)
                {
                    result = modifierEntry.Level;
                }
            }

            return result;
        }

        /// <summary>
        /// The name is parsed by stripping each of two prefixes in turn. The method succeeds when
        /// either remainder parses as an int, which becomes the level index.
        /// </summary>
        private bool GetLevelId(string levelStr, out int id)
        {
            return int.TryParse(levelStr.Replace($"{this.Id}{걢겡.걢겉}", 걢겡.걁), out id) || int.TryParse(levelStr.Replace($"{this.Id}{걢겡.걢겮}", 걢겡.걁), out id);
        }

        #endregion Private methods
    }
}
