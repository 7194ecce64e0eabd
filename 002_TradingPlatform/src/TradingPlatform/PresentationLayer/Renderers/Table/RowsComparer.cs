namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    using System;
    /// <summary>
    /// Orders rows for grouping: by the group column's text first (ascending or descending as the
    /// table's GroupAsc says), so the rows of one group lie together, then as TableRowComparer does.
    /// </summary>
    public class RowsComparer : TableRowComparer
    {
        public RowsComparer(Table table) : base(table)
        {
        }

        public override int Compare(TableRow x, TableRow y)
        {
            int group = table.GroupIndex;
            if (group >= 0 && group < table.columns.Count)
            {
                string a = group < x.cells.Count ? x.cells[group].FormattedValue : null;
                string b = group < y.cells.Count ? y.cells[group].FormattedValue : null;
                int result = string.Compare(a, b, StringComparison.CurrentCultureIgnoreCase);
                if (result != 0)
                    return table.GroupAsc ? result : -result;
            }

            return base.Compare(x, y);
        }
    }
}
