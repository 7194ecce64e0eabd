/*
 * A chart drawing tool anchored at exactly one point that shows editable text on a filled,
 * bordered area. The constructor and ThemeChanged both set the background and the border to the
 * theme's secondary back colour through the virtual UpdateColors, which subclasses can redirect.
 * The Settings getter adds text, font, area colour pair and text colour items to the base list.
 * The setter reads them back by name and raises OnTextChanged whenever the font or the text
 * changes.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart;

using System;
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;

public class TextDataCacheTool : DataCacheTool
{
    /// <summary>
    /// Setting item names shared with subclasses, which look up, remove or re-tie these items.
    /// </summary>
    internal const string p_text = @"Text";

    internal const string p_font = @"chart.drawing.font";

    internal const string p_textArea = @"TextArea";

    internal const string p_textColor = @"TextColor";

    internal const string p_textColorTemp = @"Text";

    public override DrawingType Type => DrawingType.TextTool;

    private string _Text;
    internal string Text
    {
        get => _Text;
        set => _Text = value;
    }

    private SolidBrush _BackGroundBrush;
    /// <summary>
    /// Where the text stands across its area (the drawing toolbar switches it).
    /// </summary>
    public StringAlignment TextAlignment { get; set; } = StringAlignment.Center;

    internal SolidBrush BackGroundBrush
    {
        get => _BackGroundBrush;
        set => _BackGroundBrush = value;
    }

    private Pen _BorderPen;
    internal Pen BorderPen
    {
        get => _BorderPen;
        set => _BorderPen = value;
    }

    private Pen _CornerPen;
    internal Pen CornerPen
    {
        get => _CornerPen;
        set => _CornerPen = value;
    }

    private Pen _CornerHighlightedPen;
    internal Pen CornerHighlightedPen
    {
        get => _CornerHighlightedPen;
        set => _CornerHighlightedPen = value;
    }

    /// <summary>
    /// Raised by the Settings setter after a new font or new text is applied; a list carrying both
    /// raises it twice.
    /// </summary>
    public event Action OnTextChanged;

    public TextDataCacheTool()
    {
        InitBlock();
        // One point, matching MinPointsCount and MaxPointsCount, which are both 1.
        InitPoints(1);
        // Size is set to 16 pixels while the current font family is kept.
        Font = new Font(Font.FontFamily, 16, GraphicsUnit.Pixel);
        Text = loc._(p_text, currentLanuageOnly: true);
        CornerPen = new Pen(Color.FromArgb(112, 112, 112), 2);
        CornerHighlightedPen = new Pen(Color.FromArgb(180, 180, 180), 2);

        // Because UpdateColors is virtual, in a subclass this call runs the subclass override
        // before the subclass constructor body has run.
        UpdateColors(ThemeManager.Instance.CurrentTheme.SecondaryBackColor, ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
    }

    public override IList<SettingItem> Settings
    {
        get
        {
            var settings = base.Settings;

            SettingItemSeparatorGroup separatorGroup = new(p_text, 0);

            var dict = new SettingsHolder(settings);
            // The base getColor item is removed; text colour is offered by the p_textColor item
            // instead.
            if (dict.TryGetValue(@"getColor", out var getColorSetting))
                settings.Remove(getColorSetting);

            // Sort indices 5, 10, 15 and 20 order the text, font, area and text colour items
            // inside the p_text separator group.
            settings.Add(new SettingItemTextArea(p_text, Text, 5)
            {
                Text = loc._(@"initialText", currentLanuageOnly: true),
                SeparatorGroup = separatorGroup

            });

            settings.Add(new SettingItemFont(p_font, Font, 10)
            {
                Text = loc._(@"textFont", currentLanuageOnly: true),
                SeparatorGroup = separatorGroup
            });

            // Color1 is the background brush colour and Color2 the border pen colour; the setter
            // passes them back the same way through UpdateColors.
            settings.Add(new SettingItemPairColor(p_textArea, new PairColor(BackGroundBrush.Color, BorderPen.Color, loc._(@"shapeArea", currentLanuageOnly: true), loc._(@"shapeAreaBorder", currentLanuageOnly: true)), 15)
            {
                Text = loc._(@"textArea", currentLanuageOnly: true),
                SeparatorGroup = separatorGroup
            });
            settings.Add(new SettingItemColor(p_textColor, Color, 20)
            {
                ColorText = loc._(p_text, currentLanuageOnly: true),
                Text = loc._(@"Color", currentLanuageOnly: true),
                SeparatorGroup = separatorGroup
            });
            return settings;
        }
        set
        {
            base.Settings = value;

            SettingsHolder dict = new(value);

            // Each item is applied only if it is present, so a partial list leaves the other
            // values as they are.
            if (dict.TryGetValue(p_font, out var newFont))
            {
                Font = (Font)newFont.Value;
                OnTextChanged?.Invoke();
            }

            if (dict.TryGetValue(p_textArea, out var Area))
            {
                PairColor bkTextColor = (PairColor)Area.Value;
                UpdateColors(bkTextColor.Color1, bkTextColor.Color2);
            }

            if (dict.TryGetValue(p_text, out var newText))
            {
                Text = (string)newText.Value;
                OnTextChanged?.Invoke();
            }

            if (dict.TryGetValue(p_textColor, out var textColor))
                this.Color = (Color)textColor.Value;

        }
    }

    internal virtual void UpdateColors(Color backgroundColor, Color borderColor)
    {
        // Each call allocates a new brush and pen, replacing the previous objects instead of
        // changing them.
        BackGroundBrush = new(backgroundColor);
        BorderPen = new Pen(borderColor);
    }

    public override int MaxPointsCount => 1;

    public override int MinPointsCount => 1;

    public override void ThemeChanged(bool applyToTable)
    {
        base.ThemeChanged(applyToTable);
        // After the base theme handling, both the background and the border are reset to the new
        // theme's secondary back colour, replacing colours chosen in the settings.
        UpdateColors(ThemeManager.Instance.CurrentTheme.SecondaryBackColor, ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
    }
}
