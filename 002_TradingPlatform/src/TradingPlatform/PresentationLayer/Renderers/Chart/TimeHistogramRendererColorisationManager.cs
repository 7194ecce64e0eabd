/*
 * Builds the coloring provider for the time histogram. The constructor creates one trade-level
 * collection and one delta-level collection, keeps each in a field, and also appends each to the
 * inherited colorModifiers list. CreateSettings returns the base settings followed by each
 * collection's settings, after giving each collection its own visibility relation and the shared
 * separator group. GetColorModifierByField decides which collection colors a given field. The
 * delta collection relabels its default-color setting and picks, for a value, the highest enabled
 * level that the value reaches.
 */
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using CSharpAPI;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    internal class TimeHistogramRendererColorisationManager : 걼.ClusterColoringProvider
    {
        private readonly TimeHistogramRendererColorisationManager.TradeColoringLevelCollection tradeColoringLevels;
        private readonly TimeHistogramRendererColorisationManager.DeltaColoringLevelCollection deltaColoringLevels;

        /// <summary>
        /// Always false, so this provider never offers gradient mode.
        /// </summary>
        protected override bool AllowGradientMode
        {
            get { return false; }
        }

        public TimeHistogramRendererColorisationManager()
        {
            // Each collection goes into colorModifiers and is also kept in a readonly field, so
            // CreateSettings and GetColorModifierByField reach it directly without searching the
            // list.
            List<ClusterCustomColoringImplementation.BaseClusterCustomColoring> vaColoringLevelList1 = this.colorModifiers;
            TradeColoringLevelCollection tradeCollection = new TradeColoringLevelCollection(loc._("Trade coloring settings"))
            {
                NumericPrecision = 9
            };
            this.tradeColoringLevels = tradeCollection;
            vaColoringLevelList1.Add(tradeCollection);
            List<ClusterCustomColoringImplementation.BaseClusterCustomColoring> vaColoringLevelList2 = this.colorModifiers;
            DeltaColoringLevelCollection deltaCollection = new DeltaColoringLevelCollection(loc._("Delta coloring settings"))
            {
                NumericPrecision = 9
            };
            this.deltaColoringLevels = deltaCollection;
            vaColoringLevelList2.Add(deltaCollection);
        }

        /// <summary>
        /// relation, relationCriteria and filterRelation go only to the base settings.
        /// tradeRelation and deltaRelation are applied to the matching collection just before its
        /// Settings are appended, so the items returned on this call carry those relations.
        /// </summary>
        public IList<SettingItem> CreateSettings(SettingItemRelationVisibility relation, SettingItemRelationVisibility relationCriteria, SettingItemRelationVisibility tradeRelation, SettingItemRelationVisibility deltaRelation, SettingItemRelationVisibility filterRelation, SettingItemSeparatorGroup separatorGroup)
        {
            IList<SettingItem> settingItem = base.GetSettings(relation, relationCriteria, filterRelation, separatorGroup);
            this.tradeColoringLevels.Relation = tradeRelation;
            this.tradeColoringLevels.SeparatorGroup = separatorGroup;
            settingItem.AddRange(this.tradeColoringLevels.Settings);
            this.deltaColoringLevels.Relation = deltaRelation;
            this.deltaColoringLevels.SeparatorGroup = separatorGroup;
            settingItem.AddRange(this.deltaColoringLevels.Settings);
            return settingItem;
        }

        /// <summary>
        /// Trade fields use the trade levels; of the delta group Delta and cumulative delta, whose
        /// settings show the delta levels, use them, while the others fall through to the base choice.
        /// </summary>
        protected override ClusterCustomColoringImplementation.BaseClusterCustomColoring GetColorModifierByField(VolumeAnalysisField _apField)
        {
            switch (VolumeAnalysisUtils.GetGroup(_apField))
            {
                case VolumeAnalysisResultItemFieldTypeGroup.Trade:
                    return this.tradeColoringLevels;
                case VolumeAnalysisResultItemFieldTypeGroup.Delta:
                    if (_apField == VolumeAnalysisField.Delta || _apField == VolumeAnalysisField.CumulativeDelta)
                        return this.deltaColoringLevels;
                    break;
            }
            return base.GetColorModifierByField(_apField);
        }

        /// <summary>
        /// Adds no behaviour of its own; the theme override only forwards to the base.
        /// </summary>
        private class TradeColoringLevelCollection : 걤.ClusterLevelColoringModifier
        {
            public TradeColoringLevelCollection(string name)
                : base(name)
            {
            }

            public override void OnThemeChanged()
            {
                base.OnThemeChanged();
            }
        }

        /// <summary>
        /// Delta levels with two column groups: Cluster hierarchy first, Volume hierarchy second.
        /// </summary>
        private class DeltaColoringLevelCollection : ClusterCustomColoringImplementation.ClusterCustomColoring
        {
            protected override string FirstGroupSeparatorText
            {
                get { return loc.key("Cluster hierarchy"); }
            }

            protected override string SecondGroupSeparatorText
            {
                get { return loc.key("Volume hierarchy"); }
            }

            public DeltaColoringLevelCollection(string name)
                : base(name)
            {
            }

            public override IList<SettingItem> Settings
            {
                get
                {
                    // Each read relabels the item named Id + "_DefaultColor" again. If no item has
                    // that name, the base list is returned unchanged.
                    IList<SettingItem> settings = base.Settings;
                    SettingItemPairColor defaultColorItem = settings.GetItemByName(this.Id + "_DefaultColor") as SettingItemPairColor;
                    if (defaultColorItem != null)
                    {
                        PairColor pairColor = defaultColorItem.Value as PairColor;
                        pairColor.Text1 = loc._("Color");
                        pairColor.Text2 = loc._("Background");
                        defaultColorItem.Text = loc._("Default color");
                    }
                    return settings;
                }
                set { base.Settings = value; }
            }

            /// <summary>
            /// Returns null when no level qualifies, so the caller gets no level rather than a
            /// fallback.
            /// </summary>
            protected override ClusterCustomColoringLevel GetColoringLevel(long date, double currentValue, double _base, int clusterCriteria)
            {
                ClusterCustomColoringLevel result = null;

                // A criterion of 0 selects the first-column levels; any other value selects the
                // second-column levels.
                var criteria = clusterCriteria == 0 ? loc.LEVEL_FIRST_COLUMN : loc.LEVEL_SECON_COLUMN;

                foreach (var criteriaItem in _customLevels[criteria])
                {
                    // A level is skipped when it is unchecked, or when it has a sessions container
                    // that does not contain the date. A level with no container applies on every
                    // date.
                    if (!criteriaItem.Level.IsChecked || criteriaItem.SessionsContainer != null && !criteriaItem.SessionsContainer.ContainsDate(date))
                        continue;

                    var compareValue = ConvertLevel(criteriaItem.Level, _base);

                    // The best match is the level with the largest Level.Value among those whose
                    // converted value currentValue reaches. For example, if two enabled levels
                    // convert to 10 and 50 and their Values rank the same way, a currentValue of
                    // 30 gives the first, 60 gives the second, and 5 gives null.
                    if (currentValue >= compareValue && (result == null || result.Value < criteriaItem.Level.Value))
                        result = criteriaItem.Level;
                }

                return result;
            }
        }
    }
}
