/*
 * Holds the display options for an imbalance cluster: threshold levels with buy and sell colors,
 * styles for zero and unfinished prices, delta and zone brushes, a zone limit, a minimum filter
 * value and an arrow direction. The constructor first creates every brush with an empty color, and
 * then SetDefaultSettings adds three levels, sorts them and builds their brushes before the theme
 * colors are applied. The Settings getter turns this state into setting items whose names all
 * start with one shared prefix. The setter reads the items back by those names and rebuilds or
 * patches the level brushes. It raises SettingsUpdated only when the filter value, the zone count,
 * or a level's check state or threshold changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TradingPlatform.BusinessLayer;
using System.Drawing;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.PresentationLayer.Renderers;

namespace   CSharpAPI
{
    /// <summary>
    /// Takes part in theme changes, customization and disposal; its state is the mutable style
    /// objects and lists below, which the settings setter and OnThemeChanged update in place.
    /// </summary>
    internal class ImbalanceCluster : IThemeChanged, ICustomizable, IDisposable
    {
        public SettingItemSeparatorGroup ImbalanceLevelsSeparatorGroup { get; internal set; }
        public SettingItemSeparatorGroup ImbalanceAdditionalSeparatorGroup { get; internal set; }

        public SettingItemRelationVisibility Relation { get; internal set; }
        public SettingItemRelationVisibility ZonesCountRelation { get; internal set; }
        public Font ImbalanceFont { get; internal set; }

        /// <summary>
        /// Prefix for every setting name produced and read here; the setter also treats a purely
        /// numeric remainder after it as an index into ImbalanceLevels.
        /// </summary>
        private const string IMBALANCE_NUM = "ImbalanceLevel_";
        public Symbol CurrentSymbol { get; internal set; }
        public bool ShowZeroLevel { get; private set; }
        public MultiModeBrush ZeroTextStyle { get; private set; }
        public MultiModeBrush ZeroBackStyle { get; private set; }
        public bool ShowUnfinishedLevel { get; private set; }
        public MultiModeBrush UnfinishedTextStyle { get; private set; }
        public MultiModeBrush UnfinishedBackStyle { get; private set; }

        public bool ShowClusterVolume { get; private set; }
        public bool ShowClusterDelta { get; private set; }
        public bool ShowDeltaChange { get; internal set; }
        public SolidBrush BuyDeltaBrush { get; private set; }
        public SolidBrush SellDeltaBrush { get; private set; }

        public bool ShowImbalanceZones { get; private set; }
        public int ImbalanceZonesCount { get; private set; }
        public SolidBrush BuyImbalanceZoneBrush { get; private set; }
        public SolidBrush SellImbalanceZoneBrush { get; private set; }

        public double FilteredValue { get; private set; }

        public ArrowDirectionType ArrowDirection { get; set; }

        public List<ClusterCustomColoringLevel> ImbalanceLevels { get; private set; }
        /// <summary>
        /// Holds the same level objects as ImbalanceLevels, ordered by descending Value by
        /// FillBrushes; entry i here pairs with entry i of SortedImbalanceLevelBrushes.
        /// </summary>
        public List<ClusterCustomColoringLevel> SortedImbalanceLevels { get; private set; }
        public List<ImbalanceLevelsBrush> SortedImbalanceLevelBrushes { get; private set; }
        public bool ShowHighLowRatio { get; private set; }

        /// <summary>
        /// Raised only at the end of the Settings setter, and only for changes that affect which
        /// imbalances are found; color-only edits stay silent.
        /// </summary>
        public event Action SettingsUpdated;

        internal MultiModeBrush LevelMultiBrush { get; set; }

        /// <summary>
        /// The brushes are allocated before SetDefaultSettings because OnThemeChanged assigns to
        /// their Color property rather than replacing them, and the lists must exist before default
        /// levels are added.
        /// </summary>
        public ImbalanceCluster()
        {
            ImbalanceLevels = new List<ClusterCustomColoringLevel>();
            SortedImbalanceLevels = new List<ClusterCustomColoringLevel>();
            SortedImbalanceLevelBrushes = new List<ImbalanceLevelsBrush>();

            ZeroTextStyle = new MultiModeBrush(Color.Empty);
            ZeroBackStyle = new MultiModeBrush(Color.Empty);

            UnfinishedTextStyle = new MultiModeBrush(Color.Empty);
            UnfinishedBackStyle = new MultiModeBrush(Color.Empty);


            BuyDeltaBrush = new SolidBrush(Color.Empty);
            SellDeltaBrush = new SolidBrush(Color.Empty);

            BuyImbalanceZoneBrush = new SolidBrush(Color.Empty);
            SellImbalanceZoneBrush = new SolidBrush(Color.Empty);

            LevelMultiBrush = new MultiModeBrush(Color.Empty);

            SetDefaultSettings();
        }

        /// <summary>
        /// Resets the toggles and the filter to their defaults and adds three levels at 3, 6 and 9,
        /// with only the first checked, colored from the current theme.
        /// </summary>
        public void SetDefaultSettings()
        {
            ShowZeroLevel = false;

            ShowUnfinishedLevel = true;

            ShowClusterVolume = true;
            ShowClusterDelta = true;

            ShowImbalanceZones = true;
            ShowHighLowRatio = true;
            ShowDeltaChange = true;

            ArrowDirection = ArrowDirectionType.Right;
            FilteredValue = 0;
            ImbalanceZonesCount = 3;

            ImbalanceLevels.Add(GetColoringLevel(true, 3));
            ImbalanceLevels.Add(GetColoringLevel(false, 6));
            ImbalanceLevels.Add(GetColoringLevel(false, 9));
            // The copy is a new list that holds the same level objects, so edits made through
            // ImbalanceLevels are visible here, while sorting this list leaves ImbalanceLevels in
            // its own order.
            SortedImbalanceLevels = new List<ClusterCustomColoringLevel>(ImbalanceLevels);

            FillBrushes();
            OnThemeChanged();
        }

        private void FillBrushes()
        {
            // Sorts in place in descending order by negating the comparison: comparing 3 with 6
            // gives -1, which is negated to 1, so 6 comes before 3 and the defaults end up as 9,
            // 6, 3.
            SortedImbalanceLevels.Sort((a, b) => a.Value.CompareTo(b.Value) * -1);

            // Each brush pair uses alpha 50 out of 255, so the fills are mostly transparent; the
            // buy brush takes the level's right color and the sell brush its left color.
            var levelsBrushesCalc = new List<ImbalanceLevelsBrush>();

            for (var i = 0; i < SortedImbalanceLevels.Count; i++)
            {
                var level = SortedImbalanceLevels[i];
                levelsBrushesCalc.Add(new ImbalanceLevelsBrush
                {
                    BuyBrush = new SolidBrush(
                        Color.FromArgb(50, level.RightColor.R, level.RightColor.G, level.RightColor.B)),
                    SellBrush = new SolidBrush(Color.FromArgb(50, level.LeftColor.R, level.LeftColor.G, level.LeftColor.B))
                });
            }

            // The whole list is replaced, so its indices match the sorted order just produced.
            SortedImbalanceLevelBrushes = levelsBrushesCalc;
        }

        /// <summary>
        /// Rebuilds the brush list in the current order of SortedImbalanceLevels without sorting it
        /// again, using GetBrush for each level.
        /// </summary>
        private void FillBrushesByIndex()
        {
            var levelsBrushesCalc = new List<ImbalanceLevelsBrush>();

            for (var i = 0; i < SortedImbalanceLevels.Count; i++)
            {
                var level = SortedImbalanceLevels[i];
                levelsBrushesCalc.Add(GetBrush(level));
            }

            SortedImbalanceLevelBrushes = levelsBrushesCalc;
        }

        /// <summary>
        /// Builds the same alpha-50 buy and sell pair as FillBrushes for one level; the settings
        /// setter uses it to replace a single entry when only a level's colors changed.
        /// </summary>
        private ImbalanceLevelsBrush GetBrush(ClusterCustomColoringLevel level)
        {
            return (new ImbalanceLevelsBrush
            {
                BuyBrush = new SolidBrush(Color.FromArgb(50, level.RightColor.R, level.RightColor.G, level.RightColor.B)),
                SellBrush = new SolidBrush(Color.FromArgb(50, level.LeftColor.R, level.LeftColor.G, level.LeftColor.B))
            });
        }

        /// <summary>
        /// When a color is not given, the left color falls back to the theme's sell color and the
        /// right color to its buy color, as read at the moment of the call.
        /// </summary>
        private ClusterCustomColoringLevel GetColoringLevel(bool check, double value, Color? leftColor = null, Color? rightColor = null)
        {
            return new ClusterCustomColoringLevel
            {
                IsChecked = check,
                Value = value,
                LeftColor = leftColor ?? ThemeManager.Instance.CurrentTheme.SellColor,
                RightColor = rightColor ?? ThemeManager.Instance.CurrentTheme.BuyColor,
                LeftColorLabel = loc.key("STRATEGY_MARKETVOLUME_LEFTCOLOR"),
                RightColorLabel = loc.key("STRATEGY_MARKETVOLUME_RIGHTCOLOR")
            };
        }

        /// <summary>
        /// The getter builds a new list on every read from the current field values, and the setter
        /// reads the items back by the same names.
        /// </summary>
        public IList<SettingItem> Settings
        {
            get
            {
                var settings = new List<SettingItem>();

                // The step for the filter value follows the symbol: the lot step when the chart
                // shows quantity in lots, otherwise the notional value step; without a symbol it
                // stays at 1.
                double increment = 1;
                if (CurrentSymbol != null)
                {
                    increment = Chart.DisplayQuantityInLots ? CurrentSymbol.LotStep : CurrentSymbol.NotionalValueStep;
                }

                // Each item gets an order value 10 higher than the one before: the label gets 10,
                // the three default levels 20, 30 and 40, and the zone toggle 50.
                var index = 0;

                // The label's name is the bare prefix; in the setter its remainder is empty,
                // int.TryParse fails, and the label is skipped.
                settings.Add(new SettingItemLabel(IMBALANCE_NUM, null, (index += 10))
                {
                    Text = loc._("Settings for Imbalance Cluster from Footprint plugin"),
                    SeparatorGroup = ImbalanceLevelsSeparatorGroup,
                    Relation = Relation
                }
                );
                for (var i = 0; i < ImbalanceLevels.Count; i++)
                {
                    // Level items are named by their position in ImbalanceLevels, not in the
                    // sorted list, so "ImbalanceLevel_1" maps back to ImbalanceLevels[1];
                    // thresholds go down to 0.1 in steps of 0.1 with one decimal.
                    settings.Add(new SettingItemClusterColoringLevel($"{IMBALANCE_NUM}{i}", ImbalanceLevels[i],
                        (index += 10))
                    {
                        SeparatorGroup = ImbalanceLevelsSeparatorGroup,
                        Relation = Relation,
                        NumericPrecision = 1,
                        Minimum = 0.1M,
                        Increment = 0.1M,
                        ApplyingType = SettingItemApplyingType.Light
                    });
                }


                settings.Add(new SettingItemBoolean(IMBALANCE_NUM + nameof(ImbalanceCluster.ShowImbalanceZones),
                    ShowImbalanceZones, (index += 10))
                {
                    Text = loc._("Show Imbalance Zones"),
                    SeparatorGroup = ImbalanceLevelsSeparatorGroup,
                    Relation = Relation
                });


                // Unlike the other items, this one uses ZonesCountRelation for its visibility, and
                // it cannot go below 1.
                settings.Add(new SettingItemInteger(IMBALANCE_NUM + nameof(ImbalanceCluster.ImbalanceZonesCount),
                    ImbalanceZonesCount, (index += 10))
                {
                    Text = loc._("Limit visible Imbalance Zones"),
                    Increment = 1,
                    Minimum = 1,
                    SeparatorGroup = ImbalanceLevelsSeparatorGroup,
                    Relation = this.ZonesCountRelation,
                    ApplyingType = SettingItemApplyingType.Light
                });

                // DecimalPlaces is derived from the same increment, so the editor shows as many
                // decimals as the symbol's step needs.
                settings.Add(new SettingItemDouble(IMBALANCE_NUM + nameof(ImbalanceCluster.FilteredValue),
                    FilteredValue, (index += 10))
                {
                    Text = loc._("Filtered Value by at least:"),
                    Increment = increment,
                    DecimalPlaces = CoreMath.GetValuePrecision((decimal)increment),
                    Minimum = 0,
                    SeparatorGroup = ImbalanceLevelsSeparatorGroup,
                    Relation = Relation,
                    ApplyingType = SettingItemApplyingType.Light
                });

                // The checkbox carries ShowZeroLevel, and the pair holds the font color as Color1
                // and the background as Color2, which is the order the setter reads them in.
                settings.Add(new SettingItemPairColor(IMBALANCE_NUM + nameof(ImbalanceCluster.ShowZeroLevel),
                    new PairColor(ZeroTextStyle.Color, ZeroBackStyle.Color, loc._("Font"), loc._("Background")), (index += 10))
                {
                    WithCheckBox = true,
                    Text = loc._("Show Zero Prices"),
                    Checked = ShowZeroLevel,
                    SeparatorGroup = ImbalanceAdditionalSeparatorGroup,
                    Relation = Relation
                });

                settings.Add(new SettingItemPairColor(IMBALANCE_NUM + nameof(ImbalanceCluster.ShowUnfinishedLevel),
                    new PairColor(UnfinishedTextStyle.Color, UnfinishedBackStyle.Color, loc._("Font"), loc._("Background")),
                    (index += 10))
                {
                    WithCheckBox = true,
                    Text = loc._("Mark Unfinished Prices"),
                    Checked = ShowUnfinishedLevel,
                    SeparatorGroup = ImbalanceAdditionalSeparatorGroup,
                    Relation = Relation
                });

                settings.Add(new SettingItemBoolean(IMBALANCE_NUM + nameof(ImbalanceCluster.ShowClusterVolume),
                    ShowClusterVolume, (index += 10))
                {
                    Text = loc._("Show Cluster Volume"),
                    SeparatorGroup = ImbalanceAdditionalSeparatorGroup,
                    Relation = Relation
                });

                settings.Add(new SettingItemBoolean(IMBALANCE_NUM + nameof(ImbalanceCluster.ShowClusterDelta),
                    ShowClusterDelta, (index += 10))
                {
                    Text = loc._("Show Cluster Delta"),
                    SeparatorGroup = ImbalanceAdditionalSeparatorGroup,
                    Relation = Relation
                });

                settings.Add(new SettingItemBoolean(IMBALANCE_NUM + nameof(ImbalanceCluster.ShowHighLowRatio),
                    ShowHighLowRatio, (index += 10))
                {
                    Text = loc._("Show High demand"),
                    SeparatorGroup = ImbalanceAdditionalSeparatorGroup,
                    Relation = Relation
                });

                settings.Add(new SettingItemBoolean(IMBALANCE_NUM + nameof(ImbalanceCluster.ShowDeltaChange),
                    ShowDeltaChange, (index += 10))
                {
                    Text = loc._("Show Delta Change"),
                    SeparatorGroup = ImbalanceAdditionalSeparatorGroup,
                    Relation = Relation
                });

                // Each option stores the integer value of an ArrowDirectionType member, and the
                // setter casts the selected value back to the enum.
                settings.Add(new SettingItemSelectorLocalized($"{IMBALANCE_NUM}{nameof(ImbalanceCluster.ArrowDirection)}",
                    new SelectItem("", (int)ArrowDirection),
                    new List<SelectItem>()
                    {
                        new SelectItem("STRATEGY_PUTORDERATCURRENTPRICE_RIGHT", (int)ArrowDirectionType.Right),
                        new SelectItem("STRATEGY_PUTORDERATCURRENTPRICE_LEFT", (int)ArrowDirectionType.Left),
                        new SelectItem("STRATEGY_BOTH", (int)ArrowDirectionType.Both)
                    }, (index += 10))
                {
                    Text = loc._("ARROWS_DIRECTION"),
                    SeparatorGroup = ImbalanceAdditionalSeparatorGroup,
                    Relation = Relation
                });


                return settings;
            }
            // Each known name is applied only when the holder contains it and the item has the
            // expected type; otherwise the current value stays as it is.
            set
            {
                SettingsHolder sh = new SettingsHolder(value);

                // imbalanceNumChanged tracks the filter and zone count; reCalcBrushes tracks
                // whether any level's threshold or check state changed, which needs a re-sort.
                var imbalanceNumChanged = false;
                var reCalcBrushes = false;

                if (sh.TryGetValue(IMBALANCE_NUM + nameof(this.ShowZeroLevel), out var setting))
                    if (setting is SettingItemPairColor sipc)
                    {
                        ShowZeroLevel = sipc.Checked;
                        PairColor p = (PairColor)sipc.Value;
                        ZeroTextStyle.Color = p.Color1;
                        ZeroBackStyle.Color = p.Color2;
                    }

                if (sh.TryGetValue(IMBALANCE_NUM + nameof(this.ShowUnfinishedLevel), out setting))
                    if (setting is SettingItemPairColor sipc)
                    {
                        ShowUnfinishedLevel = sipc.Checked;
                        PairColor p = (PairColor)sipc.Value;
                        UnfinishedTextStyle.Color = p.Color1;
                        UnfinishedBackStyle.Color = p.Color2;
                    }

                if (sh.TryGetValue(IMBALANCE_NUM + nameof(ImbalanceCluster.ShowClusterVolume), out setting))
                    if (setting is SettingItemBoolean sib)
                        ShowClusterVolume = (bool)sib.Value;

                if (sh.TryGetValue(IMBALANCE_NUM + nameof(ImbalanceCluster.ShowClusterDelta), out setting))
                    if (setting is SettingItemBoolean sib)
                        ShowClusterDelta = (bool)sib.Value;

                if (sh.TryGetValue(IMBALANCE_NUM + nameof(ImbalanceCluster.ShowHighLowRatio), out setting))
                    if (setting is SettingItemBoolean sib)
                        ShowHighLowRatio = (bool)sib.Value;

                if (sh.TryGetValue(IMBALANCE_NUM + nameof(ImbalanceCluster.ShowDeltaChange), out setting))
                    if (setting is SettingItemBoolean sib)
                        ShowDeltaChange = (bool)sib.Value;

                if (sh.TryGetValue(IMBALANCE_NUM + nameof(ImbalanceCluster.ArrowDirection), out setting))
                    if (setting is SettingItemSelectorLocalized sis)
                    {
                        var selectItem = sis.Value as SelectItem;
                        if (selectItem != null)
                        {
                            var direction = (ArrowDirectionType)selectItem.Value;
                            ArrowDirection = direction;
                        }
                    }

                if (sh.TryGetValue(IMBALANCE_NUM + nameof(this.FilteredValue), out setting))
                    if (setting is SettingItemDouble sid)
                    {
                        double numVal = (double)sid.Value;
                        // The filter check assigns the flag and the zone-count check ORs into it,
                        // so a change to either one raises the event.
                        imbalanceNumChanged = numVal != FilteredValue;
                        FilteredValue = numVal;
                    }

                if (sh.TryGetValue(IMBALANCE_NUM + nameof(ImbalanceCluster.ShowImbalanceZones), out setting))
                    if (setting is SettingItemBoolean sib)
                        ShowImbalanceZones = (bool)sib.Value;

                if (sh.TryGetValue(IMBALANCE_NUM + nameof(this.ImbalanceZonesCount), out setting))
                    if (setting is SettingItemInteger sid)
                    {
                        int numVal = (int)sid.Value;
                        imbalanceNumChanged |= numVal != ImbalanceZonesCount;
                        ImbalanceZonesCount = numVal;
                    }

                // Scans every item, because level items have numeric names that the fixed lookups
                // above do not cover; names such as "ImbalanceLevel_ShowClusterVolume" leave a
                // non-numeric remainder and are skipped.
                foreach (var item in value)
                {
                    if (item.Name.Contains(IMBALANCE_NUM) &&
                        int.TryParse(item.Name.Replace(IMBALANCE_NUM, ""), out var num))
                    {
                        // An index at or beyond the number of levels is ignored, so saved items
                        // for levels that no longer exist change nothing.
                        if (item is SettingItemClusterColoringLevel sh_level && ImbalanceLevels.Count > num)
                        {
                            var level = item.Value as ClusterCustomColoringLevel;
                            var clusterLevel = ImbalanceLevels[num];
                            // A new threshold can change the sort position, and a check change
                            // alters which levels count, so either one forces a full rebuild
                            // instead of a single-brush patch.
                            if (clusterLevel.IsChecked != level.IsChecked || clusterLevel.Value != level.Value)
                            {
                                reCalcBrushes = true;
                            }

                            // UpdateLevel copies into the existing object, which stays shared with
                            // SortedImbalanceLevels, so the sorted list sees the new values and
                            // IndexOf below can still find it.
                            clusterLevel.UpdateLevel(level);

                            // Once a rebuild is pending, single-brush patches are skipped for this
                            // and all later items, since FillBrushes will recreate every brush
                            // anyway.
                            if (!reCalcBrushes)
                            {
                                var index = SortedImbalanceLevels.IndexOf(clusterLevel);
                                if (index != -1)
                                {
                                    // Only the colors changed here, so the sorted position is
                                    // still valid and the brush at the same index is replaced.
                                    SortedImbalanceLevelBrushes[index] = GetBrush(clusterLevel);
                                }
                            }
                        }
                    }
                }

                // Re-sorts the levels by their new values and recreates all brushes so the indices
                // match again.
                if (reCalcBrushes)
                    FillBrushes();

                if (imbalanceNumChanged || reCalcBrushes)
                    SettingsUpdated?.Invoke();
            }
        }

        /// <summary>
        /// Reapplies the theme to the zero, unfinished and delta styles by setting colors on the
        /// existing objects; the zero background uses alpha 127 of the info color, while level
        /// colors and zone brushes are left unchanged.
        /// </summary>
        public void OnThemeChanged()
        {
            ZeroBackStyle.Color = Color.FromArgb(127, ThemeManager.Instance.CurrentTheme.InfoColor);
            ZeroTextStyle.Color = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
            UnfinishedBackStyle.Color = ThemeManager.Instance.CurrentTheme.SuccessColor;
            UnfinishedTextStyle.Color = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;

            BuyDeltaBrush.Color = ThemeManager.Instance.CurrentTheme.BuyColor;
            SellDeltaBrush.Color = ThemeManager.Instance.CurrentTheme.SellColor;
        }

        #region IDisposable Support


        /// <summary>
        /// Releases nothing; the brushes created above are not disposed here.
        /// </summary>
        public void Dispose()
        {
        }



        #endregion
    }
}
