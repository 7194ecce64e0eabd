namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using TradingPlatform.PresentationLayer.Plugins;

    /// <summary>
    /// The state and helpers of Table that the other pieces use but none of them declares.
    /// </summary>
    public partial class Table
    {
        #region Layout state
        /// <summary>
        /// Height of one row and of the header, in pixels (see DefaultRowHeight and UpdateFont).
        /// </summary>
        private int 겫겷 = 19;

        /// <summary>
        /// Whether the header row is shown (HeaderVisible).
        /// </summary>
        private bool 겫겸 = true;

        /// <summary>
        /// Whether the columns share the table's width (Autosize).
        /// </summary>
        private bool 겫겴;

        /// <summary>
        /// Horizontal padding of a cell's text, in pixels, on each side.
        /// </summary>
        private int 겫겄 = 3;

        /// <summary>
        /// Number of whole rows that fit below the header (set by RecalcStartingRow).
        /// </summary>
        private int 겫검;

        /// <summary>
        /// Summed width of the visible columns as laid out by the last paint, and the share of it
        /// that the table shows (the horizontal scrollbar's scale).
        /// </summary>
        private double 겫걧;
        private double 겫견 = 1;

        /// <summary>
        /// Ratio of drawn to declared column widths in autosize mode, from the last paint.
        /// </summary>
        private double 겫걋 = 1;

        /// <summary>
        /// Horizontal scroll offset in pixels, and its largest value from the last paint.
        /// </summary>
        private int 겫겦;
        private int 겫걁;

        /// <summary>
        /// Pixels the vertical thumb was enlarged by to reach its minimum height.
        /// </summary>
        private double 겫걑;

        /// <summary>
        /// Indexes of the first and last visible columns, from the last paint.
        /// </summary>
        private int firstVisibleColumnIndex = -1;
        private int 겫겫 = -1;

        private int lastControlWidth;
        private int lastControlHeight;

        /// <summary>
        /// Set when column widths must be rebuilt on the next layout (custom columns added while
        /// Autosize is off).
        /// </summary>
        private bool recreateColumns;

        /// <summary>
        /// Thumbs of the scrollbars and the left button area of the horizontal one, laid out by
        /// the last paint and hit-tested by the mouse handlers.
        /// </summary>
        private Rectangle verticalScrollActiveZone;
        private Rectangle horizontalScrollActiveZone;
        private Rectangle horizontalScrollLeftArea;

        /// <summary>
        /// Drag range of the vertical thumb: the track less the thumb's height.
        /// </summary>
        private int verticalScrollTop => verticalScrollRectangle.Bottom;
        private int verticalScrollBottom => verticalScrollRectangle.Top + verticalScrollActiveZone.Height;

        private int ScrollBarWidth => global::TradingPlatform.PresentationLayer.Renderers.ScrollBar.ScrollBarStyle.ScrollWidth;

        /// <summary>
        /// Height of all rows that are shown, in pixels.
        /// </summary>
        private int RowsTotalHeight => visibleRowsCount * 겫겷;
        #endregion

        #region Mouse state
        /// <summary>
        /// Offset between the pressed point and what it drags: a column's left edge while a column
        /// moves, the first row while the thumb is dragged, the start width while a column is
        /// resized.
        /// </summary>
        private double mouseDownPos;
        private bool isMouseLocationAtDown;
        private bool hoveredOnColumnSorting;
        private bool mouseOverVScroll;
        private bool mouseOverHScroll;
        private bool mouseHasMoved;

        /// <summary>
        /// Set while the sort glyph under the pointer is pressed, so the pressed glyph is drawn.
        /// </summary>
        private bool 겫겋;
        #endregion

        #region Rows
        /// <summary>
        /// The row kept in view while rows are added (UseSticking), and where it was found last.
        /// </summary>
        private TableRow stickItem;
        private int stickIndex;

        private int fRowsLimit;
        private bool useVisibleRowsCountForRowsLimit;

        /// <summary>
        /// Ticks since the last resort push (the resort is pushed every sixth tick at most).
        /// </summary>
        private int 겫겘;

        private bool _processingGroupRowsVisibility;

        /// <summary>
        /// Set by AutoWidth: the next paint fits the columns to their contents first.
        /// </summary>
        private bool 걠걩;

        /// <summary>
        /// Set while CalculateTotalWidth measures the columns.
        /// </summary>
        private bool 겫걌;
        #endregion

        #region Editing, tooltip and no-data state
        /// <summary>
        /// Whether the last edit was applied (EndEdit), and the editor plugin that is open.
        /// </summary>
        private bool 겫겣;
        private object 겫걄;

        private bool 겫겙;
        private string 겫걸;
        private List<string> hoverEffectDelays;
        #endregion

        #region Handlers, styles and formats
        private Action 겫걱;

        /// <summary>
        /// Raised by ClearAll once every row is gone.
        /// </summary>
        private Action 겫겜;

        private SolidBrush _tableBrushTextColor;

        private TableButtonItemStyle defaultButtonStyle;
        private TableButtonItemStyle buyButtonStyle;
        private TableButtonItemStyle sellButtonStyle;
        private TableButtonItemStyle warningButtonStyle;
        private TableItemStyle defaultSelectButtonStyle;
        private TableItemStyle defaultLinkStyle;

        private StringFormat stringFormatTop;
        public StringFormat StringFormatTopHeader;
        public StringFormat StringFormatBottomHeader;
        #endregion

        #region Helpers
        /// <summary>
        /// Takes a removed row's item out of the selection.
        /// </summary>
        private void 걤(string itemId)
        {
            if (Selected.Remove(itemId))
                FireSelectEvent();
        }

        /// <summary>
        /// Keeps the first shown row inside the range that CheckIndex allows after the page size
        /// changed.
        /// </summary>
        private void AdjustStartingRow()
        {
            int index = firstVisibleRow;
            CheckIndex(ref index);
            firstVisibleRow = index;
        }

        /// <summary>
        /// Counts the rows that are shown again after a resize and fits the page to it.
        /// </summary>
        private void UpdateVisibleCache()
        {
            visibleRowsCount = GetRowsCount(TableRowType.Visible);
            RecalcStartingRow();
        }

        /// <summary>
        /// Clamps a pixel scroll offset to the rows' height less the control's; true when it
        /// changed.
        /// </summary>
        private bool CorrectScrollOffset(ref int offset)
        {
            int max = Math.Max(0, RowsTotalHeight - Height);
            int corrected = Math.Max(0, Math.Min(offset, max));
            if (corrected == offset)
                return false;

            offset = corrected;
            return true;
        }

        /// <summary>
        /// Redraws the table after the selection was brought in line with the rows.
        /// </summary>
        private void ApplyFormatting()
        {
            Buffer.IsDirty = true;
        }

        /// <summary>
        /// Table-scope hotkeys follow the alerts: the search alert's hotkey is available once the
        /// search alert exists.
        /// </summary>
        private void UpdateHotkeysSubscriptions()
        {
            NeedUpdateInfo = true;
        }

        /// <summary>
        /// The value editor opened for a cell: remember it so EndEdit can close it.
        /// </summary>
        private void OnEditPluginOpened(IPlugin plugin, TableEditingInfo info, TableCell cell, TableRow row)
        {
            겫걄 = plugin;
            IsEditing = plugin != null;
        }

        /// <summary>
        /// The editor applied a value: tell the AfterEditItem handlers and run the cell's command.
        /// </summary>
        private void OnEditPluginValueApplied(object value, TableEditingInfo info, TableCell cell, TableRow row)
        {
            editItemHandler?.Invoke(this, row?.item, row?.cells.IndexOf(cell) ?? -1, value, -1);
            info?.TryExecuteCommand(new TableCommandParameters(this, row, value));
            EndEdit(true);
        }
        #endregion
    }
}
