/*
 * Static entry point for shared presentation resources. Initialize creates the single Fonts
 * instance the plugins draw with, so Fonts stays null until Initialize has run. LoadImage reads a
 * bitmap from the Images folder of the current theme. DefaultBackGroundImage calls it on every
 * read, which re-reads the file and returns a new Bitmap each time. The remaining members are
 * string constants: keys for templates and texts, plus glyph codes that only draw correctly with
 * the font noted for their set.
 */
using System;
using System.Drawing;
using System.IO;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers;

namespace TradingPlatform.PresentationLayer.Plugins;

public static partial class Resources
{
    #region Properties

    /// <summary>
    /// Null until Initialize runs. Each later Initialize call replaces it with a newly built
    /// instance, without disposing the previous one.
    /// </summary>
    public static Fonts Fonts { get; private set; }

    /// <summary>
    /// Background image of toolbar buttons, from the current theme; null when the theme has none.
    /// </summary>
    public static Bitmap DefaultBackGroundImage => LoadImage(nameof(DefaultBackGroundImage));

    /// <summary>
    /// Glyph codes are private-use characters, and each one only makes sense in the font it belongs
    /// to. The same code appears in more than one set, for example E900 is CLOSE here, INDICATOR in
    /// Chart and CONNECTION in NoData. Draw these with IconsFont*, ChartIconsFont12 and
    /// NoDataFont72 respectively.
    /// </summary>
    /// <summary>
    /// Keys of templates, page elements, folders and texts that the plugins and setting editors use.
    /// </summary>
    public const string AlertItemTemplate = "AlertItemTemplate";
    public const string AlertItemsTemplate = "AlertItemsTemplate";
    public const string AlertsLayoutTemplate = "AlertsLayoutTemplate";
    public const string Currency = "Currency";
    public const string General = "General";
    public const string Hidden = "Hidden";
    public const string Loss = "Loss";
    public const string Profit = "Profit";
    /// <summary>
    /// The value of each folder constant is its own identifier string, not a folder path.
    /// </summary>
    public const string RESOURCES_APPIMAGES_FOLDER_NAME = "RESOURCES_APPIMAGES_FOLDER_NAME";
    public const string RESOURCES_FOLDER_NAME = "RESOURCES_FOLDER_NAME";
    public const string SIPCCheckBox = "SIPCCheckBox";
    public const string SIPCColorPicker1 = "SIPCColorPicker1";
    public const string SIPCColorPicker2 = "SIPCColorPicker2";
    public const string SIPCColorPickerFullWidthClass = "SIPCColorPickerFullWidthClass";
    public const string SIPCEnableColor1 = "SIPCEnableColor1";
    public const string SIPCEnableColor2 = "SIPCEnableColor2";
    public const string SIPCEnabledContainer1 = "SIPCEnabledContainer1";
    public const string SIPCEnabledContainer2 = "SIPCEnabledContainer2";
    public const string SettingItem = "SettingItem";
    public const string SettingItemButtonGenericTemplate = "SettingItemButtonGenericTemplate";
    public const string SettingItemCheckBox = "SettingItemCheckBox";
    public const string SettingItemGenericLookupTemplate = "SettingItemGenericLookupTemplate";
    public const string SettingItemNumeric = "SettingItemNumeric";
    public const string SettingItemPairColorTemplate = "SettingItemPairColorTemplate";
    public const string SettingItemPasswordTemplate = "SettingItemPasswordTemplate";
    public const string SettingItemRadioButtonHorizontalTemplate = "SettingItemRadioButtonHorizontalTemplate";
    public const string SettingItemVisibility = "SettingItemVisibility";
    public const string Value = "Value";
    public const string Visible = "Visible";

    /// <summary>
    /// Texts of the account performance chart.
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// Each value is the identifier itself, so these work only as keys and carry no displayed
        /// text.
        /// </summary>
        public const string Colon_ = "Colon_";
        public const string Date = "Date";
        public const string Date_ = "Date_";
        public const string Drawdown_ = "Drawdown_";
        public const string Empty_empty_empty = "Empty_empty_empty";
        public const string Empty_empty_empty2 = "Empty_empty_empty2";
        public const string NumRate0_0 = "NumRate0_0";
        public const string Numplot0_ = "Numplot0_";
        public const string PL_ = "PL_";
        public const string Panel_text = "Panel_text";
        public const string Trading_Platform_Copyright_ = "Trading_Platform_Copyright_";
    }

    /// <summary>
    /// Characters drawn around a tree node's count.
    /// </summary>
    public static class Symbols
    {
        public const string OpenBracket = "(";
        public const string ClosingBracket = ")";
    }

    /// <summary>
    /// Glyphs of the tree's expand and collapse arrows.
    /// </summary>
    public static class Icons
    {
        /// <summary>
        /// These are ordinary Unicode triangles, not private-use codes, so they do not need the
        /// icons fonts.
        /// </summary>
        public const string ChevronRight = "\u25B8";
        public const string ChevronDown = "\u25BE";
    }

    /// <summary>
    /// All codes are in the private-use E9xx range. Draw this outer set with the IconsFont* fonts.
    /// </summary>
    public static class Glyphs
    {
        #region All platform glyphs

        public const string ARROW_RIGHT = "\uE904";

        public const string ARROW_LEFT = "\uE90C";

        public const string ARROW_UP = "\uE90A";

        public const string ARROW_DOWN = "\uE90B";

        public const string SORT_DESC = "\uE921";

        public const string FILTER = "\uE922";

        public const string SORT_ASK = "\uE931";

        public const string TR_STOP = "\uE90F";
        public const string CLOSE = "\uE900";
        public const string APPLY_BUTTON = "\uE913";
        public const string ADD_BUTTON = "\uE914";
        public const string INSTRUMENTS_LIST = "\uE91F";
        /// <summary>
        /// Same code as APPLY_BUTTON, so both names draw the identical glyph.
        /// </summary>
        public const string TABLE_CHECKBOX = "\uE913";
        public const string TRASH = "\uE907";

        public const string SETTINGS = "\uE901";
        public const string EYE = "\uE964";
        public const string STRIKE_THROUGH_EYE = "\uE980";

        public const string CLOSE_PLUGIN = "\uE945";

        public const string BURGER_PLUGIN = "\uE92C";

        public const string MAXIMIZE_PLUGIN = "\uE946";

        public const string MINIMIZE_PLUGIN = "\uE947";
        public const string FULL_MAXIMIZE_PLUGIN = "\uE912";

        public const string FULL_SCREEN = "\uE97D";

        #region Deal Ticket

        /// <summary>
        /// These four codes, E955 to E958, also appear in Chart with other meanings: CLUSTER_FULL,
        /// EVENT_TRADING and TRASH.
        /// </summary>
        public const string REFUSED_DEAL_TICKET = "\uE955";

        public const string INFO_DEAL_TICKET = "\uE956";

        public const string FILLED_DEAL_TICKET = "\uE957";

        public const string CREATED_DEAL_TICKET = "\uE958";

        #endregion

        public const string CLONE = "\uE950";

        public const string ARROW_UNDO = "\uE988";

        public const string ARROW_REDO = "\uE989";

        #endregion

        #region Chart glyphs

        public static class Chart
        {
            public const string INDICATOR = "\uE900";
            public const string TO_BEGIN_RENDERER = "\uE938";
            public const string ACTION = "\uE905";
            public const string OVERLAY = "\uE914";

            public const string CLUSTER_FULL = "\uE955";
            public const string CLUSTER_DETAILED = "\uE954";

            public const string EVENT_TRADING = "\uE957";
            /// <summary>
            /// Differs from the outer TRASH, which is E907, because this code belongs to the chart
            /// icons font.
            /// </summary>
            public const string TRASH = "\uE958";
        }

        #endregion

        #region No data glyphs

        public static class NoData
        {
            public const string CONNECTION = "\uE900";
            public const string MATCHING_ITEM = "\uE901";
            public const string CRYPTO = "\uE902";

            public const string TABLE = "\uE903";

            public const string CHART = "\uE904";

            public const string TILES = "\uE905";
        }

        #endregion
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Must run before anything reads Fonts. The success message is logged once the Fonts
    /// constructor returns, even if that constructor caught and logged a font failure.
    /// </summary>
    public static void Initialize()
    {
        Fonts = new Fonts();
        Core.Instance.Loggers.Log("Resources were initialized successfully.", LoggingLevel.System);
    }

    /// <summary>
    /// Returns null for a null or empty name, for a missing file without logging, and after logging
    /// any read or decode error. The caller owns the returned Bitmap and must dispose it.
    /// </summary>
    public static Bitmap LoadImage(string resourceName)
    {
        if (string.IsNullOrEmpty(resourceName))
            return null;

        try
        {
            // No extension is added. For example, "DefaultBackGroundImage" resolves to themes
            // folder/current theme name/Images/DefaultBackGroundImage.
            var path = Path.Combine(Path.Combine(FilesHelper.PathThemesFolder, ThemeManager.Instance.CurrentThemeName, "Images"), resourceName);
            if (File.Exists(path))
            {
                // ReadWrite sharing lets the file be opened while another process has it open for
                // writing.
                using var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                using var original = new Bitmap(stream);
                // A Bitmap made from a stream needs that stream for its whole life, so copying it
                // lets both the stream and the original be disposed here.
                return new Bitmap(original);
            }
        }
        catch (Exception exception)
        {
            Core.Instance.Loggers.Log(exception, $"Could not load resource image: {resourceName}");
        }

        return null;
    }

    #endregion
}
