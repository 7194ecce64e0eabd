/*
 * Holds the look of the measuring rectangle and passes it to and from the platform's settings
 * list. The constructor fixes a dashed one-pixel line and an 8.25-point sans-serif font.
 * OnThemeChanged then fills in the colours from the current theme, or from fixed colours when no
 * theme is available; calling it again overwrites any colours set since. Settings builds a fresh
 * list from the current values each time it is read, and setting it copies back only the items it
 * finds with the expected type.
 */
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Renderers;

namespace RectangleInformation
{
    /// <summary>
    /// How the measuring rectangle and its panel of figures look: the diagonal's line, the fill of
    /// the rectangle and of the panel (an empty colour draws none) and the colours of the labels
    /// and values.
    /// </summary>
    public class RectangleInformationSettings
    {
        private const string LineSettingName = "RectangleInformationLine";
        private const string BackgroundColorSettingName = "RectangleInformationBackground";
        private const string LabelsBackgroundColorSettingName = "RectangleInformationLabelsBackground";
        private const string LabelsFontColorSettingName = "RectangleInformationLabelsFont";
        private const string ValuesFontColorSettingName = "RectangleInformationValuesFont";
        private const string FontSettingName = "RectangleInformationFont";

        public RectangleInformationSettings()
        {
            // Kept as one instance for the object's life; the Settings setter and OnThemeChanged
            // change its members in place instead of replacing it.
            this.LineSettings = new LineOptions
            {
                LineStyle = LineStyle.Dash,
                Width = 1,
                WithCheckBox = false
            };
            this.Font = new Font(FontFamily.GenericSansSerif, 8.25f);
            // Must follow the LineSettings assignment, since it writes LineSettings.Color.
            this.OnThemeChanged();
        }

        public LineOptions LineSettings { get; }

        public Color BackgroundColor { get; set; }

        public Color LabelsBackgroundColor { get; set; }

        public Color LabelsFontColor { get; set; }

        public Color ValuesFontColor { get; set; }

        public Font Font { get; set; }

        /// <summary>
        /// Takes the colours from the current theme.
        /// </summary>
        public void OnThemeChanged()
        {
            var theme = ThemeManager.Instance?.CurrentTheme;
            if (theme == null)
            {
                this.LineSettings.Color = Color.Gray;
                // An alpha of 40 out of 255 keeps the fill about 16% opaque so the chart shows
                // through; the panel below uses 200, about 78%.
                this.BackgroundColor = Color.FromArgb(40, Color.Gray);
                this.LabelsBackgroundColor = Color.FromArgb(200, Color.Black);
                this.LabelsFontColor = Color.Silver;
                this.ValuesFontColor = Color.White;
                return;
            }
            this.LineSettings.Color = theme.SecondaryTextColor;
            this.BackgroundColor = Color.FromArgb(40, theme.AccentColor);
            // The themed panel is a little more opaque than the fallback one, 220 against 200.
            this.LabelsBackgroundColor = Color.FromArgb(220, theme.SecondaryBackColor);
            this.LabelsFontColor = theme.SecondaryTextColor;
            this.ValuesFontColor = theme.PrimaryTextColor;
        }

        public IList<SettingItem> Settings
        {
            get
            {
                // The line item holds a copy of LineSettings, so edits to the list's value don't
                // reach LineSettings until the list is set back. Sort indexes 10 to 60 fix the
                // order: line, the two fills, the two font colours, then the font.
                return new List<SettingItem>
                {
                    new SettingItemLineOptions(LineSettingName, new LineOptions
                    {
                        Color = this.LineSettings.Color,
                        LineStyle = this.LineSettings.LineStyle,
                        Width = this.LineSettings.Width,
                        WithCheckBox = false
                    }, 10) { Text = loc._("Line") },
                    new SettingItemColor(BackgroundColorSettingName, this.BackgroundColor, 20) { Text = loc._("Background") },
                    new SettingItemColor(LabelsBackgroundColorSettingName, this.LabelsBackgroundColor, 30) { Text = loc._("Information background") },
                    new SettingItemColor(LabelsFontColorSettingName, this.LabelsFontColor, 40) { Text = loc._("Labels color") },
                    new SettingItemColor(ValuesFontColorSettingName, this.ValuesFontColor, 50) { Text = loc._("Values color") },
                    new SettingItemFont(FontSettingName, this.Font, 60) { Text = loc._("Font") }
                };
            }
            set
            {
                // A null list changes nothing. So does a missing item, or one whose value has
                // another type, which leaves the old value in place.
                if (value == null)
                    return;
                if (value.GetItemByName(LineSettingName)?.Value is LineOptions line)
                {
                    this.LineSettings.Color = line.Color;
                    this.LineSettings.LineStyle = line.LineStyle;
                    // Only colour, style and width are copied; WithCheckBox stays false.
                    this.LineSettings.Width = line.Width;
                }
                if (value.GetItemByName(BackgroundColorSettingName)?.Value is Color background)
                    this.BackgroundColor = background;
                if (value.GetItemByName(LabelsBackgroundColorSettingName)?.Value is Color labelsBackground)
                    this.LabelsBackgroundColor = labelsBackground;
                if (value.GetItemByName(LabelsFontColorSettingName)?.Value is Color labelsFont)
                    this.LabelsFontColor = labelsFont;
                if (value.GetItemByName(ValuesFontColorSettingName)?.Value is Color valuesFont)
                    this.ValuesFontColor = valuesFont;
                // The font object is taken as given, not copied.
                if (value.GetItemByName(FontSettingName)?.Value is Font font)
                    this.Font = font;
            }
        }
    }
}
