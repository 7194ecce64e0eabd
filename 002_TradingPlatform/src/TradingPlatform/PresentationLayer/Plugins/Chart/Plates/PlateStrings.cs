namespace TradingPlatform.PresentationLayer.Plugins.Chart.Plates
{
    /// <summary>
    /// Keys used by the chart; each value is the key itself, but the glyphs of the missing icon
    /// font, which are blank, and the count separator.
    /// </summary>
    public static class PlateStrings
    {
        public static string ActiveToggleGlyph() => "";
        public static string CollapsedHoverGlyph() => "";
        public static string CountSeparator() => "/";
        public static string ExpandedHoverGlyph() => "";
        public static string FontFamilyName() => "FontFamilyName";
        public static string HiddenCountSuffix() => "HiddenCountSuffix";
        public static string InactiveToggleGlyph() => "";
        public static string LastButtonGlyph() => "";
        public static string LastButtonTooltipKey() => "LastButtonTooltipKey";
        public static string MiddleButtonGlyph() => "";
        public static string ToggleButtonTooltipKey() => "ToggleButtonTooltipKey";
        public static string TooltipContext() => "TooltipContext";
    }
}
