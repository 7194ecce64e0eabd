/*
 * Gives the table's alert and action texts and setting keys. Each method returns its own name
 * through nameof, so OffsetKey() returns "OffsetKey". A key therefore always matches its method's
 * name, even after a rename.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    public static class Language
    {
        /// <summary>
        /// Texts and setting keys of the table's alerts and actions.
        /// </summary>
        public static class Strings
        {
            /// <summary>
            /// Each key is read through a call rather than held as a field. The returned text is
            /// the method's name, so two methods never share a key.
            /// </summary>
            public static string AssignedAlertNotFound() => nameof(AssignedAlertNotFound);
            public static string Column() => nameof(Column);
            public static string Column2IndexKey() => nameof(Column2IndexKey);
            public static string ColumnIndexKey() => nameof(ColumnIndexKey);
            public static string ConditionTypeKey() => nameof(ConditionTypeKey);
            public static string ConditionValueKey() => nameof(ConditionValueKey);
            public static string DefaultText() => nameof(DefaultText);
            public static string Offset() => nameof(Offset);
            public static string Offset2Key() => nameof(Offset2Key);
            public static string OffsetKey() => nameof(OffsetKey);
            public static string SearchErrorPrefix() => nameof(SearchErrorPrefix);
            public static string SearchErrorSuffix() => nameof(SearchErrorSuffix);
        }
    }
}
