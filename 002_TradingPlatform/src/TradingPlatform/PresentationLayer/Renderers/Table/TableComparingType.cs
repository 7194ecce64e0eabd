/*
 * Value types for table comparisons: string, int, double, long, and DateTime.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    public enum TableComparingType
    {
        String,
        Int,
        Double,
        Long,
        DateTime
    }
}
