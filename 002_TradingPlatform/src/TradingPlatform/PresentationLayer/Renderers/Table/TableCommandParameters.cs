namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    /// <summary>
    /// What a cell's command gets when it runs: the table, the row and the value clicked.
    /// </summary>
    public class TableCommandParameters
    {
        public Table Table { get; }
        public TableRow Row { get; }
        public object Value { get; }

        public TableCommandParameters(Table table, TableRow row, object value)
        {
            Table = table;
            Row = row;
            Value = value;
        }
    }
}
