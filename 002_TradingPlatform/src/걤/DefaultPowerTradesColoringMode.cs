/*
 * Gives every power-trades area the same style: one default pen and fill brush, or the highlight
 * pair when the area is selected. Each color setter caches a full-opacity pen and a brush at
 * FillAlpha, and GetStyle returns those objects with no other checks. OnThemeChanged or the
 * Settings setter must therefore run first for them to exist. Settings exposes the two colors as
 * items and reads them back by name.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart.VolumeAnalysisRenderers.PowerTrades;
using TradingPlatform.PresentationLayer.Renderers.Chart.VolumeAnalysisRenderers.PowerTrades.ColoringModes;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;


namespace 걤
{
    internal class DefaultPowerTradesColoringMode : IPowerTradesColoringMode, ICustomizable, IThemeChanged
    {
        public PowerTradesColoringMode Mode
        {
            get
            {
                return PowerTradesColoringMode.Default;
            }
        }

        /// <summary>
        /// Each assignment replaces the cached pen and brush; the brush keeps this color's RGB at
        /// FillAlpha opacity.
        /// </summary>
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
        /// A new list on every read: edits to it count only once the list is assigned back.
        /// </summary>
        public IList<SettingItem> Settings
        {
            get
            {
                return new List<SettingItem>
                {
                    new SettingItemColor(j.ll.겛갽(), DefaultColor, 0)
                    {
                        Text = loc._(j.ll.겨겉(), null, j.ll.겨걖()),
                        ColorText = loc._(j.ll.걤걃(), null, j.ll.겨걖())
                    },
                    new SettingItemColor(j.ll.겛겭(), HighlightColor, 0)
                    {
                        Text = loc._(j.ll.겨걶(), null, j.ll.겨걖()),
                        ColorText = loc._(j.ll.걤걃(), null, j.ll.겨걖())
                    }
                };
            }
            set
            {
                // A missing or differently typed item is skipped, leaving that color as it was.
                SettingItem itemByName = SettingItemExtensions.GetItemByName(value, j.ll.겛갽());
                SettingItemColor settingItemColor = itemByName as SettingItemColor;
                if (settingItemColor != null)
                {
                    DefaultColor = settingItemColor.Value;
                }
                SettingItem itemByName2 = SettingItemExtensions.GetItemByName(value, j.ll.겛겭());
                SettingItemColor settingItemColor2 = itemByName2 as SettingItemColor;
                if (settingItemColor2 != null)
                {
                    HighlightColor = settingItemColor2.Value;
                }
            }
        }

        public (Pen, Brush) GetStyle(PowerTradesArea area)
        {
            // Selection is the only input; the area's data is never read in this mode.
            Pen pen = area.IsSelected ? highlightPen : defaultPen;
            Brush brush = area.IsSelected ? highlightBrush : defaultBrush;
            return (pen, brush);
        }

        /// <summary>
        /// Uses the theme's warning color for the default and its accent text color for selection,
        /// replacing colors loaded through Settings.
        /// </summary>
        public void OnThemeChanged()
        {
            DefaultColor = ThemeManager.Instance.CurrentTheme.WarningColor;
            HighlightColor = ThemeManager.Instance.CurrentTheme.AccentTextColor;
        }

        /// <summary>
        /// Fill alpha out of 255, about 30% opacity.
        /// </summary>
        private const short FillAlpha = 76;

        private Color defaultColor;

        private Pen defaultPen;

        private SolidBrush defaultBrush;

        private Color highlightColor;

        private Pen highlightPen;

        private Brush highlightBrush;
    }
}
