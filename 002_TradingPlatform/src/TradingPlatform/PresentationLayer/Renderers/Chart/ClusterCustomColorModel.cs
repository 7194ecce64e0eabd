using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using CSharpAPI;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Colours of the cluster chart's custom background. A value is measured against a reference
    /// (the rebate value, the largest value of its kind): in Solid mode the checked threshold with
    /// the highest percentage the value reaches gives the colour, in Gradient mode the colour's
    /// strength follows the value's share of the reference. Delta fields use the buy colour for
    /// positive values and the sell colour for negative ones.
    /// </summary>
    public class ClusterCustomColorModel
    {
        private const string ModeSettingName = "ClusterCustomColoringMode";
        private const string ColorSettingName = "ClusterCustomColor";
        private const string DeltaColorsSettingName = "ClusterCustomDeltaColors";
        private const string LevelSettingPrefix = "ClusterCustomLevel_";

        private readonly MultiModeBrush brush = new MultiModeBrush(Color.Empty, 2.0);

        public ClusterCustomColorModel()
        {
            this.Levels = new List<ClusterCustomColoringLevel>
            {
                new ClusterCustomColoringLevel { IsChecked = true, Value = 25 },
                new ClusterCustomColoringLevel { IsChecked = true, Value = 50 },
                new ClusterCustomColoringLevel { IsChecked = true, Value = 75 }
            };
            this.OnThemeChanged();
        }

        /// <summary>
        /// The field being coloured.
        /// </summary>
        public VolumeAnalysisField DataSource { get; set; } = VolumeAnalysisField.Volume;

        public CustomColoringMode ColoringModeType { get; set; } = CustomColoringMode.Gradient;

        public Color Color { get; set; }

        public Color BuyColor { get; set; }

        public Color SellColor { get; set; }

        /// <summary>
        /// Thresholds in percent of the reference value.
        /// </summary>
        public List<ClusterCustomColoringLevel> Levels { get; }

        private bool IsDelta => VolumeAnalysisUtils.DeltaGroup.Contains(this.DataSource) || this.DataSource == VolumeAnalysisField.Delta;

        public void OnThemeChanged()
        {
            var theme = ThemeManager.Instance?.CurrentTheme;
            this.Color = theme?.AccentColor ?? Color.SteelBlue;
            this.BuyColor = theme?.BuyColor ?? Color.Green;
            this.SellColor = theme?.SellColor ?? Color.Red;
            for (int i = 0; i < this.Levels.Count; i++)
            {
                this.Levels[i].LeftColor = this.SellColor;
                this.Levels[i].RightColor = this.BuyColor;
            }
        }

        /// <summary>
        /// The background colour of a value; empty when the value is zero or reaches no threshold.
        /// </summary>
        public Color GetAreaVolumeBackGroundColor(long utcTicks, double value, double rebateValue, int symbolSide)
        {
            if (double.IsNaN(value) || value == 0)
                return Color.Empty;
            bool negative = value < 0;
            Color baseColor = this.IsDelta ? (negative ? this.SellColor : this.BuyColor) : this.Color;
            double share = rebateValue == 0 || double.IsNaN(rebateValue) ? 1 : Math.Min(1, Math.Abs(value / rebateValue));
            if (this.ColoringModeType == CustomColoringMode.Gradient)
            {
                int alpha = (int)Math.Round(40 + 215 * share);
                return Color.FromArgb(Math.Max(0, Math.Min(255, alpha)), baseColor);
            }
            ClusterCustomColoringLevel level = null;
            foreach (var item in this.Levels)
            {
                if (item.IsChecked && share * 100 >= item.Value && (level == null || item.Value > level.Value))
                    level = item;
            }
            if (level == null)
                return Color.Empty;
            if (!this.IsDelta)
                return level.RightColor.IsEmpty ? baseColor : level.RightColor;
            return negative ? level.LeftColor : level.RightColor;
        }

        /// <summary>
        /// The same colour as one shared brush (it changes with each call).
        /// </summary>
        public MultiModeBrush GetAreaVolumeBackGroundBrushFast(long utcTicks, double value, double rebateValue, int symbolSide)
        {
            var color = this.GetAreaVolumeBackGroundColor(utcTicks, value, rebateValue, symbolSide);
            if (color.IsEmpty)
                return null;
            this.brush.Color = color;
            return this.brush;
        }

        /// <summary>
        /// The model's settings: the colour for non-delta fields, the two colours for delta fields
        /// and the mode with its thresholds, all shown only in the custom background.
        /// </summary>
        public IList<SettingItem> GetSettingItems(SettingItemRelation nonDeltaRelation, SettingItemRelation deltaRelation, SettingItemRelation customRelation, SettingItemSeparatorGroup separatorGroup)
        {
            var modes = new List<SelectItem>
            {
                new SelectItem(loc._("Gradient"), (int)CustomColoringMode.Gradient),
                new SelectItem(loc._("Solid"), (int)CustomColoringMode.Solid)
            };
            var list = new List<SettingItem>
            {
                new SettingItemSelectorLocalized(ModeSettingName, modes.First(m => (int)m.Value == (int)this.ColoringModeType), modes, 100)
                {
                    Text = loc._("Coloring mode"),
                    Relation = customRelation,
                    SeparatorGroup = separatorGroup
                },
                new SettingItemColor(ColorSettingName, this.Color, 101)
                {
                    Text = loc._("Color"),
                    Relation = nonDeltaRelation,
                    SeparatorGroup = separatorGroup
                },
                new SettingItemPairColor(DeltaColorsSettingName, new PairColor(this.BuyColor, this.SellColor, loc._("Positive"), loc._("Negative")), 102)
                {
                    Text = loc._("Delta colors"),
                    Relation = deltaRelation,
                    SeparatorGroup = separatorGroup
                }
            };
            for (int i = 0; i < this.Levels.Count; i++)
            {
                list.Add(new SettingItemClusterColoringLevel(LevelSettingPrefix + i, this.Levels[i].Clone(), 103 + i)
                {
                    Text = loc._("Level") + " " + (i + 1),
                    Minimum = 0,
                    Maximum = 100,
                    WithRightColor = true,
                    Relation = customRelation,
                    SeparatorGroup = separatorGroup
                });
            }
            return list;
        }

        public IList<SettingItem> Settings
        {
            set
            {
                if (value == null)
                    return;
                if (value.GetItemByName(ModeSettingName)?.Value is SelectItem mode)
                    this.ColoringModeType = (CustomColoringMode)(int)mode.Value;
                if (value.GetItemByName(ColorSettingName)?.Value is Color color)
                    this.Color = color;
                if (value.GetItemByName(DeltaColorsSettingName)?.Value is PairColor pair)
                {
                    this.BuyColor = pair.Color1;
                    this.SellColor = pair.Color2;
                }
                for (int i = 0; i < this.Levels.Count; i++)
                {
                    if (value.GetItemByName(LevelSettingPrefix + i)?.Value is ClusterCustomColoringLevel level)
                        this.Levels[i].UpdateLevel(level);
                }
            }
        }
    }
}
