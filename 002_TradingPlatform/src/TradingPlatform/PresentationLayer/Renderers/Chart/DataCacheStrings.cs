namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Keys used by the chart; each value is the key itself, but the formats, which are those their callers need.
    /// </summary>
    public static class DataCacheStrings
    {
        public static string DateonlyDateFormat() => "d";
        public static string DatePicker() => "DatePicker";
        public static string File() => "File";
        public static string InProcess() => "InProcess";
        public static string LastFourWeeks() => "LastFourWeeks";
        public static string Location() => "Location";
        public static string NoData() => "NoData";
        public static string Parameters() => "Parameters";
        public static string POCLine() => "POCLine";
        public static string Polygon() => "Polygon";
        public static string TimeonlyDateFormat() => "{0:HH:mm}";
        public static string Triangle() => "Triangle";
    }
}
