/*
 * Shared base for custom colorings of cluster cells: it holds the settings context (relation,
 * separator group, numeric precision, level type) that derived colorings copy onto the setting
 * items they build, and helpers to create, recolor and scale levels. The base color lookups,
 * settings and dispose/theme hooks do nothing, so a derived class supplies the real behavior.
 * CustomPluginLevelItem pairs one coloring level with an optional custom session.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using CSharpAPI;

namespace ClusterCustomColoringImplementation
{
    /// <summary>
    /// Base class for making Custom Colorings
    /// </summary>
    internal abstract class BaseClusterCustomColoring : IThemeChanged, ICustomizable, IDisposable
    {
        protected const string VALUE_DESCRIPTION = "level";
        protected const string SESSION_NAME = "session";

        /// <summary>
        /// Copied onto every setting item a derived coloring builds, so they all share one
        /// visibility relation.
        /// </summary>
        public SettingItemRelation Relation { get; set; }
        /// <summary>
        /// Template for grouping special settings
        /// </summary>
        public SettingItemSeparatorGroup SeparatorGroup { get; set; }
        /// <summary>
        /// Precision of numerics values
        /// </summary>
        public int NumericPrecision { get; set; }
        /// <summary>
        /// Decides in ConvertLevel whether a level value is an absolute amount or a percentage of a
        /// total.
        /// </summary>
        public CustomLevelType LevelType { get; set; }
        /// <summary>
        /// Set of customizable settings
        /// </summary>
        public virtual IList<SettingItem> Settings
        {
            // The base exposes no settings: each read returns a new empty list and assignments are
            // discarded.
            get => new List<SettingItem>();
            set { }
        }
        /// <summary>
        /// Gives every level the same pair of colors: the left (text) color and the right (level)
        /// color.
        /// </summary>
        protected void UpdateColors(List<CustomPluginLevelItem> levels, Color defaultTextColor, Color firstColLevelColor)
        {
            foreach (var levelItem in levels)
            {
                // Null entries are skipped so one missing item does not stop the recolor of the
                // rest.
                if (levelItem == null)
                    continue;

                levelItem.Level.RightColor = firstColLevelColor;
                levelItem.Level.LeftColor = defaultTextColor;
            }
        }

        internal virtual Color GetLeftColor(long ticks, double leftLevel, double rightLevel, int symbolSide)
        {
            return Color.Empty;
        }

        internal virtual Color GetRightColor(long ticks, double leftLevel, double rightLevel, int symbolSide)
        {
            return Color.Empty;
        }

        public virtual void Dispose()
        {
        }
        public virtual void OnThemeChanged()
        {
        }

        /// <summary>
        /// A null or empty label falls back to the localized default left or right color label.
        /// </summary>
        protected CustomPluginLevelItem CreateLevel(bool isChecked, double value, string leftLevelLabel = null, string rightLevelLabel = null)
        {
            return new CustomPluginLevelItem()
            {
                Level = new ClusterCustomColoringLevel()
                {
                    IsChecked = isChecked,
                    Value = value,
                    LeftColorLabel = string.IsNullOrEmpty(leftLevelLabel) ? loc.key(loc.LeftColor) : leftLevelLabel,
                    RightColorLabel = string.IsNullOrEmpty(rightLevelLabel) ? loc.key(loc.RightColor) : rightLevelLabel
                }
            };
        }
        /// <summary>
        /// With Percents, a level of 25 against a total of 400 yields 25 * 400 / 100 = 100; any
        /// other type returns the value unchanged.
        /// </summary>
        protected double ConvertLevel(ClusterCustomColoringLevel level, double totalValue)
        {
            return (LevelType == CustomLevelType.Percents) ? (level.Value * totalValue / 100d) : level.Value;
        }
    }
    /// <summary>
    /// Links one coloring level to the custom session chosen for it in the settings, or to none.
    /// </summary>
    internal class CustomPluginLevelItem
    {
        ClusterCustomColoringLevel level;
        CustomSessionsContainer sessionsContainer;
        public ClusterCustomColoringLevel Level { get => level; set => level = value; }
        public CustomSessionsContainer SessionsContainer { get => sessionsContainer; set => sessionsContainer = value; }
    }
}
