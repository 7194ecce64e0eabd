/*
 * Holds a rectangle's label and inner-text options, plus the font and brush used for that text.
 * The getter writes each option into the settings list and the setter reads it back. The font and
 * brush are built lazily on first read; the brush is replaced through InnerTextColor and released
 * in Dispose.
 */
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// A box between two anchor points. Points 2 and 3 are the other two corners, which the view
    /// derives from the anchors; the box may show its price labels and a text inside.
    /// </summary>
    public class RectangleDataCacheTool : FillableDataCacheTool
    {
        /// <summary>
        /// Each of these is both the settings key and the text passed to loc._, so changing one
        /// changes the label and also the key the setter looks for.
        /// </summary>
        private const string p_showPriceLabels = "Show price labels";
        private const string p_showInnerText = "Show text";
        private const string p_innerText = "Text";
        private const string p_innerTextFont = "Text font";
        private const string p_innerTextColor = "Text color";

        private Font innerTextFont;
        private SolidBrush innerTextFontBrush;

        public override DrawingType Type => DrawingType.Rectangle;

        public RectangleDataCacheTool()
        {
            // The two anchors and the two derived corners.
            InitPoints(4);
        }

        /// <summary>
        /// The user places exactly two points; AdditionalPointsCount covers the other two of the
        /// four the constructor allocates.
        /// </summary>
        public override int MinPointsCount => 2;

        public override int MaxPointsCount => 2;

        public override int AdditionalPointsCount => 2;

        public bool ShowPriceLabels { get; set; }

        public bool ShowInnerText { get; set; }

        public string InnerRectText { get; set; } = string.Empty;

        public Font InnerTextFont
        {
            // Until a font is set, the first read creates a generic sans-serif font of size 10.
            get => this.innerTextFont ??= new Font(FontFamily.GenericSansSerif, 10);
            set => this.innerTextFont = value;
        }

        /// <summary>
        /// On first read, before any InnerTextColor is set, the brush takes the drawing's current
        /// Color; it is then reused until InnerTextColor replaces it.
        /// </summary>
        public Brush InnerTextFontBrush => this.innerTextFontBrush ??= new SolidBrush(this.Color);

        /// <summary>
        /// The text is centred in the box and wraps inside it.
        /// </summary>
        public StringFormat InnerTextStringFormat { get; } = new StringFormat
        {
            Alignment = StringAlignment.Center,
            LineAlignment = StringAlignment.Center,
            Trimming = StringTrimming.EllipsisWord
        };

        public Color InnerTextColor
        {
            // The cast holds because the backing field is always a SolidBrush.
            get => ((SolidBrush)this.InnerTextFontBrush).Color;
            set
            {
                // The old brush is disposed before a new one in the chosen colour replaces it, so
                // each change frees its System.Drawing handle.
                this.innerTextFontBrush?.Dispose();
                this.innerTextFontBrush = new SolidBrush(value);
            }
        }

        public override IList<SettingItem> Settings
        {
            get
            {
                var list = base.Settings;
                list.Add(new SettingItemBoolean(p_showPriceLabels, this.ShowPriceLabels, 30) { Text = loc._(p_showPriceLabels) });
                list.Add(new SettingItemBoolean(p_showInnerText, this.ShowInnerText, 31) { Text = loc._(p_showInnerText) });
                list.Add(new SettingItemString(p_innerText, this.InnerRectText, 32) { Text = loc._(p_innerText) });
                list.Add(new SettingItemFont(p_innerTextFont, this.InnerTextFont, 33) { Text = loc._(p_innerTextFont) });
                list.Add(new SettingItemColor(p_innerTextColor, this.InnerTextColor, 34) { Text = loc._(p_innerTextColor) });
                return list;
            }
            set
            {
                base.Settings = value;
                var settings = new SettingsHolder(value);
                // The two booleans are cast directly, while the font and colour are taken only
                // when the value has the expected type. A null text becomes empty, and an absent
                // key leaves its value as it was.
                if (settings.TryGetValue(p_showPriceLabels, out SettingItem showPriceLabels))
                    this.ShowPriceLabels = (bool)showPriceLabels.Value;
                if (settings.TryGetValue(p_showInnerText, out SettingItem showInnerText))
                    this.ShowInnerText = (bool)showInnerText.Value;
                if (settings.TryGetValue(p_innerText, out SettingItem innerText))
                    this.InnerRectText = (string)innerText.Value ?? string.Empty;
                if (settings.TryGetValue(p_innerTextFont, out SettingItem font) && font.Value is Font f)
                    this.InnerTextFont = f;
                if (settings.TryGetValue(p_innerTextColor, out SettingItem color) && color.Value is Color c)
                    this.InnerTextColor = c;
            }
        }

        /// <summary>
        /// The brush is disposed and cleared before the base cleanup, so a later read of
        /// InnerTextFontBrush builds a new one.
        /// </summary>
        public override void Dispose()
        {
            this.innerTextFontBrush?.Dispose();
            this.innerTextFontBrush = null;
            base.Dispose();
        }
    }
}
