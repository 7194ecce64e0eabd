namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    #region HistogramItemOrientation

    /// <summary>Orientation of the histogram item (with regard to the side from which bars will be drawn).</summary>
    public enum TableHistogramItemOrientation
    {
        /// <summary>
        /// Bars will be displayed from the bottom to the top.
        /// </summary>
        Left,
        /// <summary>
        /// Bars will be displayed from top to bottom.
        /// </summary>
        Right
    }

    #endregion

    #region LineSpacing

    /// <summary>
    /// Types of line spacing.
    /// </summary>
    public enum TableLineSpacing
    {
        /// <summary>
        /// Default lines height, unchanged.
        /// </summary>
        Normal,
        /// <summary>
        /// Decreased space between lines.
        /// </summary>
        Compact,
        /// <summary>
        /// Increased space between lines of ~2 times.
        /// </summary>
        Double
    }

    /// <summary>
    /// Moving action.
    /// </summary>
    public enum TableMovingType
    {
        /// <summary>
        /// Vertical scrolling on trackbar or scrollbar.
        /// </summary>
        VerticalScroll,
        /// <summary>
        /// Horizontal scrolling on trackbar or scrollbar.
        /// </summary>
        HorizontalScroll,
        /// <summary>
        /// Column resizing.
        /// </summary>
        ColumnResize,
        /// <summary>
        /// Column changing position.
        /// </summary>
        ColumnMoving,
        /// <summary>
        /// No action.
        /// </summary>
        None,
        /// <summary>
        /// Row changing position.
        /// </summary>
        RowMoving
    }

    /// <summary>
    /// Where double click event was fired
    /// </summary>
    public enum TableResizeColumnType
    {
        /// <summary>
        /// Header of the table.
        /// </summary>
        Header,
        /// <summary>
        /// Grid of the table.
        /// </summary>
        Grid
    }

    /// <summary>
    /// Behavior of the row when it's appearing on table.
    /// </summary>
    public enum TableRowAddingBehavior
    {
        /// <summary>
        /// New row will be added above all rows.
        /// </summary>
        Static,
        /// <summary>
        /// New row will be added below all previous.
        /// </summary>
        Stream
    }

    /// <summary>Double click on a row</summary>
    public delegate void TableRowDoubleClickHandler(Table table, TableRow row);

    /// <summary>
    /// Type of the row.
    /// </summary>
    public enum TableRowType
    {
        /// <summary>
        /// Default state of any row.
        /// </summary>
        Visible,
        /// <summary>
        /// Row displayed to end user by scrolled table.
        /// </summary>
        Displayed,
        /// <summary>
        /// Row visible by filter on any column.
        /// </summary>
        VisibleByFilter,
        /// <summary>
        /// Row count after filtering.
        /// </summary>
        CountFiltered
    }

    /// <summary>
    /// Type of selection.
    /// </summary>
    public enum TableSelectionType
    {
        /// <summary>
        /// Selection disabled.
        /// </summary>
        None,
        /// <summary>
        /// Select by clicking.
        /// </summary>
        Click,
        /// <summary>
        /// Select by hovering.
        /// </summary>
        Hover,
        /// <summary>
        /// Always select. 
        /// </summary>
        AlwaysSelect,
        /// <summary>
        /// OnlyOnselectedline
        /// </summary>
        OnlyOneSelectedLine
    }

    /// <summary>
    /// Save type state of the zone.
    /// </summary>
    public enum TableZone
    {
        /// <summary>
        /// Part of the table.
        /// </summary>
        Cell,
        /// <summary>
        /// Part of the table.
        /// </summary>
        Header,
        /// <summary>
        /// Part of the table.
        /// </summary>
        Grid,
        /// <summary>
        /// Part of the table.
        /// </summary>
        Table,
        /// <summary>
        /// Part of the table.
        /// </summary>
        VerticalScroll,
        /// <summary>
        /// Part of the table.
        /// </summary>
        VerticalScrollActiveZone,
        /// <summary>
        /// Part of the table.
        /// </summary>
        HeaderGrid,
        /// <summary>
        /// Part of the table.
        /// </summary>
        TopScrollButton,
        /// <summary>
        /// Part of the table.
        /// </summary>
        BottomScrollButton,
        /// <summary>
        /// Part of the table.
        /// </summary>
        HeaderFilter,
        /// <summary>
        /// Part of the table.
        /// </summary>
        HorizontalScroll,
        /// <summary>
        /// Part of the table.
        /// </summary>
        HorizontalScrollActiveZone,
        /// <summary>
        /// Part of the table.
        /// </summary>
        LeftScrollButton,
        /// <summary>
        /// Part of the table.
        /// </summary>
        RightScrollButton
    }

    /// <summary>
    /// Types of data updates.
    /// </summary>
    [System.Reflection.Obfuscation(ApplyToMembers = true, Exclude = true)]
    public enum UpDownType
    {
        /// <summary>
        /// Recent data has changed upwards.
        /// </summary>
        Up,
        /// <summary>
        /// Recent data has changed downwards.
        /// </summary>
        Down,
        /// <summary>
        /// No changes.
        /// </summary>
        None
    }

    #endregion
}
