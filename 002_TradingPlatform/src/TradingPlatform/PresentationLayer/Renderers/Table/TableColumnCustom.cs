namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    /// <summary>
    /// A column that the user adds to a table: it works its values out from the row itself instead
    /// of asking the row's item.
    /// </summary>
    public abstract class TableColumnCustom : TableColumn
    {
        protected TableColumnCustom(Table table, TableColumnDefinition definition) : base(table)
        {
            ColumnDefinition = definition;
            HeaderText = definition.HeaderText;
            HeaderKey = definition.HeaderKey;
            Width = definition.Width;
        }

        public TableColumnDefinition ColumnDefinition { get; }

        public override bool IsCustom => true;

        /// <summary>
        /// The value and text of this column's cell in a row; offset is -1 for the current value.
        /// </summary>
        public abstract (object value, string text) GetCellValue(TableRow row, bool formatted, int offset);
    }
}
