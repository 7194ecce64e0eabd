/*
 * Formats a total value for a column and group row as a string.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    public delegate string TableFormatTotalHandler(double value, int column, TableGroupRow groupRow);
}
