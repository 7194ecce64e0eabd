/*
 * Handles keyboard selection, clipboard copy, alert-based colouring and filtering, the value lists
 * for column filters, periodic row refresh, column and group totals, and disposal for the table.
 * Selection is held in Selected as item ids; m_TableRows maps each id to its TableRow, and rows
 * gives that row's position. Most changes end by setting Buffer.IsDirty so that the next paint
 * redraws. Filtering runs from UpdateFilters to ApplyAlertFilter and then to ApplyRowsVisibility.
 * OnTickAsync runs UpdateDisplayedRows and then UpdateTotal. Each custom event accessor updates
 * its handler field with a compare-exchange retry loop instead of a lock.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Linq;
using System.Text;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    public partial class Table : Renderer, IDisposable, ICustomizable, IColumnDefinitionProvider
    {
        #region Interface implementation

        #region Common

        #region Methods

        /// <summary>
        /// Moves or extends the selection by one row, starting from the row of the last id in
        /// Selected. Without Ctrl the new row replaces the whole selection. With Ctrl the new row
        /// is added, except when the move goes back toward the anchor, where the last selected row
        /// is dropped instead. An empty selection makes this a no-op, and any exception is
        /// swallowed.
        /// </summary>
        public void SelectUpDown(bool up)
        {
            try
            {
                if (Selected.Count > 0)
                {
                    // The first and last entries of Selected are mapped through m_TableRows to positions in rows.
                    // The anchor is therefore the insertion order of the ids, not their order on
                    // screen.
                    var firstSelected = rows.IndexOf(m_TableRows[Selected[0]]);
                    var lastSelected = rows.IndexOf(m_TableRows[Selected[Selected.Count - 1]]);
                    var lastSelectedIndex = lastSelected;
                    var deselected = false;

                    // Shrinking case: with the first id on row 3 and the last on row 5, Ctrl+Up
                    // satisfies up && 3 < 5, so the id of row 5 is removed and the cursor index
                    // stays at 5. No new row is added because deselected is set.
                    if (NativeControl.ModifierKeys == BusinessLayer.NativeModifierKeys.Control && ((up && firstSelected < lastSelected) || (!up && firstSelected > lastSelected)))
                    {
                        if (Selected.Contains(rows[lastSelected].item.ItemId))
                        {
                            Selected.Remove(rows[lastSelected].item.ItemId);
                            deselected = true;
                        }
                    }

                    if (!deselected)
                    {
                        // The scan steps past the last selected row and skips rows that have no
                        // item, are hidden by filtering, grouping or searching, or are not
                        // selectable. If it runs off the edge, Selected is unchanged and
                        // lastSelectedIndex ends at -1 or rows.Count, so the bounds check below
                        // scrolls nothing into view.
                        lastSelectedIndex += up ? -1 : 1;
                        while ((up && lastSelectedIndex >= 0) || (!up && lastSelectedIndex < rows.Count))
                        {
                            if (rows[lastSelectedIndex].item != null && rows[lastSelectedIndex].Visible && rows[lastSelectedIndex].Selectable && rows[lastSelectedIndex].VisibleByGrouping && rows[lastSelectedIndex].VisibleBySearching)
                            {
                                if (NativeControl.ModifierKeys != BusinessLayer.NativeModifierKeys.Control)
                                    Selected.Clear();
                                Selected.Add(rows[lastSelectedIndex].item.ItemId);
                                break;
                            }
                            lastSelectedIndex += up ? -1 : 1;
                        }
                    }
                    // The select event fires even when the scan found no row and the selection did
                    // not change.
                    FireSelectEvent();
                    if (lastSelectedIndex >= 0 && lastSelectedIndex < rows.Count)
                        EnsureVisibleRow(rows[lastSelectedIndex]);
                    Buffer.IsDirty = true;
                }
            }
            catch { }
        }
        public void SelectRow(string itemId)
        {
            // Selecting an id that is already in Selected is a no-op, so there is no repaint and no
            // selection event for duplicates.
            if (Selected == null || Selected.Contains(itemId))
                return;
            // Unknown ids are ignored. Rows that are hidden or not selectable are also ignored
            // without an event.
            var row = FindRow(itemId);
            if (row == null)
                return;
            if (row.Visible && row.Selectable && row.VisibleByGrouping && row.VisibleBySearching)
            {
                // In single-line mode the new id replaces the selection. Otherwise it is appended
                // and becomes the last entry, which SelectUpDown uses as its moving end.
                if (this.TableSelectionType == TableSelectionType.OnlyOneSelectedLine)
                    Selected.Clear();
                Selected.Add(itemId);
                Buffer.IsDirty = true;
                FireSelectEvent();
            }
        }
        /// <summary>
        /// Rebuilds Selected in row order from every non-group row that is visible by filtering,
        /// grouping and searching. Unlike SelectRow and SelectUpDown, it does not check Selectable.
        /// Exceptions are swallowed, and the event and redraw then do not happen.
        /// </summary>
        public void SelectAll()
        {
            try
            {
                Selected.Clear();
                for (var i = 0; i < rows.Count; i++)
                {
                    if (rows[i] is TableGroupRow)
                        continue;
                    if (rows[i].Visible && rows[i].VisibleByGrouping && rows[i].VisibleBySearching)
                        Selected.Add(rows[i].item.ItemId);
                }
                FireSelectEvent();
                Buffer.IsDirty = true;
            }
            catch { }
        }
        /// <summary>
        /// Fires the select event and requests a redraw even when the selection was already empty.
        /// </summary>
        public void ClearSelection()
        {
            try
            {
                Selected.Clear();
                FireSelectEvent();
                Buffer.IsDirty = true;
            }
            catch { }
        }

        /// <summary>
        /// Up, Down and Shift+A apply only when the selection type is not OnlyOneSelectedLine. They
        /// return right after setting Handled, so later checks do not run for them. The method
        /// returns true on every path, so only keyData.Handled shows whether a key was consumed.
        /// </summary>
        public bool ProcessKeyDown(BusinessLayer.NativeKeyEventArgs keyData)
        {
            if (_selectionType != TableSelectionType.OnlyOneSelectedLine)
            {
                if (keyData.Key == BusinessLayer.NativeKey.Up)
                {
                    SelectUpDown(true);
                    keyData.Handled = true;
                    return true;
                }
                if (keyData.Key == BusinessLayer.NativeKey.Down)
                {
                    SelectUpDown(false);
                    keyData.Handled = true;
                    return true;
                }
                // Shift+A is tested with HasFlag, so it also matches when other modifiers are
                // held. Delete below requires that no modifier at all is pressed.
                if (NativeControl.ModifierKeys.HasFlag(BusinessLayer.NativeModifierKeys.Shift) && keyData.Key == BusinessLayer.NativeKey.A)
                {
                    SelectAll();
                    keyData.Handled = true;
                    return true;
                }
            }

            // Shift+C and Shift+Insert copy only when AllowCopyClipboard is set, but the key is
            // marked handled even when copying is disabled.
            if (NativeControl.ModifierKeys.HasFlag(BusinessLayer.NativeModifierKeys.Shift))
                if (keyData.Key == BusinessLayer.NativeKey.C || keyData.Key == BusinessLayer.NativeKey.Insert)
                {
                    if (AllowCopyClipboard)
                        CopyAction();
                    keyData.Handled = true;
                }

            // Delete with no modifiers invokes whatever handlers were added through DeletePressed.
            // Keydata.Handled is not set in this case.
            if (NativeControl.ModifierKeys == BusinessLayer.NativeModifierKeys.None && keyData.Key == BusinessLayer.NativeKey.Delete)
            {
                if (겫걱 != null)
                    겫걱.Invoke();
            }

            return true;
        }

        /// <summary>
        /// The add and remove accessors read the current delegate, build the combined or reduced
        /// delegate, and store it only if the field still holds the value that was read. If another
        /// thread changed the field in between, CompareExchange returns the newer value and the
        /// loop retries with it, so concurrent subscriptions are not lost. The other events in this
        /// file use the same pattern.
        /// </summary>
        public event Action DeletePressed
        {
            add
            {
                Action handler = 겫걱;
                Action assumed;
                do
                {
                    assumed = handler;
                    Action newDeletePressed = (Action)Delegate.Combine(assumed, value);
                    handler = Interlocked.CompareExchange(ref 겫걱, newDeletePressed, assumed);
                }
                while ((object)handler != (object)assumed);
            }
            remove
            {
                Action handler = 겫걱;
                Action assumed;
                do
                {
                    assumed = handler;
                    Action newDeletePressed = (Action)Delegate.Remove(assumed, value);
                    handler = Interlocked.CompareExchange(ref 겫걱, newDeletePressed, assumed);
                }
                while ((object)handler != (object)assumed);
            }
        }

        /// <summary>
        /// Produces one text line per selected row. Each visible column, taken in the order of
        /// Columns, contributes its display text followed by the j.ll.겱겁() separator, so every line
        /// also ends with that separator before the newline.
        /// </summary>
        public virtual void CopyAction()
        {
            //copy to clipboard
            var selectedItems = new List<string>();
            // Rows are walked in RowsArray order, so the copied lines follow display order rather
            // than the order in which ids were added to Selected.
            foreach (TableRow row in RowsArray)
                if (row.item != null)
                    if (Selected.Contains(row.item.ItemId))
                        selectedItems.Add(row.item.ItemId);

            var sb = new StringBuilder();

            foreach (string itemId in selectedItems)
            {
                foreach (var col in Columns)
                {
                    if (col.Visible)
                    {
                        // The row is looked up again through m_TableRows by id, and only the
                        // second element of the tuple returned by GetCellValue is copied.
                        var cell = m_TableRows[itemId].item.GetCellValue(col.Index, true);
                        sb.Append(cell.Item2 + j.ll.겱겁());
                    }
                }
                sb.Append(Environment.NewLine);
            }
            // When no selected row is found, sb stays empty and the clipboard is left untouched.
            if (sb != null && sb.Length > 0)
                 clipboardManager.SetTextToClipboard(sb.ToString());
        }

        #endregion

        #region Support properties & methods

        public TableMonitoringNewColumns MonitoringNewColumns { get => _monitoringNewColumns; set => _monitoringNewColumns = value; }

        /// <summary>
        /// Applies the alert trigger.
        /// </summary>
        /// <param name="resetColors">Indicates whether need to reset cell colors.</param>
        public void ApplyAlertTrigger(bool resetColors = true)
        {
            // The alert cache is cleared first so that the checks below evaluate against current
            // state rather than earlier results.
            alerts.ClearCache();
            if (resetColors) //Очищение текущих отметок. Причина - в таблице может остаться строки, которые в любом случае очищаются и нет необходимости их обрабатывать дополнительно
            {
                try
                {
                    // Each non-group row is reset. Rows with an item delegate the reset to
                    // item.ResetColors(null), rows without one get Color.Empty back and fore
                    // colours, and every cell is then passed to ColorCells(k, 0, 0, true).
                    for (var i = 0; i < rows.Count; i++)
                    {
                        var row = rows[i];
                        if (row is TableGroupRow)
                            continue;
                        if (row.item != null)
                        {
                            row.item.ResetColors(null);
                        }
                        else
                        {
                            row.BackColor = Color.Empty;
                            row.ForeColor = Color.Empty;
                        }
                        for (var k = 0; k < row.cells.Count; k++)
                            row.ColorCells(k, 0, 0, true);
                    }
                }
                catch { }
            }

            // Rows not flagged SkipAlertFilter start hidden when alerts.IsFilterRole() is true and
            // shown otherwise, before CheckAlerts runs on each row.
            SetRowsVisibility(!alerts.IsFilterRole());

            //Выполнение всех действий конкретного Alert'а
            var colIndex = new List<int>();
            // Gathers the distinct column indexes used by the conditions of enabled TableAlerts,
            // ignoring indexes at or beyond Columns.Count. Columns among them that are not visible
            // are filled by FillNewVisibleColumn, so their cells hold values when the conditions
            // are checked.
            for (var i = 0; i < alerts.Count; i++)
            {
                if (alerts[i].Enabled && alerts[i] is TableAlert)
                {
                    var conditions = ((TableAlert)alerts[i]).GetConditionsPlain();
                    for (var z = 0; z < conditions.Count; z++)
                    {
                        if (!colIndex.Contains(((TableAlertCondition)conditions[z]).ColumnIndex) && ((TableAlertCondition)conditions[z]).ColumnIndex < Columns.Count)
                            colIndex.Add(((TableAlertCondition)conditions[z]).ColumnIndex);
                    }
                }
            }
            for (var i = 0; i < colIndex.Count; i++)
            {
                if (!columns[colIndex[i]].visible)
                    FillNewVisibleColumn(colIndex[i], false);
            }

            try
            {
                // The rows are copied under the lock and checked outside it, so CheckAlerts runs
                // without holding m_TableRows. This local array shadows the rows field inside the
                // try block. A failure is logged, and the group and column updates below still
                // run.
                TableRow[] rows;
                lock (m_TableRows)
                    rows = m_TableRows.Values.ToArray();
                for (var i = 0; i < rows.Length; i++)
                    alerts.CheckAlerts(rows[i].item, this);
            }
            catch (Exception msg)
            {
                Core.Instance.Loggers.Log(msg);
            }

            ProcessGroupRowsVisibility();
            UpdateForceUpdateColumns();
        }
        /// <summary>
        /// Sets each row's Visible to item.Visible &amp;&amp; item.AdditionVisibility. In Stream
        /// adding mode, rows that end up hidden are removed from m_TableRows and rows and then
        /// disposed. They are collected first because the dictionary cannot be modified while it is
        /// being enumerated.
        /// </summary>
        public void ApplyRowsVisibility()
        {
            try
            {
                lock (m_TableRows)
                {
                    var needRemove = new List<TableRow>();
                    foreach (var row in m_TableRows.Values)
                    {
                        var item = row.item;
                        var show = item.Visible && item.AdditionVisibility;
                        if (RowAddingBehavior == TableRowAddingBehavior.Stream && !show)
                            needRemove.Add(row);
                        row.Visible = show;
                    }

                    foreach (var row in needRemove)
                    {
                        m_TableRows.Remove(row.item.ItemId);
                        rows.Remove(row);
                        row.Dispose();
                    }
                }
            }
            catch (Exception msg)
            {
                Core.Instance.Loggers.Log(msg);
            }
        }

        /// <summary>
        /// Changes only item.Visible and VisibleByFiltering, and skips rows flagged
        /// SkipAlertFilter. Row.Visible itself is later derived from the item by
        /// ApplyRowsVisibility.
        /// </summary>
        public void SetRowsVisibility(bool visible)
        {
            lock (m_TableRows)
                foreach (var row in m_TableRows.Values)
                {
                    if (!row.SkipAlertFilter)
                    {
                        row.item.Visible = visible;
                        row.VisibleByFiltering = visible;
                    }
                }
        }
        /// <summary>
        /// Applies the alert filter.
        /// </summary>
        public void ApplyAlertFilter()
        {
            // The method does nothing without a filter alert. Otherwise it resets visibility,
            // marks the filtered columns, runs CheckAlerts on each row, and then derives row and
            // group visibility from the result.
            if (filterAlert == null)
                return;
            try
            {
                filterAlert.ClearCache();
                SetRowsVisibility(!alerts.IsFilterRole());

                #region Set column filtering availability
                var filters = filterAlert.GetConditionsPlain();
                var colIndex = new List<int>();
                for (var i = 0; i < filters.Count; i++)
                {
                    var cond = (TableAlertCondition)filters[i];
                    if (!colIndex.Contains(cond.ColumnIndex) && cond.ColumnIndex < Columns.Count)
                        colIndex.Add(cond.ColumnIndex);
                }
                // A column gets UseFiltering only when a filter condition names it and the filter
                // alert is enabled. For example, conditions on columns 2 and 5 in a four-column
                // table give colIndex [2], so only column 2 is marked, and column 5 is dropped.
                for (int i = 0; i < Columns.Count; i++)
                    Columns[i].UseFiltering = colIndex.Contains(i) && filterAlert.Enabled;
                for (var i = 0; i < colIndex.Count; i++)
                {
                    if (!columns[colIndex[i]].visible)
                        FillNewVisibleColumn(colIndex[i], false);
                }
                #endregion

                #region Filter execution
                var cnt = 0;
                // CheckAlerts runs on every row not flagged SkipAlertFilter while the m_TableRows
                // lock is held, unlike ApplyAlertTrigger, which checks a snapshot.
                lock (m_TableRows)
                {
                    foreach (var it in m_TableRows.Values)
                    {
                        if (!it.SkipAlertFilter)
                        {
                            cnt++;
                            alerts.CheckAlerts(it.item, this);
                        }
                    }
                }
                // The order matters: ApplyRowsVisibility reads the item visibility that
                // SetRowsVisibility and CheckAlerts just set, and group visibility is then
                // computed from the updated rows. CheckCurrentScrollBar is stored in
                // tableUpdatedAction, and a redraw is requested.
                ApplyRowsVisibility();
                ProcessGroupRowsVisibility();
                NeedUpdateInfo = true;
                tableUpdatedAction = new Action<Table>(CheckCurrentScrollBar);
                Buffer.IsDirty = true;
                UpdateForceUpdateColumns();
                #endregion
            }
            catch (Exception msg)
            {
                Core.Instance.Loggers.Log(msg);
            }

        }
        /// <summary>
        /// TextBoxColumn filter updated.
        /// </summary>
        public void TextBoxColumn_FilterUpdated(int columnIndex, List<ConditionBase> comparers, bool useOrRules)
        {
            // The columnIndex argument is not used: the given comparers replace the filter
            // conditions for all columns.
            UpdateFilters(comparers, useOrRules);
        }
        /// <summary>
        /// Returns false only when there is no filter alert. The conditions are cleared and the
        /// alert is disabled first. Non-null comparers become the new conditions, joined as AND
        /// when useOrRules is false. Null comparers clear the user filter, but the alert stays
        /// enabled if it has system conditions. The filter is then reapplied in every case.
        /// </summary>
        public bool UpdateFilters(List<ConditionBase> comparers, bool useOrRules)
        {
            if (filterAlert == null)
                return false;
            filterAlert.Enabled = false;
            filterAlert.ConditionGroups.Clear();
            if (comparers != null)
            {
                filterAlert.SetConditionsPlain(comparers, !useOrRules);
                filterAlert.Enabled = true;
            }
            else
            {
                if (filterAlert.SystemConditions != null && filterAlert.SystemConditions.Count > 0)
                    filterAlert.Enabled = true;
            }
            ApplyAlertFilter();

            return true;
        }
        /// <summary>
        /// Gets the table dictionary.
        /// </summary>
        /// <returns></returns>
        public System.Collections.Hashtable GetTableDictionary()
        {
            // Builds a Hashtable keyed by column index. Text-sorted columns that are not Hidden
            // map to a Hashtable whose keys are their distinct non-empty display texts. DateTime
            // columns that do not qualify for that map to the TableComparingType.DateTime value
            // itself. All other columns map to an empty Hashtable.
            var retVal = new System.Collections.Hashtable();
            var cnt = Columns.Count;
            for (var i = 0; i < cnt; i++)
                retVal[i] = new System.Collections.Hashtable();
            var sortableCols = new Dictionary<int, bool>();
            for (var i = 0; i < cnt; i++)
            {
                if (columns[i].SortRule == (int)AdvancedDataGridViewTextBoxColumnSortRule.Text && !columns[i].Hidden)
                    sortableCols.Add(i, true);
                else if (ColumnDefinitions[i].ColumnType == TableComparingType.DateTime)
                    retVal[i] = TableComparingType.DateTime;
            }
            lock (m_TableRows)
            {
                foreach (var row in m_TableRows.Values)
                {
                    // A row counts when it is visible or when it was hidden by filtering, so
                    // values that the filter removed are still listed. Rows hidden for other
                    // reasons while VisibleByFiltering is true are left out.
                    if (row.Visible || !row.VisibleByFiltering)
                    {
                        foreach (var sortable in sortableCols)
                        {
                            var cellValue = row.GetCellValue(sortable.Key, -1).Item2;
                            var coldict = (System.Collections.Hashtable)retVal[sortable.Key];
                            if (!string.IsNullOrEmpty(cellValue) && !coldict.Contains(cellValue))
                                coldict.Add(cellValue, 0);
                        }
                    }
                }
            }
            return retVal;
        }
        /// <summary>
        /// TextBoxColumn filter values needed.
        /// </summary>
        /// <param name="columnIndex">Index of the column.</param>
        public System.Collections.Hashtable TextBoxColumn_ValuesNeeded(int columnIndex)
        {
            // Uses the column's SortRule to choose what to return for the column filter. Sort
            // rules other than Text, Numeric and Date return null.
            var column = Columns[columnIndex];
            var retVal = new System.Collections.Hashtable();
            var dict = GetTableDictionary();
            switch (column.SortRule)
            {
                // Maps each distinct value to whether its lowercase form is among the values
                // filterAlert already uses for this column. For example, the values Buy and Sell,
                // with buy in use, give {Buy: true, Sell: false}. The result is empty if the
                // column has no value table or there is no filter alert.
                case AdvancedDataGridViewTextBoxColumnSortRule.Text:
                {
                    var colDict = dict[columnIndex] as System.Collections.Hashtable;
                    if (colDict != null && filterAlert != null)
                    {
                        var filterText = filterAlert.GetUsedInConditionsValues(columnIndex);
                        lock (dict)
                        {
                            foreach (System.Collections.DictionaryEntry de in colDict)
                            {
                                if (filterText.Contains(de.Key.ToString().ToLower()))
                                    retVal.Add(de.Key, true);
                                else
                                    retVal.Add(de.Key, false);
                            }
                        }
                        // An extra entry under the key j.ll.걁() holds the value of the first
                        // condition on this column, or null if there is none.
                        retVal[j.ll.걁()] = filterAlert.GetConditionsPlain()?.OfType<TableAlertCondition>().FirstOrDefault(c => c.ColumnIndex == columnIndex)?.ConditionObject?.value;
                    }
                    return retVal;
                }
                // Returns the values of the GreaterNumber and LessNumber conditions on this
                // column, keyed by condition type. A later condition of the same type overwrites
                // an earlier one.
                case AdvancedDataGridViewTextBoxColumnSortRule.Numeric:
                {
                    foreach (TableAlertCondition con in filterAlert.GetConditionsPlain())
                    {
                        if (con.ColumnIndex == columnIndex && con.type == TableConditionType.GreaterNumber)
                            retVal[con.type] = con.ConditionObject.value;
                        else if (con.ColumnIndex == columnIndex && con.type == TableConditionType.LessNumber)
                            retVal[con.type] = con.ConditionObject.value;
                    }
                    return retVal;
                }
                case AdvancedDataGridViewTextBoxColumnSortRule.Date:
                {
                    foreach (TableAlertCondition con in filterAlert.GetConditionsPlain())
                    {
                        if (con.ColumnIndex == columnIndex && con.type == TableConditionType.GreaterDate)
                            retVal[con.type] = con.ConditionObject.value;
                        else if (con.ColumnIndex == columnIndex && con.type == TableConditionType.LessNumber)
                            retVal[con.type] = con.ConditionObject.value;
                    }
                    return retVal;
                }
                default:
                    return null;
            }
        }
        #endregion

        #region Resort

        /// <summary>
        /// For each visible non-group row and each visible column in _updateColouringColumns,
        /// ColoringOccured counts down by one per call. When a cell is at 0, its recover colours
        /// are restored and it is set to -1, and cells at -1 are skipped after that. A cell at 2
        /// changes to 1, then 0, and is restored on the third call.
        /// </summary>
        private void UpdateHighlightedCells()
        {
            try
            {
                for (int i = 0; i < rows.Count; i++)
                {
                    if (rows[i] is TableGroupRow || rows[i].Visible == false)
                        continue;
                    for (int z = 0; z < _updateColouringColumns.Count; z++)
                    {
                        var highlightColumnIndex = _updateColouringColumns[z];
                        if (!Columns[highlightColumnIndex].visible)
                            continue;
                        var cell = rows[i].cells[highlightColumnIndex];

                        if (cell.ColoringOccured > 0)
                            cell.ColoringOccured--;
                        else if (cell.ColoringOccured == 0)
                        {
                            cell.BackColor = cell.BackColorRecover;
                            cell.ForeColor = cell.ForeColorRecover;
                            cell.LastColoring = ColoringType.None;
                            cell.ColoringOccured = -1;
                        }
                    }
                }
            }
            catch { }
        }

        public void UpdateDisplayedRows()
        {
            // Nothing is refreshed while suspendDrawing is set. The same flag also blocks the resort push
            // below.
            if (suspendDrawing)
                return;
            var needRedraw = false;

            // Whenever any column tracks update colouring, the fading step counts as a redraw,
            // even if no cell changed colour this tick.
            if (_updateColouringColumns.Count > 0)
            {
                UpdateHighlightedCells();
                needRedraw = true;
            }


            // A copy is iterated so that rows added to _rowsCache during refilling do not break the loop.
            var tempArray = _rowsCache.ToArray();
            for (var i = 0; i < tempArray.Length; i++)
            {
                if (tempArray[i] is TableGroupRow)
                    continue;
                // Only rows in _rowsCache that are marked IsDirty are refilled from their item,
                // and each refill requests a redraw.
                if (tempArray[i].IsDirty)
                {
                    //табличная ячейка обновила значение, перерисовыввем ее
                    tempArray[i].FillRowByItem(tempArray[i].item);
                    tempArray[i].IsDirty = false;
                    needRedraw = true;
                }
            }

            //обновим невидимые ячейки, чтобы сработали условия фильтров
            if (forceUpdateColumns.Count > 0)
            {
                var columnArray = forceUpdateColumns.ToArray();
                for (var i = 0; i < rows.Count; i++)
                {
                    if (rows[i] is TableGroupRow)
                        continue;
                    if (rows[i].IsInvisibleDirty)
                    {
                        rows[i].FillRowByItem(rows[i].item, columnArray, true);
                        rows[i].IsInvisibleDirty = false;
                    }
                }
            }

            // Columns reported as new by the monitor are filled for every row, and a redraw is
            // requested.
            if (_monitoringNewColumns.Active && _monitoringNewColumns.HasNewColumns)
            {
                var newColumns = _monitoringNewColumns.GetNewColumns();
                for (var i = 0; i < newColumns.Length; i++)
                {
                    FillNewVisibleColumn(newColumns[i], true);
                    needRedraw = true;
                }
            }

            // The resort is throttled: 겫겘 counts calls, and when it passes 5 it resets to 0, so a
            // pending resort can be pushed at most once every six calls. For example, a counter
            // starting at 0 reaches 6 on the sixth call and pushes Resort if needResort is set and
            // rows exist. needResort is cleared before the push, so one request gives one push.
            if (AutoSort)
            {

                겫겘++;
                if (겫겘 > 5)
                {
                    겫겘 = 0;
                    if (needResort && !suspendDrawing && rows.Count > 0)
                    {
                        needResort = false;
                        BufferedProcessorSort.Push(Resort);
                    }
                }
            }
            // The counter counts down once per call and stops at 0.
            if (InfoLabelTickCounter > 0)
                InfoLabelTickCounter--;
            if (needRedraw)
                Buffer.IsDirty = true;
        }
        /// <summary>
        /// Handles processes that should be executed async after timer tick (or excuted with any other regularity)
        /// </summary>
        public virtual void OnTickAsync()
        {
            // Rows are refreshed before totals are computed, so the totals read this tick's
            // refilled cell values.
            UpdateDisplayedRows();
            UpdateTotal();
        }

        /// <summary>
        /// Recomputes the totals of the columns in _updateVisibilityColumns over visible non-group
        /// rows. When groups exist, it also computes the same values per group and writes them into
        /// the group rows' cells. Any exception is swallowed and leaves the previous totals in
        /// place.
        /// </summary>
        private void UpdateTotal()
        {
            var needRedraw = false;
            // Totals are skipped when HideTotal is set, when ShowTotal is not set, or when no column has a
            // total.
            if (HideTotal || !ShowTotal || _updateVisibilityColumns.Count == 0)
            {
                if (needRedraw)
                {
                    Buffer.IsDirty = true;
                }
                return;
            }
            try
            {
                // Accumulators start at zero for each tracked column. When groups exist, the
                // per-group dictionaries are rebuilt with a zero entry for every key in
                // m_GroupRows.
                var hasGroups = m_GroupRows.Count > 0;
                for (var i = 0; i < _updateVisibilityColumns.Count; i++)
                {
                    var actual = _updateVisibilityColumns[i];
                    var col = Columns[actual];
                    col.TempTotalValue = 0;
                    col.TempAbsTotalValue = 0;
                    col.TempTotalCount = 0;
                    if (hasGroups)
                    {
                        col.groupTotalCount.Clear();
                        col.groupTotalValue.Clear();
                        col.groupAbsTotalValue.Clear();
                        foreach (var grp in m_GroupRows)
                        {
                            col.groupTotalCount[grp.Key] = 0;
                            col.groupTotalValue[grp.Key] = 0;
                            col.groupAbsTotalValue[grp.Key] = 0;
                        }
                    }
                }
                // When the grouping column holds ints, the group id is refined from the value,
                // which GetGroupValueText handles.
                var refineGroupValue = hasGroups && fGroupIndex != -1 && ColumnDefinitions[fGroupIndex].ColumnType == TableComparingType.Int;
                // For each visible column, every visible row adds one to the count. Values are
                // summed only for total types other than Number, and they are read by column type
                // as Double, Int or Long, while any other type adds 0. NaN and col.EmptyValue are
                // left out of the sums but still counted. For example, 10, -4 and NaN give count
                // 3, sum 6 and absolute sum 14.
                for (var i = 0; i < rows.Count; i++)
                {
                    if (rows[i] is TableGroupRow)
                        continue;
                    if (rows[i].Visible)
                    {
                        for (var k = 0; k < _updateVisibilityColumns.Count; k++)
                        {
                            var actual = _updateVisibilityColumns[k];
                            var col = Columns[actual];
                            if (col.visible)
                            {
                                col.TempTotalCount++;
                                double valueToAdd = 0d;
                                if (col.totalType != AdvancedDataGridViewTextBoxColumnTotalType.Number)
                                {
                                    if (ColumnDefinitions[actual].ColumnType == TableComparingType.Double)
                                        valueToAdd = (double)rows[i].cells[actual].Value;
                                    else if (ColumnDefinitions[actual].ColumnType == TableComparingType.Int)
                                        valueToAdd = (int)rows[i].cells[actual].Value;
                                    else if (ColumnDefinitions[actual].ColumnType == TableComparingType.Long)
                                        valueToAdd = (long)rows[i].cells[actual].Value;

                                    if (!double.IsNaN(valueToAdd) && valueToAdd != col.EmptyValue)
                                    {
                                        col.TempTotalValue += valueToAdd;
                                        col.TempAbsTotalValue += Math.Abs(valueToAdd);
                                    }
                                }
                                if (hasGroups)
                                {
                                    // A row whose group text is not a key of m_GroupRows still
                                    // counts toward the column total but adds nothing to any
                                    // group.
                                    var groupId = GetGroupValueText(rows[i], refineGroupValue);
                                    if (col.groupTotalCount.ContainsKey(groupId))
                                    {
                                        col.groupTotalCount[groupId] += 1;

                                        if (!double.IsNaN(valueToAdd) && valueToAdd != col.EmptyValue)
                                        {
                                            col.groupTotalValue[groupId] += valueToAdd;
                                            col.groupAbsTotalValue[groupId] += Math.Abs(valueToAdd);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Column totals are formatted with a null group, so the values and text are stored
                // on the column itself.
                for (var j = 0; j < _updateVisibilityColumns.Count; j++)
                {
                    var actual = _updateVisibilityColumns[j];
                    var col = Columns[actual];
                    FormatCalcTotal(col, out col.TotalValue, out col.FormattedTotalValue, col.TempTotalCount, col.TempTotalValue, col.TempAbsTotalValue, null);
                }
                // Each group row's cell for a tracked column receives the formatted text and the
                // numeric total of that group.
                if (hasGroups)
                {
                    foreach (var grp in m_GroupRows)
                    {
                        for (var j = 0; j < _updateVisibilityColumns.Count; j++)
                        {
                            var actual = _updateVisibilityColumns[j];
                            var col = Columns[actual];
                            double totalValue;
                            FormatCalcTotal(col, out totalValue, out grp.Value.cells[actual].FormattedValue, col.groupTotalCount[grp.Key], col.groupTotalValue[grp.Key], col.groupAbsTotalValue[grp.Key], grp.Value);
                            grp.Value.cells[actual].Value = totalValue;
                        }
                    }
                }
                needRedraw = true;
                Buffer.IsDirty = true;
            }
            catch { }
        }

        /// <summary>
        /// Handlers added here are consulted by FormatCalcTotal for the text of Sum totals on
        /// Numeric columns.
        /// </summary>
        public event TableFormatTotalHandler TableFormatTotal
        {
            add
            {
                TableFormatTotalHandler handler = formatTotalHandler;
                TableFormatTotalHandler assumed;
                do
                {
                    assumed = handler;
                    TableFormatTotalHandler newTableFormatTotal = (TableFormatTotalHandler)Delegate.Combine(assumed, value);
                    handler = Interlocked.CompareExchange<TableFormatTotalHandler>(ref formatTotalHandler, newTableFormatTotal, assumed);
                }
                while ((object)handler != (object)assumed);
            }
            remove
            {
                TableFormatTotalHandler handler = formatTotalHandler;
                TableFormatTotalHandler assumed;
                do
                {
                    assumed = handler;
                    TableFormatTotalHandler newTableFormatTotal = (TableFormatTotalHandler)Delegate.Remove(assumed, value);
                    handler = Interlocked.CompareExchange<TableFormatTotalHandler>(ref formatTotalHandler, newTableFormatTotal, assumed);
                }
                while ((object)handler != (object)assumed);
            }
        }

        /// <summary>
        /// Turns the accumulated count, sum and absolute sum into a value and display text
        /// according to totalType. A non-empty totalText is prefixed to the number with the
        /// j.ll.걪() separator. For Sum, AbsoluteSum and Average on non-Numeric columns, the value
        /// is 0 and the text is totalText alone. Total types not listed leave 0 and an empty
        /// string.
        /// </summary>
        private void FormatCalcTotal(TableColumn col, out double totalValue, out string text, int totalCount, double totalValueCount, double absTotalValue, TableGroupRow group)
        {
            totalValue = 0d;
            text = string.Empty;
            var fmt = j.ll.걁();
            if (col.totalType == AdvancedDataGridViewTextBoxColumnTotalType.Sum)
            {
                if (col.SortRule == AdvancedDataGridViewTextBoxColumnSortRule.Numeric)
                {
                    // The round trip through decimal keeps at most 15 significant digits, which
                    // removes floating noise: 0.1 + 0.2 = 0.30000000000000004 becomes 0.3. A
                    // non-null string returned by the TableFormatTotal handlers is used as is.
                    // Otherwise the format is chosen by whether the column type is Int.
                    totalValue = (double)(decimal)totalValueCount;
                    var ev = formatTotalHandler?.Invoke(totalValue, col.Index, group);
                    if (ev != null)
                        fmt = ev;
                    else if (ColumnDefinitions[col.Index].ColumnType != TableComparingType.Int)
                        fmt = totalValue.ToString(j.ll.걤걋());
                    else
                        fmt = totalValue.ToString(j.ll.겵갽());

                    if (string.IsNullOrEmpty(col.totalText))
                        text = fmt;
                    else
                        text = col.totalText + j.ll.걪() + fmt;
                }
                else
                {
                    totalValue = 0;
                    text = col.totalText;
                }
            }
            else if (col.totalType == AdvancedDataGridViewTextBoxColumnTotalType.AbsoluteSum)
            {
                if (col.SortRule == AdvancedDataGridViewTextBoxColumnSortRule.Numeric)
                {
                    // AbsoluteSum uses the absolute sum directly, without the decimal rounding or
                    // the handler lookup that Sum uses.
                    totalValue = absTotalValue;
                    if (ColumnDefinitions[col.Index].ColumnType != TableComparingType.Int)
                        fmt = totalValue.ToString(j.ll.걤걋());
                    else
                        fmt = totalValue.ToString(j.ll.겵갽());
                    if (string.IsNullOrEmpty(col.totalText))
                        text = fmt;
                    else
                        text = col.totalText + j.ll.걪() + fmt;
                }
                else
                {
                    totalValue = 0;
                    text = col.totalText;
                }
            }
            else if (col.totalType == AdvancedDataGridViewTextBoxColumnTotalType.Number)
            {
                // Number reports the row count whatever the sort rule is.
                totalValue = totalCount;
                text = string.IsNullOrEmpty(col.totalText) ? totalValue.ToString() : col.totalText + j.ll.걪() + totalValue.ToString();
            }
            else if (col.totalType == AdvancedDataGridViewTextBoxColumnTotalType.Average)
            {
                if (col.SortRule == AdvancedDataGridViewTextBoxColumnSortRule.Numeric)
                {
                    // The average is 0 when no rows were counted. Its format depends on whether
                    // the result has a fractional part, not on the column type. For example, 7
                    // over 2 gives 3.5 and uses j.ll.걤걋(), while 6 over 3 gives 2 and uses
                    // j.ll.겵갽().
                    totalValue = totalCount > 0 ? totalValueCount / totalCount : 0;
                    if (totalValue - (int)totalValue != 0)
                        fmt = totalValue.ToString(j.ll.걤걋());
                    else
                        fmt = totalValue.ToString(j.ll.겵갽());
                    if (string.IsNullOrEmpty(col.totalText))
                        text = fmt;
                    else
                        text = col.totalText + j.ll.걪() + fmt;
                }
                else
                {
                    totalValue = 0;
                    text = col.totalText;
                }
            }
        }

        #endregion

        #region Disposing

        /// <summary>
        /// Runs in this order: alert actions are disposed, the table is marked disposed, then the
        /// buffer, rows and columns are released, the right-click handler is dropped, and finally
        /// the base class is disposed.
        /// </summary>
        public override void Dispose()
        {
            for (int i = 0; i < alerts.alerts.Count; i++)
            {
                for (int j = 0; j < alerts.alerts[i].actions.Count; j++)
                    alerts.alerts[i].actions[j].Dispose();
            }


            isDisposed = true;
            if (Buffer != null)
                Buffer.Dispose();
            ClearAll();
            for (int i = 0; i < Columns.Count; i++)
                Columns[i].Dispose();
            Columns.Clear();
            RightClickHandler = null;
            base.Dispose();
        }

        #endregion


        /// <summary>
        /// In Autosize mode, the change in width is split evenly across the visible, non-hidden
        /// columns that follow the active column in display order. Each of them shrinks by change /
        /// n, with a minimum of 7. For example, a change of 30 over three columns takes 10 from
        /// each, and a 12-wide column stops at 7. A negative change widens them, and there is no
        /// change when the active column is last.
        /// </summary>
        protected virtual void CorrectColumnsWidth(double change)
        {
            try
            {
                if (Autosize)
                {
                    int visableRight = 0;
                    int i = sortedColumns.IndexOf(columns[ActiveColumnIndex]);
                    for (int j = i + 1; j < sortedColumns.Count; j++)
                        if (sortedColumns[j].visible && !sortedColumns[j].Hidden)
                            visableRight++;

                    if (visableRight > 0)
                    {
                        var tochange = change / visableRight;
                        for (int j = i + 1; j < sortedColumns.Count; j++)
                        {
                            if (sortedColumns[j].visible && !sortedColumns[j].Hidden)
                            {
                                sortedColumns[j].Width -= tochange;
                                if (sortedColumns[j].Width < 7)
                                    sortedColumns[j].Width = 7;
                            }
                        }
                    }
                }
            }
            catch (Exception msg)
            {
                Core.Instance.Loggers.Log(msg);
            }
        }
        /// <summary>
        /// Reads and writes the cursor of the native control directly.
        /// </summary>
        public virtual NativeCursors Cursor
        { 
            get => NativeControl.CursorNative;
            set => NativeControl.CursorNative = value; 
        }
        protected virtual NativeCursors DefaultCursor => cursors;
        /// <summary>
        /// 겫걸 holds the last text that was set, so the native tooltip is assigned only when the
        /// text actually changes.
        /// </summary>
        public void SetToolTip(string newToolTip)
        {
            if (newToolTip != 겫걸)
            {
                NativeControl.ToolTip = newToolTip;
                겫걸 = newToolTip;
            }
        }

        public event ProcessCursorHandler ProcessCursor
        {
            add
            {
                ProcessCursorHandler handler = processCursorHandler;
                ProcessCursorHandler assumed;
                do
                {
                    assumed = handler;
                    ProcessCursorHandler newProcessCursor = (ProcessCursorHandler)Delegate.Combine(assumed, value);
                    handler = Interlocked.CompareExchange(ref processCursorHandler, newProcessCursor, assumed);
                }
                while ((object)handler != (object)assumed);
            }
            remove
            {
                ProcessCursorHandler handler = processCursorHandler;
                ProcessCursorHandler assumed;
                do
                {
                    assumed = handler;
                    ProcessCursorHandler newProcessCursor = (ProcessCursorHandler)Delegate.Remove(assumed, value);
                    handler = Interlocked.CompareExchange(ref processCursorHandler, newProcessCursor, assumed);
                }
                while ((object)handler != (object)assumed);
            }
        }

        /// <summary>
        /// Refreshes each non-group row from its own item, fully refills it when fullUpdate is set,
        /// and then runs customRowAction on it. A single redraw follows the loop. An exception
        /// stops the remaining rows and is swallowed.
        /// </summary>
        public void UpdateAllItems(bool fullUpdate = false, Action<TableRow> customRowAction = null)
        {
            try
            {
                for (var i = 0; i < rows.Count; i++)
                {
                    var row = rows[i];
                    if (row is TableGroupRow)
                        continue;
                    row.updateItem(row.item);
                    if (fullUpdate)
                        row.FillRowByItem(row.item);
                    if (customRowAction != null)
                        customRowAction(row);
                }
                Buffer.IsDirty = true;
            }
            catch { }
        }

        public event ClickCheckBoxInHeaderHandler ClickCheckBoxInHeader
        {
            add
            {
                ClickCheckBoxInHeaderHandler handler = clickCheckBoxInHeaderHandler;
                ClickCheckBoxInHeaderHandler assumed;
                do
                {
                    assumed = handler;
                    ClickCheckBoxInHeaderHandler newClickCheckBoxInHeader = (ClickCheckBoxInHeaderHandler)Delegate.Combine(assumed, value);
                    handler = Interlocked.CompareExchange(ref clickCheckBoxInHeaderHandler, newClickCheckBoxInHeader, assumed);
                }
                while ((object)handler != (object)assumed);
            }
            remove
            {
                ClickCheckBoxInHeaderHandler handler = clickCheckBoxInHeaderHandler;
                ClickCheckBoxInHeaderHandler assumed;
                do
                {
                    assumed = handler;
                    ClickCheckBoxInHeaderHandler newClickCheckBoxInHeader = (ClickCheckBoxInHeaderHandler)Delegate.Remove(assumed, value);
                    handler = Interlocked.CompareExchange(ref clickCheckBoxInHeaderHandler, newClickCheckBoxInHeader, assumed);
                }
                while ((object)handler != (object)assumed);
            }
        }
        /// <summary>
        /// Passes the table and the clicked column index to the subscribers, and does nothing when
        /// there are none.
        /// </summary>
        private void OnClickCheckBoxInHeader(int columnIndex)
        {
            clickCheckBoxInHeaderHandler?.Invoke(this, columnIndex);
        }

        #endregion

        #endregion
    }
}
