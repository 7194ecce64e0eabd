namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    using System.Collections.Generic;
    /// <summary>
    /// Orders rows by the table's sort column (SortIndex) as that column sorts, ascending or
    /// descending as the table's Asc says.
    /// </summary>
    public class TableRowComparer : IComparer<TableRow>
    {
        protected readonly Table table;

        public TableRowComparer(Table table)
        {
            this.table = table;
        }

        public virtual int Compare(TableRow x, TableRow y)
        {
            int column = table.SortIndex;
            if (column < 0 || column >= table.columns.Count)
                return 0;

            int result = table.columns[column].Compare(
                column < x.cells.Count ? x.cells[column] : null,
                column < y.cells.Count ? y.cells[column] : null);
            return table.Asc ? result : -result;
        }
    }
}
