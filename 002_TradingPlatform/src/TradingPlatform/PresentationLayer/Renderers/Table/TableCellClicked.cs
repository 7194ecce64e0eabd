/*
 * Handler for a table cell click, given the table and the column and row indexes.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    public delegate void TableCellClickedHandler(Table table, int columnIndex, int rowIndex);
}
