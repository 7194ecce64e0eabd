// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Globalization;
using System.Linq;
using TradingPlatform.BusinessLayer.Native;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// Localization. The program has one language, whose text for a key is the key itself; where
    /// the code gives the text (defaultValue), that text is the one shown. Keys that the code names
    /// here are their own names.
    /// </summary>
    public static class loc
    {
        public const string General = nameof(General);
        public const string Level = nameof(Level);
        public const string Session = nameof(Session);
        public const string First_group = nameof(First_group);
        public const string Second_group = nameof(Second_group);
        public const string LEVEL_FIRST_COLUMN = nameof(LEVEL_FIRST_COLUMN);
        public const string LEVEL_SECON_COLUMN = nameof(LEVEL_SECON_COLUMN);
        public const string NOT_SELECTED = nameof(NOT_SELECTED);
        public const string LastValueSetting = nameof(LastValueSetting);
        public const string PreviousValueSetting = nameof(PreviousValueSetting);
        public const string LastOldValueSetting = nameof(LastOldValueSetting);
        public const string PreviousOldValueSetting = nameof(PreviousOldValueSetting);
        public const string LeftColor = nameof(LeftColor);
        public const string RightColor = nameof(RightColor);
        public const string Currency = nameof(Currency);
        public const string Percent = nameof(Percent);
        public const string Chart_Renderer_OrderFlow_DomSurfaceSettings_Context = nameof(Chart_Renderer_OrderFlow_DomSurfaceSettings_Context);
        public const string str_infowindow_advanced = nameof(str_infowindow_advanced);
        public const string str_infowindow_standard = nameof(str_infowindow_standard);
        public const string str_infowindow_disable = nameof(str_infowindow_disable);
        public const string str_infowindow_displaytype_full = nameof(str_infowindow_displaytype_full);
        public const string str_settings_viewsettingsgroupplugins = nameof(str_settings_viewsettingsgroupplugins);
        public const string str_settings_viewsettingsgrouptype = nameof(str_settings_viewsettingsgrouptype);
        public const string str_settings_visibility = nameof(str_settings_visibility);
        public const string str_settings_view = nameof(str_settings_view);
        public const string str_settings_fontcolors = nameof(str_settings_fontcolors);
        public const string lastPrice_ShowInfoWindowMode10 = nameof(lastPrice_ShowInfoWindowMode10);
        public const string fontName6 = nameof(fontName6);
        public const string ChartTradingToolPLRendererStyle = nameof(ChartTradingToolPLRendererStyle);
        public const string ChartTradingToolRREarlyRendererStyle = nameof(ChartTradingToolRREarlyRendererStyle);
        public const string currentstrikes_bearbutton = nameof(currentstrikes_bearbutton);
        public const string currentstrikes_bullbutton = nameof(currentstrikes_bullbutton);
        public const string currentstrikes_buttontitle = nameof(currentstrikes_buttontitle);
        public const string currentstrikes_facedown_data_missed = nameof(currentstrikes_facedown_data_missed);
        public const string currentstrikes_facedown_each = nameof(currentstrikes_facedown_each);
        public const string currentstrikes_facedown_lossiftimprice_title = nameof(currentstrikes_facedown_lossiftimprice_title);
        public const string currentstrikes_facedown_points = nameof(currentstrikes_facedown_points);
        public const string currentstrikes_gridheader = nameof(currentstrikes_gridheader);
        public const string currentstrikes_gridtitle = nameof(currentstrikes_gridtitle);
        public const string GeneralSansRegular = nameof(GeneralSansRegular);

        /// <summary>
        /// The text for key: defaultValue when the code gives one, else the key. args fills a
        /// "{0}" in the text. A null key gives null, or an empty text when notNull is set.
        /// </summary>
        public static string _(string key, string args = null, string group = null, string comment = null, string defaultValue = null,
            bool currentLanuageOnly = false, string localizationNamespace = null, string localizationType = null, string locid = null, bool notNull = false)
        {
            string text = defaultValue ?? key;
            if (text == null)
                return notNull ? string.Empty : null;
            if (args != null && text.Contains("{0}"))
                text = string.Format(CultureInfo.CurrentCulture, text, args);
            return text;
        }

        /// <summary>
        /// The text for key, cased as format asks.
        /// </summary>
        public static string _(string key, string args, NativeTextFormat format)
        {
            string text = _(key, args);
            if (format == NativeTextFormat.Capitalize && !string.IsNullOrEmpty(text))
                text = char.ToUpper(text[0], CultureInfo.CurrentCulture) + text.Substring(1);
            return text;
        }

        /// <summary>
        /// Marks a string as a key to localize later; gives the key.
        /// </summary>
        public static string key(string key) => key;

        /// <summary>
        /// Whether the language hides the text of key (no key is hidden in the only language).
        /// </summary>
        public static bool IsHidden(string key, string args = null, string group = null) => false;

        /// <summary>
        /// The letters of the language's alphabet, capitals first, for labelling in order.
        /// </summary>
        public static string LettersName() =>
            new string(Enumerable.Range('A', 26).Concat(Enumerable.Range('a', 26)).Select(c => (char)c).ToArray());

        public static class Common
        {
            public static class Numeric
            {
                public static class Validate
                {
                    public const string MinimumError = "Common.Numeric.Validate." + nameof(MinimumError);
                    public const string MaximumError = "Common.Numeric.Validate." + nameof(MaximumError);
                    public const string IncrementError = "Common.Numeric.Validate." + nameof(IncrementError);
                    public const string IncrementErrorEnd = "Common.Numeric.Validate." + nameof(IncrementErrorEnd);
                    public const string WrongFormatError = "Common.Numeric.Validate." + nameof(WrongFormatError);
                    public const string NotANumberError = "Common.Numeric.Validate." + nameof(NotANumberError);
                }
            }
        }

        public static class Wpf
        {
            public static class Common
            {
                public static class Password
                {
                    public const string ForgotPassword = "Wpf.Common.Password." + nameof(ForgotPassword);

                    public static class Eye
                    {
                        public const string Hint = "Wpf.Common.Password.Eye." + nameof(Hint);
                    }

                    public static class SavePassword
                    {
                        public const string Hint = "Wpf.Common.Password.SavePassword." + nameof(Hint);
                    }
                }
            }
        }
    }
}
