/*
 * A note drawing built on the text tool. It keeps the single-point text machinery but offers
 * different settings: a marker colour, whether a text area is shown, whether that area is fixed,
 * whether it sits at the top or bottom, and a background/text colour pair. The Settings getter
 * starts from the base list, removes the base area-colour and text-colour items and adds its own.
 * The setter reads these items back after the base setter has applied the shared ones.
 * UpdateColors is overridden so the colour pair drives the background brush and the font colour
 * rather than the border pen.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart;

using System;
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;

public class SymbolNoteDataCacheTool : TextDataCacheTool
{
    /// <summary>
    /// Setting item names; the getter that builds the items and the setter that looks them up by
    /// name must use the same strings.
    /// </summary>
    internal const string p_color = @"Color";
    internal const string p_isTextExist = @"is_text_exist";
    internal const string p_isTextFixed = @"fix_text_area";
    internal const string p_textLocation = @"text_location";
    internal const string p_area = @"NoteTextArea";
    internal const string p_marker = @"Marker";

    public override DrawingType Type => DrawingType.NoteTool;

    public virtual string SymbolCode => string.Empty;

    private bool _isTextAreaExist;
    public bool IsTextAreaExist
    {
        get => _isTextAreaExist;
        set => _isTextAreaExist = value;
    }

    private TextAreaLocation _textLocation;
    public TextAreaLocation TextLocation
    {
        get => _textLocation;
        private set => _textLocation = value;
    }

    private bool _isTextFixed;
    public bool IsTextFixed
    {
        get => _isTextFixed;
        private set => _isTextFixed = value;
    }

    /// <summary>
    /// The base constructor has already run, including its UpdateColors call, which dispatches to
    /// the override below; the assignments here then replace what it set.
    /// </summary>
    public SymbolNoteDataCacheTool()
    {
        TextLocation = TextAreaLocation.Top;
        IsTextAreaExist = true;
        IsTextFixed = false;
        Font = new Font(Font.FontFamily, 16, GraphicsUnit.Pixel);
        Text = loc._(p_text, currentLanuageOnly: true);
        CornerPen = new Pen(Color.FromArgb(112, 112, 112), 2);
        CornerHighlightedPen = new Pen(Color.FromArgb(180, 180, 180), 2);
        // The border reuses the general drawing pen, since the override of UpdateColors never
        // creates a border pen.
        BorderPen = Pen;

        // Text starts white on the theme's secondary background.
        UpdateColors(ThemeManager.Instance.CurrentTheme.SecondaryBackColor, Color.White);
    }

    public override IList<SettingItem> Settings
    {
        get
        {
            var settings = base.Settings;

            SettingItemSeparatorGroup separatorGroup = new(p_text, 0);

            var dict = new SettingsHolder(settings);
            // The base area pair (background and border) and the text colour item are dropped; the
            // p_area pair and the marker colour added below take their place.
            if (dict.TryGetValue(p_textArea, out var textAreaSetting))
                settings.Remove(textAreaSetting);

            if (dict.TryGetValue(p_textColor, out var textColorSetting))
                settings.Remove(textColorSetting);

            settings.Add(new SettingItemColor(p_color, Color, 35)
            {
                Text = loc._(p_marker, currentLanuageOnly: true),

            });
            settings.Add(new SettingItemBoolean(p_isTextExist, IsTextAreaExist, 40)
            {
                Text = loc._(@"addTextArea", currentLanuageOnly: true),
                SeparatorGroup = separatorGroup
            });

            // Through SettingItemRelationEnability this item is enabled only while the
            // p_isTextExist checkbox is checked.
            settings.Add(new SettingItemBoolean(p_isTextFixed, IsTextFixed, 45)
            {
                Text = loc._(@"fixTextArea", currentLanuageOnly: true),
                Relation = new SettingItemRelationEnability(p_isTextExist, true),
                SeparatorGroup = separatorGroup
            });

            // The base font and text items are kept, tied to the same checkbox and moved to sort
            // indices 50 and 55 among the note's items, which run from 35 to 65.
            if (dict.TryGetValue(p_font, out SettingItem? OpacityItem))
            {
                OpacityItem.Relation = new SettingItemRelationEnability(p_isTextExist, true);
                OpacityItem.SortIndex = 50;
            }

            if (dict.TryGetValue(p_text, out SettingItem? borderSetting))
            {
                borderSetting.Relation = new SettingItemRelationEnability(p_isTextExist, true);
                borderSetting.SortIndex = 55;
            }
            // The current choice is passed as its integer enum value; the setter casts the
            // selected item's value back to TextAreaLocation.
            settings.Add(new SettingItemSelectorLocalized(p_textLocation, new SelectItem("", (int)TextLocation), new List<SelectItem>
                {
                    new(@"Top", (int)TextAreaLocation.Top),
                    new(@"Bottom", (int)TextAreaLocation.Botton)
                }, 60)
            {
                Relation = new SettingItemRelationEnability(p_isTextExist, true),
                Text = loc._(@"textLocation", currentLanuageOnly: true),
                SeparatorGroup = separatorGroup
            });
            // Color1 is the background brush colour and Color2 the font colour, matching the
            // argument order of the override of UpdateColors.
            settings.Add(new SettingItemPairColor(p_area, new PairColor(BackGroundBrush.Color, FontColor, loc._(@"shapeArea", currentLanuageOnly: true), loc._(p_text, currentLanuageOnly: true)), 65)
            {
                Relation = new SettingItemRelationEnability(p_isTextExist, true),
                Text = loc._(@"textArea", currentLanuageOnly: true),
                SeparatorGroup = separatorGroup
            });

            return settings;
        }
        set
        {
            // The base setter runs first, so the font and text changes and their OnTextChanged
            // events are applied before the note-specific items.
            base.Settings = value;

            SettingsHolder dict = new(value);


            if (dict.TryGetValue(p_isTextExist, out var isAreaExist))
                this.IsTextAreaExist = (bool)isAreaExist.Value;

            if (dict.TryGetValue(p_isTextFixed, out var isFixed))
                this.IsTextFixed = (bool)isFixed.Value;

            if (dict.TryGetValue(p_textLocation, out var location))
                this.TextLocation = (TextAreaLocation)((SelectItem)location.Value).Value;

            if (dict.TryGetValue(p_area, out var color))
            {
                PairColor bkTextColor = (PairColor)color.Value;
                UpdateColors(bkTextColor.Color1, bkTextColor.Color2);
            }

            // The marker colour is applied last, so it wins if the list also carried a base text
            // colour item that set Color.
            if (dict.TryGetValue(p_color, out var primaryColor))
                this.Color = (Color)primaryColor.Value;

        }
    }

    /// <summary>
    /// Unlike the base version, the second colour becomes the font colour and no pen is created, so
    /// BorderPen keeps the pen assigned in the constructor.
    /// </summary>
    internal override void UpdateColors(Color backgroundColor, Color textColor)
    {
        BackGroundBrush = new(backgroundColor);
        FontColor = textColor;
    }
}
