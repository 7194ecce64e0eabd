/*
 * Holds the time scale's look and maps it to and from a SettingItem tree for the settings UI:
 * fonts, base scale colors, and the day, week, month and year separator pens. Each separator kind
 * keeps private color, width and style values and pushes changes into its pens through the
 * property setters. UI edits, theme resets and loaded settings therefore all reach the pens the
 * same way. The Settings getter and setter share keys built with nameof, so renaming a property
 * changes the stored key.
 */
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class ChartTimeScaleRendererSettings : ChartBaseScaleRendererSettings
    {
        /// <summary>
        /// This has no initializer, so day separators start hidden (false), while week, month and
        /// year separators start visible.
        /// </summary>
        public bool DaySeparatorsVisibility;
        /// <summary>
        /// These pens are created in the constructor before any setter can dereference them. The
        /// Style setters later replace them.
        /// </summary>
        public Pen daySeparatorsPen;
        public Pen weekSeparatorsPen;
        public Pen monthSeparatorsPen;
        public Pen yearSeparatorsPen;

        /// <summary>
        /// The color feeds both the separator pen and the matching border pen, so the two always
        /// share one color after a set.
        /// </summary>
        public Color DaySeparatorsColor
        {
            get => daySeparatorsColor;
            set
            {
                daySeparatorsColor = value;
                daySeparatorsPen.Color = daySeparatorsColor;
                dayBorderSeparatorsPen.Color = daySeparatorsColor;
            }
        }

        public Color WeekSeparatorsColor
        {
            get => weekSeparatorsColor;
            set
            {
                weekSeparatorsColor = value;
                weekSeparatorsPen.Color = weekSeparatorsColor;
                weekBorderSeparatorsPen.Color = weekSeparatorsColor;
            }
        }

        public Color MonthSeparatorsColor
        {
            get => monthSeparatorsColor;
            set
            {
                monthSeparatorsColor = value;
                monthSeparatorsPen.Color = monthSeparatorsColor;
                monthBorderSeparatorsPen.Color = monthSeparatorsColor;
            }
        }

        public Color YearSeparatorsColor
        {
            get => yearSeparatorsColor;
            set
            {
                yearSeparatorsColor = value;
                yearSeparatorsPen.Color = yearSeparatorsColor;
                yearBorderSeparatorsPen.Color = yearSeparatorsColor;
            }
        }

        /// <summary>
        /// The width reaches only the separator pen; the border pens keep the width they were
        /// created with.
        /// </summary>
        public int DaySeparatorsWidth
        {
            get => daySeparatorsWidth;
            set
            {
                daySeparatorsWidth = value;
                daySeparatorsPen.Width = daySeparatorsWidth;
            }
        }

        public int WeekSeparatorsWidth
        {
            get => weekSeparatorsWidth;
            set
            {
                weekSeparatorsWidth = value;
                weekSeparatorsPen.Width = weekSeparatorsWidth;
            }
        }

        public int MonthSeparatorsWidth
        {
            get => monthSeparatorsWidth;
            set
            {
                monthSeparatorsWidth = value;
                monthSeparatorsPen.Width = monthSeparatorsWidth;
            }
        }

        public int YearSeparatorsWidth
        {
            get => yearSeparatorsWidth;
            set
            {
                yearSeparatorsWidth = value;
                yearSeparatorsPen.Width = yearSeparatorsWidth;
            }
        }

        /// <summary>
        /// The style is stored as an int and cast to LineStyle, and the pen field is reassigned to
        /// whatever Utils.ProcessPen returns for the current pen.
        /// </summary>
        public int DaySeparatorsStyle
        {
            get => daySeparatorsStyle;
            set
            {
                daySeparatorsStyle = value;
                daySeparatorsPen = Utils.ProcessPen(daySeparatorsPen, (LineStyle)daySeparatorsStyle);
            }
        }

        public int WeekSeparatorsStyle
        {
            get => weekSeparatorsStyle;
            set
            {
                weekSeparatorsStyle = value;
                weekSeparatorsPen = Utils.ProcessPen(weekSeparatorsPen, (LineStyle)weekSeparatorsStyle);
            }
        }

        public int MonthSeparatorsStyle
        {
            get => monthSeparatorsStyle;
            set
            {
                monthSeparatorsStyle = value;
                monthSeparatorsPen = Utils.ProcessPen(monthSeparatorsPen, (LineStyle)monthSeparatorsStyle);
            }
        }

        public int YearSeparatorsStyle
        {
            get => yearSeparatorsStyle;
            set
            {
                yearSeparatorsStyle = value;
                yearSeparatorsPen = Utils.ProcessPen(yearSeparatorsPen, (LineStyle)yearSeparatorsStyle);
            }
        }

        /// <summary>
        /// Border pens start in the theme accent color; within this class they change only through
        /// the Color setters.
        /// </summary>
        public Pen dayBorderSeparatorsPen = new Pen(ThemeManager.Instance.CurrentTheme.AccentColor);

        public Pen weekBorderSeparatorsPen = new Pen(ThemeManager.Instance.CurrentTheme.AccentColor);

        public Pen monthBorderSeparatorsPen = new Pen(ThemeManager.Instance.CurrentTheme.AccentColor);

        public Pen yearBorderSeparatorsPen = new Pen(ThemeManager.Instance.CurrentTheme.AccentColor);

        public bool MonthSeparatorsVisibility = true;
        public bool YearSeparatorsVisibility = true;
        public bool WeekSeparatorsVisibility = true;

        /// <summary>
        /// This is a plain color field, so theme resets assign it directly rather than through a
        /// pen.
        /// </summary>
        public Color textSeparatoeColor = ThemeManager.Instance.CurrentTheme.ActiveTextColor;

        public Font TimeScaleImportantDatesFont = Plugins.Resources.Fonts.UbuntuMedium7;

        /// <summary>
        /// The backing values start at the theme accent color, width 1 and style 3, which matches
        /// the pens the constructor builds.
        /// </summary>
        private Color daySeparatorsColor = ThemeManager.Instance.CurrentTheme.AccentColor;
        private Color weekSeparatorsColor = ThemeManager.Instance.CurrentTheme.AccentColor;
        private Color monthSeparatorsColor = ThemeManager.Instance.CurrentTheme.AccentColor;
        private Color yearSeparatorsColor = ThemeManager.Instance.CurrentTheme.AccentColor;
        private int daySeparatorsWidth = 1;
        private int weekSeparatorsWidth = 1;
        private int monthSeparatorsWidth = 1;
        private int yearSeparatorsWidth = 1;
        private int daySeparatorsStyle = 3;
        private int weekSeparatorsStyle = 3;
        private int monthSeparatorsStyle = 3;
        private int yearSeparatorsStyle = 3;

        /// <summary>
        /// Field initializers run before this body, so the style fields already hold 3 when each
        /// pen is built. The widths are not pushed here; a new Pen's width of 1 matches the stored
        /// widths.
        /// </summary>
        public ChartTimeScaleRendererSettings()
        {
            daySeparatorsPen = Utils.ProcessPen(new Pen(ThemeManager.Instance.CurrentTheme.AccentColor), (LineStyle)daySeparatorsStyle);
            weekSeparatorsPen = Utils.ProcessPen(new Pen(ThemeManager.Instance.CurrentTheme.AccentColor), (LineStyle)weekSeparatorsStyle);
            monthSeparatorsPen = Utils.ProcessPen(new Pen(ThemeManager.Instance.CurrentTheme.AccentColor), (LineStyle)monthSeparatorsStyle);
            yearSeparatorsPen = Utils.ProcessPen(new Pen(ThemeManager.Instance.CurrentTheme.AccentColor), (LineStyle)yearSeparatorsStyle);
        }

        /// <summary>
        /// Colors are reset to theme values only when Utils.ResetLayouts is set; otherwise
        /// user-chosen colors survive a theme switch. Separator colors go through their setters so
        /// both the separator pens and the border pens follow.
        /// </summary>
        public override void ThemeChanged(bool applyToTable)
        {
            base.ThemeChanged(applyToTable);

            if (Utils.ResetLayouts)
            {
                ScaleAxisColor = ThemeManager.Instance.CurrentTheme.MiddleBackColor;
                ScaleBackColor = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
                ScaleTextColor = ThemeManager.Instance.CurrentTheme.SecondaryTextColor;
                ScaleGridColor = ThemeManager.Instance.CurrentTheme.MiddleBackColor;
                DaySeparatorsColor = ThemeManager.Instance.CurrentTheme.AccentColor;
                WeekSeparatorsColor = ThemeManager.Instance.CurrentTheme.AccentColor;
                MonthSeparatorsColor = ThemeManager.Instance.CurrentTheme.AccentColor;
                YearSeparatorsColor = ThemeManager.Instance.CurrentTheme.AccentColor;
                textSeparatoeColor = ThemeManager.Instance.CurrentTheme.ActiveTextColor;
            }
        }

        /// <summary>
        /// Builds a fresh list on each read and wraps everything in one group keyed "TimeScale",
        /// the key the setter looks up. It holds a color-scheme group (fonts only when non-null,
        /// then text, axis and background colors), one line-options item per separator kind, and
        /// the grid item.
        /// </summary>
        public override IList<SettingItem> Settings
        {
            get
            {
                var settings = new List<SettingItem>();

                //General
                var group = new SettingItemSeparatorGroup(loc._("Color scheme"), 10);

                if (ScaleFont != null)
                {
                    settings.Add(new SettingItemFont(nameof(ScaleFont), ScaleFont)
                    {
                        Text = loc._("Font"),
                        SeparatorGroup = group
                    });
                }

                if (TimeScaleImportantDatesFont != null)
                {
                    settings.Add(new SettingItemFont(nameof(TimeScaleImportantDatesFont), TimeScaleImportantDatesFont)
                    {
                        Text = loc._("Important dates font"),
                        SeparatorGroup = group
                    });
                }

                settings.Add(new SettingItemColor(nameof(ScaleTextColor), ScaleTextColor)
                {
                    Text = loc._("Text"),
                    SeparatorGroup = group
                });

                settings.Add(new SettingItemColor(nameof(ScaleAxisColor), ScaleAxisColor)
                {
                    Text = loc._("Axis line"),
                    SeparatorGroup = group
                });

                settings.Add(new SettingItemColor(nameof(ScaleBackColor), ScaleBackColor)
                {
                    Text = loc._("Background"),
                    SeparatorGroup = group
                });

                //Separators
                group = new SettingItemSeparatorGroup(loc._("Separators"), 30);

                // Each separator item is keyed by its Color property's name but carries width,
                // visibility, color and style together in one LineOptions, which the setter
                // unpacks.
                settings.Add(new SettingItemLineOptions(nameof(DaySeparatorsColor),
                    new LineOptions
                    {
                        Width = DaySeparatorsWidth,
                        Enabled = DaySeparatorsVisibility,
                        Color = DaySeparatorsColor,
                        LineStyle = (LineStyle)DaySeparatorsStyle
                    }, 0)
                {
                    Text = loc._("Day separators"),
                    SeparatorGroup = group
                });

                settings.Add(new SettingItemLineOptions(nameof(WeekSeparatorsColor),
                    new LineOptions
                    {
                        Width = WeekSeparatorsWidth,
                        Enabled = WeekSeparatorsVisibility,
                        Color = WeekSeparatorsColor,
                        LineStyle = (LineStyle)WeekSeparatorsStyle
                    }, 0)
                {
                    Text = loc._("Week separators"),
                    SeparatorGroup = group
                });

                settings.Add(new SettingItemLineOptions(nameof(MonthSeparatorsColor),
                    new LineOptions
                    {
                        Width = MonthSeparatorsWidth,
                        Enabled = MonthSeparatorsVisibility,
                        Color = MonthSeparatorsColor,
                        LineStyle = (LineStyle)MonthSeparatorsStyle
                    }, 0)
                {
                    Text = loc._("Month separators"),
                    SeparatorGroup = group
                });

                settings.Add(new SettingItemLineOptions(nameof(YearSeparatorsColor),
                    new LineOptions
                    {
                        Width = YearSeparatorsWidth,
                        Enabled = YearSeparatorsVisibility,
                        Color = YearSeparatorsColor,
                        LineStyle = (LineStyle)YearSeparatorsStyle
                    }, 0)
                {
                    Text = loc._("Year separators"),
                    SeparatorGroup = group
                });

                // The grid line gets its own separator group instead of joining the Separators
                // group used above.
                settings.Add(new SettingItemLineOptions(nameof(ScaleGridColor),
                    new LineOptions
                    {
                        Color = ScaleGridColor,
                        LineStyle = ScaleGridStyle,
                        Width = ScaleGridWidth,
                        Enabled = ScaleGridVisibility
                    }, 10)
                {
                    SeparatorGroup = new SettingItemSeparatorGroup(loc._("Exact separators"), 30),
                    Text = loc._("Exact separators")
                });

                return new List<SettingItem>
                {
                    new SettingItemGroup("TimeScale", settings,300)
                    {
                        Text = loc._("Time Scale")
                    }
                };
            }

            // Reads only the "TimeScale" group. Any key not present leaves the current value
            // untouched, so a partial list applies just what it contains.
            set
            {
                var s = new SettingsHolder(value);
                if (s.TryGetValue("TimeScale", out var group))
                {
                    var items = new SettingsHolder(group.Value as List<SettingItem>);

                    if (items.TryGetValue(nameof(ScaleBackColor), out var temp))
                    {
                        // Colors are unboxed with a direct cast, so these keys must hold Color
                        // values.
                        ScaleBackColor = (Color)temp.Value;
                    }
                    if (items.TryGetValue(nameof(ScaleAxisColor), out temp))
                    {
                        ScaleAxisColor = (Color)temp.Value;
                    }
                    if (items.TryGetValue(nameof(ScaleTextColor), out temp))
                    {
                        ScaleTextColor = (Color)temp.Value;
                    }
                    // Font entries that are null or not a Font are ignored, and the current font
                    // is kept.
                    if (items.TryGetValue(nameof(TimeScaleImportantDatesFont), out temp))
                    {
                        var gren = temp.Value as Font;
                        if (gren != null)
                        {
                            TimeScaleImportantDatesFont = gren;
                        }
                    }
                    if (items.TryGetValue(nameof(ScaleFont), out temp))
                    {
                        var font = temp.Value as Font;
                        if (font != null)
                        {
                            ScaleFont = font;
                        }
                    }
                    if (items.TryGetValue(nameof(ScaleGridColor), out temp))
                    {
                        // Grid values are copied field by field from the LineOptions held in the
                        // item's Value.
                        var lo = temp.Value as LineOptions;
                        ScaleGridWidth = lo.Width;
                        ScaleGridColor = lo.Color;
                        ScaleGridStyle = lo.LineStyle;
                        ScaleGridVisibility = lo.Enabled;
                    }
                    if (items.TryGetValue(nameof(DaySeparatorsColor), out temp))
                    {
                        // Entries under a separator key that are not SettingItemLineOptions are
                        // skipped. Width and color are set before style, so Utils.ProcessPen
                        // receives the pen already carrying the new width and color.
                        if (temp is SettingItemLineOptions lo)
                        {
                            var info = lo.Value as LineOptions;
                            DaySeparatorsWidth = info.Width;
                            DaySeparatorsColor = info.Color;
                            DaySeparatorsStyle = (int)info.LineStyle;
                            // Visibility is a plain flag and does not touch the pens.
                            DaySeparatorsVisibility = info.Enabled;
                        }
                    }
                    if (items.TryGetValue(nameof(WeekSeparatorsColor), out temp))
                    {
                        if (temp is SettingItemLineOptions lo)
                        {
                            var info = lo.Value as LineOptions;
                            WeekSeparatorsWidth = info.Width;
                            WeekSeparatorsColor = info.Color;
                            WeekSeparatorsStyle = (int)info.LineStyle;
                            WeekSeparatorsVisibility = info.Enabled;
                        }
                    }
                    if (items.TryGetValue(nameof(MonthSeparatorsColor), out temp))
                    {
                        if (temp is SettingItemLineOptions lo)
                        {
                            var info = lo.Value as LineOptions;
                            MonthSeparatorsWidth = info.Width;
                            MonthSeparatorsColor = info.Color;
                            MonthSeparatorsStyle = (int)info.LineStyle;
                            MonthSeparatorsVisibility = info.Enabled;
                        }
                    }
                    if (items.TryGetValue(nameof(YearSeparatorsColor), out temp))
                    {
                        if (temp is SettingItemLineOptions lo)
                        {
                            var info = lo.Value as LineOptions;
                            YearSeparatorsWidth = info.Width;
                            YearSeparatorsColor = info.Color;
                            YearSeparatorsStyle = (int)info.LineStyle;
                            YearSeparatorsVisibility = info.Enabled;
                        }
                    }
                }
            }
        }
    }
}
