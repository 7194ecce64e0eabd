namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    using System;
    /// <summary>
    /// Orders rows for grouping: by the group column's text first (ascending or descending as the
    /// table's GroupAsc says; a group row by its group value, before its rows), so the rows of one
    /// group lie together, then as TableRowComparer does.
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
                int result = string.Compare(GroupText(x, group), GroupText(y, group), StringComparison.CurrentCultureIgnoreCase);
                if (result != 0)
                    return table.GroupAsc ? result : -result;
                // A group's header row comes before the rows of its group.
                if (x is TableGroupRow != y is TableGroupRow)
                    return x is TableGroupRow ? -1 : 1;
            }

            return base.Compare(x, y);
        }

        /// <summary>
        /// A group's header row has empty cells: its text is the group value it stands for.
        /// </summary>
        private static string GroupText(TableRow row, int group) =>
            row is TableGroupRow groupRow ? groupRow.GroupValue : group < row.cells.Count ? row.cells[group].FormattedValue : null;
    }
}
