namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    using System.Collections.Generic;
    /// <summary>
    /// The header row of one group of a grouped table: it shows the group's value and totals and
    /// shows or hides the rows of its group when it is expanded or collapsed.
    /// </summary>
    public class TableGroupRow : TableRow
    {
        public readonly List<TableRow> ChildRows = new List<TableRow>();

        public string GroupValue;

        public bool Expanded { get; private set; }

        public TableGroupRow(Table table) : base(table)
        {
            cells = new List<TableCell>();
            for (int i = 0; i < table.columns.Count; i++)
                cells.Add(new TableCell());
        }

        public void Expand() => SetExpanded(true);

        public void Collapse() => SetExpanded(false);

        public void Toggle() => SetExpanded(!Expanded);

        private void SetExpanded(bool expanded)
        {
            Expanded = expanded;
            foreach (var row in ChildRows)
                row.VisibleByGrouping = expanded;

            // The state is kept by group value, so a regrouping restores it.
            if (GroupValue != null && table.groupsState != null)
                table.groupsState[GroupValue] = expanded;

            table.NeedUpdateInfo = true;
        }
    }
}
