/*
 * Handler for a table column change, given the table and the column index.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    public delegate void TableColumnChangedHandler(Table table, int index);
}
