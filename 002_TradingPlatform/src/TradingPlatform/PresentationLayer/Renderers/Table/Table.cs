/*
 * Holds the events, appearance settings, row-height logic, drawing suspension and state fields of
 * a table renderer that draws its rows into a buffered graphic. Every public event stores its
 * subscribers in a private delegate field and updates it with a lock-free compare-and-swap loop,
 * so subscribing from several threads at once loses no handler. Color properties rebuild the
 * matching brush or pen on each set, and the drawing code reads those fields rather than the
 * colors. Changing the font or line spacing recomputes the row height and then the starting row.
 * Turning SuspendDrawing off marks the buffer dirty, refreshes, and queues a resort and the
 * disposal of deferred items on BufferedProcessorSort.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    using System;
    using System.Linq;
    using System.Drawing;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing.Drawing2D;
    using BusinessLayer;
    using BusinessLayer.Native;
    using BusinessLayer.Utils;
    using TradingPlatform.PresentationLayer.Plugins;
    using Interlocked = System.Threading.Interlocked;
    using Renderers.ScrollBar;

    public partial class Table : Renderer, IDisposable, ICustomizable, IColumnDefinitionProvider
    {
        /// <summary>
        /// Backing delegate for ColumnWidthChanged. It is written only through compare-exchange in
        /// the accessors below, so it is never replaced while another thread is in the middle of
        /// adding or removing a handler.
        /// </summary>
        private TableColumnChangedHandler ColumnWidthChangedHandler;
        public event TableColumnChangedHandler ColumnWidthChanged
        {
            // Reads a snapshot, combines the new handler into it, and publishes the result only if
            // the field still holds that snapshot. If another thread changed the field in between,
            // CompareExchange returns the newer delegate, which becomes the next snapshot. For
            // example, with threads A and B both starting from null, B publishes first, A's
            // exchange returns B's delegate, and A retries by combining onto it, so both handlers
            // remain.
            add
            {
                var previous = ColumnWidthChangedHandler;
                TableColumnChangedHandler comparand;

                do
                {
                    comparand = previous;
                    var updated = (TableColumnChangedHandler)Delegate.Combine(comparand, value);
                    previous = Interlocked.CompareExchange(ref ColumnWidthChangedHandler, updated, comparand);
                }
                while (ReferenceEquals(previous, comparand) == false);
            }
            // Same retry loop as add, but uses Delegate.Remove. Removing a handler that was never
            // subscribed publishes an unchanged delegate, and removing the last handler leaves the
            // field null.
            remove
            {
                var previous = ColumnWidthChangedHandler;
                TableColumnChangedHandler comparand;

                do
                {
                    comparand = previous;
                    var updated = (TableColumnChangedHandler)Delegate.Remove(comparand, value);
                    previous = Interlocked.CompareExchange(ref ColumnWidthChangedHandler, updated, comparand);
                }
                while (ReferenceEquals(previous, comparand) == false);
            }
        }

        /// <summary>
        /// Backing delegate for ColumnVisibleChanged, kept with the same compare-and-swap add and
        /// remove loop as ColumnWidthChanged.
        /// </summary>
        private TableColumnChangedHandler ColumnVisibleChangedHandler;
        public event TableColumnChangedHandler ColumnVisibleChanged
        {
            add
            {
                var previous = ColumnVisibleChangedHandler;
                TableColumnChangedHandler comparand;

                do
                {
                    comparand = previous;
                    var updated = (TableColumnChangedHandler)Delegate.Combine(comparand, value);
                    previous = Interlocked.CompareExchange(ref ColumnVisibleChangedHandler, updated, comparand);
                }
                while (ReferenceEquals(previous, comparand) == false);
            }
            remove
            {
                var previous = ColumnVisibleChangedHandler;
                TableColumnChangedHandler comparand;

                do
                {
                    comparand = previous;
                    var updated = (TableColumnChangedHandler)Delegate.Remove(comparand, value);
                    previous = Interlocked.CompareExchange(ref ColumnVisibleChangedHandler, updated, comparand);
                }
                while (ReferenceEquals(previous, comparand) == false);
            }
        }

        /// <summary>
        /// Backing delegate for ColumnDisplayIndexChanged. It follows the same lock-free
        /// subscription rules as the column events above.
        /// </summary>
        private TableColumnChangedHandler ColumnDisplayIndexChangedHandler;
        public event TableColumnChangedHandler ColumnDisplayIndexChanged
        {
            add
            {
                var previous = ColumnDisplayIndexChangedHandler;
                TableColumnChangedHandler comparand;

                do
                {
                    comparand = previous;
                    var updated = (TableColumnChangedHandler)Delegate.Combine(comparand, value);
                    previous = Interlocked.CompareExchange(ref ColumnDisplayIndexChangedHandler, updated, comparand);
                }
                while (ReferenceEquals(previous, comparand) == false);
            }
            remove
            {
                var previous = ColumnDisplayIndexChangedHandler;
                TableColumnChangedHandler comparand;

                do
                {
                    comparand = previous;
                    var updated = (TableColumnChangedHandler)Delegate.Remove(comparand, value);
                    previous = Interlocked.CompareExchange(ref ColumnDisplayIndexChangedHandler, updated, comparand);
                }
                while (ReferenceEquals(previous, comparand) == false);
            }
        }

        /// <summary>
        /// Backing delegate for CellClicked. Its accessors retry until their compare-exchange sees
        /// the snapshot they started from.
        /// </summary>
        private TableCellClickedHandler CellClickedHandler;

        public event TableCellClickedHandler CellClicked
        {
            add
            {
                var previous = CellClickedHandler;
                TableCellClickedHandler comparand;

                do
                {
                    comparand = previous;
                    var updated = (TableCellClickedHandler)Delegate.Combine(comparand, value);
                    previous = Interlocked.CompareExchange(ref CellClickedHandler, updated, comparand);
                }
                while (ReferenceEquals(previous, comparand) == false);
            }
            remove
            {
                var previous = CellClickedHandler;
                TableCellClickedHandler comparand;

                do
                {
                    comparand = previous;
                    var updated = (TableCellClickedHandler)Delegate.Remove(comparand, value);
                    previous = Interlocked.CompareExchange(ref CellClickedHandler, updated, comparand);
                }
                while (ReferenceEquals(previous, comparand) == false);
            }
        }

        /// <summary>
        /// Backing delegate for SelectionChanged, a plain EventHandler stored with the same
        /// compare-and-swap pattern.
        /// </summary>
        private EventHandler SelectionChangedHandler;

        public event EventHandler SelectionChanged
        {
            add
            {
                var previous = SelectionChangedHandler;
                EventHandler comparand;

                do
                {
                    comparand = previous;
                    var updated = (EventHandler)Delegate.Combine(comparand, value);
                    previous = Interlocked.CompareExchange(ref SelectionChangedHandler, updated, comparand);
                }
                while (ReferenceEquals(previous, comparand) == false);
            }
            remove
            {
                var previous = SelectionChangedHandler;
                EventHandler comparand;

                do
                {
                    comparand = previous;
                    var updated = (EventHandler)Delegate.Remove(comparand, value);
                    previous = Interlocked.CompareExchange(ref SelectionChangedHandler, updated, comparand);
                }
                while (ReferenceEquals(previous, comparand) == false);
            }
        }

        /// <summary>
        /// Backing delegate for the DrawCell event. The field name differs from the event name so
        /// the accessors can refer to it.
        /// </summary>
        private DrawCellHandler DrawCellHandlerField;
        public event DrawCellHandler DrawCell
        {
            add
            {
                var previous = DrawCellHandlerField;
                DrawCellHandler comparand;

                do
                {
                    comparand = previous;
                    var updated = (DrawCellHandler)Delegate.Combine(comparand, value);
                    previous = Interlocked.CompareExchange(ref DrawCellHandlerField, updated, comparand);
                }
                while (ReferenceEquals(previous, comparand) == false);
            }
            remove
            {
                var previous = DrawCellHandlerField;
                DrawCellHandler comparand;

                do
                {
                    comparand = previous;
                    var updated = (DrawCellHandler)Delegate.Remove(comparand, value);
                    previous = Interlocked.CompareExchange(ref DrawCellHandlerField, updated, comparand);
                }
                while (ReferenceEquals(previous, comparand) == false);
            }
        }

        /// <summary>
        /// Backing delegate for the MouseDown event, carrying NativeMouseEventArgs.
        /// </summary>
        private EventHandler<NativeMouseEventArgs> NativeMouseEventHandler;
        public event EventHandler<NativeMouseEventArgs> MouseDown
        {
            add
            {
                var previous = NativeMouseEventHandler;
                EventHandler<NativeMouseEventArgs> comparand;

                do
                {
                    comparand = previous;
                    var updated = (EventHandler<NativeMouseEventArgs>)Delegate.Combine(comparand, value);
                    previous = Interlocked.CompareExchange(ref NativeMouseEventHandler, updated, comparand);
                }
                while (ReferenceEquals(previous, comparand) == false);
            }
            remove
            {
                var previous = NativeMouseEventHandler;
                EventHandler<NativeMouseEventArgs> comparand;

                do
                {
                    comparand = previous;
                    var updated = (EventHandler<NativeMouseEventArgs>)Delegate.Remove(comparand, value);
                    previous = Interlocked.CompareExchange(ref NativeMouseEventHandler, updated, comparand);
                }
                while (ReferenceEquals(previous, comparand) == false);
            }
        }

        /// <summary>
        /// Backing delegate for OnSettingsContextMenuClick, a parameterless Action updated with the
        /// same retry loop.
        /// </summary>
        private Action OnSettingsContextMenuClickHanlder;
        public event Action OnSettingsContextMenuClick
        {
            add
            {
                var previous = OnSettingsContextMenuClickHanlder;
                Action comparand;

                do
                {
                    comparand = previous;
                    var updated = (Action)Delegate.Combine(comparand, value);
                    previous = Interlocked.CompareExchange(ref OnSettingsContextMenuClickHanlder, updated, comparand);
                }
                while (ReferenceEquals(previous, comparand) == false);
            }
            remove
            {
                var previous = OnSettingsContextMenuClickHanlder;
                Action comparand;

                do
                {
                    comparand = previous;
                    var updated = (Action)Delegate.Remove(comparand, value);
                    previous = Interlocked.CompareExchange(ref OnSettingsContextMenuClickHanlder, updated, comparand);
                }
                while (ReferenceEquals(previous, comparand) == false);
            }
        }

        private readonly ScrollAnimationRenderer _scrollPanelAnimation;
        /// <summary>
        /// Copies scrollOffset into a local, lets CorrectScrollOffset adjust it by reference, and
        /// writes it back only when that call returns true. Marking the buffer dirty at that point
        /// makes the next paint use the corrected offset, while an unchanged offset causes no extra
        /// redraw.
        /// </summary>
        public void CheckCurrentScrollBar(Table qt)
        {
            var offset = scrollOffset;
            if (CorrectScrollOffset(ref offset))
            {
                scrollOffset = offset;
                Buffer.IsDirty = true;
            }
        }
        /// <summary>
        /// Installed as Buffer.AfterPaintCall when drawing resumes, so the scroll offset is checked
        /// again after each paint.
        /// </summary>
        private void SetIsDirty()
        {
            CheckCurrentScrollBar(this);
        }
        /// <summary>
        /// For non-numeric grouping, returns the already formatted text of the group cell at
        /// fGroupIndex. Otherwise the raw Value is unboxed to int and formatted. Value must then be
        /// a boxed int, because unboxing any other type, even a double, throws
        /// InvalidCastException.
        /// </summary>
        private string GetGroupValueText(TableRow row, bool isNumeric)
        {
            if (!isNumeric)
            {
                return row.cells[fGroupIndex].FormattedValue;
            }

            return ((int)row.cells[fGroupIndex].Value).ToString(j.ll.겁());
        }
        public event FormatGroupValueHandler FormatGroup;

        /// <summary>
        /// Returns the live rows list itself, not a copy, so any change a caller makes to it alters
        /// the table's rows.
        /// </summary>
        public List<TableRow> RowsArray => rows;

        public event TablePaintRowHandler PaintRow;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color TableBackColor
        {
            // The brush is rebuilt on every set, so code that draws with resourceTableBG picks up
            // the new color without further work.
            get => m_tableBackColor;
            set
            {
                m_tableBackColor = value;
                resourceTableBG = new SolidBrush(m_tableBackColor);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color RowBackColor
        {
            get => m_rowBackColor;
            set
            {
                m_rowBackColor = value;
                resourceRowBG = new SolidBrush(m_rowBackColor);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color AlternatingRowBackColor
        {
            get => m_alternatingRowBackColor;
            set
            {
                m_alternatingRowBackColor = value;
                m_alternatingRowBackColorBrush = new SolidBrush(m_alternatingRowBackColor);
            }
        }

        public Color AlternatingRowForeColor
        {
            get => m_alternatingRowForeColor;
            set
            {
                m_alternatingRowForeColor = value;
                m_alternatingRowForeColorBrush = new SolidBrush(m_alternatingRowForeColor);
            }
        }

        /// <summary>
        /// Color.Empty is treated as "no total color". It sets the brush to null instead of
        /// building a brush, so code using totalBackColorBrush sees null for an unset color.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color TotalBackColor
        {
            get => m_totalBackColor;
            set
            {
                m_totalBackColor = value;
                if (value == Color.Empty)
                {
                    totalBackColorBrush = null;
                    return;
                }

                totalBackColorBrush = new SolidBrush(value);
            }
        }

        /// <summary>
        /// Same rule as TotalBackColor: Color.Empty leaves totalForeColorBrush null, and any other
        /// color gets a fresh SolidBrush.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color TotalForeColor
        {
            get => totalForeColor;
            set
            {
                totalForeColor = value;
                if (value == Color.Empty)
                {
                    totalForeColorBrush = null;
                    return;
                }

                totalForeColorBrush = new SolidBrush(value);
            }
        }

        protected TradingPlatform.PresentationLayer.Plugins.NativeContextMenu HeaderContextMenu;

        /// <summary>
        /// Raised to true when drawing resumes from suspension.
        /// </summary>
        public bool NeedUpdateInfo;

        private Font m_UnderlinedFont;
        public Font UnderlinedFont
        {
            get => m_UnderlinedFont;
            private set => m_UnderlinedFont = value;
        }
        public Font GlyphsFont;
        public Font Font
        {
            get => _generalFont;
            // A null font is ignored and the previous font is kept. A non-null font also builds
            // its underlined variant and recomputes the row height, so both fonts and the row
            // height change together.
            set
            {
                if (value != null)
                {
                    _generalFont = value;
                    UnderlinedFont = value != null ? new Font(value, FontStyle.Underline) : null;
                    UpdateRowHeight();
                }
            }
        }

        /// <summary>
        /// Assigning this public field directly skips UpdateRowHeight. Only the LineSpacing
        /// property recomputes the height.
        /// </summary>
        public TableLineSpacing lineSpacing = TableLineSpacing.Normal;
        public TableLineSpacing LineSpacing
        {
            get => lineSpacing;
            set
            {
                lineSpacing = value;
                UpdateRowHeight();
            }
        }

        /// <summary>
        /// Runs after a font or line-spacing change. When AutoRowHeight is on, it sets 겫겷 to the
        /// font height rounded up plus padding: 5 for Normal, 3 for Compact and 7 for Double. For
        /// example, a font height of 14.3 gives 15 + 5 = 20 with Normal spacing, or 15 + 3 = 18
        /// with Compact. RecalcStartingRow runs in every case, even when AutoRowHeight is off.
        /// </summary>
        private void UpdateRowHeight()
        {
            try
            {
                if (AutoRowHeight)
                {
                    var additionalHeight = 5;

                    if (LineSpacing == TableLineSpacing.Compact)
                        additionalHeight = 3;
                    else if (LineSpacing == TableLineSpacing.Double)
                        additionalHeight = 7;

                    겫겷 = (int)Math.Ceiling(Font.GetHeight()) + additionalHeight;
                }
            }
            catch
            {
                // Fallback used when the calculation throws, for instance when no font has been
                // set and Font returns null.
                겫겷 = 19;
            }

            RecalcStartingRow();
        }

        public TableColumn LeftFreezedColumn { get; set; }

        private bool suspendDrawing;

        /// <summary>
        /// Setting true only stores the flag. Setting false, even when already false, re-arms the
        /// after-paint scroll check, marks the buffer dirty, flags the info for update and
        /// refreshes. It then queues work on BufferedProcessorSort.
        /// </summary>
        public bool SuspendDrawing
        {
            get => suspendDrawing;
            set
            {
                suspendDrawing = value;

                if (!suspendDrawing)
                {
                    Buffer.AfterPaintCall = SetIsDirty;
                    Buffer.IsDirty = true;
                    NeedUpdateInfo = true;
                    Refresh();

                    // A resort is queued only when a sort column is set (SortIndex other than -1)
                    // and there is at least one row to sort.
                    if (SortIndex != -1 && rows.Count > 0)
                        BufferedProcessorSort.Push(Resort);

                    // Takes a snapshot of itemsToDispose and clears it while holding its lock. The
                    // Dispose calls then run later on the queue, so the lock is never held during
                    // disposal, and each item is handed over once.
                    IDisposable[] disposables = null;
                    lock (itemsToDispose)
                    {
                        if (itemsToDispose.Count > 0)
                        {
                            disposables = itemsToDispose.ToArray();
                            itemsToDispose.Clear();
                        }
                    }

                    if (disposables != null)
                        BufferedProcessorSort.Push(() => DisposeItems(disposables));
                }
            }
        }

        /// <summary>
        /// Disposes the items in array order. An exception from one Dispose call, or a null
        /// element, stops the loop, and the remaining items are not disposed.
        /// </summary>
        public void DisposeItems(IDisposable[] itemsToDispose)
        {
            for (var i = 0; i < itemsToDispose.Length; i++)
                itemsToDispose[i].Dispose();
        }

        /// <summary>
        /// Collapsing is skipped entirely unless AllowCollapseGroupRows is set, whereas ExpandAll
        /// below has no such guard.
        /// </summary>
        public void CollapseAll()
        {
            if (AllowCollapseGroupRows)
                foreach (var group in m_GroupRows)
                    group.Value.Collapse();
        }

        public void ExpandAll()
        {
            foreach (var group in m_GroupRows)
                group.Value.Expand();
        }

        private int m_width;
        public int Width
        {
            get => m_width;
            set => m_width = value;
        }

        private int m_height;
        public int Height
        {
            get => m_height;
            set => m_height = value;
        }

        /// <summary>
        /// Settable only from inside the class.
        /// </summary>
        public TableColumnDefinition[] ColumnDefinitions { get; private set; }

        public bool ShowTotal { get; set; }

        public bool HideTotal { get; set; }

        /// <summary>
        /// Counts every entry in m_TableRows, including rows whose Visible flag is false, so it can
        /// exceed the number of rows shown.
        /// </summary>
        public int RealRowsCount => m_TableRows.Count;

        /// <summary>
        /// The setter has no effect while AutoRowHeight is on, because UpdateRowHeight owns the
        /// value in that mode.
        /// </summary>
        public int DefaultRowHeight
        {
            get => 겫겷;
            set
            {
                if (!AutoRowHeight)
                    겫겷 = value;
            }
        }

        /// <summary>
        /// -1 means no sort column, as the resume check in SuspendDrawing shows. Every set calls
        /// UpdateForceUpdateColumns, even when the value is unchanged.
        /// </summary>
        public int SortIndex
        {
            get => sortIndex;
            set
            {
                sortIndex = value;
                UpdateForceUpdateColumns();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color HeaderBackColor
        {
            get => m_headerBackColor;
            set
            {
                m_headerBackColor = value;
                resourceHeaderBG = new SolidBrush(m_headerBackColor);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color GridColor
        {
            get => m_gridColor;
            // Builds a new Pen on each set. gridColorPen is public, so outside drawing code sees
            // the replacement as well.
            set
            {
                m_gridColor = value;
                gridColorPen = new Pen(m_gridColor);
            }
        }

        public Color HeaderGridColor
        {
            get => m_headerGridColor;
            set
            {
                m_headerGridColor = value;
                m_headerGridColorPen = new Pen(m_headerGridColor);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color TextColor
        {
            get => m_textColor;
            set
            {
                m_textColor = value;
                resourceText = new SolidBrush(m_textColor);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color SelectedBackColor
        {
            get => m_selectedBackColor;
            // The selection color feeds both a fill brush and an outline pen, and both are rebuilt
            // together so they stay in the same color.
            set
            {
                m_selectedBackColor = value;
                resourceSelBG = new SolidBrush(m_selectedBackColor);
                m_selectedBackColorPen = new Pen(m_selectedBackColor);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color SelectedForeColor
        {
            get => m_selectedForeColor;
            set
            {
                m_selectedForeColor = value;
                resourceSelText = new SolidBrush(m_selectedForeColor);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color HeaderTextColor
        {
            get => m_headerTextColor;
            set
            {
                m_headerTextColor = value;
                resourceHeaderText = new SolidBrush(m_headerTextColor);
            }
        }

        private Rectangle ClientRectangleField;

        public Rectangle ClientRectangle
        {
            get => ClientRectangleField;
            set => ClientRectangleField = value;
        }

        /// <summary>
        /// Walks the selected keys in selection order, skips keys no longer present in m_TableRows
        /// and rows that are hidden, and builds a new list on each call. For example, if Selected
        /// is a, b, c, b has been removed and c is hidden, the result holds only the item of row a.
        /// </summary>
        public List<TableItem> SelectedItems
        {
            get
            {
                List<TableItem> rows = new List<TableItem>();
                for (int q = 0; q < Selected.Count; q++)
                    if (m_TableRows.TryGetValue(Selected[q], out TableRow row) && row.Visible)
                        rows.Add(row.item);

                return rows;
            }
        }

        public List<TableColumn> columns => Columns;
        /// <summary>
        /// Rebuilds sortedColumns from a snapshot of columns, then orders it with
        /// TableColumnComparer, so the result reflects the columns as they were at the time of the
        /// call.
        /// </summary>
        public void UpdateSortedColumns()
        {
            sortedColumns.Clear();
            sortedColumns.AddRange(columns.ToArray());
            sortedColumns.Sort(new TableColumnComparer());
        }

        public bool HeaderVisible { get => 겫겸; set => 겫겸 = value; }

        /// <summary>
        /// Setting the same value returns early. An actual change clears the cached
        /// autosizedColumnsWidth to 0.
        /// </summary>
        public bool Autosize
        {
            get => 겫겴;
            set
            {
                if (겫겴 == value)
                    return;

                겫겴 = value;
                autosizedColumnsWidth = 0;
            }
        }
        /// <summary>
        /// Static and mutable, so it is shared by every table, and changing its properties affects
        /// all instances.
        /// </summary>
        public static StringFormat StringFormatCenterCenter =
            new StringFormat
            {
                Alignment = StringAlignment.Center,
                LineAlignment = StringAlignment.Center
            };

        public TableAlert filterAlert;

        public SearchAlert searchAlert;

        /// <summary>
        /// Creates the search alert disabled, with Name and UniqueId both taken from the same call.
        /// It then registers the alert in the alerts collection next to the other alerts.
        /// </summary>
        private void AddSearchAlert()
        {
            searchAlert = new SearchAlert(this)
            {
                Enabled = false,
                Name = j.ll.겵겭(),
                UniqueId = j.ll.겵겭()
            };
            alerts.alerts.Add(searchAlert);
        }

        public bool DisposeItemOnRemove;
        private bool isDisposed;
        private bool isRowsChanged;
        /// <summary>
        /// Holds row keys rather than rows. A key can stay here after its row is gone, and
        /// SelectedItems handles this by skipping keys that no longer resolve.
        /// </summary>
        private readonly List<string> Selected = new List<string>();

        public bool DefaultExpandGroupRow;
        public bool AutoSort;
        private bool groupingEnabled;

        public bool HideScrollBar;
        public bool UseAlternativeRowColoring;

        private Color m_tableBackColor;
        private SolidBrush resourceTableBG;
        private Color m_rowBackColor;
        private SolidBrush resourceRowBG;

        private SolidBrush resourceHeaderBG;
        private SolidBrush resourceSelBG;
        private SolidBrush resourceText;
        private SolidBrush resourceHeaderText;
        private SolidBrush resourceSelText;

        private Color m_alternatingRowBackColor;
        private SolidBrush m_alternatingRowBackColorBrush;

        private Color m_alternatingRowForeColor;
        private SolidBrush m_alternatingRowForeColorBrush;

        /// <summary>
        /// Kept valid by CheckCurrentScrollBar, which writes back whatever CorrectScrollOffset
        /// adjusts.
        /// </summary>
        private int scrollOffset;
        private int autosizedColumnsWidth;
        private int HeaderHeight;

        private Color m_totalBackColor;
        public SolidBrush totalBackColorBrush;

        private Color totalForeColor;
        public SolidBrush totalForeColorBrush;

        /// <summary>
        /// Starts at 1, meaning no scaling.
        /// </summary>
        private double scale = 1;

        public bool ScipDrawingBottomTableLine;

        private Brush EmptySpaceBackground;

        protected TradingPlatform.PresentationLayer.Plugins.NativeHorizontalAlignment GroupRowTextAlignment;

        private int minAutosize;
        private int maxAutosize;
        private double AutoWidthCounter;

        /// <summary>
        /// Single-line format with an ellipsis for text that does not fit, aligned near and top.
        /// </summary>
        private readonly StringFormat em_fSf_ForAlignTest = new StringFormat(StringFormatFlags.NoWrap)
        {
            Alignment = StringAlignment.Near,
            LineAlignment = StringAlignment.Near,
            Trimming = StringTrimming.EllipsisCharacter
        };

        /// <summary>
        /// Single-line format centered both ways, with ellipsis trimming.
        /// </summary>
        private readonly StringFormat em_fSf_ForAlignCenter = new StringFormat(StringFormatFlags.NoWrap)
        {
            Alignment = StringAlignment.Center,
            LineAlignment = StringAlignment.Center,
            Trimming = StringTrimming.EllipsisCharacter
        };

        /// <summary>
        /// Single-line format aligned far and top, with ellipsis trimming.
        /// </summary>
        private readonly StringFormat em_fSf_ForAlignFar = new StringFormat(StringFormatFlags.NoWrap)
        {
            Alignment = StringAlignment.Far,
            LineAlignment = StringAlignment.Near,
            Trimming = StringTrimming.EllipsisCharacter
        };

        private int leftBorder;
        private int rightBorder;

        public string NoDataMessage;

        public string NoDataComment;

        private bool isMouseOverHeader;
        private bool isMouseInside;
        public TableHitTestInfo lastMoveTestInfo;

        private Color m_headerBackColor;
        private Color m_gridColor;
        public Pen gridColorPen;
        private Color m_headerGridColor;
        private Pen m_headerGridColorPen;
        private Color m_textColor;
        private Color m_selectedBackColor;
        private Pen m_selectedBackColorPen;
        private Color m_selectedForeColor;
        private Color m_headerTextColor;

        private Point lastMouseLocation;
        private double scrollRemainder;
        public bool isVerticalScrollVisible;
        private bool isHorizontalScrollVisible;
        /// <summary>
        /// Header height constant, distinct from the HeaderHeight field declared above.
        /// </summary>
        private const int DefaultHeaderHeight = 29;
        private Rectangle headerRectangle;
        private Rectangle rowsRectangle;
        private Rectangle totalRectangle;
        private Rectangle verticalScrollRectangle;
        private Rectangle horizontalScrollRectangle;
        public bool DisableScrollFade;
        public bool ShowCreatePanelContextMenu;
        public bool ShowTooltipForCell;
        private Rectangle resizeRectangle;
        public TableResizeColumnType resizeColumnType;
        public bool LockFilter;
        public bool LockSorting;
        public TableGridType ShowGrid;
        private Action afterSortAction;
        private int resizingColumnIndex;
        private TableFormatTotalHandler formatTotalHandler;
        private bool isResizingColumn;
        private TableCell hoveredCell;
        public bool AllowRowsReordering;
        private readonly TradingPlatform.PresentationLayer.Plugins.NativeCursors cursors;
        private string currentCursorName;
        public bool AllowCustomCursor;
        private const int ResizeAreaWidth = 5;
        private readonly TradingPlatform.PresentationLayer.Plugins.IClipboardManager clipboardManager;
        private ProcessCursorHandler processCursorHandler;
        private ClickCheckBoxInHeaderHandler clickCheckBoxInHeaderHandler;
        public bool uncheckCheckedLineByClickOnIt;
        public bool IsButtonEditItem;
        public bool ReadOnly;
        private bool isEditing;
        private Action<Table> tableUpdatedAction;
        public CancelEventHandler RightClickHandler;
        public bool UseSticking;
        public long start;
        public int count;
        public bool AddToEnd;
        private int addedRowsCount;
        public TableRowAddingBehavior RowAddingBehavior;
        private Action rowsAddedAction;
        private Func<TableGroupRow, int, bool> groupRowFilter;
        private Func<TableGroupRow, int, object> groupRowValueSelector;
        private bool isDragging;
        private bool isReordering;
        public TableItem AssociatedItem;
        public TableHitTestInfo LastMouseDownInfo;
        private TableRow draggedRow;
        private TradingPlatform.PresentationLayer.Plugins.IPlugin plugin;
        private int dropIndex;
        private EditItemHandler editItemHandler;
        private ButtonClickedItemHandler buttonClickedItemHandler;
        private Action<TableGroupRow, int> groupRowCreatedAction;
        private Func<TableCell, TableRow, object> cellTooltipSelector;
        private QuickTableBeforeScrollingHandler beforeScrollingHandler;
        private bool isScrolling;
        public bool DefaultGroupRowsVisibility;
        private bool isFocused;
        private Color highlightColor;
        /// <summary>
        /// The buffered surface whose IsDirty flag and AfterPaintCall hook are set by the scroll
        /// check and by SuspendDrawing.
        /// </summary>
        private readonly BufferedGraphic Buffer;
        private int firstVisibleRow;
        private int visibleRowsCount;
        private TableExternalMouseWheelProcessing externalMouseWheelProcessing;
        private TableButtonItemStyle buttonStyle;
        private TableButtonItemStyle buttonHoverStyle;
        private TableButtonItemStyle buttonPressedStyle;
        private TableButtonItemStyle buttonDisabledStyle;
        private TableButtonItemStyle buttonSelectedStyle;
        private TableItemStyle itemStyle;
        private TableItemStyle selectedItemStyle;
        public int InfoLabelTickCounter;
        private string infoLabelText;
    }
}
