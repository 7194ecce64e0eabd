namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using TradingPlatform.BusinessLayer;
    /// <summary>
    /// One entry shown by a Table: it defines the table's columns (ColumnCount, GetColumnDefinition)
    /// and gives each cell's value and text (GetCellValue). A subclass calls Update after its data
    /// changed, so the rows that show it refill their cells.
    /// </summary>
    public abstract class TableItem : IDisposable
    {
        private readonly List<IItemListener> listeners = new List<IItemListener>();

        /// <summary>
        /// The row that shows this item, or null while the item is in no table.
        /// </summary>
        public TableRow QuickTableRow;

        /// <summary>
        /// Set when the row that showed the item was removed and the item is about to be disposed;
        /// its cells are no longer read.
        /// </summary>
        public bool GoingToDispose;

        /// <summary>
        /// Visibility set by the table's alerts (hiding actions).
        /// </summary>
        public bool Visible = true;

        /// <summary>
        /// Visibility of the item's own choice; the row is shown only when both are true.
        /// </summary>
        public bool AdditionVisibility = true;

        /// <summary>
        /// Visibility set by the table's filter alert.
        /// </summary>
        public bool FilterVisibility = true;

        /// <summary>
        /// Cell colours set by fill actions while the item had no row, by column index; applied by
        /// ResetColors when a row takes the item.
        /// </summary>
        public readonly Dictionary<int, Color> CellsColor = new Dictionary<int, Color>();
        public readonly Dictionary<int, Color> CellsForeColor = new Dictionary<int, Color>();

        /// <summary>
    /// Check state of the item, as the check box in a column header last set it for all rows.
    /// </summary>
    public CheckState CheckedState { get; set; }

    public bool CustomColoring => CellsColor.Count > 0 || CellsForeColor.Count > 0;

        /// <summary>
        /// Key of the item in its table; two items with the same id are one row.
        /// </summary>
        public virtual string ItemId => GetHashCode().ToString();

        /// <summary>
        /// The object the item shows (an order, a position ...), returned by the table's item queries.
        /// </summary>
        public virtual object DataObject => this;

        public virtual Symbol CurrentSymbol => null;

        public virtual Account CurrentAccount => null;

        public abstract int ColumnCount { get; }

        public abstract TableColumnDefinition GetColumnDefinition(int columnIndex);

        /// <summary>
        /// The value of one cell (what the table sorts, filters and totals by) and its text.
        /// </summary>
        public abstract (object value, string text) GetCellValue(int columnIndex, bool formatted);

        /// <summary>
        /// Tells the rows that show this item that its values changed.
        /// </summary>
        public void Update()
        {
            IItemListener[] current;
            lock (listeners)
                current = listeners.ToArray();

            foreach (var listener in current)
                listener.updateItem(this);
        }

        public void AttachRow(TableRow row)
        {
            lock (listeners)
            {
                if (!listeners.Contains(row))
                    listeners.Add(row);
            }
        }

        public void DetachRow(TableRow row)
        {
            lock (listeners)
                listeners.Remove(row);
        }

        /// <summary>
        /// Puts the colours kept for the item back on its row's cells; without columns given, every
        /// cell of the row gets its kept colour or none, and the row its own colours (a row colouring's).
        /// </summary>
        public void ResetColors() => ResetColors(null);

        public void ResetColors(List<int> columns)
        {
            // A row calls this before it has built its cells; it then has nothing to colour yet.
            if (QuickTableRow?.cells == null)
                return;

            if (columns == null)
                QuickTableRow.BackColor = QuickTableRow.ForeColor = Color.Empty;
            var cells = QuickTableRow.cells;
            for (int i = 0; i < cells.Count; i++)
            {
                if (columns != null && !columns.Contains(i))
                    continue;

                if (columns != null)
                {
                    CellsColor.Remove(i);
                    CellsForeColor.Remove(i);
                }

                cells[i].BackColorRecover = CellsColor.TryGetValue(i, out var back) ? back : Color.Empty;
                cells[i].ForeColorRecover = CellsForeColor.TryGetValue(i, out var fore) ? fore : Color.Empty;
            }
        }

        public virtual void Dispose()
        {
        }
    }
}
