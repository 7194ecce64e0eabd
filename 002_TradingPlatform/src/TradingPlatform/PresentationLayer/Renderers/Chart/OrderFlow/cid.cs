/*
 * Holds string constants whose identifiers are Hangul syllables and whose text equals the
 * identifier. Each is matched by its exact characters, so a lookup that retypes one must use the
 * same code points.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow
{
    /// <summary>
    /// Keys used by the chart; each value is the key itself.
    /// </summary>
    public static class cid
    {
        /// <summary>
        /// Several constants differ by one syllable, as 건걠 and 건걧 do, so a look-alike character
        /// selects a different key.
        /// </summary>
        public const string 걤겐 = "걤겐";
        public const string 걤겪 = "걤겪";
        public const string 걧 = "걧";
        public const string 건걠 = "건걠";
        public const string 건걧 = "건걧";
        public const string 건것 = "건것";
        public const string 건겠 = "건겠";
        public const string 건겫 = "건겫";
        public const string 건겳 = "건겳";
        public const string 건겶 = "건겶";
        public const string 것 = "것";
        public const string 겇걹 = "겇걹";
        public const string 겇겂 = "겇겂";
        public const string 겉 = "겉";
        public const string 겨걇 = "겨걇";
        public const string 겨걋 = "겨걋";
        public const string 겨걓 = "겨걓";
        public const string 겨걻 = "겨걻";
        public const string 겨검 = "겨검";
        public const string 겨겈 = "겨겈";
        public const string 견 = "견";
    }
}
