/*
 * Because these are const, each value is copied into calling code when that code is compiled, so a
 * changed value reaches other assemblies only after they are rebuilt.
 */
namespace ClusterCustomColoringImplementation
{
    /// <summary>
    /// Keys used by the chart; each value is the key itself.
    /// </summary>
    public static class CommonNames
    {
        public const string Ask = "Ask";
        public const string BACKGROUND_COLOR = "BACKGROUND_COLOR";
        /// <summary>
        /// The _OLD names are separate keys from BACKGROUND_COLOR and VALUE_ID, so matching on one
        /// never matches the other.
        /// </summary>
        public const string BACKGROUND_COLOR_OLD = "BACKGROUND_COLOR_OLD";
        public const string BCK_COLOR = "BCK_COLOR";
        public const string Bid = "Bid";
        public const string COLOR = "COLOR";
        public const string FONT_COLOR = "FONT_COLOR";
        public const string LevelsIdsDelimiter = "LevelsIdsDelimiter";
        public const string SESSION = "SESSION";
        public const string VALUE_ID = "VALUE_ID";
        public const string VALUE_ID_OLD = "VALUE_ID_OLD";
        public const string VALUES_NAME_DELIMITER = "VALUES_NAME_DELIMITER";
    }
}
