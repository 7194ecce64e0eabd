namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    public static class Language
    {
        /// <summary>
        /// Texts of the table alerts.
        /// </summary>
        public static class Strings
        {
            public static string AssignedAlertNotFound() => nameof(AssignedAlertNotFound);
            public static string ColumnIndexKey() => nameof(ColumnIndexKey);
            public static string ConditionTypeKey() => nameof(ConditionTypeKey);
            public static string ConditionValueKey() => nameof(ConditionValueKey);
            public static string DefaultText() => nameof(DefaultText);
            public static string OffsetKey() => nameof(OffsetKey);
            public static string SearchErrorPrefix() => nameof(SearchErrorPrefix);
            public static string SearchErrorSuffix() => nameof(SearchErrorSuffix);
        }
    }
}
