/*
 * Paints a whole table control into a Graphics in a single pass. It lays out column widths,
 * scaling flexible columns to fill the width when Autosize is on, and draws the header cells. It
 * then draws the visible rows with per-cell brushes, fonts and inline controls, followed by grid
 * lines, group rows, the totals strip, drag, resize and hover overlays, and finally the scroll
 * bars. Along the way it writes layout back into shared state that other members of the partial
 * class read, such as each column's HeaderDisplayRect, SortingRect, FilterRect and
 * CheckBoxInHeaderRect, each row's and cell's DisplayRectangle, the scroll rectangles and thumb
 * zones, and the cache of displayed rows. Several values are read before they are recomputed later
 * in the same pass, so they carry over from the previous paint: SortingRect, FilterRect,
 * isHorizontalScrollVisible, firstVisibleColumnIndex and 겫걑.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Table;

public partial class Table
{
    /// <summary>
    /// Renders one frame and returns nothing; its output is pixels plus layout fields. The blocks
    /// run in a fixed order: columns and headers, then rows, grid lines, group rows, totals,
    /// overlays and scroll bars. Later blocks depend on rectangles stored by earlier ones, for
    /// example group totals placed by HeaderDisplayRect and the hover frame placed by a cell's
    /// DisplayRectangle. Reordering the blocks would make those reads see stale positions.
    /// </summary>
    private void 걼(Graphics graphics)
    {
        // The flag is cleared before CalculateTotalWidth runs, so the width measurement happens
        // once per time the flag is set rather than on every paint.
        if (걠걩)
        {
            걠걩 = false;
            CalculateTotalWidth(graphics);
        }

        // Clearing first wipes everything from the previous frame; every later fill and line is
        // drawn on top of this background.
        graphics.Clear(m_tableBackColor);
        var font = Font;
        var displayedRows = new List<TableRow>();
        // The visible row count is also copied into the field of the same name for other members.
        // availableHeight starts as the full control height and is reduced below if a totals strip
        // is shown.
        int visibleRowsCount = GetRowsCount(TableRowType.Visible), availableHeight = Height;
        this.visibleRowsCount = visibleRowsCount;
        // One row slot is reserved at the bottom for the totals strip, so rows and the scroll
        // calculation stop above it.
        if (!HideTotal && ShowTotal)
            availableHeight -= 겫겷;
        // Vertical scrolling is needed when more rows are visible than fit, and the header takes
        // one slot when 겫겸 is set. Example: Height 200, 겫겷 20, totals shown, so availableHeight is
        // 180, which gives 9 slots, or 8 with a header; 9 visible rows then turn the scroll bar
        // on.
        isVerticalScrollVisible = visibleRowsCount > availableHeight / 겫겷 - (겫겸 ? 1 : 0);

        // With DisableScrollFade and a visible vertical bar, the bar's width plus 2 px is taken
        // off the drawing width. The check on 겫겴 below can take the same amount off again,
        // independently.
        int tableWidth = DisableScrollFade && isVerticalScrollVisible ? Width - global::TradingPlatform.PresentationLayer.Renderers.ScrollBar.ScrollBarStyle.ScrollWidth - 2 : Width;

        if (!겫겴)
            tableWidth -= global::TradingPlatform.PresentationLayer.Renderers.ScrollBar.ScrollBarStyle.ScrollWidth + 2;

        // left is a double and is only rounded when a rectangle is built, so rounding errors do
        // not pile up across many columns. Starting at -겫겦 shifts every column left by the same
        // value that later positions the horizontal thumb.
        int top = 0;
        double left = -겫겦;

        // Both rectangles are reused for every header and cell: only X, Y and Width are rewritten
        // each time, and Height stays 겫겷.
        var textRect = new Rectangle {Height = 겫겷};
        var cellRect = new Rectangle {Height = 겫겷};

        // Height of header plus rows. Example: 10 visible rows with a header and 겫겷 20 gives 220
        // px; this bounds the background fill and the column backgrounds.
        var rowsHeight = (visibleRowsCount + (겫겸 ? 1 : 0)) * 겫겷;

        double widthRatio = 1;
        // 겫걧 is rebuilt from zero on every paint. With Autosize it ends as the summed width of
        // flexible visible columns; otherwise it is the total width of all visible columns, which
        // later drives the background width and the horizontal scroll bar.
        겫걧 = 0;

        // Autosize stretches only the flexible columns so that, together with the fixed ones, they
        // fill tableWidth. Example: tableWidth 500, one fixed column of 100 and flexible columns
        // of 100 and 100 give widthRatio (500-100)/200 = 2.0, so each flexible column is drawn 200
        // px wide.
        if (Autosize)
        {
            double fixedWidth = 0;
            for (int columnIndex = 0; columnIndex < Columns.Count; columnIndex++)
                if (columns[columnIndex].visible && !Columns[columnIndex].Hidden)
                    if (columns[columnIndex].FixedWidth)
                        fixedWidth += Columns[columnIndex].Width;
                    else
                        겫걧 += Columns[columnIndex].Width;

            // With no flexible visible columns the ratio becomes 0 instead of dividing by zero.
            // There are then no flexible widths to scale, so the ratio has no effect.
            if (겫걧 == 0)
                widthRatio = 0;
            else
                widthRatio = (tableWidth - fixedWidth) / 겫걧;
        }
        else
        {
            // Without Autosize the ratio stays 1, so columns keep their own widths and the table
            // may be wider than the control, which is what enables the horizontal scroll bar
            // later.
            for (int columnIndex = 0; columnIndex < Columns.Count; columnIndex++)
                if (columns[columnIndex].visible && !Columns[columnIndex].Hidden)
                    겫걧 += Columns[columnIndex].Width;
        }

        // The ratio is stored in 겫걋 for use outside this method.
        겫걋 = widthRatio;

        // The table background covers only the width of the columns and the height of header plus
        // rows. Any area to the right or below keeps the color from graphics.Clear.
        graphics.FillRectangle(resourceTableBG, 0, 0, Autosize ? tableWidth : (int)겫걧, rowsHeight);

        // The header band is filled across the whole control width, and headerRectangle is kept
        // for other members. Its Width is 0 when there is no header, so a Contains test on it
        // finds nothing.
        if (겫겸)
        {
            headerRectangle.X = 0;
            headerRectangle.Y = 0;
            headerRectangle.Height = 겫겷;
            headerRectangle.Width = tableWidth;

            graphics.FillRectangle(resourceHeaderBG, 0, 0, Width, 겫겷);
            graphics.DrawRectangle(m_headerGridColorPen, 0, 0, Width - 1, 겫겷 - 2);
        }
        else
            headerRectangle.Width = 0;

        // By default the shared sortedColumns list is drawn as is. With a frozen column, a copy is
        // made so the shared list is not changed, and the frozen column is appended last. It is
        // therefore painted after all the others, over whatever lies at the left edge.
        var columnsToDraw = sortedColumns;

        // -1 means no frozen column. The test headerRect.Right > freezedColumnWidth in the
        // grid-line pass then passes for every column.
        int freezedColumnWidth = -1;
        // Brush used to paint the frozen column's cells in the table color, so scrolled content
        // underneath does not show through.
        var freezedColumnBrush = new SolidBrush(m_tableBackColor);
        if (LeftFreezedColumn != null)
        {
            columnsToDraw = new List<TableColumn>(sortedColumns);
            columnsToDraw.Add(LeftFreezedColumn);
            freezedColumnWidth = (int)LeftFreezedColumn.Width;
        }

        double columnWidth = 0;

        TableColumn lastVisibleColumn = null;
        TableColumn firstVisibleColumn = null;

        // The header pass always computes HeaderDisplayRect for visible columns, even without a
        // header (Height 0 then). Rows, grid lines, group totals and hit tests all rely on these
        // rectangles.
        for (int columnNumber = 0; columnNumber < columnsToDraw.Count; columnNumber++)
        {
            var column = columnsToDraw[columnNumber];

            // lastVisibleColumn ends as the last visible column in drawing order. When a visible
            // frozen column is present, it is that frozen column, because it was appended last.
            if (column.visible && !column.Hidden)
            {
                lastVisibleColumn = column;
                if (firstVisibleColumn == null)
                    firstVisibleColumn = column;

                // Fixed columns keep their width and flexible ones are multiplied by widthRatio;
                // the same rule is repeated for cells and totals so everything lines up.
                if (column.FixedWidth)
                    columnWidth = column.Width;
                else
                    columnWidth = column.Width * widthRatio;

                // X comes from the rounded running position. Example: ratio 1.5 with columns of 33
                // gives lefts 0, 49.5 → 50 and 99, with widths 50 each.
                column.HeaderDisplayRect.X = (int)Math.Round(left);
                column.HeaderDisplayRect.Y = top;
                column.HeaderDisplayRect.Width = (int)Math.Round(columnWidth);

                // The frozen column is pinned at X 0 whatever the scroll offset, but left still
                // advances by its width below, so the other columns keep their scrolled places.
                if (column == LeftFreezedColumn)
                    column.HeaderDisplayRect.X = 0;

                if (겫겸)
                {
                    column.HeaderDisplayRect.Height = 겫겷;

                    SolidBrush headerBackBrush = null;

                    // Only the frozen column gets its own header fill, which hides the headers of
                    // columns scrolled beneath it.
                    if (column == LeftFreezedColumn)
                        headerBackBrush = resourceHeaderBG;

                    if (headerBackBrush != null)
                        graphics.FillRectangle(headerBackBrush, column.HeaderDisplayRect);

                    // 겫겄 pads the text on both sides; Example: 겫겄 3 and a 100 px column leave 94
                    // px for text starting 3 px in.
                    textRect.X = (int)Math.Round(left + 겫겄);
                    textRect.Y = top;
                    textRect.Width = (int)Math.Round(columnWidth - 2 * 겫겄);

                    // Headers whose text area is 10 px or less get no text, sort glyph or check
                    // box.
                    if (textRect.Width > 10)
                    {
                        var headerForeBrush = resourceHeaderText;

                        var headerFont = font;

                        if (column.HeaderFont != null)
                            headerFont = column.HeaderFont;

                        var headerFormat = em_fSf_ForAlignCenter;

                        if (column.headerContentSF != null)
                            headerFormat = column.headerContentSF;

                        // The measured width is used twice: for the format switch just below, and
                        // for the filter space check further down.
                        var headerTextSize = graphics.MeasureString(column.HeaderText, headerFont);
                        // When the header text nearly fills the column (within 20 px), the format
                        // is switched to em_fSf_ForAlignTest for this header.
                        if (headerTextSize.Width > textRect.Width - 20)
                            headerFormat = em_fSf_ForAlignTest;

                        // The 16×17 check box is vertically centered. Without header text it is
                        // also centered horizontally (half the width minus 8); with text it sits
                        // at the left of the text area.
                        if (column.ShowCheckBoxInHeader)
                        {
                            bool hasHeaderText = !string.IsNullOrEmpty(column.HeaderText);

                            column.CheckBoxInHeaderRect.X = textRect.X + (hasHeaderText ? 0 : textRect.Width / 2 - 8);
                            column.CheckBoxInHeaderRect.Y = textRect.Y + textRect.Height / 2 - 8;
                            column.CheckBoxInHeaderRect.Width = 16;
                            column.CheckBoxInHeaderRect.Height = 17;

                            // PaintCheckBox is called with the column's current
                            // CheckBoxInHeaderState; the rectangle stored just above is what
                            // clicks on the header check box can be tested against.
                            PaintCheckBox(graphics, column.CheckBoxInHeaderRect, true, column.CheckBoxInHeaderState);

                            // Text is drawn to the right of the check box only when the text area
                            // is wider than 21 px (16 + 5), shifted and narrowed by the box width.
                            if (hasHeaderText && textRect.Width > column.CheckBoxInHeaderRect.Width + 5)
                            {
                                var headerTextRect = textRect;

                                headerTextRect.X += column.CheckBoxInHeaderRect.Width;
                                headerTextRect.Width -= column.CheckBoxInHeaderRect.Width;

                                graphics.DrawString(column.HeaderText, headerFont, headerForeBrush, headerTextRect, headerFormat);
                            }
                        }
                        else
                        {
                            // Resetting to Empty keeps a check box rectangle from an earlier
                            // layout from being hit-tested on a column that no longer shows one.
                            column.CheckBoxInHeaderRect = Rectangle.Empty;

                            // Only the column whose Index equals sortIndex shows a sort glyph, in
                            // the theme accent color. The glyph choice depends on hovering over
                            // SortingRect, on 겫겋 and on Asc, and the header text then moves 15 px
                            // right to clear it.
                            if (AllowSorting && sortIndex == column.Index)
                            {
                                var sortGlyphBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.AccentColor);

                                // SortingRect is only assigned in the grid-line pass further down,
                                // so this hover test uses the rectangle stored by the previous
                                // paint.
                                if (hoveredOnColumnSorting && column.SortingRect.Contains(lastMouseLocation))
                                {
                                    if (!겫겋)
                                        graphics.DrawString(Asc ? "" : "", GlyphsFont, sortGlyphBrush, textRect.X, textRect.Top + 2);
                                    else
                                        graphics.DrawString(Asc ? "" : "", GlyphsFont, sortGlyphBrush, textRect.X, textRect.Top + 2);
                                }
                                else
                                    graphics.DrawString(Asc ? "" : "", GlyphsFont, sortGlyphBrush, textRect.X, textRect.Top + 2);

                                textRect.X += 15;
                                textRect.Width -= 15;
                            }

                            // The filter glyph appears on hover or while a filter is active. If
                            // the text would run into it, 14 px are reserved and the text format
                            // is switched to em_fSf_ForAlignTest.
                            if (AllowFilter && column.AllowFiltering)
                                if (column.HeaderDisplayRect.Contains(lastMouseLocation) || column.UseFiltering)
                                    if (textRect.Width < headerTextSize.Width + column.FilterRect.Width)
                                    {
                                        // column.FilterRect in the check above is likewise set in
                                        // the grid-line pass later on, so its width comes from the
                                        // previous paint.
                                        textRect.Width -= 14;
                                        headerFormat = em_fSf_ForAlignTest;
                                    }

                            // Text is skipped when the sort glyph and filter reservation leave 5
                            // px or less.
                            if (textRect.Width > 5)
                                graphics.DrawString(column.HeaderText, headerFont, headerForeBrush, textRect, headerFormat);
                        }

                    }
                }
                else
                {
                    // Without a header the rectangle keeps X and Width for cell layout but has
                    // Height 0, so a point never falls inside it; the check box rectangle is
                    // cleared for the same reason.
                    column.HeaderDisplayRect.Height = 0;
                    column.CheckBoxInHeaderRect = Rectangle.Empty;
                }

                // A column-wide background runs from one row-height below the header top down to
                // the bottom of the rows. It moves 1 px right when vertical grid lines are drawn
                // (grid types other than None and Horizontal), so the fill doesn't cover the line.
                if (column.BackColorBrush != null)
                {
                    int gridOffset = 1;
                    if (ShowGrid == TableGridType.None || ShowGrid == TableGridType.Horizontal)
                        gridOffset = 0;

                    graphics.FillRectangle(column.BackColorBrush, column.HeaderDisplayRect.X + gridOffset, column.HeaderDisplayRect.Y + 겫겷,
                        column.HeaderDisplayRect.Width, rowsHeight - 겫겷);
                }

                // left advances for every visible column, the frozen one included, so positions
                // match the cell pass, which advances the same way.
                left += columnWidth;
            }
        }

        // Rows start below the header, or 1 px down when there is no header.
        top = 겫겸 ? 겫겷 : 1;

        // Rows before the first scrolled row are never drawn or marked in this pass.
        int firstRow = GetFirstScrolledRow();

        // Every row is first marked as not displayed, so rows scrolled off the top or cut off at
        // the bottom don't keep the flag from an earlier paint.
        for (int rowNumber = 0; rowNumber < rows.Count; rowNumber++)
            rows[rowNumber].IsDisplayed = false;

        // Group rows are only placed here; their fill, caption and totals are drawn after the grid
        // lines so they paint over them.
        var groupRows = new List<TableGroupRow>();

        // With no visible column there is nothing to lay rows against, so no row is drawn or
        // marked.
        if (lastVisibleColumn != null)
        {
            // alternate toggles once per drawn row, group rows included, so the striping pattern
            // restarts after each group row's slot.
            bool alternate = false;
            for (int rowIndex = firstRow; rowIndex < rows.Count; rowIndex++)
            {
                left = -겫겦;

                var row = rows[rowIndex];

                // A row is drawn only when it is Visible, VisibleByGrouping and
                // VisibleBySearching, and it has an item or is a group row; every other row gets
                // Width 0 in the else branch.
                if (!(!row.Visible || !row.VisibleByGrouping || (row.item == null
                                                               && !(row is TableGroupRow) || !row.VisibleBySearching)))
                {
                    alternate = !alternate;
                    // Width works out to tableWidth with Autosize (tableWidth - 1 + 1), or the
                    // total column width 겫걧 plus 1 without it.
                    row.DisplayRectangle = new Rectangle(0, top, (Autosize ? tableWidth - 1 : (int)겫걧)
                                                              + 1, 겫겷);
                    row.IsDisplayed = true;

                    // Only rows whose top lies within availableHeight go into the list that
                    // becomes _rowsCache at the end of the paint.
                    if (row.DisplayRectangle.Top + 1 <= availableHeight)
                        displayedRows.Add(row);

                    // A group row takes one slot here and is painted later. The height check at
                    // the end of the else branch isn't reached after a group row, so the loop
                    // carries on past it.
                    if (row is TableGroupRow displayedGroupRow)
                    {
                        groupRows.Add(displayedGroupRow);
                        top += 겫겷;
                    }
                    else
                    {
                        // row.item is never null here, because the visibility test above only lets
                        // an item-less row through when it is a group row.
                        bool selected = Selected.Contains(row.item.ItemId);

                        // Row background priority: the selection color for the Click,
                        // OnlyOneSelectedLine and AlwaysSelect selection types, then the row's own
                        // brush, then the alternating stripe; otherwise the table background
                        // stays.
                        if (selected && (_selectionType == TradingPlatform.PresentationLayer.Renderers.Table.TableSelectionType.Click
                                         || _selectionType == TradingPlatform.PresentationLayer.Renderers.Table.TableSelectionType.OnlyOneSelectedLine
                                         || _selectionType == TradingPlatform.PresentationLayer.Renderers.Table.TableSelectionType.AlwaysSelect))
                            graphics.FillRectangle(resourceSelBG, row.DisplayRectangle);
                        else if (row.BackColorBrush != null)
                            graphics.FillRectangle(row.BackColorBrush, row.DisplayRectangle);
                        else if (UseAlternativeRowColoring & alternate)
                            graphics.FillRectangle(m_alternatingRowBackColorBrush, row.DisplayRectangle);

                        // The PaintRow hook runs after the row background and before the cells, so
                        // cell content is drawn over whatever it paints.
                        PaintRow?.Invoke(graphics, row, selected);

                        for (int cellColumnNumber = 0; cellColumnNumber < columnsToDraw.Count; cellColumnNumber++)
                        {
                            var cellColumn = columnsToDraw[cellColumnNumber];
                            // The check skips null, invisible and hidden columns, and columns
                            // whose Index lies past the row's cell list, so a row with fewer cells
                            // leaves those columns blank.
                            if (!(cellColumn is not { visible: true } || cellColumn.Hidden || cellColumn.Index >= row.cells.Count))
                            {

                                TableCell cell = row.cells[cellColumn.Index];

                                textRect.X = (int)Math.Round(left + 겫겄);
                                textRect.Y = top;

                                // The text width is the column width minus the padding on both
                                // sides; flexible columns are scaled and rounded the same way as
                                // their headers.
                                if (cellColumn.FixedWidth)
                                {
                                    textRect.Width = (int)cellColumn.Width - 2 * 겫겄;
                                }
                                else
                                {
                                    textRect.Width = (int)Math.Round(cellColumn.Width * widthRatio) - 2 * 겫겄;
                                }

                                // The last visible column loses the scroll bar width from its text
                                // area, whether or not the vertical bar is shown.
                                if (cellColumn == lastVisibleColumn)
                                    textRect.Width -= global::TradingPlatform.PresentationLayer.Renderers.ScrollBar.ScrollBarStyle.ScrollWidth;

                                cellRect.X = (int)Math.Round(left);
                                cellRect.Y = top;

                                if (cellColumn.FixedWidth)
                                {
                                    cellRect.Width = (int)cellColumn.Width;
                                }
                                else
                                {
                                    cellRect.Width = (int)Math.Round(cellColumn.Width * widthRatio);
                                }

                                // The rectangle is stored before the frozen column is moved to X 0
                                // below. Because Rectangle is a value type, the frozen cell's
                                // DisplayRectangle keeps its scrolled X while the drawing uses 0.
                                cell.DisplayRectangle = cellRect;

                                if (cellColumn == LeftFreezedColumn)
                                {
                                    textRect.X = 0;
                                    cellRect.X = 0;
                                }

                                // Text brush priority: the selection text color for the
                                // highlighting selection types, then the cell's, the row's and the
                                // column's brushes, and otherwise the alternating or normal text
                                // color.
                                SolidBrush foreBrush = alternate && UseAlternativeRowColoring ? m_alternatingRowForeColorBrush : resourceText;
                                if (selected && (_selectionType == TradingPlatform.PresentationLayer.Renderers.Table.TableSelectionType.Click
                                                 || _selectionType == TradingPlatform.PresentationLayer.Renderers.Table.TableSelectionType.OnlyOneSelectedLine
                                                 || _selectionType == TradingPlatform.PresentationLayer.Renderers.Table.TableSelectionType.AlwaysSelect))
                                    foreBrush = resourceSelText;
                                else if (cell.ForeColorBrush != null)
                                    foreBrush = cell.ForeColorBrush;
                                else if (row.ForeColorBrush != null)
                                    foreBrush = row.ForeColorBrush;
                                else if (cellColumn.ForeColorBrush != null)
                                    foreBrush = cellColumn.ForeColorBrush;

                                SolidBrush backBrush = null;

                                // Selected rows (unless the selection type is None) skip cell
                                // backgrounds so the selection fill stays visible, except that a
                                // selected frozen cell is filled with the selection color to cover
                                // content beneath it.
                                if (!selected || _selectionType ==
                                    TradingPlatform.PresentationLayer.Renderers.Table.TableSelectionType
                                        .None)
                                {
                                    if (cell.BackColorBrush != null)
                                        backBrush = cell.BackColorBrush;
                                    else if (UseAlternativeRowColoring &
                                             alternate && cellColumn.BackColorBrush != null)
                                    {
                                        // The column stripe is drawn 1 px to the right, and X is
                                        // restored at once because cellRect is used again below
                                        // for the button, hover and check-box hit areas.
                                        cellRect.X++;
                                        graphics.FillRectangle(cellColumn.BackColorBrush, cellRect);
                                        cellRect.X--;
                                    }
                                    else if (cellColumn == LeftFreezedColumn)
                                        backBrush = freezedColumnBrush;
                                }
                                else if (cellColumn == LeftFreezedColumn)
                                    backBrush = resourceSelBG;

                                if (backBrush != null)
                                    graphics.FillRectangle(backBrush, cellRect);

                                // Content of any kind is drawn only when the text area is wider
                                // than 5 px.
                                if (textRect.Width > 5)
                                {
                                    // Format priority: the cell's format, then the column's, then
                                    // far alignment for numeric sort columns, and otherwise the
                                    // default format.
                                    var cellFormat = em_fSf_ForAlignTest;

                                    if (cell.contentSF != null)
                                        cellFormat = cell.contentSF;
                                    else if (cellColumn.contentSF != null)
                                        cellFormat = cellColumn.contentSF;
                                    else if (cellColumn.SortRule == AdvancedDataGridViewTextBoxColumnSortRule.Numeric)
                                        cellFormat = em_fSf_ForAlignFar;

                                    // A single tab stop 20 units from the start of the text is set
                                    // on whichever format was chosen, so a tab inside a value
                                    // lands at that offset.
                                    cellFormat.SetTabStops(0, new float[] {20});

                                    // Fonts fall back from the cell to the column to the control
                                    // font.
                                    var cellFont = cell.Font ?? cellColumn.Font ?? font;

                                    // When rows are grouped, the first drawn flexible column is
                                    // indented: 17 px when groups can collapse, which clears the
                                    // expand glyph drawn at X+3 with width 10, or 6 px otherwise.
                                    if (fGroupIndex != -1 && cellColumnNumber == 0 && !cellColumn.FixedWidth)
                                    {
                                        if (AllowCollapseGroupRows)
                                        {
                                            textRect.X += 17;
                                            textRect.Width -= 17;
                                        }
                                        else
                                        {
                                            textRect.X += 6;
                                            textRect.Width -= 6;
                                        }
                                    }

                                    // Editable cells with editing info only show something when
                                    // IsDrawControl is true; this branch draws no plain text for
                                    // them in that case.
                                    if (!cell.ReadOnly && cell.QuickTableEditingInfo != null)
                                    {
                                        if (cell.QuickTableEditingInfo.IsDrawControl)
                                        {
                                            // The check box is 14×14 and centered. Example: a
                                            // 94×20 text area at X 3 gives a box at X 3 + 40 = 43,
                                            // Y 3 lower than the row top. The value is cast to
                                            // bool, and the box shows hover when the mouse is
                                            // inside the cell.
                                            if (cell.QuickTableEditingInfo.ControlType ==
                                                ControlType.CheckBox && cell.Value !=
                                                null)
                                                PaintCheckBox(graphics,
                                                    new Rectangle(textRect.X + (textRect.Width - 14) / 2, textRect.Y +
                                                                                            (textRect.Height - 14) / 2, 14, 14), true, (bool)cell.Value ? CheckState.Checked : CheckState.Unchecked,
                                                    cellRect.Contains(lastMouseLocation),
                                                    cell.QuickTableEditingInfo.DrawCheckBoxAsRadioButton);
                                            else if (cell.QuickTableEditingInfo.ControlType ==
                                                     ControlType.Link && cell.Value !=
                                                     null)
                                            {
                                                // A new CellZones map is built each paint. Entry 0
                                                // holds the link's own rectangle, measured text
                                                // width plus 2, so only the text itself is the
                                                // clickable and hoverable area.
                                                var linkFont = cellFont;
                                                cell.QuickTableEditingInfo.CellZones =
                                                    new Dictionary<int, Rectangle>();
                                                var linkSize = graphics.MeasureString(cell.FormattedValue, cellFont);
                                                var linkRect = new Rectangle(textRect.X, textRect.Y, (int)linkSize.Width + 2, textRect.Height);
                                                // The link rectangle follows the format's alignment.
                                                // Example: a 100 px area and a 40 px link leave 60
                                                // px free, so the link moves 30 px right when
                                                // centered, or 60 px when far-aligned.
                                                int freeSpace = textRect.Width - linkRect.Width;
                                                if (cellFormat.Alignment == StringAlignment.Center)
                                                    linkRect.X += freeSpace / 2;
                                                else if (cellFormat.Alignment == StringAlignment.Far)
                                                    linkRect.X += freeSpace;
                                                cell.QuickTableEditingInfo.CellZones[0] = linkRect;
                                                // Disabled links never count as hovered; a hovered
                                                // link is drawn in an underlined copy of the cell
                                                // font.
                                                bool linkHovered = !cell.QuickTableEditingInfo.IsDisabled &&
                                                          linkRect.Contains(lastMouseLocation);
                                                if (linkHovered)
                                                    linkFont = new Font(cellFont, FontStyle.Underline);
                                                // The link color comes from defaultLinkStyle, chosen
                                                // by selected or not, then disabled, hovered or
                                                // normal.
                                                if (selected)
                                                {
                                                    if (cell.QuickTableEditingInfo.IsDisabled)
                                                        graphics.DrawString(cell.FormattedValue, linkFont,
                                                            new SolidBrush(defaultLinkStyle.SelectedFontDisabled),
                                                            linkRect, cellFormat);
                                                    else if (linkHovered)
                                                        graphics.DrawString(cell.FormattedValue, linkFont,
                                                            new SolidBrush(defaultLinkStyle.SelectedFontHovered),
                                                            linkRect, cellFormat);
                                                    else
                                                        graphics.DrawString(cell.FormattedValue, linkFont,
                                                            new SolidBrush(defaultLinkStyle.SelectedFontNormal),
                                                            linkRect, cellFormat);
                                                }
                                                else if (cell.QuickTableEditingInfo.IsDisabled)
                                                    graphics.DrawString(cell.FormattedValue, linkFont, new SolidBrush(defaultLinkStyle.FontDisabled),
                                                        linkRect, cellFormat);
                                                else if (linkHovered)
                                                    graphics.DrawString(cell.FormattedValue, linkFont, new SolidBrush(defaultLinkStyle.FontHovered),
                                                        linkRect, cellFormat);
                                                else
                                                    graphics.DrawString(cell.FormattedValue, linkFont, new SolidBrush(defaultLinkStyle.FontNormal),
                                                        linkRect, cellFormat);
                                            }
                                            else if (cell.QuickTableEditingInfo.ControlType ==
                                                     ControlType.Button)
                                            {
                                                // The button rectangle is the cell inset by 1 px on
                                                // the left and 2 px at the top, and is 3 px narrower
                                                // and 6 px shorter.
                                                var buttonRect = new Rectangle(cellRect.Left + 1, cellRect.Top + 2, cellRect.Width - 3,
                                                    cellRect.Height - 6);

                                                this.DrawEditingButton(graphics, cell.QuickTableEditingInfo, cellRect, selected, cellFont,
                                                    cell.FormattedValue, cellFormat, buttonRect);
                                            }
                                            else if (cell.QuickTableEditingInfo.ControlType ==
                                                     ControlType.Histogram)
                                            {
                                                // The bar width is value / MaxValue of the cell
                                                // width. Example: value 25, MaxValue 100 and an 80
                                                // px cell give a 20 px bar; with Right orientation
                                                // it moves 60 px right to sit against the right
                                                // edge. No text is drawn.
                                                double histogramValue = (double)cell.Value;
                                                TableHistogramItemInfo histogramInfo =
                                                    cell.QuickTableEditingInfo.TableHistogramItemInfo;
                                                var histogramRect = cellRect;
                                                histogramRect.Width = (int)(histogramValue * cellRect.Width / histogramInfo.MaxValue);
                                                if (histogramInfo.Orientation == TableHistogramItemOrientation.Right)
                                                    histogramRect.X += cellRect.Width - histogramRect.Width;
                                                graphics.FillRectangle(histogramInfo.갾걛, histogramRect);
                                            }
                                            else
                                            {
                                                // Other control types draw the formatted value in an
                                                // underlined font, falling back from the cell to the
                                                // column, the table and finally Font.
                                                var underlinedFont = cell.UnderlinedFont ?? cellColumn.UnderlinedFont ?? UnderlinedFont ??
                                                    Font;
                                                graphics.DrawString(cell.FormattedValue, underlinedFont, foreBrush, textRect, cellFormat);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Measuring with a 100000 width avoids wrapping, so the
                                        // flag is true only when the whole value fits on one line
                                        // within textRect; it is refreshed only when
                                        // ShowTooltipForCell is set.
                                        if (ShowTooltipForCell)
                                            cell.ValueFittedInRectangle = graphics.MeasureString(cell.FormattedValue, cellFont, 100000, cellFormat).Width <= textRect.Width;

                                        // A table-level DrawCellHandlerField takes precedence over
                                        // a column renderer. In both cases the default text is
                                        // drawn only when the handler leaves Handled false.
                                        if (DrawCellHandlerField != null)
                                        {
                                            var drawingArgs = new TableDrawingCellEventArgs(this, row.item, cellColumn.Index, cell,
                                                cellFont, cellFormat, foreBrush, Selected.Contains(row.item.ItemId));
                                            DrawCellHandlerField.Invoke(graphics, drawingArgs);
                                            if (!drawingArgs.Handled)
                                                graphics.DrawString(cell.FormattedValue, cellFont, foreBrush, textRect, cellFormat);
                                        }
                                        else if (cellColumn.QuickTableColumnRenderer != null)
                                        {
                                            var rendererArgs = new TableDrawingCellEventArgs(this, row.item, cellColumn.Index, cell,
                                                cellFont, cellFormat, foreBrush, Selected.Contains(row.item.ItemId));
                                            cellColumn.QuickTableColumnRenderer.DrawCell(graphics, rendererArgs);
                                            if (!rendererArgs.Handled)
                                                graphics.DrawString(cell.FormattedValue, cellFont, foreBrush, textRect, cellFormat);
                                        }
                                        else
                                            graphics.DrawString(cell.FormattedValue, cellFont, foreBrush, textRect, cellFormat);
                                    }
                                }

                                // left advances by the unrounded width, matching the header pass,
                                // so cell edges line up with header edges.
                                left += cellColumn.Width * (cellColumn.FixedWidth ? 1 : widthRatio);
                            }
                        }

                        // top moves one row down. Example: availableHeight 180, 겫겷 20 and a header
                        // give top 20, then 40 … 180 after eight rows, where 181 ≥ 180 stops the
                        // loop.
                        top += 겫겷;

                        if (top + 1 >= availableHeight)
                            break;
                    }
                }
                else
                    row.DisplayRectangle.Width = 0;
            }
        }

        // The column pass also stores SortingRect and FilterRect for hit testing, and draws
        // vertical grid lines and header dividers.
        for (int lineColumnNumber = 0; lineColumnNumber < columnsToDraw.Count; lineColumnNumber++)
        {
            var lineColumn = columnsToDraw[lineColumnNumber];

            if (lineColumn is { visible: true } && !lineColumn.Hidden)
            {
                var headerRect = lineColumn.HeaderDisplayRect;

                if (lineColumn == LeftFreezedColumn)
                    headerRect.X = 0;

                // The hit rectangles are only refreshed while no column or row is being moved, so
                // during a drag they keep their last values.
                if (AllowSorting && movingType == TableMovingType.None)
                {
                    // SortingRect is a 19×19 square at the left of the header, 2 px left and 1 px
                    // above its corner, covering the sort glyph drawn there.
                    lineColumn.SortingRect.X = headerRect.X - 2;
                    lineColumn.SortingRect.Y = headerRect.Top - 1;
                    lineColumn.SortingRect.Width = 19;
                    lineColumn.SortingRect.Height = 19;
                }

                if (!LockFilter && AllowFilter && movingType == TableMovingType.None && lineColumn.AllowFiltering)
                {
                    // The filter glyph (a letter of the icon font) is missing art and its text is
                    // empty; an em space, as blank, keeps a glyph's room to click in the header.
                    var filterGlyphSize = graphics.MeasureString("\u2003", GlyphsFont);

                    // FilterRect sits flush with the right edge of the header, sized to one blank
                    // glyph of GlyphsFont.
                    lineColumn.FilterRect.X = lineColumn.HeaderDisplayRect.Right - (int)filterGlyphSize.Width;
                    lineColumn.FilterRect.Y = lineColumn.HeaderDisplayRect.Top + 2;
                    lineColumn.FilterRect.Width = (int)filterGlyphSize.Width;
                    lineColumn.FilterRect.Height = (int)filterGlyphSize.Height;

                    // The filter glyph shows while the mouse is over the header or while the
                    // column's filter is active, in the theme accent color.
                    if (lineColumn.HeaderDisplayRect.Contains(lastMouseLocation))
                    {
                        var filterBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.AccentColor);
                        graphics.DrawString("", GlyphsFont, filterBrush, lineColumn.FilterRect, em_fSf_ForAlignTest);
                    }
                    else if (lineColumn.UseFiltering)
                    {
                        var filterBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.AccentColor);
                        graphics.DrawString("", GlyphsFont, filterBrush, lineColumn.FilterRect, em_fSf_ForAlignTest);
                    }
                }
                // Grid lines run down to the last row or to availableHeight, whichever is less.
                // They are cut to the header when there is no grid, and extended to the full
                // control height when ScipDrawingBottomTableLine is set.
                var lineBottom = Math.Min(rowsHeight, availableHeight);

                if (ShowGrid == TableGridType.None)
                    lineBottom = 겫겷;

                if (ScipDrawingBottomTableLine)
                    lineBottom = Height;

                // Columns whose right edge is at or left of the frozen column's width are hidden
                // beneath it, so they draw no lines over it.
                if (headerRect.Right > freezedColumnWidth)
                {
                    // Vertical grid lines are drawn for the None and All grid types; with Autosize
                    // the last visible column skips its line, since its edge is the table edge.
                    // The header divider is drawn regardless.
                    if (ShowGrid == TableGridType.None || ShowGrid == TableGridType.All)
                        if (lineColumn != lastVisibleColumn || !Autosize)
                            graphics.DrawLine(gridColorPen, headerRect.Right, 0, headerRect.Right, lineBottom - 1);

                    graphics.DrawLine(m_headerGridColorPen, headerRect.Right, 0, headerRect.Right, headerRect.Height - 1);
                }
            }
        }

        // Horizontal lines start at 0 with a header, so the first line lands at -1, or at 1
        // without one.
        top = 겫겸 ? 0 : 1;

        if (ShowGrid != TableGridType.None && lastVisibleColumn != null)
        {
            // The loop draws linesCount + 1 lines, each at top - 1. With a header and 겫겷 20, lines
            // fall at -1, 19, 39 …; the top line and the header's bottom line are drawn
            // regardless, the rest only for Horizontal or All grids.
            int linesCount = visibleRowsCount + (겫겸 ? 1 : 0);
            bool drawHorizontalLines = ShowGrid == TableGridType.Horizontal || ShowGrid == TableGridType.All;

            for (int lineNumber = 0; lineNumber <= linesCount; top += 겫겷, lineNumber++)
                if (lineNumber == 0 || lineNumber == (겫겸 ? 1 : 0))
                    graphics.DrawLine(gridColorPen, 0, top - 1, Width, top - 1);
                else if (drawHorizontalLines)
                    graphics.DrawLine(gridColorPen, 0, top - 1, Width, top - 1);

            if (ShowGrid == TableGridType.None && !ScipDrawingBottomTableLine)
            {
                top -= 겫겷;
                graphics.DrawLine(gridColorPen, 0, top, Autosize ? tableWidth : (int)겫걧, top);
            }
        }
        else if (겫겸)
            graphics.DrawLine(m_headerGridColorPen, 0, 0, tableWidth, 0);

        top++;

        // Group rows are painted last so their fill covers grid lines and any cell content beneath
        // them.
        for (int groupRowNumber = 0; groupRowNumber < groupRows.Count; groupRowNumber++)
        {
            var groupRow = groupRows[groupRowNumber];
            string groupText = groupRow.GroupValue;

            // Caption priority: the FormatGroup callback, then for an Int grouping column the
            // first child row's formatted cell, then "No data" for an empty value.
            if (FormatGroup != null)
            {
                groupText = FormatGroup(groupText);
            }
            else if (fGroupIndex != -1 && ColumnDefinitions[fGroupIndex].ColumnType == TableComparingType.Int &&
                     groupRow.ChildRows.Count > 0)
                groupText = groupRow.ChildRows[0].cells[fGroupIndex].FormattedValue;
            else if (string.IsNullOrEmpty(groupText))
                groupText = "No data";

            // The hover fill is used only when groups can be collapsed; otherwise every group row
            // gets the normal group background.
            bool groupHovered = groupRow.DisplayRectangle.Contains(lastMouseLocation);

            if (groupHovered && AllowCollapseGroupRows)
                graphics.FillRectangle(_backGroundSolidBrush, groupRow.DisplayRectangle);
            else
                graphics.FillRectangle(_tableBrushBack, groupRow.DisplayRectangle);

            if (DrawGroupRowBorder)
            {
                graphics.DrawLine(_tableGridPen, groupRow.DisplayRectangle.X, groupRow.DisplayRectangle.Y, groupRow.DisplayRectangle.Right,
                    groupRow.DisplayRectangle.Y);
            }

            // The expand glyph box is 10 px wide, offset 3 px right and 1 px down; the glyph is
            // drawn only when collapsing is allowed and borders are drawn.
            var expandGlyphRect = groupRow.DisplayRectangle;

            expandGlyphRect.Width = 10;
            expandGlyphRect.X += 3;
            expandGlyphRect.Y += 1;

            Brush groupForeBrush = groupHovered ? _tableBrushWhite : _tableBrushGridInHeader;
            if (AllowCollapseGroupRows && DrawGroupRowBorder)
            {
                if (groupRow.Expanded)
                    graphics.DrawString("", TradingPlatform.PresentationLayer.Plugins.Resources.Fonts.IconsFont10,
                        groupForeBrush, expandGlyphRect.Location.X, expandGlyphRect.Location.Y + 2);
                else
                    graphics.DrawString("", TradingPlatform.PresentationLayer.Plugins.Resources.Fonts.IconsFont10,
                        groupForeBrush, expandGlyphRect.Location.X, expandGlyphRect.Location.Y + 2);
            }

            // Per-group totals are drawn in the listed columns except the first visible one, which
            // holds the caption. firstVisibleColumnIndex is only updated at the end of this paint,
            // so this check uses the previous paint's value.
            for (int totalNumber = 0; totalNumber < _updateVisibilityColumns.Count; totalNumber++)
            {
                int totalColumnIndex = _updateVisibilityColumns[totalNumber];

                if (totalColumnIndex != firstVisibleColumnIndex)
                {
                    var totalColumn = Columns[totalColumnIndex];

                    if (totalColumn.visible)
                    {
                        // Totals reuse the HeaderDisplayRect positions computed earlier in this
                        // paint; the check here is on visible only, not on Hidden.
                        var totalRect = new Rectangle(totalColumn.HeaderDisplayRect.Left,
                            groupRow.DisplayRectangle.Y, totalColumn.HeaderDisplayRect.Width, 겫겷);
                        var totalFormat = em_fSf_ForAlignTest;

                        if (totalColumn.totalContentSF != null)
                            totalFormat = totalColumn.totalContentSF;
                        else if (totalColumn.SortRule == AdvancedDataGridViewTextBoxColumnSortRule.Numeric)
                            totalFormat = em_fSf_ForAlignFar;

                        var totalFont = font;

                        if (totalColumn.TotalFont != null)
                            totalFont = totalColumn.TotalFont;

                        graphics.DrawString(groupRow.cells[totalColumnIndex].FormattedValue, totalFont, _tableBrushTextColor, totalRect, totalFormat);
                    }
                }
            }

            // Any exception while drawing group editing controls is logged, and the rest of that
            // group row's controls are skipped; the paint carries on with the caption.
            try
            {
                foreach (var editingInfo in GroupRowCellsEditingInfo)
                {
                    var editingColumnIndex = editingInfo.Key;

                    // groupRowFilter decides which editing columns appear on this group row; when
                    // it is null, all of them are drawn.
                    if (groupRowFilter == null || groupRowFilter(groupRow, editingColumnIndex))
                    {
                        var editingColumn = Columns[editingColumnIndex];

                        if (editingColumn.visible)
                        {
                            var editingRect = new Rectangle(editingColumn.HeaderDisplayRect.Left,
                                groupRow.DisplayRectangle.Y, editingColumn.HeaderDisplayRect.Width, 겫겷);
                            var editingFont = font;

                            if (editingColumn.TotalFont != null)
                                editingFont = editingColumn.TotalFont;

                            var groupButtonRect = new Rectangle(editingRect.Left + 1, editingRect.Top + 2, editingRect.Width - 3, editingRect.Height - 6);

                            object editingValue = null;
                            // Without a value selector, the value stays null, so a button gets no
                            // text.
                            if (groupRowValueSelector != null)
                                editingValue = groupRowValueSelector(groupRow, editingColumnIndex);

                            if (editingInfo.Value.ControlType == ControlType.Button)
                                this.DrawEditingButton(graphics, editingInfo.Value, editingRect, false, editingFont, editingValue as string, StringFormatCenterCenter, groupButtonRect);
                            else if (editingInfo.Value.ControlType == ControlType.CheckBox)
                                PaintCheckBox(graphics,
                                    new Rectangle(editingRect.X + (editingRect.Width - 14) / 2, editingRect.Y + (editingRect.Height - 14) / 2, 14, 14),
                                    true, (bool)editingValue ? CheckState.Checked : CheckState.Unchecked,
                                    editingRect.Contains(lastMouseLocation),
                                    editingInfo.Value.DrawCheckBoxAsRadioButton);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                TradingPlatform.BusinessLayer.Core.Instance.Loggers.Log(ex);
            }

            var groupTextRect = groupRow.DisplayRectangle;

            // A centered caption spans the row minus an indent on each side; otherwise it is as
            // wide as the measured text plus 5 px. The indent is 20 px when groups can collapse,
            // clearing the expand glyph, and 9 px otherwise.
            if (GroupRowTextAlignment == NativeHorizontalAlignment.Center)
            {
                int groupTextIndent = AllowCollapseGroupRows ? 20 : 9;

                groupTextRect.X = groupTextIndent;
                groupTextRect.Width -= 2 * groupTextIndent;
            }
            else
            {
                groupTextRect.Width = (int)graphics.MeasureString(groupText, Font).Width + 5;
                groupTextRect.X = AllowCollapseGroupRows ? 20 : 9;
            }

            // The caption area is trimmed 2 px at top and bottom.
            groupTextRect.Y += 2;
            groupTextRect.Height -= 4;

            var groupTextFormat = em_fSf_ForAlignTest;

            if (GroupRowTextAlignment == NativeHorizontalAlignment.Center)
                groupTextFormat = em_fSf_ForAlignCenter;

            global::걼.걼걽.겅(graphics, groupText, Font, groupForeBrush, null, groupTextRect, groupTextFormat, TextShadowDirection.Themed);
        }

        // Without a grid, a line is still drawn under the header.
        if (ShowGrid == TableGridType.None && 겫겸)
            graphics.DrawLine(gridColorPen, 0, 겫겷 - 1, tableWidth, 겫겷 - 1);

        left = -겫겦;
        // The totals strip sits at availableHeight, raised by the scroll bar width when the
        // horizontal bar was visible. That flag still holds the previous paint's value here,
        // because it is recomputed further down.
        if (!HideTotal && ShowTotal)
        {
            int totalsTop = availableHeight - (isHorizontalScrollVisible ? global::TradingPlatform.PresentationLayer.Renderers.ScrollBar.ScrollBarStyle.ScrollWidth : 0);
            var totalsRect = new Rectangle(0, totalsTop, Width, 겫겷);

            if (totalBackColorBrush != null)
                graphics.FillRectangle(totalBackColorBrush, totalsRect);

            for (int totalColumnNumber = 0; totalColumnNumber < sortedColumns.Count; totalColumnNumber++)
            {
                var totalsColumn = sortedColumns[totalColumnNumber];

                if (totalsColumn is {visible: true} && !totalsColumn.Hidden)
                {
                    if (totalsColumn.showTotal)
                    {
                        // Each totals cell is positioned by the same running left as the rows, so
                        // it sits under its column.
                        var totalsCellRect
                            = new Rectangle((int)Math.Round(left), totalsTop, (int)Math.Round(totalsColumn.Width * widthRatio), 겫겷);
                        SolidBrush totalsBrush = null;
                        var totalsFormat = em_fSf_ForAlignTest;

                        if (totalsColumn.totalContentSF != null)
                            totalsFormat = totalsColumn.totalContentSF;
                        else if (totalsColumn.SortRule == AdvancedDataGridViewTextBoxColumnSortRule.Numeric)
                            totalsFormat = em_fSf_ForAlignFar;

                        // Totals text uses totalForeColorBrush when set, otherwise the normal text
                        // brush.
                        totalsBrush = resourceText;

                        if (totalForeColorBrush != null)
                            totalsBrush = totalForeColorBrush;

                        var totalsFont = font;

                        if (totalsColumn.TotalFont != null)
                            totalsFont = totalsColumn.TotalFont;

                        graphics.DrawString(totalsColumn.FormattedTotalValue, totalsFont, totalsBrush, totalsCellRect, totalsFormat);
                    }

                    // left advances for every visible column, with or without a total, so later
                    // totals stay aligned.
                    left += totalsColumn.FixedWidth ? totalsColumn.Width : totalsColumn.Width * widthRatio;
                }
            }

            // A separator line is drawn along the top of the totals strip.
            graphics.DrawLine(gridColorPen, 0, totalsTop, Width, totalsTop);
        }

        // While a column is being resized, a dashed accent line marks its right edge down to
        // availableHeight. If the table no longer needs horizontal scrolling, a positive 겫겦 is
        // reset to 0 so the columns move back to the start.
        if (movingType == TableMovingType.ColumnResize && ActiveColumnIndex != -1)
        {
            var resizePen = new Pen(ThemeManager.Instance.CurrentTheme.AccentColor)
                {Width = 1f, DashStyle = DashStyle.Dash};
            graphics.DrawLine(resizePen, Columns[ActiveColumnIndex].HeaderDisplayRect.Right, 0,
                Columns[ActiveColumnIndex].HeaderDisplayRect.Right, availableHeight);

            if (!isHorizontalScrollVisible && 겫겦 > 0)
                겫겦 = 0;
        }

        // In Hover selection mode, the row under the mouse gets an outline, provided a highlight
        // color is set.
        if (_selectionType == TradingPlatform.PresentationLayer.Renderers.Table.TableSelectionType.Hover && lastMoveTestInfo != null && lastMoveTestInfo.RowIndex != -1 &&
            highlightColor != Color.Empty)
        {
            graphics.DrawRectangle(m_selectedBackColorPen, rows[lastMoveTestInfo.RowIndex].DisplayRectangle.X,
                rows[lastMoveTestInfo.RowIndex].DisplayRectangle.Y,
                rows[lastMoveTestInfo.RowIndex].DisplayRectangle.Width - 2,
                rows[lastMoveTestInfo.RowIndex].DisplayRectangle.Height);
        }

        // While a column is being dragged, a ghost header follows the mouse, offset by
        // mouseDownPos. Its border is accent-colored when over another column, and gray when over
        // itself.
        if (movingType == TableMovingType.ColumnMoving && ActiveColumnIndex != -1)
        {
            int targetColumnIndex = -1;

            if (lastMoveTestInfo != null)
                targetColumnIndex = lastMoveTestInfo.ColumnIndex;

            if (IsSwitchingColumnsValid(targetColumnIndex, ActiveColumnIndex))
            {
                var invalidPen = new Pen(Color.DarkGray) {DashStyle = DashStyle.Dash};
                var validPen = new Pen(ThemeManager.Instance.CurrentTheme.AccentColor) {DashStyle = DashStyle.Dash};
                var movingBrush = resourceHeaderBG;
                var movingRect = new Rectangle(lastMouseLocation.X + (int)mouseDownPos, 0,
                    Columns[ActiveColumnIndex].HeaderDisplayRect.Width,
                    Columns[ActiveColumnIndex].HeaderDisplayRect.Height);

                graphics.FillRectangle(movingBrush, movingRect);
                graphics.DrawRectangle(targetColumnIndex != ActiveColumnIndex ? validPen : invalidPen, movingRect);

                var movingFont = font;

                if (columns[ActiveColumnIndex].HeaderFont != null)
                {
                    movingFont = Columns[ActiveColumnIndex].HeaderFont;
                }

                var movingForeBrush = resourceHeaderText;

                graphics.DrawString(columns[ActiveColumnIndex].HeaderText, movingFont, movingForeBrush, movingRect, em_fSf_ForAlignCenter);

                validPen.Width = 2;

                // Insertion line: at the target's right edge for the right-hand neighbour, and at
                // its left edge for the left-hand one. Otherwise it goes at the left edge when the
                // mouse is in the target's left half. Example: Right 300, Width 100 and mouse X
                // 230 give 70 > 50, so the line is at the left edge, 200.
                if (targetColumnIndex != -1 && targetColumnIndex != ActiveColumnIndex)
                {
                    int insertX
                        = Columns[targetColumnIndex].HeaderDisplayRect.Right;

                    if (columns[targetColumnIndex].DisplayIndex - Columns[ActiveColumnIndex].DisplayIndex == 1)
                    {
                        insertX = Columns[targetColumnIndex].HeaderDisplayRect.Right;
                    }
                    else if (columns[targetColumnIndex].DisplayIndex - Columns[ActiveColumnIndex].DisplayIndex == -1)
                    {
                        insertX = Columns[targetColumnIndex].HeaderDisplayRect.Left;
                    }
                    else if (targetColumnIndex > -1 && Columns[targetColumnIndex].HeaderDisplayRect.Right - lastMouseLocation.X >
                             Columns[targetColumnIndex].HeaderDisplayRect.Width / 2)
                    {
                        insertX = Columns[targetColumnIndex].HeaderDisplayRect.Left;
                    }

                    // A line at X 0 would sit on the control border, so it is moved to 1 px.
                    if (insertX == 0)
                        insertX = 1;

                    graphics.DrawLine(validPen, insertX, 겫겷, insertX, Height);
                }
            }
        }

        // While a row is dragged, a dashed line marks the drop point: above the target when moving
        // up, below it when moving down.
        if (movingType == TableMovingType.RowMoving)
        {
            int targetRowIndex = lastMoveTestInfo.RowIndex;

            if (targetRowIndex != -1 && IsMovingRowValid(ActiveRowIndex, targetRowIndex))
            {
                var rowMovingPen = new Pen(ThemeManager.Instance.CurrentTheme.AccentColor)
                    {DashStyle = DashStyle.Dash, Width = 2};
                var targetRect = rows[targetRowIndex].DisplayRectangle;

                if (targetRowIndex < ActiveRowIndex)
                    graphics.DrawLine(rowMovingPen, targetRect.X, targetRect.Y, targetRect.Right, targetRect.Y);
                else
                    graphics.DrawLine(rowMovingPen, targetRect.Left, targetRect.Bottom, targetRect.Right, targetRect.Bottom);
            }
        }

        // The hover frame is drawn only over a normal row's cell in the table zone while nothing
        // is being dragged, and only when the cell reaches more than 10 px past the frozen column.
        if (lastMoveTestInfo is {Zone: TableZone.Table} && lastMoveTestInfo.RowIndex != -1 &&
            lastMoveTestInfo.ColumnIndex != -1 && lastMoveTestInfo.RowIndex < rows.Count &&
            rows[lastMoveTestInfo.RowIndex] is not TableGroupRow && movingType == TableMovingType.None)
        {
            TableCell hoveredCell = rows[lastMoveTestInfo.RowIndex].cells[lastMoveTestInfo.ColumnIndex];
            if (hoveredCell.DisplayRectangle.Right - 10 > freezedColumnWidth)
            {
                // Cells with an inline editor of a type not drawn above get the frame; a column's
                // ShowEditingRect also turns it on for any cell that is not read-only.
                bool showEditingRect = !ReadOnly && !hoveredCell.ReadOnly && hoveredCell.QuickTableEditingInfo != null &&
                          hoveredCell.QuickTableEditingInfo.ControlType != ControlType.CheckBox &&
                          hoveredCell.QuickTableEditingInfo.ControlType != ControlType.Link &&
                          hoveredCell.QuickTableEditingInfo.ControlType != ControlType.Button &&
                          hoveredCell.QuickTableEditingInfo.ControlType != ControlType.Histogram;

                if (!showEditingRect && Columns[lastMoveTestInfo.ColumnIndex].ShowEditingRect && !hoveredCell.ReadOnly)
                    showEditingRect = true;

                if (showEditingRect)
                {
                    var editingPen = new Pen(Color.FromArgb(7, 130, 160));
                    graphics.DrawRectangle(editingPen, hoveredCell.DisplayRectangle.X + 1, hoveredCell.DisplayRectangle.Y,
                        hoveredCell.DisplayRectangle.Width - 2,
                        hoveredCell.DisplayRectangle.Height - 2);
                }
            }
        }

        // A read-only table gets an accent border around the whole client area.
        if (ReadOnly)
            graphics.DrawRectangle(new Pen(ThemeManager.Instance.CurrentTheme.AccentColor), ClientRectangle.X, ClientRectangle.Y,
                ClientRectangle.Width - 1, ClientRectangle.Height - 1);

        // The vertical bar is placed 3 px in from the right edge, below the header, and above the
        // horizontal bar when that one shows.
        if (isVerticalScrollVisible && visibleRowsCount > 0)
        {
            verticalScrollRectangle.X = Width - global::TradingPlatform.PresentationLayer.Renderers.ScrollBar.ScrollBarStyle.ScrollWidth - 3;
            verticalScrollRectangle.Y = 겫겸 ? 겫겷 : 0;
            verticalScrollRectangle.Width = global::TradingPlatform.PresentationLayer.Renderers.ScrollBar.ScrollBarStyle.ScrollWidth;
            verticalScrollRectangle.Height = (isHorizontalScrollVisible ? Height - horizontalScrollRectangle.Height - 1 : Height) - (겫겸 ? 겫겷 : 0);

            // The track is shortened by 겫걑, the extra height the minimum thumb size added on the
            // previous paint, so the enlarged thumb still fits at the bottom.
            double scrollTrackHeight = verticalScrollRectangle.Height - 겫걑 + (isHorizontalScrollVisible ? 1 : 0);

            double trackHeight = scrollTrackHeight;
            int rowsCount = visibleRowsCount;
            int totalRowCount;

            if (!HideTotal && ShowTotal)
                totalRowCount = 1;
            else
                totalRowCount = 0;

            // Pixels per row across the track, with the totals row counted as one more row.
            double rowHeightRatio = trackHeight / (rowsCount + totalRowCount);

            verticalScrollActiveZone.X = verticalScrollRectangle.X - 1;
            // Example: ratio 2, firstVisibleRow 10 and 겫겷 20 with a header give a thumb top of 20
            // + 20 - 1 = 39.
            verticalScrollActiveZone.Y = (int)(rowHeightRatio * firstVisibleRow) + 겫겷 - (겫겸 ? 1 : 21);
            verticalScrollActiveZone.Width = verticalScrollRectangle.Width + 1;

            // The thumb has a minimum height of 17 px. Example: ratio 2 and 겫검 5 give 10 px, so
            // the thumb is 17 px and 겫걑 becomes 7 for the next paint.
            double thumbHeight = rowHeightRatio * 겫검;
            int thumbHeightInt = (int)thumbHeight;

            겫걑 = thumbHeightInt <= 17 && !double.IsInfinity(thumbHeight) ? 17 - thumbHeight : 0;
            verticalScrollActiveZone.Height = thumbHeightInt < 17 ? 17 : thumbHeightInt;

            // The bar is drawn only when the track is taller than 17 px and HideScrollBar is off;
            // the background appears only while the fade animation is not fully transparent.
            if (!HideScrollBar && scrollTrackHeight > 17)
            {
                if (_scrollPanelAnimation.CurrentScrollTransparency > 0)
                    global::TradingPlatform.PresentationLayer.Renderers.ScrollBar.ScrollBarStyle.DrawBackground(graphics, verticalScrollRectangle, 255);

                global::TradingPlatform.PresentationLayer.Renderers.ScrollBar.ScrollBarStyle.DrawThumb(graphics, verticalScrollActiveZone, global::TradingPlatform.PresentationLayer.Renderers.ScrollBar.ScrollBarStyle.ThumbState.Normal, true, _scrollPanelAnimation.CurrentScrollTransparency);
            }
        }
        else
        {
            // Zero widths make hit tests on the vertical bar and its thumb find nothing.
            verticalScrollRectangle.Width = 0;
            verticalScrollActiveZone.Width = 0;
        }

        // The horizontal bar is recomputed only now, so earlier uses in this paint read the
        // previous value. It appears only without Autosize, when the total column width exceeds
        // tableWidth.
        isHorizontalScrollVisible = !Autosize && 겫걧 > tableWidth;
        if (isHorizontalScrollVisible)
        {
            horizontalScrollRectangle.X = 0;
            horizontalScrollRectangle.Y = Height - global::TradingPlatform.PresentationLayer.Renderers.ScrollBar.ScrollBarStyle.ScrollWidth - 1;
            horizontalScrollRectangle.Width = isVerticalScrollVisible ? Width - verticalScrollRectangle.Width - 1 : Width;
            horizontalScrollRectangle.Height = global::TradingPlatform.PresentationLayer.Renderers.ScrollBar.ScrollBarStyle.ScrollWidth;
            // 겫견 is the visible fraction of the table; Example: tableWidth 600 and 겫걧 800 give
            // 0.75.
            겫견 = tableWidth / 겫걧;

            // The thumb position and width use (tableWidth + 5) / 겫걧. Example: 605/800 = 0.75625,
            // so an offset of 200 puts the thumb at 151 and its width is 453 - 3 = 450.
            double horizontalRatio = (tableWidth + 5) / 겫걧;

            horizontalScrollActiveZone.X = (int)(겫겦 * horizontalRatio);
            horizontalScrollActiveZone.Y = horizontalScrollRectangle.Y - 1;
            horizontalScrollActiveZone.Width = (int)(horizontalRatio * tableWidth) - 3;
            horizontalScrollActiveZone.Height = horizontalScrollRectangle.Height + 1;
            horizontalScrollLeftArea = new Rectangle(horizontalScrollRectangle.X + 1, horizontalScrollRectangle.Y, global::TradingPlatform.PresentationLayer.Renderers.ScrollBar.ScrollBarStyle.ScrollWidth, global::TradingPlatform.PresentationLayer.Renderers.ScrollBar.ScrollBarStyle.ScrollWidth);
            // The scrollable overflow is truncated to an int; Example: 800 - 600 = 200.
            겫걁 = (int)(겫걧 - tableWidth);

            if (!HideScrollBar)
            {
                global::TradingPlatform.PresentationLayer.Renderers.ScrollBar.ScrollBarStyle.DrawBackground(graphics, horizontalScrollRectangle, 255);

                // The thumb is drawn in its hovered state when the mouse is over the bar or
                // mouseOverHScroll is set.
                if (horizontalScrollRectangle.Contains(lastMouseLocation) || mouseOverHScroll)
                    global::TradingPlatform.PresentationLayer.Renderers.ScrollBar.ScrollBarStyle.DrawThumb(graphics, horizontalScrollActiveZone, global::TradingPlatform.PresentationLayer.Renderers.ScrollBar.ScrollBarStyle.ThumbState.Hovered, false);
                else
                    global::TradingPlatform.PresentationLayer.Renderers.ScrollBar.ScrollBarStyle.DrawThumb(graphics, horizontalScrollActiveZone, global::TradingPlatform.PresentationLayer.Renderers.ScrollBar.ScrollBarStyle.ThumbState.Normal, false);
            }
        }
        else
        {
            horizontalScrollRectangle.Width = 0;
            horizontalScrollActiveZone.Width = 0;
        }

        DrawInfoLabel(graphics);

        // The first and last visible column indices are stored for use outside this method; the
        // first is read by the next paint's group totals.
        if (lastVisibleColumn != null)
            겫겫 = lastVisibleColumn.index;

        if (firstVisibleColumn != null)
            firstVisibleColumnIndex = firstVisibleColumn.index;

        // The cache holds only rows drawn within availableHeight, replacing the previous list.
        _rowsCache = displayedRows;

        // The no-data overlay draws over everything above when there are no rows or NoDataMode is
        // on.
        if (rows.Count == 0 || NoDataMode)
            DrawNoData(graphics, NoDataMessage, NoDataComment);

        if (DrawTableBorder)
            graphics.DrawRectangle(new Pen(Color.FromArgb(0, 0, 0)), 0, 0, Width - 1, Height - 1);

        // tableUpdatedAction runs once after a paint has stored all layout state, then is cleared
        // so it doesn't run again.
        if (tableUpdatedAction != null)
        {
            tableUpdatedAction(this);
            tableUpdatedAction = null;
        }

        // When 겫겴 is off and the horizontal bar shows, the square at the bottom-right corner next
        // to the bar is filled with EmptySpaceBackground.
        if (!겫겴 && isHorizontalScrollVisible)
            graphics.FillRectangle(EmptySpaceBackground, new Rectangle(
                Width - global::TradingPlatform.PresentationLayer.Renderers.ScrollBar.ScrollBarStyle.ScrollWidth - 1, Height - global::TradingPlatform.PresentationLayer.Renderers.ScrollBar.ScrollBarStyle.ScrollWidth - 1,
                global::TradingPlatform.PresentationLayer.Renderers.ScrollBar.ScrollBarStyle.ScrollWidth, global::TradingPlatform.PresentationLayer.Renderers.ScrollBar.ScrollBarStyle.ScrollWidth));
    }
}
