/*
 * Column total types: sum, average, number, or absolute sum.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    public enum AdvancedDataGridViewTextBoxColumnTotalType
    {
        Sum,
        Average,
        Number,
        AbsoluteSum,
    }
}
