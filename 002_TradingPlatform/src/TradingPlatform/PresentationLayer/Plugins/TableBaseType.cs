namespace TradingPlatform.PresentationLayer.Plugins
{
    /// <summary>
    /// Value type of a table column, as conditions and filters compare it. The table names its
    /// column types Numeric and Date, the alert condition Number and DateTime: one type each.
    /// </summary>
    public enum TableBaseType
    {
        Text,
        Numeric,
        Date,
        Bool,
        Number = Numeric,
        DateTime = Date,
    }
}
