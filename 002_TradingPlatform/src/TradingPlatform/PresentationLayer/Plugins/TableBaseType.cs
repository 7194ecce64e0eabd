namespace TradingPlatform.PresentationLayer.Plugins
{
    /// <summary>
    /// Value type of a table column, as conditions and filters compare it. The table names its
    /// column types Numeric, Date and Text, the alert condition Number, DateTime and Bool: one type
    /// each (the condition offers a text column the comparisons the alert check makes on text:
    /// equal, not equal, contains, not contains).
    /// </summary>
    public enum TableBaseType
    {
        Text,
        Numeric,
        Date,
        Bool = Text,
        Number = Numeric,
        DateTime = Date,
    }
}
