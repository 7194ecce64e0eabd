/*
 * Handles editing, column setup, sorting and scrolling for the table. The public events store
 * their subscribers in private delegate fields, and BeginEdit and BeginEditGroupRow invoke those
 * fields when a checkbox, link, button or edit plugin is activated. Initialize first empties rows
 * and columns through ClearAll, then builds one column per column definition and rebuilds the
 * header context menu, whose clicks toggle column visibility. EnsureVisibleRow moves
 * firstVisibleRow, and CheckIndex clamps every new start against visibleRowsCount and the 겫검 count
 * that RecalcStartingRow derives from Height. Each change asks for a redraw by setting
 * Buffer.IsDirty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.DataBinding.Extensions;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    public partial class Table : Renderer, IDisposable, ICustomizable, IColumnDefinitionProvider
    {
        /// <summary>
        /// BeginEdit raises this for checkbox cells with the toggled value as newValue and -1 as
        /// bestBidOrAskPrice.
        /// </summary>
        public delegate void EditItemHandler(Table table, TableItem item, int fieldIndex, object newValue, double bestBidOrAskPrice);
        /// <summary>
        /// Raised for links with an active zone and for drawn buttons, with the cell's position in
        /// row.cells as fieldIndex.
        /// </summary>
        public delegate void ButtonClickedItemHandler(TableItem item, int fieldIndex);
        /// <summary>
        /// EnsureVisibleRow raises this before scrolling when no grouping is set; a handler that
        /// sets Processed on the params stops the table's own scroll.
        /// </summary>
        public delegate void QuickTableBeforeScrollingHandler(Table sender, QuickTableScrollingParams Params);

        public event Func<TableGroupRow, int, bool> AllowGroupRowEditingInfo
        {
            add { groupRowFilter += value; }
            remove { groupRowFilter -= value; }
        }

        public event Func<TableGroupRow, int, object> GetValueForGroupRowEditingInfo
        {
            add { groupRowValueSelector += value; }
            remove { groupRowValueSelector -= value; }
        }

        public event EditItemHandler AfterEditItem
        {
            add { editItemHandler += value; }
            remove { editItemHandler -= value; }
        }

        public event ButtonClickedItemHandler AfterButtonItem
        {
            add { buttonClickedItemHandler += value; }
            remove { buttonClickedItemHandler -= value; }
        }

        /// <summary>
        /// Subscribers go into groupRowCreatedAction, which BeginEditGroupRow invokes with the
        /// group row and column index when a drawn checkbox or button is activated.
        /// </summary>
        public event Action<TableGroupRow, int> AfterGroupRowButtonItem
        {
            add { groupRowCreatedAction += value; }
            remove { groupRowCreatedAction -= value; }
        }

        /// <summary>
        /// Subscribers go into cellTooltipSelector; when it is set, BeginEdit seeds the edit plugin
        /// with its result instead of cell.Value, and with several subscribers only the last one's
        /// return value is used.
        /// </summary>
        public event Func<TableCell, TableRow, object> ProcessCellValueBeforeEdit
        {
            add { cellTooltipSelector += value; }
            remove { cellTooltipSelector -= value; }
        }

        /// <summary>
        /// A plain flag: setting it opens or closes nothing. EndEdit clears it, and ClearAll reads
        /// it to decide whether to end an edit first.
        /// </summary>
        public bool IsEditing {
            get
            { return isEditing; }
            set {
                isEditing = value;
            }
        }

        /// <summary>
        /// Picks colors in priority order: disabled, then hovered, then normal, where hovered means
        /// buttonRect contains lastMouseLocation. Glyph-only buttons draw info.ButtonGlyph in the
        /// icon font centered in buttonRect and return early; all other buttons take a style from
        /// ButtonColor and draw a framed button into drawRect.
        /// </summary>
        private void DrawEditingButton(Graphics g, TableEditingInfo info, Rectangle buttonRect, bool isSelected, Font font, string text, StringFormat format, Rectangle drawRect)
        {
            bool isHovered = buttonRect.Contains(lastMouseLocation);

            if (info.OnlyImageForButton)
            {
                // A null CustomGlyphButtonStyle falls back to defaultSelectButtonStyle.
                TableItemStyle glyphStyle = info.CustomGlyphButtonStyle ?? defaultSelectButtonStyle;
                Color glyphColor;
                // The glyph branch uses isSelected alone, while the framed branch below also
                // requires a TableSelectionType other than None.
                if (isSelected)
                {
                    if (info.IsDisabled)
                        glyphColor = glyphStyle.SelectedFontDisabled;
                    else if (isHovered)
                        glyphColor = glyphStyle.SelectedFontHovered;
                    else
                        glyphColor = glyphStyle.SelectedFontNormal;
                }
                else
                {
                    if (info.IsDisabled)
                        glyphColor = glyphStyle.FontDisabled;
                    else if (isHovered)
                        glyphColor = glyphStyle.FontHovered;
                    else
                        glyphColor = glyphStyle.FontNormal;
                }
                g.DrawString(info.ButtonGlyph, Resources.Fonts.IconsFont12, new SolidBrush(glyphColor), buttonRect, StringFormatCenterCenter);
                return;
            }

            TableButtonItemStyle style;
            // Any ButtonColor other than Buy, Sell or Warning gets defaultButtonStyle.
            switch (info.ButtonColor)
            {
                case TableEditingInfoButtonColor.Buy:
                    style = buyButtonStyle;
                    break;
                case TableEditingInfoButtonColor.Sell:
                    style = sellButtonStyle;
                    break;
                case TableEditingInfoButtonColor.Warning:
                    style = warningButtonStyle;
                    break;
                default:
                    style = defaultButtonStyle;
                    break;
            }

            Color backColor;
            Color borderColor;
            Color foreColor;
            // With TableSelectionType None, a selected row still draws its button with the
            // unselected palette.
            if (isSelected && TableSelectionType != TableSelectionType.None)
            {
                if (info.IsDisabled)
                {
                    backColor = style.SelectedBackGroundColorDisabled;
                    borderColor = style.SelectedBorderColorDisabled;
                    foreColor = style.SelectedFontDisabled;
                }
                else if (isHovered)
                {
                    backColor = style.SelectedBackGroundColorHover;
                    borderColor = style.SelectedBorderColorHover;
                    foreColor = style.SelectedFontHovered;
                }
                else
                {
                    backColor = style.SelectedBackGroundColorNormal;
                    borderColor = style.SelectedBorderColorNormal;
                    foreColor = style.SelectedFontNormal;
                }
            }
            else
            {
                if (info.IsDisabled)
                {
                    backColor = style.BackGroundColorDisabled;
                    borderColor = style.BorderColorDisabled;
                    foreColor = style.FontDisabled;
                }
                else if (isHovered)
                {
                    backColor = style.BackGroundColorHover;
                    borderColor = style.BorderColorHover;
                    foreColor = style.FontHovered;
                }
                else
                {
                    backColor = style.BackGroundColorNormal;
                    borderColor = style.BorderColorNormal;
                    foreColor = style.FontNormal;
                }
            }
            GraphToolsRender.DrawButton(g, drawRect, text, font, new SolidBrush(backColor), new Pen(borderColor), foreColor, format, 1);
        }

        /// <summary>
        /// Draws a plain checkbox through GraphToolsRender from position and state; when
        /// DrawCheckBoxAsRadioButton is true nothing is drawn here.
        /// </summary>
        public static void PaintCheckBox(Graphics g, Rectangle checkBoxPosition, bool enabled, CheckState checkState, bool SellHovered = false, bool DrawCheckBoxAsRadioButton = false)
        {
            if (!DrawCheckBoxAsRadioButton)
                GraphToolsRender.PaintCheckBox(g, checkBoxPosition, checkState);
        }

        /// <summary>
        /// Overridable hook; the base table allows every column swap, and the next hook allows
        /// every column resize.
        /// </summary>
        protected virtual bool IsSwitchingColumnsValid(int index1, int index2)
        {
            return true;
        }

        protected virtual bool IsResizingColumnAllowed(int columnIndex)
        {
            return true;
        }

        /// <summary>
        /// Counts rows under a different visibility rule per type. Visible needs Visible,
        /// VisibleByGrouping and VisibleBySearching; VisibleByFilter needs only Visible; Displayed
        /// uses IsDisplayed; CountFiltered skips group rows and ignores grouping. A collapsed
        /// group's child with Visible true and VisibleByGrouping false counts for VisibleByFilter
        /// and CountFiltered but not for Visible. Any other type returns 0.
        /// </summary>
        public int GetRowsCount(TableRowType rowType)
        {
            var res = 0;
            if (rowType == TableRowType.Visible)
            {
                for (int i = 0; i < rows.Count; i++)
                {
                    if (rows[i].Visible && rows[i].VisibleByGrouping && rows[i].VisibleBySearching)
                        ++res;
                }
            }
            else if (rowType == TableRowType.VisibleByFilter)
            {
                for (int i = 0; i < rows.Count; i++)
                {
                    if (rows[i].Visible)
                        ++res;
                }
            }
            else if (rowType == TableRowType.Displayed)
            {
                for (int i = 0; i < rows.Count; i++)
                {
                    if (rows[i].IsDisplayed)
                        ++res;
                }
            }
            else if (rowType == TableRowType.CountFiltered)
            {
                for (int i = 0; i < rows.Count; i++)
                {
                    if (!(rows[i] is TableGroupRow) && rows[i].Visible && rows[i].VisibleBySearching)
                        ++res;
                }
            }
            return res;
        }

        /// <summary>
        /// Reads and writes 겫겙 directly, with no redraw or other side effect.
        /// </summary>
        public bool NoDataMode
        {
            get
            {
                return 겫겙;
            }
            set
            {
                겫겙 = value;
            }
        }
        /// <summary>
        /// Integer division drops a partial row: Height 410 and 겫겷 20 give 20, or 19 when 겫겸 is
        /// set. AdjustStartingRow then realigns the start to the new count.
        /// </summary>
        private void RecalcStartingRow()
        {
            겫검 = Height / 겫겷 - (겫겸 ? 1 : 0);
            AdjustStartingRow();
        }

        public void CallColumnVisibleChanged(int index)
        {
            ColumnVisibleChangedHandler?.Invoke(this, index);
        }

        /// <summary>
        /// Only a bool argument updates 겫겣; any other value keeps the true that BeginEdit set.
        /// Closes the window of 겫걄 when it is a Plugin, then clears IsEditing.
        /// </summary>
        public void EndEdit(object applyObj)
        {
            if (applyObj is bool apply)
                겫겣 = apply;

            Plugin plugin = 겫걄 as Plugin;
            if (plugin != null)
                plugin.Window.Close(PluginClosingContext.Unknown);

            IsEditing = false;
        }

        /// <summary>
        /// Sets 겫겣 to true before anything else. EditPlugin opens a plugin through an application
        /// command; checkboxes, links and buttons act at once. Every path returns null.
        /// </summary>
        public Renderer BeginEdit(TableEditingInfo info, TableCell cell, TableRow row)
        {
            겫겣 = true;

            if (info != null && info.ControlType == ControlType.EditPlugin)
            {
                SettingItem settingItem = info.GetSettingItem();
                // The plugin opens at the cell's screen position, raised 2 pixels, and is at least
                // 70 wide and exactly 30 tall: a 50-wide cell gives 70x30, a 120-wide cell gives
                // 120x30.
                Point location = PointToScreen(cell.DisplayRectangle.X, cell.DisplayRectangle.Y);
                location.Y -= 2;

                if (cellTooltipSelector != null)
                    settingItem.Value = cellTooltipSelector.Invoke(cell, row);
                else
                    settingItem.Value = cell.Value;

                // The command carries callbacks that close over info, cell and row: the applied
                // value goes to OnEditPluginValueApplied, and the opened plugin goes to
                // OnEditPluginOpened.
                Application.Instance.SendCommand(new ApplicationCommandOpenPlugin
                {
                    Name = j.ll.걳걱(),
                    Parameters = new PluginParameters()
                        .Add(j.ll.걉(), settingItem)
                        .Add(j.ll.겵(), location)
                        .Add(j.ll.겕겥(), new Size(Math.Max(cell.DisplayRectangle.Width, 70), 30))
                        .Add(j.ll.걼겓(), new Action<object>(value => OnEditPluginValueApplied(value, info, cell, row))),
                    CommandCallback = plugin => OnEditPluginOpened(plugin, info, cell, row)
                });
            }

            // After an EditPlugin command is sent, none of the branches below match, so execution
            // falls through to the final return null.
            if (info == null)
                return null;

            if (info.ControlType == ControlType.CheckBox)
            {
                // Requires cell.Value to be a boxed bool, since the cast throws otherwise. The
                // handler gets the negated value, while the command still gets the old cell.Value.
                editItemHandler?.Invoke(this, row.item, row.cells.IndexOf(cell), !(bool)cell.Value, -1);
                info.TryExecuteCommand(new TableCommandParameters(this, row, cell.Value));
                return null;
            }

            if (info.ControlType == ControlType.Link)
            {
                // A link acts only when its ActiveZone is not -1; the command receives the row
                // item's DataObject, or null.
                if (cell.QuickTableEditingInfo.ActiveZone != -1)
                {
                    buttonClickedItemHandler?.Invoke(row.item, row.cells.IndexOf(cell));
                    info.TryExecuteCommand(new TableCommandParameters(this, row, row?.item?.DataObject));
                }
                return null;
            }

            if (info.ControlType == ControlType.Button)
            {
                // An undrawn button ignores the click. A drawn one fires the handler and command,
                // then sets IsButtonEditItem.
                if (info.IsDrawControl)
                {
                    buttonClickedItemHandler?.Invoke(row.item, row.cells.IndexOf(cell));
                    info.TryExecuteCommand(new TableCommandParameters(this, row, row?.item?.DataObject));
                    IsButtonEditItem = true;
                }
                return null;
            }

            return null;
        }

        /// <summary>
        /// Same pattern for group rows, passing null as command data. Only drawn checkboxes and
        /// buttons act, and only buttons set IsButtonEditItem.
        /// </summary>
        public Renderer BeginEditGroupRow(TableEditingInfo info, int index, TableGroupRow row)
        {
            if (info == null)
                return null;

            if (info.ControlType == ControlType.CheckBox)
            {
                if (info.IsDrawControl)
                {
                    groupRowCreatedAction?.Invoke(row, index);
                    info.TryExecuteCommand(new TableCommandParameters(this, row, null));
                }
                return null;
            }

            if (info.ControlType == ControlType.Button)
            {
                if (info.IsDrawControl)
                {
                    groupRowCreatedAction?.Invoke(row, index);
                    info.TryExecuteCommand(new TableCommandParameters(this, row, null));
                    IsButtonEditItem = true;
                }
                return null;
            }

            return null;
        }

        public void ClearAll()
        {
            // m_TableRows is replaced with a new empty dictionary before the edit ends and rows
            // are disposed.
            m_TableRows = new Dictionary<string, TableRow>();
            if (IsEditing)
                EndEdit(false);
            // Drawing is suspended while rows are disposed and lists are emptied, and is
            // re-enabled before the buffer is marked dirty.
            SuspendDrawing = true;
            try
            {
                for (int i = 0; i < rows.Count; i++)
                {
                    // An exception from any Dispose ends the loop silently; rows.Clear below still
                    // removes every row.
                    rows[i].Dispose();
                }
            }
            catch
            {
            }
            if (alerts != null)
            { alerts.ClearCache(); }
            rows.Clear();
            firstVisibleRow = 0;
            m_GroupRows.Clear();
            _rowsCache.Clear();
            SuspendDrawing = false;
            Buffer.IsDirty = true;
            NeedUpdateInfo = true;
            LastMouseDownInfo = null;
            stickItem = null;
            stickIndex = 0;
            // After all state is reset, 겫겜 is invoked when set.
            겫겜?.Invoke();
        }

        /// <summary>
        /// Rebuilds the menu from scratch, ordering a copy of columns with
        /// TableColumnInMenuComparer so the real column order stays unchanged. Hidden columns and
        /// columns with VisibleInHeaderContextMenu false are skipped; each item's check mark
        /// mirrors Visible. Any exception is swallowed and leaves the menu partly built.
        /// </summary>
        public virtual void UpdateHeaderContextMenu()
        {
            try
            {
                HeaderContextMenu.Items.Clear();

                List<TableColumn> sortedByColumnMenu = new List<TableColumn>(columns);
                sortedByColumnMenu.Sort(new TableColumnInMenuComparer());

                for (int i = 0; i < sortedByColumnMenu.Count; i++)
                {
                    if (!sortedByColumnMenu[i].Hidden && sortedByColumnMenu[i].VisibleInHeaderContextMenu)
                    {
                        var item = new NativeMenuItem
                        {
                            Text = sortedByColumnMenu[i].HeaderText,
                            Tag = sortedByColumnMenu[i],
                            IsCheckable = true,
                            Checked = sortedByColumnMenu[i].Visible,
                            Action = HeaderContextMenu_ItemClicked,
                            ClickType = NativeMenuClickType.Classic
                        };

                        // A column marked beginGroup gets a separator placed before its item.
                        if (sortedByColumnMenu[i].beginGroup)
                            HeaderContextMenu.Items.Add(new NativeMenuSeparator());

                        HeaderContextMenu.Items.Add(item);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Keeps at least one column shown. When only one visible, non-hidden column remains and
        /// the click left its item unchecked, the item is checked again and nothing changes.
        /// Otherwise the tagged column's visibility is flipped.
        /// </summary>
        protected virtual void HeaderContextMenu_ItemClicked(NativeMenuItem item)
        {
            if (item == null)
                return;

            int countOfVisibleColumn = Enumerable.Where(Enumerable.Where(columns, i => i.visible), c => !c.Hidden).Count();
            if (countOfVisibleColumn == 1 && !item.Checked)
            {
                item.Checked = true;
                return;
            }

            if (item.Tag != null)
            {
                TableColumn column = item.Tag as TableColumn;
                if (column != null)
                {
                    // Reads the field visible but writes through the Visible property, then copies
                    // the result back to the menu item.
                    column.Visible = !(column.visible);
                    item.Checked = column.Visible;
                    Buffer.IsDirty = true;
                }
            }
        }

        public event QuickTableBeforeScrollingHandler BeforeScrollingRow
        {
            add { beforeScrollingHandler += value; }
            remove { beforeScrollingHandler -= value; }
        }

        /// <summary>
        /// Stores the item, then clears rows and columns; a null item leaves the table empty. One
        /// column is built for each of ColumnCount. A null definition still adds a default column
        /// and stores null in ColumnDefinitions at the same index.
        /// </summary>
        public void Initialize(TableItem item, object app)
        {
            AssociatedItem = item;
            this.ClearAll();
            Columns.Clear();

            if (item == null)
                return;

            int columnNumber = item.ColumnCount;
            ColumnDefinitions = new TableColumnDefinition[columnNumber];
            for (int i = 0; i < columnNumber; i++)
            {
                var column = new TableColumn(this);
                TableColumnDefinition definition = item.GetColumnDefinition(i);
                ColumnDefinitions[i] = definition;
                if (definition != null)
                {
                    column.beginGroup = definition.BeginGroup;
                    column.MenuIndex = definition.MenuIndex;
                    column.HeaderText = definition.HeaderText;
                    column.HeaderKey = definition.HeaderKey;
                    column.FormulaKey = definition.FormulaKey;
                    column.Width = definition.Width;
                    column.visible = definition.Visible;
                    column.Hidden = definition.Hidden;
                    column.ToolTipHeaderText = definition.HeaderToolTip;
                    column.ShowTotal = definition.ShowTotal;
                    column.EmptyValue = definition.EmptyValue;

                    // Double, Int and Long sort numerically and align right; DateTime sorts by
                    // date with the default alignment; any other type sorts as text.
                    switch (definition.ColumnType)
                    {
                        case TableComparingType.Double:
                        case TableComparingType.Int:
                        case TableComparingType.Long:
                            column.SortRule = AdvancedDataGridViewTextBoxColumnSortRule.Numeric;
                            column.ContentAlignment = DataGridViewContentAlignment.MiddleRight;
                            break;
                        case TableComparingType.DateTime:
                            column.SortRule = AdvancedDataGridViewTextBoxColumnSortRule.Date;
                            break;
                        default:
                            column.SortRule = AdvancedDataGridViewTextBoxColumnSortRule.Text;
                            break;
                    }
                    column.AllowGrouping = definition.AllowGrouping;
                    column.AutoGenerated = definition.AutoGenerated;
                }
                // DisplayIndex follows definition order, so column i shows in position i.
                column.DisplayIndex = i;
                Columns.Add(column);
            }
            // Runs once after all columns exist, so forced-update columns, sort columns and the
            // menu all see the full set.
            this.UpdateForceUpdateColumns();
            this.UpdateSortedColumns();
            this.UpdateHeaderContextMenu();
        }

        public void EnsureVisibleRow(TableRow row)
        {
            if (row == null)
                return;

            // A row that is not the last one and is already in _rowsCache needs no scrolling.
            if (rows.IndexOf(row) != rows.Count - 1
                && _rowsCache.Contains(row))
                return;

            // Counts visible rows up to and including the target, and tracks the last group row at
            // or before it. VisibleBySearching is not checked here. A row missing from rows counts
            // every visible row.
            TableGroupRow group = null;
            int visibleIndex = 0;
            for (int i = 0; i < rows.Count; ++i)
            {
                if (rows[i] is TableGroupRow)
                    group = (TableGroupRow)rows[i];
                if (rows[i].Visible && rows[i].VisibleByGrouping)
                    ++visibleIndex;

                if (rows[i] == row)
                    break;
            }

            if (visibleIndex == -1)
                return;

            // Turns the count into a zero-based position: a target that is the third visible row
            // gives visibleIndex 3 and newIndex 2.
            int newIndex = visibleIndex - 1;
            // fGroupIndex -1 means no grouping. Scrolling up puts the row at the top of the view,
            // scrolling down aligns it to the bottom, and a BeforeScrollingRow handler can take
            // over either way.
            if (fGroupIndex == -1)
            {
                if (newIndex < firstVisibleRow)
                {
                    QuickTableScrollingParams Params = null;
                    // Params is assigned inside the argument list, so with no subscribers it still
                    // holds the new object, and Processed stays as constructed.
                    beforeScrollingHandler?.Invoke(this, Params = new QuickTableScrollingParams(direction: true));
                    if (Params == null || !Params.Processed)
                    {
                        int Index = newIndex;
                        if (CheckIndex(ref Index))
                        {
                            firstVisibleRow = Index;
                            Buffer.IsDirty = true;
                        }
                    }
                }
                else
                {
                    QuickTableScrollingParams Params = null;
                    beforeScrollingHandler?.Invoke(this, Params = new QuickTableScrollingParams(direction: false));
                    if (Params == null || !Params.Processed)
                    {
                        // Puts the row at the bottom of the view before CheckIndex clamps it. With
                        // newIndex 30 and 겫검 10 this gives 21, or 22 when !HideTotal && ShowTotal holds.
                        int Index = newIndex - 겫검 + (!HideTotal && ShowTotal ? 2 : 1);
                        if (CheckIndex(ref Index))
                        {
                            firstVisibleRow = Index;
                            Buffer.IsDirty = true;
                        }
                    }
                }
            }
            else
            {
                // With grouping, no scrolling event is raised and the table always scrolls itself.
                int Index = newIndex;
                if (Index < firstVisibleRow)
                {
                    if (CheckIndex(ref Index))
                    {
                        firstVisibleRow = Index;
                        Buffer.IsDirty = true;
                    }
                }
                else
                {
                    Index++;
                    // This reduces to Index - 겫검: newIndex 30 becomes 31, and with 겫검 10 the new
                    // start is 21.
                    int newStartingRow = firstVisibleRow + (Index - firstVisibleRow - 겫검);
                    if (CheckIndex(ref newStartingRow))
                    {
                        firstVisibleRow = newStartingRow;
                        Buffer.IsDirty = true;
                    }
                }
                // Expands the nearest group at or before the target so the row is revealed.
                if (group != null && !group.Expanded)
                {
                    group.Toggle();
                    Buffer.IsDirty = true;
                }
            }
        }

        private bool CheckIndex(ref int index)
        {
            // bufferedDelta is 0, 1 or 2: one for a shown total row and one more when the
            // horizontal scrollbar is visible.
            int footerDelta = (!HideTotal && ShowTotal) ? 1 : 0;
            int bufferedDelta = footerDelta;
            if (isHorizontalScrollVisible)
            {
                bufferedDelta++;
            }

            // Caps the start so index + 겫검 never exceeds visibleRowsCount + bufferedDelta. With visibleRowsCount = 100, one
            // delta and 겫검 = 20, any larger index becomes 81. The floor at zero runs after the
            // cap, so the result is 0 when 겫검 exceeds the cap.
            if (index + 겫검 >= visibleRowsCount + bufferedDelta)
            {
                index = visibleRowsCount + bufferedDelta - 겫검;
            }
            if (index < 0)
            {
                index = 0;
            }

            // The clamped value is written back through ref even when false is returned. True
            // means only that it differs from firstVisibleRow.
            if (firstVisibleRow != index)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Drops keys in Selected that have no entry in m_TableRows, then reapplies formatting
        /// unless the table is disposed. An empty Selected returns without formatting.
        /// </summary>
        private void AdjustSortingItems()
        {
            if (Selected.Count == 0)
                return;
            // An empty m_TableRows clears every key in Selected at once.
            if (m_TableRows.Count == 0)
            {
                Selected.Clear();
            }
            else
            {
                // Stale keys are collected first so that removing them does not shift the indices
                // of the loop reading Selected.
                List<string> l_sortingAux = new List<string>();
                for (int i = 0; i < Selected.Count; i++)
                {
                    if (!m_TableRows.ContainsKey(Selected[i]))
                    {
                        l_sortingAux.Add(Selected[i]);
                    }
                }
                for (int i = 0; i < l_sortingAux.Count; i++)
                {
                    Selected.Remove(l_sortingAux[i]);
                }
            }
            if (!isDisposed)
            {
                ApplyFormatting();
            }
        }

        /// <summary>
        /// A return inside try also skips the Buffer.IsDirty line below. A swallowed exception
        /// keeps the old order, but the buffer is still marked dirty.
        /// </summary>
        public void Resort()
        {
            try
            {
                // Nothing is sorted while SortIndex is -1 or suspendDrawing is set.
                if (SortIndex == -1 || suspendDrawing)
                    return;
                lock (m_TableRows)
                {
                    // Sorts a copy and swaps the rows reference only after Sort completes, holding
                    // the lock on m_TableRows.
                    List<TableRow> newlstRowItems = new List<TableRow>(rows.ToArray());
                    newlstRowItems.Sort(new TableRowComparer(this));
                    rows = newlstRowItems;
                }
            }
            catch
            {
            }
            Buffer.IsDirty = true;
        }

        /// <summary>
        /// EnsureVisibleRow treats -1 as no grouping. The setter refreshes forced-update columns
        /// after every change.
        /// </summary>
        public int GroupIndex
        {
            get
            {
                return fGroupIndex;
            }
            set
            {
                fGroupIndex = value;
                this.UpdateForceUpdateColumns();
            }
        }

        /// <summary>
        /// Refills only the column at index for each non-group row, from that row's own item.
        /// </summary>
        public void FillNewVisibleColumn(int index, bool checkAlert)
        {
            for (int i = 0; i < rows.Count; i++)
            {
                var row = rows[i];

                if (row is TableGroupRow)
                    continue;

                row.FillRowByItem(row.item, new int[] { index }, checkAlert);
            }
        }

        /// <summary>
        /// Sets Width for each visible, non-hidden column and returns their sum. An exception stops
        /// the loop and returns the partial sum, and 겫걌 is cleared in every case.
        /// </summary>
        private int CalculateTotalWidth(Graphics g)
        {
            int columnsWidth = 0;
            try
            {
                for (int i = 0; i < Columns.Count; i++)
                {
                    TableColumn column = Columns[i];
                    if (!column.Hidden && column.visible)
                    {
                        // Each width is measured text plus 20 pixels, taking the largest of the
                        // header and the visible non-group rows. A 60-pixel header and a 95-pixel
                        // cell give 115. Cells are read by the column's index in Columns.
                        int columnWidth = (int)g.MeasureString(column.HeaderText, (column.Font != null) ? column.Font : Font).Width + 20;
                        if (rows.Count > 0)
                        {
                            for (int j = 0; j < rows.Count; j++)
                            {
                                TableRow item = rows[j];
                                if (item is TableGroupRow || !item.Visible)
                                    continue;

                                // Reads the cell at the column's index i in Columns, so each row's
                                // cells must line up with Columns.
                                int itemLength = (int)g.MeasureString(item.cells[i].FormattedValue, (column.Font != null) ? column.Font : Font).Width + 20;
                                if (itemLength > columnWidth)
                                {
                                    columnWidth = itemLength;
                                }
                            }
                        }
                        column.Width = columnWidth;
                        columnsWidth += (int)column.Width;
                    }
                }
                Buffer.IsDirty = true;
            }
            catch
            {
            }
            겫걌 = false;
            return columnsWidth;
        }

        /// <summary>
        /// Only sets 걠걩 and dirties the buffer; no widths are computed here.
        /// </summary>
        public void AutoWidth()
        {
            걠걩 = true;
            Buffer.IsDirty = true;
        }
    }
}
