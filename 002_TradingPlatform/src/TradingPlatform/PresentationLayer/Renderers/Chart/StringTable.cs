/*
 * Mixes public constants and static methods for the drawing tools' keys, and every value except
 * TypeKey's equals its member's name. The constants are All, Clone, DrawingMode, OnlyThis,
 * ShowAllDrawings and the DrawingSettings group; they are copied into compiled callers and can be
 * used in switch cases. The methods return their literal on each call and cannot be used there.
 * IsBackgroundKey is the key that the back and front toolbar buttons pass to UpdateSetting.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Keys used by the chart; each value is the key itself.
    /// </summary>
    public static class StringTable
    {
        /// <summary>
        /// Turning a constant into a method, or a method into a constant, changes how callers write
        /// it (StringTable.All versus StringTable.IdKey()), so such a change touches every caller.
        /// </summary>
        public const string All = "All";
        public static string AvailabilityKey() => "AvailabilityKey";
        public static string BackwardRayKey() => "BackwardRayKey";
        public const string Clone = "Clone";
        public static string CreatingStateKey() => "CreatingStateKey";
        public static string CreatingStateText() => "CreatingStateText";
        public static string CreationModeKey() => "CreationModeKey";
        public const string DrawingMode = "DrawingMode";
        public const string DrawingSettings = "DrawingSettings";
        public const string DrawingSettingsContext = "DrawingSettingsContext";
        public const string DrawingSettingsTitleFormat = "DrawingSettingsTitleFormat";
        public static string DrawingsLocalizationGroup() => "DrawingsLocalizationGroup";
        public static string ExcludedDefaultKey() => "ExcludedDefaultKey";
        public static string ForwardRayKey() => "ForwardRayKey";
        public static string IdKey() => "IdKey";
        public static string IdPrefix() => "IdPrefix";
        public static string IsBackgroundKey() => "IsBackgroundKey";
        public static string IsBackgroundText() => "IsBackgroundText";
        public static string LineOptionsKey() => "LineOptionsKey";
        public const string OnlyThis = "OnlyThis";
        public static string PatternToolTitle() => "PatternToolTitle";
        public static string PointIndexErrorMessage() => "PointIndexErrorMessage";
        public static string PointIndexParamName() => "PointIndexParamName";
        public static string PointsCountKey() => "PointsCountKey";
        public static string PointsGroup() => "PointsGroup";
        public static string PointsInitializedKey() => "PointsInitializedKey";
        public static string PointsKey() => "PointsKey";
        public const string ShowAllDrawings = "ShowAllDrawings";
        public static string StateKey() => "StateKey";
        public static string SymbolKey() => "SymbolKey";
        public static string TextReplaceValue() => "TextReplaceValue";
        public static string TextSearchValue() => "TextSearchValue";
        public static string TextToolTitle() => "TextToolTitle";
        public static string TimeFrameConfigKey() => "TimeFrameConfigKey";
        /// <summary>
        /// A drawing's type, as the tools' cache reads it back (Resources.Type).
        /// </summary>
        public static string TypeKey() => Plugins.Resources.Type;
        /// <summary>
        /// Unlike TypeKey above, whose text is read from Plugins.Resources.Type on each call, this
        /// method and the other methods return fixed literals.
        /// </summary>
        public static string WinNumKey() => "WinNumKey";
    }
}
