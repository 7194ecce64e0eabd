namespace TradingPlatform.PresentationLayer.Exporting
{
    /// <summary>
    /// How an exporter writes a column's values.
    /// </summary>
    public enum ColumnValueType
    {
        StringType,
        NumericType,
        DateTime,
    }
}
