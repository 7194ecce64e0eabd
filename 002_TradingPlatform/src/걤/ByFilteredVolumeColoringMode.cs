/*
 * Colors a power-trades area against one volume threshold. Selected areas get the highlight pair,
 * and areas whose cumulative value reaches an enabled Level1 threshold get the Level1 pair. All
 * other areas get the default pair. Each property setter caches a full-opacity pen and a brush at
 * FillAlpha, and GetStyle only returns those objects. The constructor seeds Level1 as disabled,
 * while the default and highlight colors stay unset until OnThemeChanged or the Settings setter
 * assigns them.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart.VolumeAnalysisRenderers.PowerTrades;
using TradingPlatform.PresentationLayer.Renderers.Chart.VolumeAnalysisRenderers.PowerTrades.ColoringModes;
using CSharpAPI;

namespace 걤
{
    internal class ByFilteredVolumeColoringMode : IPowerTradesColoringMode, ICustomizable, IThemeChanged
    {
        public PowerTradesColoringMode Mode
        {
            get
            {
                return PowerTradesColoringMode.ByFilteredVolume;
            }
        }

        internal Color DefaultColor
        {
            get { return defaultColor; }
            private set
            {
                defaultColor = value;
                defaultPen = new Pen(value);
                defaultBrush = new SolidBrush(Color.FromArgb(FillAlpha, value));
            }
        }

        internal Color HighlightColor
        {
            get { return highlightColor; }
            private set
            {
                highlightColor = value;
                highlightPen = new Pen(value);
                highlightBrush = new SolidBrush(Color.FromArgb(FillAlpha, value));
            }
        }

        /// <summary>
        /// Only LeftColor is turned into a pen and brush, matching the settings item that is built
        /// with WithRightColor false. To change the color, a whole new instance must be assigned,
        /// because changing LeftColor on the current instance does not rebuild the cached objects.
        /// IsChecked and Value are read live in GetStyle.
        /// </summary>
        public ClusterCustomColoringLevel Level1
        {
            get { return level1; }
            private set
            {
                level1 = value;
                level1Pen = new Pen(value.LeftColor);
                level1Brush = new SolidBrush(Color.FromArgb(FillAlpha, value.LeftColor));
            }
        }

        /// <summary>
        /// Level1 starts unchecked with a threshold of 0, so no area takes the Level1 style until
        /// it is enabled; its LeftColor is not set here.
        /// </summary>
        public ByFilteredVolumeColoringMode()
        {
            Level1 = new ClusterCustomColoringLevel
            {
                LeftColorLabel = loc.key(j.ll.걤걃()),
                IsChecked = false,
                Value = 0.0
            };
        }

        public IList<SettingItem> Settings
        {
            get
            {
                // A new list is built on each read, so edits to the returned items take effect
                // only when they come back through the setter.
                return new List<SettingItem>
                {
                    new SettingItemColor(j.ll.겨걲(), DefaultColor, 0)
                    {
                        Text = loc._(j.ll.겨겉(), null, j.ll.겨겝()),
                        ColorText = loc._(j.ll.걤걃(), null, j.ll.겨겝())
                    },
                    new SettingItemColor(j.ll.겨걀(), HighlightColor, 0)
                    {
                        Text = loc._(j.ll.겨걶(), null, j.ll.겨겝()),
                        ColorText = loc._(j.ll.걤걃(), null, j.ll.겨겝())
                    },
                    new SettingItemClusterColoringLevel(j.ll.겨걈(), Level1, 0)
                    {
                        WithRightColor = false
                    }
                };
            }
            set
            {
                // Each item is looked up by name, and a missing or differently typed item leaves
                // its property unchanged.
                SettingItem itemByName = SettingItemExtensions.GetItemByName(value, j.ll.겨걲());
                SettingItemColor settingItemColor = itemByName as SettingItemColor;
                if (settingItemColor != null)
                {
                    DefaultColor = (Color)settingItemColor.Value;
                }
                SettingItem itemByName2 = SettingItemExtensions.GetItemByName(value, j.ll.겨걀());
                SettingItemColor settingItemColor2 = itemByName2 as SettingItemColor;
                if (settingItemColor2 != null)
                {
                    HighlightColor = (Color)settingItemColor2.Value;
                }
                SettingItem itemByName3 = SettingItemExtensions.GetItemByName(value, j.ll.겨걈());
                SettingItemClusterColoringLevel settingItemClusterColoringLevel = itemByName3 as SettingItemClusterColoringLevel;
                bool flag2 = settingItemClusterColoringLevel != null;
                if (flag2)
                {
                    // Assigning through the property, rather than the field, is what rebuilds the
                    // Level1 pen and brush from the loaded color.
                    Level1 = (settingItemClusterColoringLevel.Value as ClusterCustomColoringLevel);
                }
            }
        }

        public (Pen, Brush) GetStyle(PowerTradesArea area)
        {
            bool isSelected = area.IsSelected;
            if (isSelected)
            {
                return (highlightPen, highlightBrush);
            }
            // The threshold is inclusive: with Level1.Value 500, Cumulative 500 is drawn in the
            // Level1 style and 499 falls back to the default. Null Data or an unchecked level also
            // falls back to the default.
            bool flag = Level1.IsChecked && area.Data != null && Level1.Value <= area.Data.Cumulative;
            if (flag)
            {
                return (level1Pen, level1Brush);
            }
            return (defaultPen, defaultBrush);
        }

        public void OnThemeChanged()
        {
            DefaultColor = ThemeManager.Instance.CurrentTheme.WarningColor;
            HighlightColor = ThemeManager.Instance.CurrentTheme.AccentTextColor;
            // Level1 is replaced with a new instance, not edited, so that its setter runs and
            // rebuilds the pen and brush. The checked state, label and threshold carry over, and
            // only the color follows the theme's buy color.
            Level1 = new ClusterCustomColoringLevel
            {
                IsChecked = Level1.IsChecked,
                LeftColorLabel = Level1.LeftColorLabel,
                Value = Level1.Value,
                LeftColor = ThemeManager.Instance.CurrentTheme.BuyColor
            };
        }

        /// <summary>
        /// Alpha out of 255 for all fill brushes, about 30% opacity; the pens stay fully opaque.
        /// </summary>
        private const short FillAlpha = 76;

        private Color defaultColor;

        private Pen defaultPen;

        private SolidBrush defaultBrush;

        private Color highlightColor;

        private Pen highlightPen;

        private Brush highlightBrush;

        private ClusterCustomColoringLevel level1;

        private Pen level1Pen;

        private Brush level1Brush;
    }
}
