using System;
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using Color = System.Drawing.Color;

namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    /// <summary>
    /// One row of a table, bound to at most one TableItem; holds per-column cells and the flags
    /// that decide whether the row is drawn.
    /// </summary>
    public class TableRow : IItemListener
    {
        /// <summary>
        /// Back color of the row (default Empty - mean that table's color should be used) 
        /// </summary>
        public Color BackColor
        {
            get => this.backColor;
            set
            {
                // Skipping an equal colour keeps the existing brush instead of allocating a new
                // one on every assignment.
                if (this.backColor == value)
                    return;

                this.backColor = value;
                // Color.Empty clears the brush, so a null brush is the signal to fall back to the
                // table's colour.
                if (value == Color.Empty)
                {
                    this.BackColorBrush = null;
                }
                else
                    this.BackColorBrush = new System.Drawing.SolidBrush(value);
            }
        }

        public Color backColor;
        public System.Drawing.SolidBrush BackColorBrush;
        /// <summary>
        /// Fore color of the row (default Empty - mean that table's color should be used) 
        /// </summary>
        public Color ForeColor
        {
            get => this.foreColor;
            set
            {
                if (this.foreColor == value)
                    return;

                this.foreColor = value;
                if (value == Color.Empty)
                {
                    this.ForeColorBrush = null;
                }
                else
                    this.ForeColorBrush = new System.Drawing.SolidBrush(value);
            }
        }

        public Color foreColor;
        public System.Drawing.SolidBrush ForeColorBrush;
        /// <summary>
        /// Mean that this item is not separator, so should be displayed
        /// </summary>
        public bool Selectable;
        /// <summary>
        /// Visibility of TableRow into GUI
        /// </summary>
        public bool Visible;
        /// <summary>
        /// Prefilter visibility from TableItem : mean that Table can create grouping item (item with color background without row content but with levelText)
        /// </summary>
        public bool VisibleByGrouping;
        /// <summary>
        /// Prefilter visibility from TableItem : mean that Table can create searching item (item with color background without row content but with levelText)
        /// </summary>
        public bool VisibleBySearching;
        /// <summary>
        /// Prefilter visibility from Table's Filter function and Table.SetFilterVisibility method
        /// </summary>
        public bool VisibleByFiltering;
        /// <summary>
        /// Mean that tis row is displayed by setting TableItem (result of TableItem.Invalidate method call)
        /// </summary>
        public bool IsDisplayed;
        /// <summary>
        /// Cells content (contain CellValue from TableItem and cells color)
        /// </summary>
        public List<TableCell> cells;
        /// <summary>
        /// If true : then this row is dirty belongs from last update content (and need to be redraw)
        /// </summary>
        public bool IsDirty;
        /// <summary>
        /// If true : then this row is dirty belongs from last change TableItem.Visibility (and need to check visibility again and redraw table if changed)
        /// </summary>
        public bool IsInvisibleDirty;
        /// <summary>
        /// If true then Table's alert will be not applied to this row
        /// </summary>
        public bool SkipAlertFilter;
        public System.Drawing.Rectangle DisplayRectangle;
        protected readonly Table table;
        public TableItem item;

        /// <summary>
        /// Create TableRow instance
        /// </summary>
        /// <param name="table"></param>
        protected TableRow(Table table)
        {
            // All visibility filters start as true, so a new row is shown until a filter, grouping
            // or search hides it.
            this.Selectable = true;
            this.Visible = true;
            VisibleByGrouping = true;
            VisibleBySearching = true;
            VisibleByFiltering = true;
            this.table = table;
        }

        /// <summary>
        /// Create TableRow instance from TableItem
        /// </summary>
        /// <param name="item">item for creationg (if null - then this will be group item)</param>
        /// <param name="table">table instance (for generating cells)</param>
        public TableRow(TableItem item, Table table) : this(table)
        {
            this.item = item;
            // A null item makes this a group row: it still gets one empty cell per column but is
            // not attached to anything.
            if (item != null)
            {
                item.QuickTableRow = this;
                if (item.CustomColoring)
                    item.ResetColors();
            }
            // The cell count is fixed from the columns present now; FillRowByItem skips indexes at
            // or beyond the current column count.
            int columnsCount = table.columns.Count;

            this.cells = new List<TableCell>();
            for (int i = 0; i < columnsCount; i++)
                this.cells.Add(new TableCell());
            this.item?.AttachRow(this);
        }

        /// <summary>
        /// Dispose of this TableRow
        /// </summary>
        public void Dispose()
        {
            if (this.item != null)
            {
                item.QuickTableRow = null;
                // With no table, the item is always marked for disposal; otherwise only when the
                // table disposes items on removal.
                if (this.table == null || this.table.DisposeItemOnRemove)
                    this.item.GoingToDispose = true;


                this.item.DetachRow(this);

                System.IDisposable disposable = this.item as System.IDisposable;

                if (disposable != null)
                {
                    // While drawing is suspended, disposal is deferred to the table's list so an
                    // item in use by the current draw is not torn down.
                    if (table.SuspendDrawing)
                        table.itemsToDispose.Add(disposable);
                    else
                        disposable.Dispose();
                }
            }
        }

        /// <summary>
        /// Mark this row as dirty
        /// </summary>
        public void updateItem(TableItem item)
        {
            // Only flags are set here; cell values are refilled later by FillRowByItem.
            this.IsDirty = true;
            this.IsInvisibleDirty = true;
            // A resort is requested only when auto-sort is on and a sort column is chosen (-1
            // means none).
            if (table.AutoSort && table.SortIndex != -1)
                table.needResort = true;
        }

        /// <summary>
        /// Fill visible (and forced) cells from the item
        /// </summary>
        public void FillRowByItem(TableItem item)
        {
            List<int> columnsToUpdate = new List<int>();
            for (int i = 0; i < this.cells.Count; i++)
            {
                // Hidden or invisible columns are skipped unless listed in forceUpdateColumns, so
                // their cells keep stale values.
                if ((table.columns[i].visible && !table.columns[i].Hidden) || table.forceUpdateColumns.Contains(i))
                    columnsToUpdate.Add(i);
            }

            FillRowByItem(item, columnsToUpdate.ToArray(), true);
        }

        /// <summary>
        /// Update cells background/foreground colors because value construction
        /// </summary>
        /// <param name="columnIndex">column index of the cell</param>
        /// <param name="value">cell double value</param>
        /// <param name="prevValue">previous column double value</param>
        public void ColorCells(int columnIndex, double value, double prevValue, bool recolor = false)
        {
            Color backcolor = System.Drawing.Color.Empty, forecolor = System.Drawing.Color.Empty;
            if (recolor)
            {
                if (this.table.columns[columnIndex].colouringMode == ColouringModes.TransientColouringValue)
                {
                    // Reusing the stored direction means a recolor does not need the previous
                    // value, which may be gone.
                    if (this.cells[columnIndex].LastColoring > 0)
                    {
                        backcolor = table.columns[columnIndex].valueUpBackColor;
                        forecolor = table.columns[columnIndex].valueUpForeColor;
                    }
                    else if (this.cells[columnIndex].LastColoring < 0)
                    {
                        backcolor = table.columns[columnIndex].valueDownBackColor;
                        forecolor = table.columns[columnIndex].valueDownForeColor;
                    }
                    else
                        ColorCellsImplementation(this.cells[columnIndex], this.table.columns[columnIndex], value, out backcolor, out forecolor);
                }
                else if (this.table.columns[columnIndex].colouringMode == ColouringModes.TransientColouringMovements)
                {
                    if (this.cells[columnIndex].LastColoring > 0)
                    {
                        backcolor = table.columns[columnIndex].valueUpBackColor;
                        forecolor = table.columns[columnIndex].valueUpForeColor;
                    }
                    else if (this.cells[columnIndex].LastColoring < 0)
                    {
                        backcolor = table.columns[columnIndex].valueDownBackColor;
                        forecolor = table.columns[columnIndex].valueDownForeColor;
                    }
                }
            }
            else
            {
                // Reset first so a movement with no change (value equals prevValue) leaves the
                // cell with no direction.
                this.cells[columnIndex].LastColoring = 0;
                if (this.table.columns[columnIndex].colouringMode == ColouringModes.TransientColouringValue)
                    ColorCellsImplementation(this.cells[columnIndex], this.table.columns[columnIndex], value, out backcolor, out forecolor);
                else if (this.table.columns[columnIndex].colouringMode == ColouringModes.TransientColouringMovements)
                {
                    // Movement mode compares against the previous value: 5 then 7 is up, 7 then 5
                    // is down, 7 then 7 leaves the colours as they were.
                    if (value > prevValue)
                    {
                        backcolor = table.columns[columnIndex].valueUpBackColor;
                        forecolor = table.columns[columnIndex].valueUpForeColor;
                        this.cells[columnIndex].ColoringOccured = 1;
                        this.cells[columnIndex].LastColoring = 1;
                    }
                    else if (value < prevValue)
                    {
                        backcolor = table.columns[columnIndex].valueDownBackColor;
                        forecolor = table.columns[columnIndex].valueDownForeColor;
                        this.cells[columnIndex].ColoringOccured = 1;
                        this.cells[columnIndex].LastColoring = -1;
                    }
                }
            }
            if (recolor)
            {
                this.cells[columnIndex].BackColorRecover = backcolor;
                this.cells[columnIndex].ForeColorRecover = forecolor;
            }
            else
            {
                // Empty colours are not written, so a cell keeps its current colour when no
                // direction applies.
                if (!backcolor.IsEmpty)
                    this.cells[columnIndex].BackColor = backcolor;
                if (!forecolor.IsEmpty)
                    this.cells[columnIndex].ForeColor = forecolor;
            }
        }

        /// <summary>
        /// Value mode colours by sign, not change: above zero is up, below is down; zero or the
        /// column's EmptyValue clears the cell colours outright.
        /// </summary>
        private static void ColorCellsImplementation(TableCell cell, TableColumn currentColumn, double value, out Color backcolor, out Color forecolor)
        {
            if (currentColumn.EmptyValue != value && value > 0)
            {
                backcolor = currentColumn.valueUpBackColor;
                forecolor = currentColumn.valueUpForeColor;
                cell.LastColoring = 1;
            }
            else if (currentColumn.EmptyValue != value && value < 0)
            {
                backcolor = currentColumn.valueDownBackColor;
                forecolor = currentColumn.valueDownForeColor;
                cell.LastColoring = -1;
            }
            else
            {
                backcolor = Color.Empty;
                forecolor = Color.Empty;

                cell.BackColor = System.Drawing.Color.Empty;
                cell.ForeColor = System.Drawing.Color.Empty;
            }
        }

        /// <summary>
        ///Get Table item cell value and text value
        /// </summary>
        /// <param name="columnIndex">column index of value</param>
        /// <param name="offset">offset passed to custom columns (-1 - value)</param>
        public (object value, string text) GetCellValue(int columnIndex, int offset = -1)
        {
            // Custom columns work out their own value from the row; other columns ask the item, so
            // a group row with a null item reaches only custom columns safely.
            if (table.columns[columnIndex].IsCustom)
            {
                return ((TableColumnCustom)table.columns[columnIndex]).GetCellValue(this, true, offset);
            }
            else
                return item.GetCellValue(columnIndex, true);
        }

        /// <summary>
        /// Set up value of cells according to row type
        /// </summary>
        /// <param name="columnsToUpdate">columns indexes, which should or can be updated</param>
        public void FillRowByItem(TableItem item, int[] columnsToUpdate, bool checkAlerts)
        {
            // Items marked for disposal are not read, so a row being removed cannot pull values
            // from a dying item.
            if (item == null || item.GoingToDispose)
                return;

            for (int t = 0; t < columnsToUpdate.Length; t++)
            {
                int columnIndex = columnsToUpdate[t];
                if (columnIndex >= table.columns.Count || columnIndex >= cells.Count)
                    continue;

                // The old value is captured before it is overwritten so movement colouring can
                // compare old and new.
                object value, prevValue = cells[columnIndex].Value; ;
                try
                {
                    (value, string text) = GetCellValue(columnIndex);
                    // Text is clipped to 32000 characters.
                    if (text != null && text.Length > 32000)
                        text = text.Substring(0, 32000);

                    // Change is detected on the formatted text, so a value change that formats the
                    // same text is not coloured.
                    bool changed = (text != cells[columnIndex].FormattedValue);
                    cells[columnIndex].FormattedValue = text;
                    cells[columnIndex].Value = value;

                    // The first fill of a cell is not a movement: in movement mode there is no
                    // real previous value to compare against.
                    if (cells[columnIndex].EmptyValue)
                    {
                        cells[columnIndex].EmptyValue = false;
                        if (this.table.columns[columnIndex].colouringMode == ColouringModes.TransientColouringMovements)
                            changed = false;
                    }

                    if (this.table.columns[columnIndex].colouringMode != ColouringModes.None && changed)
                    {
                        switch (table.ColumnDefinitions[columnIndex].ColumnType)
                        {
                            case TableComparingType.Double:
                                // The value is unboxed to the column's declared type; a mismatch
                                // throws and is swallowed by the catch below, leaving that cell
                                // uncoloured.
                                this.ColorCells(columnIndex, value == null ? default(double) : (double)value, prevValue == null ? 0 : (double)prevValue, false);
                                break;
                            case TableComparingType.Int:
                                this.ColorCells(columnIndex, value == null ? default(int) : (int)value, prevValue == null ? default(int) : (int)prevValue, false);
                                break;
                            case TableComparingType.Long:
                                this.ColorCells(columnIndex, value == null ? default(long) : (long)value, prevValue == null ? default(long) : (long)prevValue, false);
                                break;
                        }

                    }
                }
                catch
                { }
            }

            // Alerts run before visibility is read because they may change the item's visibility.
            if (checkAlerts)
            {
                this.table.alerts.CheckAlerts(item, this.table);
                bool vis = item.Visible && item.AdditionVisibility;

                // A visibility change only asks the table to update while drawing is live; during
                // suspension the flag is left as it was.
                if (Visible != vis && (!table.SuspendDrawing))
                    table.NeedUpdateInfo = true;

                Visible = vis;
                VisibleByFiltering = item.FilterVisibility;
            }
        }

        public override string ToString() => item?.ToString();
    }
}
