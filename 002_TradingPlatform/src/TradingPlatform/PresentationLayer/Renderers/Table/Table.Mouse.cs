/*
 * Turns mouse input on the table renderer into scrolling, column resizing and reordering, row
 * reordering, drag-and-drop, sorting, selection, tooltips and cursor changes. OnMouseDown records
 * the press point and its HitTest result and picks a drag mode in movingType. OnMouseMove then
 * drives that mode or starts a new one once the pointer has moved far enough, and OnMouseUp
 * commits column moves, row moves and header clicks before resetting all drag state. HitTest maps
 * a point to a zone plus column and row indexes and feeds all three handlers. The fields
 * lastMouseDownPoint, LastMouseDownInfo, ActiveColumnIndex, ActiveRowIndex, mouseDownPos and
 * movingType are set on down, read on move and cleared on up, so the handlers rely on that order.
 * Row removal, the rows limit and scroll helpers are kept here too.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.ComponentModel;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    /// <summary>
    /// Instance of this class provides rendering of table
    /// </summary>
    public partial class Table : Renderer, IDisposable, ICustomizable, IColumnDefinitionProvider
    {
        #region Mouse Events
        /// <summary>
        /// Runs on every pointer move. It first tries to start a header column move, then updates
        /// the scroll bar fade, then acts on the current movingType. Next it works out the cursor
        /// and tooltip for the point under the pointer, and last it decides whether hover changes
        /// need a repaint.
        /// </summary>
        protected void OnMouseMove(NativeMouseEventArgs e)
        {
            // A column move can start only while the left button is held after a recorded press,
            // and only once per press: isMouseLocationAtDown is cleared in OnMouseDown and set
            // below.
            if (e.Button == NativeMouseButtons.Left
                && AllowColumnsReordering
                && !(lastMouseDownPoint.IsEmpty) && !isMouseLocationAtDown)
            {
                // The drag starts only after the pointer leaves a 5-pixel box around the press
                // point on either axis. For a press at (100,10), a move to (104,13) does nothing,
                // while a move to (106,10) starts the drag.
                if (Math.Abs(lastMouseDownPoint.X - e.Location.X) > 5 || Math.Abs(lastMouseDownPoint.Y - e.Location.Y) > 5)
                {
                    // The press point is tested, not the current point, so only a press on a
                    // column header can begin a column move.
                    TableHitTestInfo info = HitTest(lastMouseDownPoint);

                    if (!ReadOnly && info.Zone == TableZone.Header && movingType == TableMovingType.None)
                    {
                        // Setting this flag keeps the block from running again during the same
                        // press. It also tells OnMouseUp that the release ends a drag and is not a
                        // header click.
                        isMouseLocationAtDown = true;
                        movingType = TableMovingType.ColumnMoving;
                        ActiveColumnIndex = HitTest(e.Location).ColumnIndex;
                        if (ActiveColumnIndex != -1)
                        {
                            // mouseDownPos keeps the offset from the pressed point to the header's
                            // left edge. A header starting at X 200 that was pressed at X 230
                            // gives -30.
                            mouseDownPos = Columns[ActiveColumnIndex].HeaderDisplayRect.Left - lastMouseDownPoint.X;
                        }
                    }
                }
            }
            // Stays null unless a header or cell below supplies text. It is applied by the single
            // SetToolTip call at the end.
            string tooltip = null;
            // The previous location gives the pixel deltas for horizontal scrolling and column
            // resizing. It is also hit-tested again further down to spot a change of hovered cell.
            var prev = lastMouseLocation;
            lastMouseLocation = e.Location;
            lastMoveTestInfo = HitTest(e.Location);
            TableCell tooltipCell = null;
            // The vertical scroll panel animates to 255 while the pointer is over it. It fades
            // back to 128 only when it is above 128 and the thumb is not being dragged.
            if (verticalScrollRectangle.Contains(e.Location))
            {
                _scrollPanelAnimation.AnimateScrollShow(255);
            }
            else if (_scrollPanelAnimation.CurrentScrollTransparency > 128 && !mouseOverVScroll)
            {
                _scrollPanelAnimation.AnimateScrollHide(128);
            }
            if (movingType == TableMovingType.VerticalScroll)
            {
                // OnMouseDown stored mouseDownPos as firstVisibleRow minus the same scaled Y, so
                // the new first row moves with the drag distance. With visibleRowsCount 20 and a
                // divisor of 200, a press at Y 50 on row 10 gives mouseDownPos 5, and moving to Y
                // 100 gives 20*100/200+5 = 15.
                int ind = (int)(visibleRowsCount * e.Y / (verticalScrollTop - verticalScrollBottom) + mouseDownPos);
                // CheckIndex takes the index by reference and gates the update. Nothing changes
                // when it returns false.
                if (CheckIndex(ref ind))
                {
                    if (UseSticking)
                    {
                        CheckStick(ind);
                    }
                    firstVisibleRow = ind;
                    Buffer.IsDirty = true;
                }
            }
            else if (movingType == TableMovingType.HorizontalScroll)
            {
                // Horizontal thumb dragging passes the pixel distance since the previous move
                // event.
                changeVScrollLeft(lastMouseLocation.X - prev.X);
            }
            else if (!ReadOnly && movingType == TableMovingType.ColumnResize && ActiveColumnIndex != -1)
            {
                // The pixel delta is divided by scale to get width units. With scale 2, a 9-pixel
                // move widens the column by 4.5.
                double change = (int)Math.Round((double)(e.X - prev.X))/scale;
                double newW = change + Columns[ActiveColumnIndex].Width;
                // Columns are never resized below a width of 7, however far the pointer moves
                // left.
                if (newW < 7)
                    newW = 7;
                // An unchanged width skips ApplyNewColumnWidth, so no width-changed event is
                // raised.
                if (columns[ActiveColumnIndex].Width != newW)
                {
                    ApplyNewColumnWidth(ActiveColumnIndex, newW, change);
                }
            }
            else if (!ReadOnly && movingType == TableMovingType.ColumnMoving && ActiveColumnIndex != -1)
            {
                // While a column is being moved, only a repaint happens here. The reorder itself
                // is done in OnMouseUp.
                Buffer.IsDirty = true;
            }
            else if (!ReadOnly && movingType == TableMovingType.RowMoving && (e.X < 0 || e.Y < 0 || e.X >= Width || e.Y >= Height))
            {
                // A row move that leaves the control's bounds turns into drag-and-drop of the
                // row's item. movingType is reset first so this happens only once.
                movingType = TableMovingType.None;
                TableRow row = GetRowFromMouseDownInfo();

                if (row != null && !(row is TableGroupRow))
                    CallOnDoDragDrop(new object[] { row.item });
            }
            else if (!ReadOnly && e.Button == NativeMouseButtons.Left)
            {
                try
                {
                    // With the left button held and no drag mode, leaving the pressed cell (a
                    // different zone, column or row) starts either an internal row move or
                    // drag-and-drop. Group header rows and presses outside body cells are ignored.
                    // Any exception is swallowed.
                    TableRow row = GetRowFromMouseDownInfo();

                    if (row != null && !(row is TableGroupRow))
                    {
                        if (lastMoveTestInfo.Zone != LastMouseDownInfo.Zone ||
                            lastMoveTestInfo.ColumnIndex != LastMouseDownInfo.ColumnIndex ||
                            lastMoveTestInfo.RowIndex != LastMouseDownInfo.RowIndex)
                        {
                            // Internal row moving is used only when rows may be reordered and
                            // AutoSort is off. Otherwise the item is handed to drag-and-drop.
                            if (AllowRowsReordering && !AutoSort)
                                movingType = TableMovingType.RowMoving;
                            else
                                CallOnDoDragDrop(new object[] { row.item });
                        }
                    }
                }
                catch
                {
                }
            }
            // The cursor and tooltip are based on the current point, which may differ from the
            // press point used above.
            TableHitTestInfo hitTestInfo = HitTest(e.Location);

            NativeCursors newCursor = DefaultCursor;

            if (hitTestInfo.Zone == TableZone.VerticalScrollActiveZone)
            {
                newCursor = NativeCursors.Default;
            }
            else
            {
                bool resizeCursorHandled = false;
                // A split cursor is shown over header boundaries, during a resize, or over body
                // column boundaries when resizeColumnType is Grid.
                if (hitTestInfo.Zone == TableZone.HeaderGrid || movingType == TableMovingType.ColumnResize || (resizeColumnType == TableResizeColumnType.Grid && hitTestInfo.Zone == TableZone.Grid))
                {
                    // Under Autosize, the column in resizingColumnIndex gets no resize cursor.
                    if (hitTestInfo.ColumnIndex != resizingColumnIndex || !Autosize)
                    {
                        if (AllowColumnsResizing && hitTestInfo.ColumnIndex != -1)
                        {
                            if (IsResizingColumnAllowed(hitTestInfo.ColumnIndex))
                            {
                                newCursor = NativeCursors.VSplit;
                            }
                            // The flag is set even when IsResizingColumnAllowed refuses. On a
                            // boundary that cannot be resized, the pointer therefore shows neither
                            // a split cursor nor a tooltip.
                            resizeCursorHandled = true;
                        }
                    }
                }

                if (!resizeCursorHandled)
                {
                    if (hitTestInfo.Zone == TableZone.Header && hitTestInfo.ColumnIndex != -1)
                    {
                        // Over a header, the column's ToolTipHeaderText is shown.
                        tooltip = Columns[hitTestInfo.ColumnIndex].ToolTipHeaderText;
                    }
                    else
                    {
                        if (hitTestInfo.GroupedRow && AllowCollapseGroupRows)
                        {
                            // Group header rows show a hand cursor when they can be collapsed.
                            newCursor = NativeCursors.Hand;
                        }
                        else
                        {
                            if (hitTestInfo.Zone == TableZone.Table
                                && hitTestInfo.RowIndex != -1 && hitTestInfo.ColumnIndex != -1)
                            {
                                // Cell tooltips are chosen in order. The full formatted value
                                // comes first when the text does not fit and ShowTooltipForCell is
                                // on. Next comes the cell's own ToolTip, then the column's
                                // ToolTipCellText, and last the column's quick renderer.
                                TableCell c = rows[hitTestInfo.RowIndex].cells[hitTestInfo.ColumnIndex];
                                TableColumn col = columns.Count > hitTestInfo.ColumnIndex && hitTestInfo.ColumnIndex != -1 ? Columns[hitTestInfo.ColumnIndex] : null;
                                string ttText = col?.ToolTipCellText;
                                if (ShowTooltipForCell && !(c.ValueFittedInRectangle))
                                {
                                    tooltip = c.FormattedValue;
                                    // When the hovered cell changes, the tooltip is cleared first
                                    // so the new text is applied fresh by the final SetToolTip
                                    // call.
                                    if (this.hoveredCell != c)
                                        SetToolTip(string.Empty);
                                    tooltipCell = c;
                                }
                                else if (!(string.IsNullOrEmpty(c.ToolTip)) || !(string.IsNullOrEmpty(ttText)))
                                {
                                    tooltip = !(String.IsNullOrEmpty(c.ToolTip)) ? c.ToolTip : ttText;
                                    if (this.hoveredCell != c)
                                        SetToolTip(string.Empty);
                                    tooltipCell = c;
                                }
                                else if (col.QuickTableColumnRenderer != null)
                                {
                                    tooltip = col.QuickTableColumnRenderer.GetToolTip(rows[hitTestInfo.RowIndex]);
                                    if (this.hoveredCell != c)
                                        SetToolTip(string.Empty);
                                    tooltipCell = c;
                                }
                            }
                        }
                    }
                }
            }

            // hoveredCell is reset to null whenever the pointer is over something that supplies no
            // cell tooltip.
            this.hoveredCell = tooltipCell;

            if (processCursorHandler != null)
            {
                // An installed cursor handler gets the final say, with the proposed cursor and the
                // hit-test result.
                newCursor = processCursorHandler.Invoke(this, e.Location, newCursor, hitTestInfo);
            }
            // When AllowCustomCursor is on, the cursor is never changed here.
            if (Cursor != newCursor && !AllowCustomCursor)
                Cursor = newCursor;

            // Crossing the header edge in either direction forces a repaint, so header hover
            // styling updates.
            if (headerRectangle.Contains(prev) != headerRectangle.Contains(lastMouseLocation))
            {
                Buffer.IsDirty = true;
            }
            else
            {
                TableColumn column = columns.Count > hitTestInfo.ColumnIndex && hitTestInfo.ColumnIndex != -1 ? Columns[hitTestInfo.ColumnIndex] : null;
                // The previous point is hit-tested again so a repaint happens only when the
                // hovered zone, column or row actually changes.
                TableHitTestInfo prevHitTestInfo = HitTest(prev);
                if (lastMoveTestInfo != null)
                {
                    if (prevHitTestInfo.Zone != lastMoveTestInfo.Zone || prevHitTestInfo.ColumnIndex != lastMoveTestInfo.ColumnIndex || prevHitTestInfo.RowIndex != lastMoveTestInfo.RowIndex)
                    {
                        Buffer.IsDirty = true;
                    }
                }

                // In Hover selection mode the highlight follows the row, so a row change needs a
                // repaint.
                if (lastMoveTestInfo != null && TableSelectionType == TableSelectionType.Hover)
                {
                    if (prevHitTestInfo.RowIndex != lastMoveTestInfo.RowIndex)
                    {
                        Buffer.IsDirty = true;
                    }
                }
                if (column != null)
                {
                    // hoveredOnColumnSorting changes only on entering or leaving the column's
                    // sorting rectangle. This limits repaints to those two moments.
                    if (!hoveredOnColumnSorting && column.SortingRect.Contains(lastMouseLocation))
                    {
                        hoveredOnColumnSorting = true;
                        Buffer.IsDirty = true;
                    }
                    else if (hoveredOnColumnSorting && !column.SortingRect.Contains(lastMouseLocation))
                    {
                        hoveredOnColumnSorting = false;
                        Buffer.IsDirty = true;
                    }
                }
            }

            // Called on every move, so the tooltip is cleared whenever no text was found above.
            SetToolTip(tooltip);
        }

        /// <summary>
        /// Returns the row under the original press only if the press hit a body cell with both
        /// indexes set. The row index must still be within rows, which may have shrunk since the
        /// press. Otherwise it returns null.
        /// </summary>
        private TableRow GetRowFromMouseDownInfo()
        {
            if (LastMouseDownInfo != null && LastMouseDownInfo.Zone == TableZone.Table && LastMouseDownInfo.RowIndex != -1 && LastMouseDownInfo.ColumnIndex != -1
                && LastMouseDownInfo.RowIndex < rows.Count)
            {
                return rows[LastMouseDownInfo.RowIndex];
            }
            return null;
        }

        /// <summary>
        /// Handles a click on a column header checkbox. sender must be the boxed column index, and
        /// anything else is ignored.
        /// </summary>
        private void rendererCanvas_CheckBoxClick(object sender)
        {
            if (!(sender is int))
            {
                return;
            }

            int index = (int)sender;

            // The header's new state is copied to the item of every row that has one, then the
            // table is redrawn and OnClickCheckBoxInHeader and UpdateAllItems(true) follow.
            CheckState checkState = columns[index].CheckBoxInHeaderState;

            for (var i = 0; i < rows.Count; i++)
            {
                if (rows[i].item != null)
                    rows[i].item.CheckedState = checkState;
            }
            Buffer.IsDirty = true;
            OnClickCheckBoxInHeader(index);
            UpdateAllItems(true); 
        }

        /// <summary>
        /// Moves column1 just before or after column2 in the sortedColumns order and renumbers
        /// every DisplayIndex from 0. It does nothing if either column is null or both are the
        /// same.
        /// </summary>
        protected virtual void SwitchDisplayIndex(TableColumn column1, TableColumn column2, bool prev)
        {
            if (column1 == null || column2 == null || column1 == column2)
                return;

            List<TableColumn> cols = new List<TableColumn>();
            cols.AddRange(sortedColumns.ToArray());
            cols.Remove(column1);
            // For the order A B C D, moving A after C removes A to give B C D, then inserts at
            // IndexOf(C)+1 = 2 to give B C A D. The DisplayIndexes become 0,1,2,3 in that order.
            cols.Insert(cols.IndexOf(column2) + (prev ? 0 : 1), column1);
            for (int i = 0; i < cols.Count; i++)
            {
                cols[i].DisplayIndex = i;
            }
            // sortedColumns is rebuilt from the new DisplayIndex values before the repaint and the
            // event, which carries column1.index.
            UpdateSortedColumns();
            Buffer.IsDirty = true;
            ColumnDisplayIndexChangedHandler?.Invoke(this, column1.index);
        }

        /// <summary>
        /// Sets the resized column's width, then passes the same delta to CorrectColumnsWidth so
        /// the other columns can be adjusted. It then raises the width-changed event and repaints.
        /// </summary>
        protected virtual void ApplyNewColumnWidth(int ActiveColumnIndex, double newW, double change)
        {
            Columns[ActiveColumnIndex].Width = newW;

            CorrectColumnsWidth(change);
            ColumnWidthChangedHandler?.Invoke(this, ActiveColumnIndex);
            Buffer.IsDirty = true;
        }

        /// <summary>
        /// Ends a press. A right click opens a context menu, and a plain left click on a header
        /// toggles its checkbox or changes sorting. A finished column move or row move is
        /// committed. The finally block always clears the drag state, even if handling threw.
        /// </summary>
        protected void OnMouseUp(NativeMouseEventArgs e)
        {
            try
            {
                if (!ReadOnly && e.Button == NativeMouseButtons.Right)
                {
                    // The header menu opens at the screen position of the release point. It covers
                    // both the header and the filter area.
                    TableHitTestInfo info = HitTest(e.Location);
                    var screenLocation = NativeControl.PointToScreen(e.X, e.Y);
                    if (info.Zone == TableZone.Header || info.Zone == TableZone.HeaderFilter)
                    {
                        if(this.AllowHeaderContextMenu)
                        {
                            HeaderContextMenu.Position = new Point(screenLocation.X, screenLocation.Y);
                            CallContextMenuReady(HeaderContextMenu);
                        }
                    }
                    else
                    {
                        if (info.Zone == TableZone.Table && MainContextMenu != null)
                        {
                            // pressedOnDownedItem is true when the right-clicked row is already
                            // selected. FireMouseDownEvent then keeps the existing selection, so
                            // the menu acts on all selected rows.
                            bool pressedOnDownedItem = info.Zone == TableZone.Table && info.RowIndex != -1 && !info.GroupedRow && Selected.Contains(rows[info.RowIndex].item.ItemId);
                            FireMouseDownEvent(info, e, pressedOnDownedItem);
                            FireSelectEvent();
                            this.ShowMainRendererMenu(new Point(screenLocation.X, screenLocation.Y));
                        }
                    }
                }

                // A header click means the left button was released without a column move
                // starting, the press hit the header, no drag mode is active and a column is
                // known.
                if (e.Button == NativeMouseButtons.Left && !isMouseLocationAtDown && !ReadOnly && HitTest(lastMouseDownPoint).Zone == TableZone.Header && movingType == TableMovingType.None && ActiveColumnIndex != -1)
                {

                    if (columns.Count > 0 && ActiveColumnIndex!=-1 && Columns[ActiveColumnIndex].ShowCheckBoxInHeader && Columns[ActiveColumnIndex].CheckBoxInHeaderRect.Contains(e.Location))
                    {
                        // The checkbox flips between Checked and Unchecked. Any state other than
                        // Checked becomes Checked.
                        Columns[ActiveColumnIndex].CheckBoxInHeaderState = Columns[ActiveColumnIndex].CheckBoxInHeaderState == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked;
                        rendererCanvas_CheckBoxClick(ActiveColumnIndex);
                    }
                    else if (AllowSorting && !LockSorting && (ActiveColumnIndex == -1 || columns[ActiveColumnIndex].UseSorting))
                    {
                        // Clicking the grouping column flips GroupAsc. Clicking the current sort
                        // column flips Asc. Any other column becomes SortIndex and keeps the
                        // current direction.
                        if (ActiveColumnIndex == fGroupIndex)
                        {
                            GroupAsc = !GroupAsc;
                        }
                        else
                        {
                            if (SortIndex == ActiveColumnIndex)
                            {
                                Asc = !Asc;
                            }
                            else
                            {
                                SortIndex = ActiveColumnIndex;
                            }
                        }

                        // The resort is queued on BufferedProcessorSort rather than run inline.
                        BufferedProcessorSort.Push(Resort);
                    }
                }
                else if (movingType == TableMovingType.ColumnMoving && ActiveColumnIndex != -1 && lastMoveTestInfo != null && lastMoveTestInfo.ColumnIndex != -1)
                {
                    // The dragged column is dropped on the column under the last move, provided
                    // IsSwitchingColumnsValid allows the pair.
                    if (lastMoveTestInfo.ColumnIndex != ActiveColumnIndex && IsSwitchingColumnsValid(lastMoveTestInfo.ColumnIndex, ActiveColumnIndex))
                    {
                        bool prev = false;
                        // prev chooses between before and after the target. A target one place to
                        // the right puts the column after it, and one place to the left puts it
                        // before. Otherwise the half of the target header holding the release
                        // point decides. A target header at X 300 with width 80 and release at X
                        // 330 gives 30 < 40, so before.
                        if (columns[lastMoveTestInfo.ColumnIndex].DisplayIndex - Columns[ActiveColumnIndex].DisplayIndex != 1)
                        {
                            if (columns[lastMoveTestInfo.ColumnIndex].DisplayIndex - Columns[ActiveColumnIndex].DisplayIndex == -1)
                            {
                                prev = true;
                            }
                            else if (e.X - Columns[lastMoveTestInfo.ColumnIndex].HeaderDisplayRect.Left < Columns[lastMoveTestInfo.ColumnIndex].HeaderDisplayRect.Width / 2)
                            {
                                prev = true;
                            }
                        }
                        this.SwitchDisplayIndex(columns[ActiveColumnIndex], Columns[lastMoveTestInfo.ColumnIndex], prev);
                    }
                }
                else if (movingType == TableMovingType.RowMoving && ActiveRowIndex != -1 && lastMoveTestInfo != null && lastMoveTestInfo.RowIndex != -1 && IsMovingRowValid(ActiveRowIndex, lastMoveTestInfo.RowIndex))
                {
                    // The dragged row is taken out and reinserted at the target index. The manual
                    // order replaces any sort, so SortIndex is reset to -1.
                    TableRow source = rows[ActiveRowIndex];
                    rows.Remove(source);
                    rows.Insert(lastMoveTestInfo.RowIndex, source);
                    SortIndex = -1;
                }
            }
            catch
            {
            }
            finally
            {
                // This reset runs after every release, so the next press starts with no drag mode,
                // no captured mouse and no stored press info.
                mouseHasMoved = false;
                NativeControl.ReleaseMouseCapture();
                LastMouseDownInfo = null;
                movingType = TableMovingType.None;
                Buffer.IsDirty = true;
                mouseOverHScroll = false;
                mouseOverVScroll = false;
            }
        }

        /// <summary>
        /// Checks that row a may be moved to row b's position. Both indexes must be in range. When
        /// grouping is on, neither may be a group row and both must share a group key. Any
        /// exception means false.
        /// </summary>
        private bool IsMovingRowValid(int a, int b)
        {
            try
            {
                if (a < 0 || b < 0)
                    return false;

                if (a >= rows.Count || b >= rows.Count)
                    return false;

                if (GroupIndex != -1)
                {
                    if (rows[a] is TableGroupRow || rows[b] is TableGroupRow)
                        return false;

                    // Rows may move only within one group. Both rows must give the same
                    // GetGroupValueText key, and group header rows cannot move or be targets.
                    bool useIntGroupComparer = ColumnDefinitions[fGroupIndex].ColumnType == TableComparingType.Int;
                    if (GetGroupValueText(rows[a], useIntGroupComparer) != GetGroupValueText(rows[b], useIntGroupComparer))
                        return false;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Hidden from designer serialization. It reads and writes _selectionType, which
        /// FireMouseDownEvent and OnMouseMove use directly.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TableSelectionType TableSelectionType
        {
            get
            {
                return _selectionType;
            }
            set
            {
                _selectionType = value;
            }
        }

        /// <summary>
        /// Raises SelectionChangedHandler with null arguments after a selection may have changed.
        /// </summary>
        private void FireSelectEvent()
        {
            SelectionChangedHandler?.Invoke(this, null);
        }

        /// <summary>
        /// Only single-click presses are handled, so the second press of a double click returns
        /// here. A middle click during a column move is ignored.
        /// </summary>
        protected void OnMouseDown(NativeMouseEventArgs e)
        {
            if (e.Clicks != 1)
                return;

            if (movingType == TableMovingType.ColumnMoving && e.Button == NativeMouseButtons.Middle)
            {
                return;
            }

            // Cleared on each press so OnMouseMove can start a new column move and OnMouseUp can
            // recognise a header click.
            isMouseLocationAtDown = false;

            try
            {
                lastMouseDownPoint = e.Location;
                // lastMouseLocation starts at the press point, so the first move's delta is
                // measured from there.
                lastMouseLocation = lastMouseDownPoint;
                TableHitTestInfo hitTestInfo = HitTest(e.Location);
                LastMouseDownInfo = hitTestInfo;

                ActiveColumnIndex = hitTestInfo.ColumnIndex;
                ActiveRowIndex = hitTestInfo.RowIndex;
                IsButtonEditItem = false;
                // Outside ReadOnly mode, right-button presses do nothing here. They are handled in
                // OnMouseUp.
                if (ReadOnly || e.Button != NativeMouseButtons.Right)
                {
                    if (hitTestInfo.Zone == TableZone.VerticalScrollActiveZone)
                    {
                        mouseOverVScroll = true;
                        movingType = TableMovingType.VerticalScroll;
                        // mouseDownPos is stored so OnMouseMove can add the scaled pointer Y back
                        // and keep the first row tied to the drag.
                        mouseDownPos = firstVisibleRow - (visibleRowsCount * e.Y / (verticalScrollTop - verticalScrollBottom));
                        NativeControl.CaptureMouse();
                    }
                    else if (hitTestInfo.Zone == TableZone.TopScrollButton || hitTestInfo.Zone == TableZone.BottomScrollButton)
                    {
                        // The top and bottom scroll buttons step one row up or down, subject to
                        // CheckIndex.
                        int ind = hitTestInfo.Zone == TableZone.TopScrollButton ? firstVisibleRow - 1 : firstVisibleRow + 1;
                        if (CheckIndex(ref ind))
                        {
                            if (UseSticking)
                            {
                                CheckStick(ind);
                            }
                            firstVisibleRow = ind;
                            Buffer.IsDirty = true;
                        }
                    }
                    else if (hitTestInfo.Zone == TableZone.VerticalScroll)
                    {
                        // A click on the vertical track jumps to a row found from Y scaled by
                        // visibleRowsCount over verticalScrollTop. The result is clamped at 0 and
                        // by visibleRowsCount less 겫검. The mode then switches to VerticalScroll so
                        // holding the button keeps dragging.
                        int ind = visibleRowsCount * e.Y / verticalScrollTop;
                        if(ind < 0)
                        {
                            ind = 0;
                        }
                        else if(ind + 겫검 >= visibleRowsCount)
                        {
                            ind = visibleRowsCount - 겫검;
                        }
                        if (CheckIndex(ref ind))
                        {
                            if (UseSticking)
                            {
                                CheckStick(ind);
                            }
                            firstVisibleRow = ind;
                            Buffer.IsDirty = true;
                        }
                        movingType = TableMovingType.VerticalScroll;
                        mouseDownPos = firstVisibleRow - visibleRowsCount * e.Y / (verticalScrollTop - verticalScrollBottom);
                    }
                    else if (hitTestInfo.Zone == TableZone.HorizontalScrollActiveZone)
                    {
                        mouseOverHScroll = true;
                        movingType = TableMovingType.HorizontalScroll;
                        NativeControl.CaptureMouse();
                    }
                    else if (hitTestInfo.Zone == TableZone.HorizontalScroll)
                    {
                        // A click on the horizontal track passes its distance past
                        // horizontalScrollLeftArea.Right, less 겫겦 times 겫견, and changeVScrollLeft
                        // divides it by 겫견. With Right 10, X 110, 겫겦 20 and 겫견 2, that is 60, so
                        // 겫겦 becomes 50 unless capped by 겫걁.
                        changeVScrollLeft(e.Location.X - horizontalScrollLeftArea.Right - (int)(겫겦 * 겫견));
                    }
                    else
                    {
                        // A press on a resizable boundary starts ColumnResize with the mouse
                        // captured. The method returns even when resizing is refused, so such a
                        // press never changes the selection.
                        if (!ReadOnly && AllowColumnsResizing && (hitTestInfo.Zone == TableZone.HeaderGrid || (resizeColumnType == TableResizeColumnType.Grid && hitTestInfo.Zone == TableZone.Grid)))
                        {
                            if (IsResizingColumnAllowed(hitTestInfo.ColumnIndex) && !(resizingColumnIndex == hitTestInfo.ColumnIndex && Autosize))
                            {
                                movingType = TableMovingType.ColumnResize;
                                ActiveColumnIndex = hitTestInfo.ColumnIndex;
                                if (ActiveColumnIndex != -1)
                                {
                                    // mouseDownPos holds the width at the start of the resize.
                                    mouseDownPos = Columns[ActiveColumnIndex].Width;
                                }
                                NativeControl.CaptureMouse();
                            }
                            return;
                        }

                        // The filter area opens that column's filter menu at the screen position
                        // of the press.
                        if (!ReadOnly && hitTestInfo.Zone == TableZone.HeaderFilter && !LockFilter && AllowFilter)
                        {
                            var screenLocation = NativeControl.PointToScreen(e.X, e.Y);
                            Columns[hitTestInfo.ColumnIndex].ShowFilterMenu(new Point(screenLocation.X, screenLocation.Y));
                        }
                        else
                        {
                            // A press on a sort glyph only repaints the pressed look. The sort
                            // itself is applied in OnMouseUp.
                            if (AllowSorting && hitTestInfo.ColumnIndex != -1 && e.Button == NativeMouseButtons.Left && Columns[hitTestInfo.ColumnIndex].SortingRect.Contains(e.X, e.Y))
                            {
                                mouseHasMoved = true;
                                Buffer.IsDirty = true;
                            }
                            else
                            {
                                // Any other press captures the mouse, updates the selection
                                // through FireMouseDownEvent, repaints and raises the selection
                                // event.
                                movingType = TableMovingType.None;
                                if (ReadOnly)
                                {
                                    return;
                                }
                                else
                                {
                                    NativeControl.CaptureMouse();
                                    FireMouseDownEvent(hitTestInfo, e);
                                    Buffer.IsDirty = true;
                                    FireSelectEvent();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged, and the press leaves whatever state was set before the
                // failure.
                Core.Instance.Loggers.Log(ex);
            }
        }

        /// <summary>
        /// Applies a press to the selection. Group header rows may start editing, select their
        /// children or expand and collapse. Normal rows follow Ctrl, Shift, the toggle option and
        /// pressedOnDownedItem, and a left press may then start editing the cell.
        /// </summary>
        private void FireMouseDownEvent(TableHitTestInfo hitTestInfo, NativeMouseEventArgs e, bool pressedOnDownedItem = false)
        {
            if (hitTestInfo.RowIndex != -1)
            {
                if (rows[hitTestInfo.RowIndex] is TableGroupRow row && AllowCollapseGroupRows)
                {
                    TableEditingInfo editingInfo = null;
                    // Group row editing starts only on a left press in a column that has an entry
                    // in GroupRowCellsEditingInfo. groupRowFilter, when set, can veto it by
                    // returning false.
                    bool startEditing = e.Button == NativeMouseButtons.Left && GroupRowCellsEditingInfo.TryGetValue(hitTestInfo.ColumnIndex, out editingInfo);
                    if (startEditing && groupRowFilter != null)
                    {
                        if (groupRowFilter(row, hitTestInfo.ColumnIndex) == false)
                        {
                            startEditing = false;
                        }
                    }

                    if (startEditing)
                    {
                        this.BeginEditGroupRow(editingInfo, hitTestInfo.ColumnIndex, row);
                        return;
                    }
                    // Unless the mode is AlwaysSelect, pressing a group row drops the current
                    // selection before acting on the group.
                    if (_selectionType != TableSelectionType.AlwaysSelect)
                        Selected.Clear();
                    TableGroupRow gRow = (TableGroupRow)rows[hitTestInfo.RowIndex];
                    if (e.Button == NativeMouseButtons.Right)
                    {
                        // A right click selects every child row of the group, except in
                        // OnlyOneSelectedLine mode.
                        if (this.TableSelectionType != TableSelectionType.OnlyOneSelectedLine)
                        {
                            foreach (TableRow gr in gRow.ChildRows)
                                SelectRow(gr.item.ItemId);
                        }
                    }
                    else if (NativeControl.ModifierKeys == NativeModifierKeys.Control)
                    {
                        // A Ctrl click expands or collapses all groups, chosen by this group's
                        // current state.
                        if (gRow.Expanded)
                            CollapseAll();
                        else
                            ExpandAll();
                    }
                    else
                    {
                        gRow.Toggle();
                    }
                    // The scroll bar check is deferred to tableUpdatedAction, since expanding or
                    // collapsing changes the row count.
                    tableUpdatedAction = CheckCurrentScrollBar;
                    return;
                }

                if (rows[hitTestInfo.RowIndex].Selectable)
                {
                    // In toggle mode a plain click, or any click in OnlyOneSelectedLine mode,
                    // clears the selection unless the clicked row is the only selected row. That
                    // row is then removed below, so clicking a sole selected row deselects it.
                    if (uncheckCheckedLineByClickOnIt)
                    {
                        var check = hitTestInfo.RowIndex >= 0 && rows[hitTestInfo.RowIndex].item != null && Selected.Contains(rows[hitTestInfo.RowIndex].item.ItemId);
                        var onlyCheckedState = _selectionType == TableSelectionType.OnlyOneSelectedLine;
                        if (NativeControl.ModifierKeys != NativeModifierKeys.Control && NativeControl.ModifierKeys != NativeModifierKeys.Shift || onlyCheckedState)
                        {
                            if (Selected.Count > 1 || !check)
                            {
                                Selected.Clear();
                            }
                        }
                    }
                    else
                        if (NativeControl.ModifierKeys != NativeModifierKeys.Control && NativeControl.ModifierKeys != NativeModifierKeys.Shift || _selectionType == TableSelectionType.OnlyOneSelectedLine)
                    {
                        if (!pressedOnDownedItem)
                            Selected.Clear();
                    }

                    if (NativeControl.ModifierKeys == NativeModifierKeys.Shift && Selected.Count > 0)
                    {
                        // Shift selects a range, anchored at the first selected item. The
                        // selection is rebuilt by walking from the anchor to the clicked row, both
                        // ends included. Anchor 2 and click 5 add rows 2,3,4,5, while anchor 2 and
                        // click 0 add 2,1,0. Rows without an item, hidden or not selectable are
                        // skipped.
                        int _prev = rows.IndexOf(m_TableRows[Selected[0]]);
                        if (_prev != -1)
                        {
                            Selected.Clear();
                            int boo = hitTestInfo.RowIndex;
                            int add = boo > _prev ? 1 : -1;
                            while (boo + add != _prev)
                            {
                                if (rows[_prev].item != null && rows[_prev].Visible && rows[_prev].Selectable && rows[_prev].VisibleByGrouping && rows[_prev].VisibleBySearching)
                                    Selected.Add(rows[_prev].item.ItemId);
                                _prev += add;
                            }
                        }
                    }
                    else if (Selected.Contains(rows[hitTestInfo.RowIndex].item.ItemId))
                    {
                        if (!pressedOnDownedItem)
                            Selected.Remove(rows[hitTestInfo.RowIndex].item.ItemId);
                    }
                    else
                    {
                        Selected.Add(rows[hitTestInfo.RowIndex].item.ItemId);
                    }
                    // The cell-clicked event fires after the selection is updated and before any
                    // editing starts.
                    CellClickedHandler?.Invoke(this, hitTestInfo.ColumnIndex, hitTestInfo.RowIndex);
                    if (hitTestInfo.ColumnIndex != -1 && e.Button == NativeMouseButtons.Left)
                    {
                        TableCell cell = rows[hitTestInfo.RowIndex].cells[hitTestInfo.ColumnIndex];
                        // A left press on an editable cell in a visible column starts editing. The
                        // active zone inside the cell comes from GetZone at the press point.
                        if (!ReadOnly && !cell.ReadOnly && (cell.QuickTableEditingInfo != null) && columns[hitTestInfo.ColumnIndex].visible)
                        {
                            Point pt = new Point(e.X, e.Y);
                            int zone = cell.QuickTableEditingInfo.GetZone(pt);
                            cell.QuickTableEditingInfo.ActiveZone = zone;
                            this.BeginEdit(cell.QuickTableEditingInfo, cell, rows[hitTestInfo.RowIndex]);
                            return;
                        }
                    }
                }
            }
            else if (_selectionType != TableSelectionType.AlwaysSelect)
            {
                // A press that hits no row clears the selection unless the mode is AlwaysSelect.
                Selected.Clear();
            }
            
        }
        #endregion

        /// <summary>
        /// Gives information about table zone and column/row indexes for specified point
        /// </summary>
        /// <param name="pt">Point on canvas to test</param>
        /// <returns>TableHitTestInfo object</returns>
        public TableHitTestInfo HitTest(Point pt)
        {
            // The zone keeps its initial value unless the header or a scroll bar area matches.
            // Column and row lookup runs only when the zone is still Table.
            TableHitTestInfo hitTestInfo = new TableHitTestInfo();
            try
            {
                if (headerRectangle.Contains(pt))
                {
                    hitTestInfo.Zone = TableZone.Header;
                    for (int i = 0; i < Columns.Count; i++)
                    {
                        if (columns[i].visible && !columns[i].Hidden)
                        {
                            if (Columns[i].HeaderDisplayRect.Contains(pt))
                            {
                                hitTestInfo.ColumnIndex = i;
                                // The filter rectangle wins over the boundary checks. A point
                                // within 3 pixels of a header's right edge is a resize grip for
                                // that column.
                                if (columns[i].FilterRect.Contains(pt))
                                {
                                    hitTestInfo.Zone = TableZone.HeaderFilter;
                                }
                                else if (Math.Abs(columns[i].HeaderDisplayRect.Right - pt.X) <= 3)
                                {
                                    hitTestInfo.Zone = TableZone.HeaderGrid;
                                }
                                else if ((Math.Abs(columns[i].HeaderDisplayRect.Left - pt.X) <= 3 && i != firstVisibleColumnIndex))
                                {
                                    // A point within 3 pixels of a header's left edge is reported
                                    // against the previous visible column. For a boundary at X
                                    // 300, a point at X 302 in the right-hand header resizes the
                                    // left-hand column. The first visible column has no left grip.
                                    hitTestInfo.Zone = TableZone.HeaderGrid;
                                    TableColumn tc = GetPreviousVisibleColumn(columns[i], TableRowType.Visible);
                                    if (tc != null) hitTestInfo.ColumnIndex = tc.Index;
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (isVerticalScrollVisible && !HideScrollBar)
                    {
                        if (verticalScrollActiveZone.Contains(pt))
                        {
                            hitTestInfo.Zone = TableZone.VerticalScrollActiveZone;
                        }
                        else if (verticalScrollRectangle.Contains(pt))
                        {
                            hitTestInfo.Zone = TableZone.VerticalScroll;
                        }
                    }
                }

                // The horizontal scroll areas are tested last, so they override any zone found
                // above.
                if (isHorizontalScrollVisible && !HideScrollBar)
                {
                    if (horizontalScrollActiveZone.Contains(pt))
                    {
                        hitTestInfo.Zone = TableZone.HorizontalScrollActiveZone;
                    }
                    else if (horizontalScrollRectangle.Contains(pt))
                    {
                        hitTestInfo.Zone = TableZone.HorizontalScroll;
                    }
                }

                if (hitTestInfo.Zone == TableZone.Table)
                {
                    for (int i = 0; i < Columns.Count; i++)
                    {
                        if (columns[i].visible && !columns[i].Hidden && pt.X >= Columns[i].HeaderDisplayRect.Left && pt.X <= Columns[i].HeaderDisplayRect.Right)
                        {
                            hitTestInfo.ColumnIndex = i;
                            // With Grid resize type, a point less than 4 pixels left or right of a
                            // column's right edge becomes the Grid zone. At distance 3 it is Grid,
                            // and at 4 it stays Table.
                            if (resizeColumnType != TableResizeColumnType.Grid || Math.Abs(pt.X - Columns[i].HeaderDisplayRect.Right) >= 4)
                                break;
                            hitTestInfo.Zone = TableZone.Grid;
                            break;
                        }
                    }
                    // The row search starts at GetFirstScrolledRow and takes the first row whose
                    // rectangle contains the point and which is visible, visible by grouping and
                    // visible by search.
                    for (int i = GetFirstScrolledRow(); i < rows.Count; i++)
                    {
                        if (rows[i].Visible && rows[i].VisibleByGrouping && rows[i].VisibleBySearching && rows[i].DisplayRectangle.Contains(pt))
                        {
                            hitTestInfo.RowIndex = i;
                            hitTestInfo.GroupedRow = rows[i] is TableGroupRow;
                            break;
                        }
                    }
                }
            }
            catch
            {
            }
            // Any exception is swallowed, and the info found so far is returned.
            return hitTestInfo;
        }

        /// <summary>
        /// Walks sortedColumns backwards from col and returns the nearest column that is visible
        /// and not Hidden. It returns null when there is none or when visible is not
        /// TableRowType.Visible.
        /// </summary>
        private TableColumn GetPreviousVisibleColumn(TableColumn col, TableRowType visible)
        {
            TableColumn result = null;
            if (visible == TableRowType.Visible)
            {
                for (int i = sortedColumns.IndexOf(col) - 1; i >= 0; i--)
                {
                    if (sortedColumns[i].visible && !sortedColumns[i].Hidden)
                    {
                        return sortedColumns[i];
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Keeps the sticky row in step with a new first visible row. An index above 0 stores that
        /// row and its index, while 0 or less clears both. Exceptions such as an index out of range
        /// are swallowed.
        /// </summary>
        private void CheckStick(int newfScr)
        {
            try
            {
                if (UseSticking && newfScr > 0)
                {
                    stickItem = rows[newfScr];
                    stickIndex = newfScr;
                }
                else
                {
                    stickItem = null;
                    stickIndex = 0;
                }
            }
            catch
            {
            }
        }

        private void changeVScrollLeft(int dx)
        {
            // dx is scaled down by 겫견 and truncated to an int, then 겫겦 plus dx is clamped to the
            // range 0 to 겫걁. With 겫견 1, 겫겦 10, 겫걁 50 and dx -15 the result is 0.
            dx = (int)(dx / 겫견);
            int fLS = 겫겦;
            if (겫겦 + dx < 0)
            {
                fLS = 0;
            }
            else if (겫겦 + dx > 겫걁)
            {
                fLS = 겫걁;
            }
            else
            {
                fLS += dx;
            }
            // The value is written and a repaint requested only when the clamped result differs.
            if (fLS != 겫겦)
            {
                겫겦 = fLS;
                Buffer.IsDirty = true;
            }
        }

        /// <summary>
        /// Setting a positive limit trims rows at once. While the count of rows visible by filter
        /// exceeds the limit, the last visible row is removed from the id map and the row list,
        /// then disposed. A count of 103 with a limit of 100 removes three rows.
        /// </summary>
        public int RowsLimit
        {
            get
            {
                return fRowsLimit;
            }
            set
            {
                fRowsLimit = value;
                int cnt = GetRowsCount(TableRowType.VisibleByFilter);
                if (fRowsLimit > 0 && cnt > fRowsLimit)
                {
                    // The lock on m_TableRows is the same one RemoveItem takes, so trimming and
                    // removal do not interleave.
                    lock (m_TableRows)
                    {
                        while (cnt > fRowsLimit)
                        {
                            TableRow temp = LastVisibleRow;
                            m_TableRows.Remove(temp.item.ItemId);
                            rows.Remove(LastVisibleRow);
                            temp.Dispose();
                            cnt--;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first row with Visible set, or null when there is none.
        /// </summary>
        private TableRow FirstVisibleRow => rows.FirstOrDefault(r => r.Visible);

        /// <summary>
        /// Scans from the end and returns the last row with Visible set, or null.
        /// </summary>
        private TableRow LastVisibleRow
        {
            get
            {
                for (int i = this.rows.Count - 1; i >= 0; i--)
                {
                    if (this.rows[i].Visible)
                    {
                        return this.rows[i];
                    }
                }
                return null;
            }
        }

        private void CheckColumnVisibility(TableRow row, List<TableColumn> columns)
        {
        }

        /// <summary>
        /// Removes the row with the given id under the m_TableRows lock. An unknown id returns null
        /// and changes nothing. The returned row has already been disposed.
        /// </summary>
        public TableRow RemoveItem(string id)
        {
            TableRow tempRow = null;
            lock (m_TableRows)
            {
                if (m_TableRows.TryGetValue(id, out tempRow))
                {
                    m_TableRows.Remove(id);
                    rows.Remove(tempRow);

                    if (fGroupIndex != -1)
                    {
                        // The group key is the formatted value of the grouping column, with null
                        // as the empty string. A group row left with no children is removed,
                        // disposed and dropped from m_GroupRows.
                        string fGroupValue = tempRow.cells[fGroupIndex].FormattedValue ?? string.Empty;
                        if (m_GroupRows.TryGetValue(fGroupValue, out TableGroupRow gRow))
                        {
                            gRow.ChildRows.Remove(tempRow);
                            if (gRow.ChildRows.Count == 0)
                            {
                                rows.Remove(gRow);
                                gRow.Dispose();
                                m_GroupRows.Remove(fGroupValue);
                            }
                        }
                    }

                    // While drawing is suspended, selection cleanup, the selection event and
                    // repaint flags are skipped.
                    if (!suspendDrawing)
                    {
                        if (Selected.Contains(id))
                        {
                            Selected.Remove(id);
                            FireSelectEvent();
                        }
                        tableUpdatedAction = CheckCurrentScrollBar;
                        Buffer.IsDirty = true;
                        NeedUpdateInfo = true;
                    }

                    // The row is disposed only after all lookups are done, then coloring alert
                    // caches for the id are cleared and OnRowRemoved is raised inside the lock.
                    tempRow.Dispose();
                    this.ClearAlertsCache(id);

                    this.OnRowRemoved?.Invoke();
                }
            }
            return tempRow;
        }

        /// <summary>
        /// Asks each coloring alert to drop cached data for the removed id. Exceptions are
        /// swallowed so a failing alert does not stop the removal.
        /// </summary>
        private void ClearAlertsCache(string id)
        {
            try
            {
                for (int i = 0; i < alerts.Count; i++)
                {
                    if (alerts[i].IsColoringAlert)
                    {
                        ((TableAlert)(object)alerts[i]).ClearCache(id);
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Raised once per row removed through RemoveItem, while the m_TableRows lock is held.
        /// </summary>
        public event Action OnRowRemoved;

        /// <summary>
        /// Backed by useVisibleRowsCountForRowsLimit. Setting it does not reapply RowsLimit.
        /// </summary>
        public bool UseVisibleRowsForRowsLimit
        {
            get
            {
                return useVisibleRowsCountForRowsLimit;
            }
            set
            {
                this.useVisibleRowsCountForRowsLimit = value;
            }
        }
    }
}
