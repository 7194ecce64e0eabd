namespace TradingPlatform.PresentationLayer.Plugins.Chart.Plates
{
    /// <summary>
    /// Keys used by the chart; each value is the key itself.
    /// </summary>
    public static class PlateStrings
    {
        public static string ActiveToggleGlyph() => "ActiveToggleGlyph";
        public static string CollapsedHoverGlyph() => "CollapsedHoverGlyph";
        public static string CountSeparator() => "CountSeparator";
        public static string ExpandedHoverGlyph() => "ExpandedHoverGlyph";
        public static string FontFamilyName() => "FontFamilyName";
        public static string HiddenCountSuffix() => "HiddenCountSuffix";
        public static string InactiveToggleGlyph() => "InactiveToggleGlyph";
        public static string LastButtonGlyph() => "LastButtonGlyph";
        public static string LastButtonTooltipKey() => "LastButtonTooltipKey";
        public static string MiddleButtonGlyph() => "MiddleButtonGlyph";
        public static string ToggleButtonTooltipKey() => "ToggleButtonTooltipKey";
        public static string TooltipContext() => "TooltipContext";
    }
}
