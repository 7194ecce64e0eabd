namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    /// <summary>
    /// What lies under a point of a table: the zone, and the row and column there (-1 for none).
    /// </summary>
    public class TableHitTestInfo
    {
        public TableZone Zone = TableZone.Table;
        public int RowIndex = -1;
        public int ColumnIndex = -1;

        /// <summary>
        /// True when the row is a group's header row.
        /// </summary>
        public bool GroupedRow;
    }
}
