/*
 * Holds id suffixes as constants whose values equal their member names. The text passed along is
 * exactly what is shown, for example NO_DATA_LABEL. NO_DATA and NO_DATA_LABEL are separate values,
 * even though one begins with the other.
 */
namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers.ExpressionControllers
{
    /// <summary>
    /// Suffixes of the element ids inside an expression container template.
    /// </summary>
    public static class DOM_ELEMENTS
    {
        public const string BLOCK_FOOTER = "BLOCK_FOOTER";
        public const string COLLAPSE_BUTTON = "COLLAPSE_BUTTON";
        public const string CONDITION_HEADER_LABEL = "CONDITION_HEADER_LABEL";
        public const string DAILY_PARAMETERS_TABLE = "DAILY_PARAMETERS_TABLE";
        public const string EXPAND_BUTTON = "EXPAND_BUTTON";
        public const string EXPRESSION_ELEMENT = "EXPRESSION_ELEMENT";
        public const string IS_ACTIVE = "IS_ACTIVE";
        public const string NO_DATA = "NO_DATA";
        public const string NO_DATA_LABEL = "NO_DATA_LABEL";
    }
}
