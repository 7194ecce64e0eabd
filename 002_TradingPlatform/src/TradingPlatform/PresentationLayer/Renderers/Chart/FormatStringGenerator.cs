namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Number formats with a fixed count of decimals for the diagrams' scales and cross-hairs:
    /// precision 2 gives "0.00"; an integer pattern (as "#,##0") replaces the leading "0".
    /// </summary>
    public static class FormatStringGenerator
    {
        public static string GetFormatWithPrecision(int precision, string integerPattern = null)
        {
            string integer = string.IsNullOrEmpty(integerPattern) ? "0" : integerPattern;
            return precision > 0 ? integer + "." + new string('0', precision) : integer;
        }
    }
}
