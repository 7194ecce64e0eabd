/*
 * Picks the outline pen and see-through fill brush for a power-trades area from the sign of its
 * delta. A selected area gets the highlight pair, a delta of zero or more gets the up pair, and a
 * negative delta or missing data gets the down pair. Each color setter rebuilds its pen and brush,
 * and GetStyle only returns those cached objects. So OnThemeChanged or the Settings setter must
 * assign colors before the first GetStyle call, or null pens come back.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart.VolumeAnalysisRenderers.PowerTrades;
using TradingPlatform.PresentationLayer.Renderers.Chart.VolumeAnalysisRenderers.PowerTrades.ColoringModes;
using 걼;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace 걤
{
    internal class ByDeltaColoringMode : IPowerTradesColoringMode, ICustomizable, IThemeChanged
    {
        /// <summary>
        /// Setting this replaces both cached drawing objects, so GetStyle picks up the new color
        /// without building anything per call. The brush keeps the RGB but uses FillAlpha for its
        /// alpha.
        /// </summary>
        internal Color UpColor
        {
            get { return upColor; }
            private set
            {
                upColor = value;
                upPen = new Pen(value);
                upBrush = new SolidBrush(Color.FromArgb(FillAlpha, value));
            }
        }

        internal Color DownColor
        {
            get { return downColor; }
            private set
            {
                downColor = value;
                downPen = new Pen(value);
                downBrush = new SolidBrush(Color.FromArgb(FillAlpha, value));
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

        public PowerTradesColoringMode Mode
        {
            get
            {
                return PowerTradesColoringMode.ByDelta;
            }
        }

        public IList<SettingItem> Settings
        {
            get
            {
                // A new list is built on every read, so edits to the returned items change nothing
                // until the list is passed back through the setter.
                return new List<SettingItem>
                {
                    new SettingItemPairColor(j.ll.겨걍(), new PairColor(UpColor, DownColor, loc._(j.ll.겇결(), null, j.ll.겨걆()), loc._(j.ll.겇겔(), null, j.ll.겨걆())), 0)
                    {
                        Text = loc._(j.ll.겨겉(), null, j.ll.겨걆())
                    },
                    new SettingItemColor(j.ll.겨겮(), HighlightColor, 0)
                    {
                        Text = loc._(j.ll.겨걶(), null, j.ll.겨걆()),
                        ColorText = loc._(j.ll.걤걃(), null, j.ll.겨걆())
                    }
                };
            }
            set
            {
                // Items are found by name, and an item that is missing or of another type is
                // skipped, so the color it would set keeps its current value.
                SettingItem itemByName = SettingItemExtensions.GetItemByName(value, j.ll.겨걍());
                SettingItemPairColor settingItemPairColor = itemByName as SettingItemPairColor;
                if (settingItemPairColor != null)
                {
                    PairColor pairColor = settingItemPairColor.Value as PairColor;
                    UpColor = pairColor.Color1;
                    DownColor = pairColor.Color2;
                }
                // This lookup runs after the pair lookup, so when both items are present this
                // single color is the one that ends up in DownColor.
                SettingItem itemByName2 = SettingItemExtensions.GetItemByName(value, j.ll.겨걚());
                SettingItemColor settingItemColor = itemByName2 as SettingItemColor;
                if (settingItemColor != null)
                {
                    DownColor = settingItemColor.Value;
                }
                SettingItem itemByName3 = SettingItemExtensions.GetItemByName(value, j.ll.겨겮());
                SettingItemColor settingItemColor2 = itemByName3 as SettingItemColor;
                if (settingItemColor2 != null)
                {
                    HighlightColor = settingItemColor2.Value;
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
            // Zero delta counts as up: Delta 0.0 gives the up pair, Delta -1.5 gives the down
            // pair, and null Data also falls to the down pair.
            bool isUp = area.Data != null && area.Data.Delta >= 0.0;
            if (isUp)
            {
                return (upPen, upBrush);
            }
            return (downPen, downBrush);
        }

        /// <summary>
        /// Takes the buy, sell and accent text colors of the current theme, overwriting any colors
        /// loaded through Settings.
        /// </summary>
        public void OnThemeChanged()
        {
            UpColor = ThemeManager.Instance.CurrentTheme.BuyColor;
            DownColor = ThemeManager.Instance.CurrentTheme.SellColor;
            HighlightColor = ThemeManager.Instance.CurrentTheme.AccentTextColor;
        }

        /// <summary>
        /// Alpha out of 255 for the fill brushes; 76 is about 30% opacity, while the pens stay
        /// fully opaque.
        /// </summary>
        private const short FillAlpha = 76;

        private Color upColor;

        private Pen upPen;

        private SolidBrush upBrush;

        private Color downColor;

        private Pen downPen;

        private SolidBrush downBrush;

        private Color highlightColor;

        private Pen highlightPen;

        private Brush highlightBrush;
    }
}
