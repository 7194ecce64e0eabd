/*
 * Owns one default and one delta colour modifier and hands out brushes for cluster cells, choosing
 * the modifier from the DataSource field. The level type, coloring mode and every modifier's own
 * settings travel through one flat settings list: the getter concatenates them and the setter
 * passes the whole list to each modifier, which picks out its own items by Id. Theme changes and
 * disposal are forwarded to both modifiers.
 */
#region Imports
using System;
using System.Collections.Generic;
using System.Drawing;

using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using 걤;
using ClusterCustomColoringImplementation;
#endregion Imports

namespace 걼
{
    internal class ClusterColoringProvider : ICustomizable, IDisposable, IThemeChanged
    {
        #region Constructor

        public ClusterColoringProvider()
        {
            this.textBrush = new MultiModeBrush(Color.Empty, 2);
            this.backBrush = new MultiModeBrush(Color.Empty, 2);
            // The modifiers are added to this list before LevelType is set below, so the LevelType
            // setter reaches both of them.
            this.colorModifiers = new List<BaseClusterCustomColoring>(2);

            // Both modifiers take the default numeric precision.
            this.defaultColorModifier = new ClusterLevelColoringModifier(걢겡.걼검) { NumericPrecision = DefaultNumericPrecision };
            this.colorModifiers.Add(this.defaultColorModifier);

            this.deltaColorModifier = new DeltaClusterLevelColoringModifier(걢겡.걼걄) { NumericPrecision = DefaultNumericPrecision };
            this.colorModifiers.Add(this.deltaColorModifier);

            // Setting the property rather than the field pushes Absolute into both modifiers.
            this.LevelType = CustomLevelType.Absolute;
            this.ColoringModeType = CustomColoringMode.Gradient;
        }

        #endregion Constructor

        #region Properties

        public VolumeAnalysisField DataSource { get; set; }
        /// <summary>
        /// A subclass that turns off AllowGradientMode always reads back CustomColoringMode.Solid, whatever was
        /// stored.
        /// </summary>
        public CustomColoringMode ColoringModeType
        {
            get
            {
                if (!this.AllowGradientMode)
                {
                    return CustomColoringMode.Solid;
                }

                return this.coloringModeType;
            }
            set
            {
                this.coloringModeType = value;
            }
        }
        private CustomColoringMode coloringModeType;
        /// <summary>
        /// The setter stores the value and also copies it into every modifier in colorModifiers, so
        /// they all convert thresholds the same way.
        /// </summary>
        public CustomLevelType LevelType
        {
            get
            {
                return this.levelType;
            }
            set
            {
                this.levelType = value;
                foreach (BaseClusterCustomColoring colorModifier in this.colorModifiers)
                {
                    colorModifier.LevelType = value;
                }
            }
        }
        private CustomLevelType levelType;

        protected const int DefaultNumericPrecision = 9;

        private readonly MultiModeBrush textBrush;
        private readonly MultiModeBrush backBrush;

        protected readonly ClusterLevelColoringModifier defaultColorModifier;
        protected readonly DeltaClusterLevelColoringModifier deltaColorModifier;
        protected readonly List<BaseClusterCustomColoring> colorModifiers;

        /// <summary>
        /// A subclass can override this to false, which hides the coloring-mode selector in
        /// GetSettings.
        /// </summary>
        protected virtual bool AllowGradientMode { get { return true; } }

        #endregion Properties

        #region Methods

        /// <summary>
        /// The three relations and the group are applied to the matching settings. The provider's
        /// own two selectors both use the gradient-mode relation.
        /// </summary>
        public virtual IList<SettingItem> GetSettings(SettingItemRelationVisibility colorModifierVisibilityDependency, SettingItemRelationVisibility deltaColorModifierVisibilityDependency, SettingItemRelationVisibility gradientModeVisibilityDependency, SettingItemSeparatorGroup settinsGroup)
        {
            var list = new List<SettingItem>();

            if (AllowGradientMode)
            {
                var coloringModeSelectItems = new List<SelectItem>
                {
                    new SelectItem(loc._(걢겡.걉걧, null, 걢겡.걼겔), (int)CustomColoringMode.Solid),
                    new SelectItem(loc._(걢겡.겱겛, null, 걢겡.걼겔), (int)CustomColoringMode.Gradient)
                };

                // The selected item carries only the mode's integer value. The setter casts that
                // value back to the enum.
                list.Add(new SettingItemSelectorLocalized(걢겡.걉것,
                    new SelectItem(걢겡.걁, (int)ColoringModeType),
                    coloringModeSelectItems)
                {
                    Text = loc._(걢겡.겠, null, 걢겡.걼겔),
                    SeparatorGroup = settinsGroup,
                    Relation = gradientModeVisibilityDependency,
                });
            }

            var clusterCalculationModeSelectItems = new List<SelectItem>
            {
                new SelectItem(loc._(CustomLevelType.Absolute.GetDescription(), null, 걢겡.걼겔), (int)CustomLevelType.Absolute),
                new SelectItem(loc._(CustomLevelType.Percents.GetDescription(), null, 걢겡.걼겔), (int)CustomLevelType.Percents),
            };
            list.Add(new SettingItemSelectorLocalized(걢겡.걉겳,
                new SelectItem(걢겡.걁, (int)LevelType), clusterCalculationModeSelectItems)
            {
                Text = loc._(걢겡.걉겶, null, 걢겡.걼겔),
                SeparatorGroup = settinsGroup,
                Relation = gradientModeVisibilityDependency,
            });

            // Relation and SeparatorGroup are set on the modifier before its Settings are read,
            // because the modifier's getter copies them into every item it builds.
            this.defaultColorModifier.Relation = colorModifierVisibilityDependency;
            this.defaultColorModifier.SeparatorGroup = settinsGroup;
            list.AddRange(this.defaultColorModifier.Settings);

            this.deltaColorModifier.Relation = deltaColorModifierVisibilityDependency;
            this.deltaColorModifier.SeparatorGroup = settinsGroup;
            list.AddRange(this.deltaColorModifier.Settings);

            return list;
        }

        #endregion Methods

        #region ICustomizable

        public virtual IList<SettingItem> Settings
        {
            get
            {
                // Reading through this property gives items with no visibility relation and no
                // separator group.
                return this.GetSettings(null, null, null, null);
            }
            set
            {
                var settingsHolder = new SettingsHolder(value);

                SettingItem item;
                if (settingsHolder.TryGetValue(걢겡.걉겳, out item))
                {
                    if (item?.Value is SelectItem selectItem)
                    {
                        // The stored value is cast straight to the enum, so it must be the integer
                        // written by GetSettings.
                        this.LevelType = (CustomLevelType)selectItem.Value;
                    }
                }

                if (settingsHolder.TryGetValue(걢겡.걉것, out item))
                {
                    if (item?.Value is SelectItem selectItem)
                    {
                        this.ColoringModeType = (CustomColoringMode)selectItem.Value;
                    }
                }

                foreach (var colorModifier in this.colorModifiers)
                {
                    // Every modifier receives the full list. Each one reads only the names built
                    // from its own Id.
                    colorModifier.Settings = value;
                }
            }
        }

        #endregion ICustomizable

        #region IThemeChanged

        public virtual void OnThemeChanged()
        {
            foreach (var colorModifier in this.colorModifiers)
            {
                colorModifier.OnThemeChanged();
            }
        }

        #endregion IThemeChanged

        #region IDisposable

        public virtual void Dispose()
        {
            foreach (var colorModifier in this.colorModifiers)
            {
                colorModifier.Dispose();
            }
            // After disposal the list is empty, so later theme changes and LevelType changes no
            // longer reach the modifiers.
            this.colorModifiers.Clear();
        }

        #endregion IDisposable

        /// <summary>
        /// The same brush instance is reused and recoloured on every call, so a caller must use it
        /// before the next call changes it.
        /// </summary>
        internal MultiModeBrush GetTextBrush(long timestamp, double footprintValue, double levelValue, int priceIncrement = 0)
        {
            var colorModifier = GetColorModifierByField(DataSource);
            this.textBrush.Color = colorModifier.GetLeftColor(timestamp, footprintValue, levelValue, priceIncrement);

            return this.textBrush;
        }

        /// <summary>
        /// Like GetTextBrush, this returns the shared back brush, recoloured from the modifier's
        /// right colour.
        /// </summary>
        internal MultiModeBrush GetBackBrush(long timestamp, double footprintValue, double levelValue, int priceIncrement = 0)
        {
            var colorModifier = GetColorModifierByField(DataSource);
            this.backBrush.Color = colorModifier.GetRightColor(timestamp, footprintValue, levelValue, priceIncrement);

            return this.backBrush;
        }

        internal Color GetBackColor(long timestamp, double footprintValue, double levelValue, int priceIncrement = 0)
        {
            return this.GetBackBrush(timestamp, footprintValue, levelValue, priceIncrement).Color;
        }

        /// <summary>
        /// The choice is made on the enum's integer value: 13 through 15 inclusive select the delta
        /// modifier, and every other value selects the default one.
        /// </summary>
        protected virtual BaseClusterCustomColoring GetColorModifierByField(VolumeAnalysisField dataSource)
        {
            int field = (int)dataSource;
            if (field >= 13 && field <= 15)
            {
                return this.deltaColorModifier;
            }

            return this.defaultColorModifier;
        }
    }
}
