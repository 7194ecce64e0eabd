namespace TradingPlatform.PresentationLayer.Plugins
{
    /// <summary>
    /// Value type of a table column, as conditions and filters compare it.
    /// </summary>
    public enum TableBaseType
    {
        Text,
        Numeric,
        Number,
        Date,
        DateTime,
        Bool,
    }
}
