/*
 * Colors cluster cells from two columns of thresholds, keyed by the first and second column names,
 * and keeps both columns in sync with the settings UI. The theme handler sets default colors and
 * recolors every level. The Settings getter turns the columns into setting items whose names carry
 * the coloring id, column, kind and index, and the setter parses those names back to update the
 * matching level or session. When rendering, a derived class picks the level for a cell through
 * GetColoringLevel, and the result falls back to the defaults when none applies.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Renderers;
using CSharpAPI;

namespace ClusterCustomColoringImplementation
{
    internal abstract class ClusterCustomColoring : BaseClusterCustomColoring
    {
        protected const string FIRST_GROUP_ID = "First_group";
        protected const string SECOND_GROUP_ID = "Second_group";
        public Color DefaultTextColor { get; protected set; }
        public Color DefaultFirstBackColor { get; protected set; }
        public Color DefaultSecondBackColor { get; protected set; }
        public string Id { get; private set; }
        /// <summary>
        /// One list of levels per column, keyed by the first and second column names; the
        /// constructor always creates both keys, so the indexers used elsewhere find them.
        /// </summary>
        protected readonly Dictionary<string, List<CustomPluginLevelItem>> _customLevels;
        /// <summary>
        /// Each column starts with five unchecked levels at 15, 25, 50, 70 and 90.
        /// </summary>
        public ClusterCustomColoring(string id)
        {
            Id = id;
            _customLevels = new Dictionary<string, List<CustomPluginLevelItem>>
            {
                { loc.LEVEL_FIRST_COLUMN, new List<CustomPluginLevelItem>
                {
                    CreateLevel(false, 15),
                    CreateLevel(false, 25),
                    CreateLevel(false, 50),
                    CreateLevel(false, 70),
                    CreateLevel(false, 90)
                }},
                { loc.LEVEL_SECON_COLUMN, new List<CustomPluginLevelItem>
                {
                    CreateLevel(false, 15),
                    CreateLevel(false, 25),
                    CreateLevel(false, 50),
                    CreateLevel(false, 70),
                    CreateLevel(false, 90)
                }}
            };

        }
        /// <summary>
        /// Returns the level that applies to a cell, or null to fall back to the default colors in
        /// GetLeftColor and GetRightColor.
        /// </summary>
        protected abstract ClusterCustomColoringLevel GetColoringLevel(long ticks, double leftLevel, double rightLevel, int symbolSide);

        protected virtual string FirstGroupSeparatorText => loc.key(loc.First_group);
        protected virtual string SecondGroupSeparatorText => loc.key(loc.Second_group);

        /// <summary>
        /// The base constructor runs first and builds the default columns, which are then replaced
        /// by new lists holding the caller's level items.
        /// </summary>
        public ClusterCustomColoring(List<CustomPluginLevelItem> firstColumn, List<CustomPluginLevelItem> secondColumn, string id) : this(id)
        {
            _customLevels[loc.LEVEL_FIRST_COLUMN] = firstColumn.ToList();
            _customLevels[loc.LEVEL_SECON_COLUMN] = secondColumn.ToList();
        }

        /// <summary>
        /// Until this runs or the Settings setter assigns them, the default colors keep the default
        /// Color value, so call it before reading Settings or colors.
        /// </summary>
        public override void OnThemeChanged()
        {
            this.DefaultTextColor = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
            this.DefaultFirstBackColor = Color.FromArgb(127, ThemeManager.Instance.CurrentTheme.SuccessColor);
            this.DefaultSecondBackColor = Color.FromArgb(127, ThemeManager.Instance.CurrentTheme.DangerColor);

            // Level colors use alpha 204, more opaque than the 127 of the default backgrounds, and
            // every level's left color is reset to the theme's text color.
            var firstLevelColor = Color.FromArgb(204, ThemeManager.Instance.CurrentTheme.SuccessColor);
            var secondLevelColor = Color.FromArgb(204, ThemeManager.Instance.CurrentTheme.DangerColor);

            UpdateColors(_customLevels[loc.LEVEL_FIRST_COLUMN], this.DefaultTextColor, firstLevelColor);
            UpdateColors(_customLevels[loc.LEVEL_SECON_COLUMN], this.DefaultTextColor, secondLevelColor);
        }

        /// <summary>
        /// The getter builds the UI items from the current state; the setter reads the same item
        /// names back, so any change to a name format must be made in both places.
        /// </summary>
        public override IList<SettingItem> Settings
        {
            get
            {
                var settings = new List<SettingItem>();

                settings.Add(new SettingItemColor(this.Id + CommonNames.VALUE_ID, this.DefaultTextColor)
                {
                    ColorText = loc._(CommonNames.COLOR, null, loc.General),
                    Relation = this.Relation,
                    Text = loc._(CommonNames.FONT_COLOR, null, loc.General),
                    SeparatorGroup = this.SeparatorGroup
                });

                // Color1 is labelled Ask and Color2 Bid; GetRightColor uses the first for
                // symbolSide 0 and the second otherwise.
                settings.Add(new SettingItemPairColor(Id + CommonNames.BACKGROUND_COLOR, new PairColor(DefaultFirstBackColor, DefaultSecondBackColor, loc._(CommonNames.Ask, null, loc.General), loc._(CommonNames.Bid, null, loc.General)))
                {
                    Relation = this.Relation,
                    Text = loc._(CommonNames.BCK_COLOR, null, loc.General),
                    SeparatorGroup = this.SeparatorGroup
                });

                // For each level, adds a threshold item and a session selector that share a
                // separator group titled with the group text and the 1-based level number.
                for (int i = 0; i < _customLevels[loc.LEVEL_FIRST_COLUMN].Count; i++)
                {
                    var separatorText = loc._(FirstGroupSeparatorText, null, loc.General) + CommonNames.LevelsIdsDelimiter + $"{i + 1}";
                    // Sort index comes from the configured group if it is a visual group,
                    // otherwise 20; the second column uses 21 or that index plus one, so its
                    // groups follow the first column's.
                    var groupSeparatorLevel = new SettingItemSeparatorGroup(separatorText, (SeparatorGroup as SettingItemVisualGroup)?.SortIndex ?? 20);

                    var levelNum = _customLevels[loc.LEVEL_FIRST_COLUMN][i];

                    // Named id, column, Level and the 0-based index joined by the delimiter, which
                    // is the format TryGetNumberByProperty parses back; with NumericPrecision 2
                    // the increment is 10^-2 = 0.01.
                    settings.Add(new SettingItemClusterColoringLevel($"{Id}{CommonNames.VALUES_NAME_DELIMITER}{loc.LEVEL_FIRST_COLUMN}{CommonNames.VALUES_NAME_DELIMITER}{loc.Level}{CommonNames.VALUES_NAME_DELIMITER}{i}", levelNum.Level)
                    {
                        Relation = this.Relation,
                        SeparatorGroup = groupSeparatorLevel,
                        NumericPrecision = this.NumericPrecision,
                        Increment = (decimal)Math.Pow(10, -NumericPrecision)
                    });

                    // The first choice is a "not selected" entry with a null value, followed by
                    // one entry per custom session with its name and id.
                    var dafaulValue1 = new SelectItem(loc.NOT_SELECTED, null);
                    var customSessionValues1 = new List<SelectItem> { dafaulValue1 };
                    customSessionValues1.AddRange(Core.Instance.CustomSessions.Select(c => new SelectItem(c.Name, c.Id)));

                    var currentSessionId1 = levelNum.SessionsContainer?.Id;
                    // A level with no session has a null id, which matches the "not selected"
                    // entry; if nothing matches, the first entry is used.
                    var currentSessionValue1 = customSessionValues1.FirstOrDefault(x => x.Value == currentSessionId1) ?? customSessionValues1.First();

                    settings.Add(new SettingItemSelectorLocalized($"{Id}{CommonNames.VALUES_NAME_DELIMITER}{loc.LEVEL_FIRST_COLUMN}{CommonNames.VALUES_NAME_DELIMITER}{loc.Session}{CommonNames.VALUES_NAME_DELIMITER}{i}", currentSessionValue1, customSessionValues1)
                    {
                        Text = loc._(CommonNames.SESSION, null, loc.General),
                        Relation = this.Relation,
                        SeparatorGroup = groupSeparatorLevel
                    });
                }

                // Same layout as the first column, but under the second group's separator text and
                // sort index.
                for (int i = 0; i < _customLevels[loc.LEVEL_SECON_COLUMN].Count; i++)
                {
                    var levelNum = _customLevels[loc.LEVEL_SECON_COLUMN][i];
                    var separatorText = loc._(SecondGroupSeparatorText, null, loc.General) + CommonNames.LevelsIdsDelimiter + $"{i + 1}";
                    var groupSeparatorLevel = new SettingItemSeparatorGroup(separatorText, SeparatorGroup == null ? 21 : SeparatorGroup.SortIndex + 1);

                    settings.Add(new SettingItemClusterColoringLevel($"{Id}{CommonNames.VALUES_NAME_DELIMITER}{loc.LEVEL_SECON_COLUMN}{CommonNames.VALUES_NAME_DELIMITER}{loc.Level}{CommonNames.VALUES_NAME_DELIMITER}{i}", levelNum.Level)
                    {
                        Relation = this.Relation,
                        SeparatorGroup = groupSeparatorLevel,
                        NumericPrecision = this.NumericPrecision,
                        Increment = (decimal)Math.Pow(10, -NumericPrecision)
                    });

                    var dafaulValue2 = new SelectItem(loc.NOT_SELECTED, null);
                    var customSessionValues2 = new List<SelectItem> { dafaulValue2 };
                    customSessionValues2.AddRange(Core.Instance.CustomSessions.Select(c => new SelectItem(c.Name, c.Id)));
                    var currentSessionId2 = levelNum.SessionsContainer?.Id;
                    var currentSessionValue2 = customSessionValues2.FirstOrDefault(x => x.Value == currentSessionId2) ?? customSessionValues2.First();

                    settings.Add(new SettingItemSelectorLocalized($"{Id}{CommonNames.VALUES_NAME_DELIMITER}{loc.LEVEL_SECON_COLUMN}{CommonNames.VALUES_NAME_DELIMITER}{loc.Session}{CommonNames.VALUES_NAME_DELIMITER}{i}", currentSessionValue2, customSessionValues2)
                    {
                        Text = loc._(CommonNames.SESSION, null, loc.General),
                        Relation = this.Relation,
                        SeparatorGroup = groupSeparatorLevel,
                    });
                }

                return settings;
            }
            set
            {
                // Tries the id-prefixed name first, then the plain name, then the older name, so
                // settings saved under earlier names still load.
                if ((value.GetItemByName(Id + CommonNames.VALUE_ID) ?? value.GetItemByName(CommonNames.VALUE_ID) ?? value.GetItemByName(CommonNames.VALUE_ID_OLD)) is SettingItemColor color)
                {
                    DefaultTextColor = color.Value;
                }

                // Only applied when the found item's value is a PairColor; otherwise both
                // background defaults stay as they were.
                if ((value.GetItemByName(Id + CommonNames.BACKGROUND_COLOR) ?? value.GetItemByName(CommonNames.BACKGROUND_COLOR) ?? value.GetItemByName(CommonNames.BACKGROUND_COLOR_OLD))?.Value is PairColor pairColor)
                {
                    DefaultFirstBackColor = pairColor.Color1;
                    DefaultSecondBackColor = pairColor.Color2;
                }

                // Each remaining item is routed to a column by its name and then treated as a
                // level or a session entry.
                foreach (var item in value)
                {
                    // The first column name is checked first, so a name containing both column
                    // names goes to the first column.
                    string levelsId = item.Name.Contains(loc.LEVEL_FIRST_COLUMN) ? loc.LEVEL_FIRST_COLUMN
                        : item.Name.Contains(loc.LEVEL_SECON_COLUMN) ? loc.LEVEL_SECON_COLUMN
                        : null;

                    if (levelsId == null)
                        continue;

                    var levelArray = _customLevels[levelsId];

                    // A level item updates the existing level in place; an item that names a level
                    // but is not a level item moves on to the session check.
                    if (item.Name.Contains(loc.Level) && TryGetNumberByProperty(item.Name, levelsId, out int index))
                    {
                        if (item is SettingItemClusterColoringLevel localColor)
                        {
                            // Indexes beyond the current column length are ignored, so saved
                            // settings cannot grow a column.
                            if (levelArray.Count <= index)
                                continue;
                            levelArray[index].Level.UpdateLevel(localColor.Value as ClusterCustomColoringLevel);
                            continue;
                        }
                    }

                    // Stripping the full session prefix must leave only the index digits, for
                    // example prefix plus 3 leaves "3"; any other leftover fails the parse and the
                    // item is ignored.
                    if (item.Name.Contains(loc.Session))
                    {
                        var outIndex = item.Name.Replace($"{Id}{CommonNames.VALUES_NAME_DELIMITER}{levelsId}{CommonNames.VALUES_NAME_DELIMITER}{loc.Session}{CommonNames.VALUES_NAME_DELIMITER}", string.Empty);
                        if (int.TryParse(outIndex, out index))
                        {
                            var sessionValue = (item?.Value as SelectItem);
                            if (sessionValue != null && levelArray.Count > index)
                            {
                                // Looks up the custom session by the selected value's id string;
                                // the "not selected" entry passes null.
                                levelArray[index].SessionsContainer = Core.Instance.CustomSessions[sessionValue.Value?.ToString()];
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the matched level's left color, or the default text color when no level applies.
        /// </summary>
        internal override Color GetLeftColor(long ticks, double leftLevel, double rightLevel, int symbolSide = 0)
        {
            return GetColoringLevel(ticks, leftLevel, rightLevel, symbolSide) is ClusterCustomColoringLevel leveledColor
                ? leveledColor.LeftColor
                : DefaultTextColor;
        }

        /// <summary>
        /// Uses the matched level's right color; without a level, symbolSide 0 gives the first
        /// background default and any other side gives the second.
        /// </summary>
        internal override Color GetRightColor(long ticks, double leftLevel, double rightLevel, int symbolSide = 0)
        {
            var colorLevel = GetColoringLevel(ticks, leftLevel, rightLevel, symbolSide);
            return colorLevel is ClusterCustomColoringLevel leveledColor
                ? leveledColor.RightColor
                : symbolSide == 0 ? DefaultFirstBackColor : DefaultSecondBackColor;
        }

        /// <summary>
        /// Tries three naming schemes in turn: the current id/column/Level/index form, then a
        /// column-specific legacy prefix, then an older prefix; index holds whichever parse ran
        /// last.
        /// </summary>
        private bool TryGetNumberByProperty(string itemSettingName, string level, out int index)
        {
            if (!int.TryParse(itemSettingName.Replace($"{Id}{CommonNames.VALUES_NAME_DELIMITER}{level}{CommonNames.VALUES_NAME_DELIMITER}{loc.Level}{CommonNames.VALUES_NAME_DELIMITER}", string.Empty), out index))
            {
                // The first column maps to LastValueSetting and PreviousOldValueSetting's
                // counterpart pair, the second to PreviousValueSetting and
                // PreviousOldValueSetting.
                var prefix = (level == loc.LEVEL_FIRST_COLUMN) ? loc.LastValueSetting : loc.PreviousValueSetting;
                if (!int.TryParse(itemSettingName.Replace(prefix, string.Empty), out index))
                {
                    var oldPrefix = (level == loc.LEVEL_FIRST_COLUMN) ? loc.LastOldValueSetting : loc.PreviousOldValueSetting;
                    return int.TryParse(itemSettingName.Replace(oldPrefix, string.Empty), out index);
                }
            }
            // Reached only when the current or the first legacy format parsed, and index holds
            // that result.
            return true;
        }

    }
}
