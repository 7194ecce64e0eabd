namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    using System.Drawing;
    /// <summary>
    /// A cell about to be drawn; a handler that draws it sets Handled, and the table then skips its
    /// own text.
    /// </summary>
    public class TableDrawingCellEventArgs
    {
        public Table Table { get; }
        public TableItem Item { get; }
        public int ColumnIndex { get; }
        public TableCell Cell { get; }
        public Font Font { get; }
        public StringFormat Format { get; }
        public SolidBrush ForeBrush { get; }
        public bool Selected { get; }
        public bool Handled;

        public TableDrawingCellEventArgs(Table table, TableItem item, int columnIndex, TableCell cell, Font font, StringFormat format, SolidBrush foreBrush, bool selected)
        {
            Table = table;
            Item = item;
            ColumnIndex = columnIndex;
            Cell = cell;
            Font = font;
            Format = format;
            ForeBrush = foreBrush;
            Selected = selected;
        }
    }
}
