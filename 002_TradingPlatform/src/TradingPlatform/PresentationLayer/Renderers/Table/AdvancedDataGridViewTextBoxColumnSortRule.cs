/*
 * Sort rules for text box columns: text, numeric, or date.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    public enum AdvancedDataGridViewTextBoxColumnSortRule
    {
        Text, Numeric, Date
    }
}
